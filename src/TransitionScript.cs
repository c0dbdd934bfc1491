/*
 * A single shared instance fades a full-screen Image to black and back by changing its alpha by
 * TransitionTime per second. loadLevel fades to black and then loads a scene by build index. Start
 * fades out, so every scene holding this object opens from black. Other scripts reach it through
 * Instance.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class TransitionScript : MonoBehaviour
{
    
    // Singleton
    public static TransitionScript Instance;
    // Singleton

    [SerializeField] float TransitionTime;

    [SerializeField] Image Fade;


    private void Awake() {
        
        // Singleton
        if(Instance == null){
            Instance = this;
        }
        else{
            // Destroy(this) removes only this component and leaves its GameObject and Image in
            // place.
            Destroy(this);
        }
        // Singleton

        
    }

    private void Start() {
        
        pullCurtainsOut();
    }


    public IEnumerator PullCurtainsIn(){
        // Pulls the curtains (or in the case of the game, fades to black)

        Fade.enabled = true;

        while(Fade.color.a < 1f){
                // Alpha rises by TransitionTime per second, so TransitionTime 2 fills the screen
                // in half a second. With timeScale at zero, deltaTime is zero and the fade does
                // not advance.
                Fade.color = new Color(Fade.color.r, Fade.color.g, Fade.color.b, Fade.color.a +  TransitionTime * Time.deltaTime);
                yield return 0;
            }

            Fade.enabled = true;
    }

    public void pullCurtainsIn(){
        StartCoroutine(PullCurtainsIn());
    }

    public void pullCurtainsOut(){
        // Opens the curtains (or in the case of the game, fades from black)
        StartCoroutine(PullCurtainsOut());
    }

    public IEnumerator PullCurtainsOut(){
        Fade.enabled = true;

        while(Fade.color.a > 0f){
                Fade.color = new Color(Fade.color.r, Fade.color.g, Fade.color.b, Fade.color.a -  TransitionTime * Time.deltaTime);
                yield return 0;
            }

            Fade.enabled = false;
    }

    public void LoadLevel(int i ){
        StartCoroutine(loadLevel(i));
    }
    

    public IEnumerator loadLevel(int i){
        Fade.enabled = true;
        while(Fade.color.a < 1f){
                Fade.color = new Color(Fade.color.r, Fade.color.g, Fade.color.b, Fade.color.a +  TransitionTime * Time.deltaTime);
                yield return 0;
            }

            Fade.enabled = true;

        // The load happens only after alpha has reached 1.
        SceneManager.LoadScene(i);
    }
}
