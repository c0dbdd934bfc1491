/*
 * Drives the main menu: it shows Load Game only when a SavedLevel key exists, and it starts,
 * resumes or returns through TransitionScript's curtain fades.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class MenuScript : MonoBehaviour
{
    [SerializeField] GameObject LoadGameButton;
    // Start is called before the first frame update
    void Start()
    {
        TransitionScript.Instance.pullCurtainsOut();
        if (PlayerPrefs.HasKey("SavedLevel")){
            LoadGameButton.SetActive(true);
        }
        else{
            LoadGameButton.SetActive(false);
        }
    }

    public void StartGame(){
        // A new game saves build index 2 as the resume point while it loads index 1 first.
        PlayerPrefs.SetInt("SavedLevel",2);
        StartCoroutine(LoadGame(1));
    }

    public void LoadGame(){
        TransitionScript.Instance.LoadLevel(PlayerPrefs.GetInt("SavedLevel"));
    }

    public void BackToMenu(){
        StartCoroutine(LoadGame(0));
    }
    
    public void QuitGame(){
        Application.Quit();
    }

     /// <summary>
     /// Fades to black and waits a fixed two seconds, not the fade's actual length, before loading
     /// by build index.
     /// </summary>
     public static IEnumerator LoadGame(int LevelIndex){
        TransitionScript.Instance.pullCurtainsIn(); ;
        yield return new WaitForSeconds(2f);
        SceneManager.LoadScene(LevelIndex);
    }
}
