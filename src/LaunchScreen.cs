/*
 * Shows a launch screen that loops an idle animation over background sound; a click, Return or the
 * Start button plays the press sound and the out animation and records on the game controller
 * whether input came from the keyboard, and once the animation manager reports out as completed,
 * the Intro scene loads.
 */
using UnityEngine;
using LorriFen.BullJhonson;

public class LaunchScreen : MonoBehaviour {

    AudioSource _audioSource = null;

    //AnimationManager instance
    AnimationManager _animationManager;

    public AudioClip audioPress;
    public AudioClip audioFondo;
    
    void Start() {
         
        // The AudioSource is added at runtime, so none has to be attached in the editor.
        _audioSource = gameObject.AddComponent<AudioSource>();

        //Gets AnimationManager
        _animationManager = GetComponent<AnimationManager>();

        //Assign a function for complete animation handling
        _animationManager.eventCompleted = animationCompleted;

        //Reproduce a animation and loop it
        _animationManager.play ("idle", true);
        _audioSource.PlayOneShot(audioFondo);

    }

    void OnMouseDown(){
        initAnimation();
    }

    // Update is called once per frame
    void Update () {

        if (Input.GetKeyDown(KeyCode.Return)){
            initAnimation();
        }else if (Input.GetButtonDown("Start")){
            // Start is taken as non-keyboard input, so isKeyBoard is stored as false.
            initAnimation(false);
        }
        
        
    }

    private void initAnimation(bool useKeyBoard = true){

        if(audioPress != null){
            _audioSource.loop = true;
            _audioSource.clip = audioPress;
            _audioSource.Play();
        }

       
        _animationManager.play("out", true);

        LorriFen.BullJhonson.GameController.Instance.isKeyBoard = useKeyBoard;

    }





    void animationCompleted (string animationName) {

        // Only completion of out leads on; idle completions are ignored.
        if (animationName == "out") {
            Application.LoadLevel("Intro");
        }
    }
}
