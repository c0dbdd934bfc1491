/*
 * Manages the resolution and fullscreen options, stores both in PlayerPrefs and applies them with
 * Screen.SetResolution. Start restores the saved resolution string and moves the dropdown to match
 * it, then applies the saved fullscreen flag. UpdateResolution and UpdateFullscreen respond to UI
 * changes by saving and applying the new values. OpenSettings and CloseSettings swap which of the
 * two panels is visible.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class Settings : MonoBehaviour
{
    [SerializeField] TMP_Dropdown ResolutionsDP;
    [SerializeField] Toggle FullscreenToggle;
    [SerializeField] GameObject MenuOptions;
    [SerializeField] GameObject SettingsOptions;
    
   
    void Update()
    {
        
    }

    public void SetResolution(string res){
        
        Debug.Log(res);

        // Expects "WIDTHxHEIGHT"; "1280x720" splits into 1280 and 720. A string with no x, or with
        // non-numeric parts, makes the indexing or int.Parse throw.
        string[] ResSplit = res.Split(new string[] {"x"}, System.StringSplitOptions.None);

        Debug.Log(ResSplit[0]);

        // Uses the toggle's current state, so in Start the fullscreen mode set here holds only
        // until the fullscreen block below applies the saved value.
        Screen.SetResolution( int.Parse(ResSplit[0]) ,int.Parse(ResSplit[1]),FullscreenToggle.isOn );
    
    }

    void Start() {
    
        if(PlayerPrefs.HasKey("Resolution")){

            SetResolution( PlayerPrefs.GetString("Resolution")); //Sets resolution

            
            // Selects the first dropdown entry whose text matches the saved string; if none
            // matches, the dropdown keeps its current value.
            for (int i = 0; i < ResolutionsDP.options.Count; i++){

                if(ResolutionsDP.options[i].text == PlayerPrefs.GetString("Resolution")){

                    ResolutionsDP.value = i;
                    break;
                }
            }

        } else {

            SetResolution("1280x720"); //Sets resolution
            // Assumes the option at index 2 is the 1280x720 entry.
            ResolutionsDP.value =  2;
        }

            if(PlayerPrefs.HasKey("Fullscreen")){

                Debug.Log(PlayerPrefs.GetInt("Fullscreen"));

                if(PlayerPrefs.GetInt("Fullscreen") == 1){

                //Makes the screen fullscreen

                Screen.SetResolution(Screen.width , Screen.height, true);
                FullscreenToggle.isOn = true;
                }

                else{

                    //Deactivates fullscreen
                    Screen.SetResolution(Screen.width , Screen.height, false);
                    FullscreenToggle.isOn = false;
                }

            } else {
                Screen.SetResolution(Screen.width , Screen.height, false);
                 FullscreenToggle.isOn = false;
            }

    }

    public void UpdateResolution(){

        PlayerPrefs.SetString("Resolution",ResolutionsDP.options[ResolutionsDP.value].text);
        SetResolution(ResolutionsDP.options[ResolutionsDP.value].text);
    }

     public void UpdateFullscreen(){
        //Note: Toggle arguments: On - 1 |||| Off - 0

        if(FullscreenToggle.isOn){

            //Makes the screen fullscreen

            PlayerPrefs.SetInt("Fullscreen",1);

            Screen.SetResolution(Screen.width , Screen.height, true);
        }

        else{

            //Deactivates fullscreen

            PlayerPrefs.SetInt("Fullscreen",0);
            Screen.SetResolution(Screen.width , Screen.height, false);
        }
    }
    
    public void OpenSettings(){
        MenuOptions.SetActive(false);
        SettingsOptions.SetActive(true);
    }

    public void CloseSettings(){
        MenuOptions.SetActive(true);
        SettingsOptions.SetActive(false);
    }
}
