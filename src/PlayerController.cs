/*
 * Moves the player through a Rigidbody2D, turns it toward the mouse and runs a battery-limited
 * phone light. Update reads input and stores a velocity, and FixedUpdate applies it and picks the
 * walk or idle animation. Shared static flags gate all of this, and CameraRotation remaps the
 * input when the camera is rotated.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerController : MonoBehaviour
{
    Rigidbody2D RB;
    [SerializeField] float PlayerSpeed;
    public static bool PlayersCanMove = false;
    public static bool PlayerCanRotate = true;
    public static int CameraRotation = 0;
    [SerializeField] Animator Anim;
    [SerializeField] float Battery = 1f;
    [SerializeField] float BatteryDropRate;
    [SerializeField] GameObject TelephoneLight;
    [SerializeField] Image BatteryLife;
    [SerializeField] AudioSource FlashlightSound;
    Vector2 MovementVelocities;


    public GameObject GameController;

    

    


    // Start is called before the first frame update


    void Start()
    {
        // The lookup is by name, so the scene needs an object called exactly GameController that
        // carries that component.
        GameController = GameObject.Find("GameController");

        RB = GetComponent<Rigidbody2D>();

        // CameraRotation is static, so it is reset here to keep one level's value from carrying
        // into the next.
        CameraRotation = 0;
    }

    // Update is called once per frame
   void Update()
    {

        if (GameController.GetComponent<GameController>().IsPaused == true){
            return;
        }

        if(!PlayersCanMove) return;





        // Light
        if(Input.GetButton("Light") && Battery > 0){

            // The sound plays only on the frame the light switches on, not while the button is
            // held.
            if(!TelephoneLight.activeSelf){
                FlashlightSound.Play();
            }

            TelephoneLight.SetActive(true);
            Battery -= Time.deltaTime * BatteryDropRate;
        }

        else{
            TelephoneLight.SetActive(false);
        }

        if(Battery < 0) Battery = 0;

        //Player rotation
        if(CameraRotation % 4 == 0){
            MovementVelocities.x = Input.GetAxis("Horizontal") * PlayerSpeed;
            MovementVelocities.y = Input.GetAxis("Vertical") * PlayerSpeed ;
        }

        else if (CameraRotation % 4 == 1){
            // Each quarter turn rotates the input vector by 90 degrees; at 1, pressing right
            // (Horizontal 1) gives velocity (0, PlayerSpeed).
            MovementVelocities.x = -1f * Input.GetAxis("Vertical") * PlayerSpeed;
            MovementVelocities.y = Input.GetAxis("Horizontal") * PlayerSpeed ;
        }


        else if (CameraRotation % 4 == 2){
            MovementVelocities.x = -1f * Input.GetAxis("Horizontal") * PlayerSpeed;
            MovementVelocities.y = -1f * Input.GetAxis("Vertical") * PlayerSpeed ;
        }

        else if (CameraRotation % 4 == 3){
            MovementVelocities.x = Input.GetAxis("Vertical") * PlayerSpeed;
            MovementVelocities.y = -1f * Input.GetAxis("Horizontal")* PlayerSpeed ;
        }
 


        // Flashlight rotation

        Vector3 difference = Input.mousePosition - Camera.main.WorldToScreenPoint(transform.position);

        float angle = Mathf.Atan2(difference.y , difference.x)*Mathf.Rad2Deg;

        // Adds 90 degrees to the aim angle for each quarter turn of CameraRotation.
        transform.rotation = Quaternion.AngleAxis(angle + CameraRotation % 4 * 90 , Vector3.forward);

        // Battery is counted in whole steps of 0.125 and shown in sevenths; Battery 0.3 gives
        // (int)2.4 = 2, so the fill is 2/7.
        BatteryLife.fillAmount = (int) (Battery/ (0.25f/2)) * (1f/7);


    }

    void FixedUpdate(){
        if(!PlayersCanMove) return;
        RB.velocity = MovementVelocities;

        if(RB.velocity.magnitude > 0.05f){
            Anim.Play("PlayerWalk",0);
        }

        else{
            Anim.Play("PlayerIdle",0);
        }
    }

    
}
