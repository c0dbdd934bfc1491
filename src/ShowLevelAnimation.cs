/*
 * Plays a level intro. It freezes the player, the timer and the enemies through shared static
 * flags, then pans and zooms the Cinemachine camera to LevelPosition. It flashes the door light
 * three times, brings the camera back, then hands control back and hides the level text. It also
 * saves the current build index as SavedLevel, so MenuScript's Load Game resumes at this level.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Cinemachine;
using UnityEngine.Experimental.Rendering.Universal;
using DG.Tweening;
using TMPro;

public class ShowLevelAnimation : MonoBehaviour
{

    [SerializeField] Vector3 StartPosition;
    [SerializeField] Vector3 LevelPosition;
    [SerializeField] float OrtoSize;
    [SerializeField] CinemachineVirtualCamera VCam;
    [SerializeField] Transform Player;
    [SerializeField] Light2D Door;
    [SerializeField] TextMeshPro LevelText;

    // Start is called before the first frame update
    void Start()
    {
        StartCoroutine(Cutscene());

        PlayerPrefs.SetInt("SavedLevel",UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex);
    }

    IEnumerator Cutscene(){
        PlayerController.PlayersCanMove = false;
        TimerScript.StartTime = false;
        EnemyBehaviour.EnemyCanMove = false;
        // The serialized value is overwritten with the camera's current position, so the return
        // pan goes back to wherever the camera started.
        StartPosition = VCam.transform.position;
        yield return new WaitForSeconds(1f);
        VCam.LookAt = null;
        VCam.transform.DOMove(LevelPosition,1f);
        float t =0;
        while (t < 1f){
            t+= Time.deltaTime;
            // The lens size moves linearly from 10 toward OrtoSize over about one second,
            // alongside the one-second DOMove; with OrtoSize 6, t = 0.5 gives 8. On the last frame
            // t can pass 1 and overshoot slightly.
            VCam.m_Lens.OrthographicSize = 10f + (OrtoSize - 10f) * t ;
            yield return 0;
        }
        yield return new WaitForSeconds(1f);
        // Each rise or fall at 5 units per second takes about 0.8 seconds, so the three flashes
        // last roughly 4.8 seconds.
        while(Door.intensity < 4){
            Door.intensity += 5f * Time.deltaTime;
            yield return 0;
        }

        while(Door.intensity > 0){
            Door.intensity -= 5f * Time.deltaTime;
            yield return 0;
        }

        while(Door.intensity < 4){
            Door.intensity += 5f * Time.deltaTime;
            yield return 0;
        }

        while(Door.intensity > 0){
            Door.intensity -= 5f * Time.deltaTime;
            yield return 0;
        }

        while(Door.intensity < 4){
            Door.intensity += 5f * Time.deltaTime;
            yield return 0;
        }

        while(Door.intensity > 0){
            Door.intensity -= 5f * Time.deltaTime;
            yield return 0;
        }

        VCam.transform.DOMove(StartPosition , 1f);
        t = 0;
        while (t < 1f){
            t+= Time.deltaTime;
            VCam.m_Lens.OrthographicSize = OrtoSize - (OrtoSize - 10f) * t ;
            yield return 0;
        }

        yield return new WaitForSeconds(1f);

        VCam.Follow = Player;

        Door.intensity = 1f;
        Door.color = Color.red;
        PlayerController.PlayersCanMove = true;
        TimerScript.StartTime = true;
        EnemyBehaviour.EnemyCanMove = true;

        LevelText.gameObject.SetActive(false);

        
    
      
    
    

    }
}
