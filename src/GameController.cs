/*
 * Owns the pause flag that PlayerController and TimerScript read; Escape freezes time and shows
 * the pause panel, and BackToGame undoes both.
 */
using UnityEngine;

public class GameController : MonoBehaviour
{

    public bool IsPaused;
    public GameObject Pause;


    private void Awake(){
        IsPaused = false;
        // The flag is static, so it keeps its value across scene loads until something resets it.
        PlayerController.PlayerCanRotate = true;
    }

    // Update is called once per frame
   private void Update(){
        if (Input.GetKeyDown(KeyCode.Escape)) {
            Time.timeScale= 0f ;
            Pause.SetActive(true);
            TimeStop();
        }
    
   }

    public void BackToGame(){
        Time.timeScale= 1f ;
        IsPaused = false;
        Pause.SetActive(false);
    }

    public void TimeStop(){
        IsPaused = true;
    }
}
