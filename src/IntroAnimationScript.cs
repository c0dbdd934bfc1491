/*
 * Plays a timed intro cutscene from one coroutine, swapping sprites on a SpriteRenderer and
 * playing voice lines and sound effects, then asks TransitionScript to fade into build index 2.
 * Pressing Escape skips straight to that same load, and the skipping flag makes the skip fire only
 * once. The audio sources are picked by component order, so the object needs at least five
 * AudioSource components. Pictures must have at least six entries and Voices at least five.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class IntroAnimationScript : MonoBehaviour
{
    AudioSource MainSound;
    [SerializeField] AudioClip[] Voices;
    AudioSource Ambient;
    AudioSource Coffee;
    AudioSource PowerCut;
    AudioSource TelephoneSound;
    SpriteRenderer Picture;
    [SerializeField] Sprite[] Pictures;
    bool skipping;
    // Start is called before the first frame update
    void Start()
    {
        // Each role comes from the AudioSource components' order on this object; index 0 carries
        // every voice clip.
        MainSound = GetComponents<AudioSource>()[0];
        Ambient = GetComponents<AudioSource>()[1];
        Coffee = GetComponents<AudioSource>()[2];
        PowerCut = GetComponents<AudioSource>()[3];
        TelephoneSound = GetComponents<AudioSource>()[4];
        Picture = GetComponent<SpriteRenderer>();

        StartCoroutine(Cutscene());
    }

    IEnumerator Cutscene()
    {
        Coffee.Play();

        yield return new WaitForSeconds(5f);
        Picture.sprite = Pictures[1];

        yield return new WaitForSeconds(2f);
        PowerCut.Play();
        // A null sprite draws nothing, so the picture goes blank while the power-cut sound plays.
        Picture.sprite = null;

        yield return new WaitForSeconds(0.3f);
        Picture.sprite = Pictures[2];
        MainSound.clip = Voices[0];
        MainSound.Play();

        yield return new WaitForSeconds(1f);
        PowerCut.Play();
        Picture.sprite = null;

        yield return new WaitForSeconds(2f);
        MainSound.clip = Voices[1];
        MainSound.Play();

        Picture.sprite = Pictures[3];

        yield return new WaitForSeconds(3.3f);
        Picture.sprite = Pictures[4];
        TelephoneSound.Play();

        yield return new WaitForSeconds(1.5f);
        Picture.sprite = Pictures[5];
        MainSound.clip = Voices[2];
        MainSound.Play();

        yield return new WaitForSeconds(3f);
        MainSound.clip = Voices[3];
        MainSound.Play();

        yield return new WaitForSeconds(5.9f);
        MainSound.clip = Voices[4];
        MainSound.Play();

        yield return new WaitForSeconds(3.1f);
        TransitionScript.Instance.LoadLevel(2);

    }

    // Update is called once per frame
    void Update()
    {
        // The skip does not stop the Cutscene coroutine, which keeps running until the scene is
        // replaced.
        if (Input.GetKeyDown(KeyCode.Escape) && skipping == false){
            skipping = true;
            TransitionScript.Instance.LoadLevel(2);
        }
    }
}
