/*
 * Counts TimeLeft down once the static StartTime flag is set and shows it to one decimal place.
 * When it drops below zero, it shows the restart panel, freezes time and marks the game paused
 * through GameController.
 */
using UnityEngine;
using TMPro;

public class TimerScript : MonoBehaviour
{

    public float TimeLeft = 20;
    public static bool StartTime;
    TextMeshProUGUI Timer;
    public GameObject RestartLevel;

    public GameObject GameController;

    AudioSource YouFail;

   


    void Awake(){
        YouFail = GetComponent<AudioSource>();
        StartTime = false;
        GameController = GameObject.Find("GameController");

         Timer = GetComponent<TextMeshProUGUI>();

        Timer.text = (Mathf.Round(TimeLeft * 10 ) / 10).ToString("0.0");
    }

    public void SetTime(int Time){
        TimeLeft = Time;
    }

    // Update is called once per frame
    void Update()
    {

        if(!StartTime){

            return;
        }
        if (TimeLeft >= 0){
            TimeLeft -= Time.deltaTime;

            Timer.text = (Mathf.Round(TimeLeft * 10 ) / 10).ToString("0.0");
        }

        else{
            
            // The fail sound plays only on the first failing frame, while the panel is still
            // inactive; later frames only set the same state again.
            if(!RestartLevel.activeSelf) YouFail.Play();
            RestartLevel.SetActive(true);
            Time.timeScale= 0f ;
            
            GameController.GetComponent<GameController>().TimeStop();
            
            
        }
    }
}
