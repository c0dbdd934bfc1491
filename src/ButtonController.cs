/*
 * UI button handlers that switch scenes by name or quit the application; each scene load happens
 * at once, with no fade.
 */
using UnityEngine;
using UnityEngine.SceneManagement;


public class ButtonController : MonoBehaviour
{
    /// <summary>
    /// Runs whenever a scene holding this object loads, so a time scale of zero left by pausing or
    /// by a failed timer does not carry into the new scene.
    /// </summary>
    private void Awake(){
        // Resume time (it gets freezed by pausing the game)
        Time.timeScale= 1f ;
    }

    public void StartGame(){
        SceneManager.LoadScene("FirstLevel");
    }

    public void LeaveGame(){
        Application.Quit();
    }

    public void Settings(){
        SceneManager.LoadScene("Settings");
    }

    public void BackToMenu(){
        SceneManager.LoadScene("Menu");
    }

    public void RestartLevel1(){
        SceneManager.LoadScene("FirstLevel");
    }

    public void RestartLevel2(){
        SceneManager.LoadScene("SecondLevel");
    }

    public void RestartLevel3(){
        SceneManager.LoadScene("ThirdLevel");
    }
}
