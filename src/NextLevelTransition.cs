/*
 * A trigger that fades to the next scene in build order when any 2D collider enters it.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class NextLevelTransition : MonoBehaviour
{
    [SerializeField] TimerScript Timer;
    bool Entered;

    private void OnTriggerEnter2D (Collider2D collision)
    {
        // Entered stops further contacts from starting more loads.
        if(Entered) return;

        Entered = true;
        
        Debug.Log(SceneManager.GetActiveScene().buildIndex + 1);
        TransitionScript.Instance.LoadLevel(SceneManager.GetActiveScene().buildIndex + 1);
    }
}
