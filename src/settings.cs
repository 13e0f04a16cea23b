/*
 * Runs the settings screen: control mode, sound on or off, the high score, and store and site
 * links. Start reapplies the choices saved in PlayerPrefs (sound on and tilt by default) and then
 * hides the object; showSettings shows it again and the "back" click hides it. Each option has an
 * object pair: the "1" object is the clickable unselected state and the "2" object marks the
 * selected one. Each choice writes setup.controls or setup.soundOn and saves it.
 */
using UnityEngine;
using System.Collections.Generic;

public class settings : MonoBehaviour
{
    public GameObject cam;
    public GameObject left1;
    public GameObject left2;
    public GameObject tilt1;
    public GameObject tilt2;
    public GameObject right1;
    public GameObject right2;
    public GameObject on1;
    public GameObject on2;
    public GameObject off1;
    public GameObject off2;	
    public GameObject buttons;
    public GameObject settingsButton;
    private static Dictionary<string, int> ar;
    public GameObject controlsGroup;
    public GameObject highValue;

    void Start () 
    {
        if(PlayerPrefs.GetInt("sound",1) == 1)
            soundYes();
        else
            soundNo();

        // A saved value other than 1, 2 or 3 leaves the control objects as they are.
        switch (PlayerPrefs.GetInt("controls",1))
        {
        case 1:
            tiltControls();
            break;
        case 2:
            leftControls();
            break;
        case 3:
            rightControls();
            break;
        }

        // On keyboard platforms the saved mode is overridden, and this override is not saved.
        if (setup.platformVersion == 2)
            keyboard();

        // Start has already run by this point, so later activations skip it and keep these
        // settings.
        gameObject.SetActive(false);

    }	

    public void keyboard ()
    {	
        setup.controls = 0;
        buttons.SetActive(false);
        controlsGroup.SetActive(false);

    }

    public void leftControls ()
    {
        // Left and right modes show the on-screen buttons and move the settings button to the
        // other side. Left puts the buttons at x 3.5 and settings at 5; right puts the buttons at
        // 11.5 and settings at -5.
        buttons.SetActive(true);
        left1.SetActive(false);
        left2.SetActive(true);
        tilt1.SetActive(true);
        tilt2.SetActive(false);
        right1.SetActive(true);
        right2.SetActive(false);
        buttons.SetActive(true);
        setup.controls = 2;
        buttons.transform.position = new Vector3(3.5f,-4.8f,0.0f);
        settingsButton.transform.position = new Vector3(5.0f,-9.0f,0.2f);
        PlayerPrefs.SetInt("controls", setup.controls);

    }

    public void rightControls ()
    {
        buttons.SetActive(true);
        left1.SetActive(true);
        left2.SetActive(false);
        tilt1.SetActive(true);
        tilt2.SetActive(false);
        right1.SetActive(false);
        right2.SetActive(true);
        buttons.SetActive(true);
        setup.controls = 3;
        buttons.transform.position = new Vector3(11.5f,-4.8f,0.0f);
        settingsButton.transform.position = new Vector3(-5.0f,-9.0f,0.2f);
        PlayerPrefs.SetInt("controls", setup.controls);

    }

    public void tiltControls ()
    {			
        left1.SetActive(true);
        left2.SetActive(false);
        tilt1.SetActive(false);
        tilt2.SetActive(true);
        right1.SetActive(true);
        right2.SetActive(false);
        buttons.SetActive(false);
        settingsButton.transform.position = new Vector3(5.0f,-9.0f,0.2f);
        setup.controls = 1;
        PlayerPrefs.SetInt("controls", setup.controls);

    }

    public void soundYes ()
    {
        on1.SetActive(false);
        on2.SetActive(true);
        off1.SetActive(true);
        off2.SetActive(false);	
        // The listener volume mutes or unmutes all audio at once.
        AudioListener.volume=1.0f;
        setup.soundOn = 1;
        PlayerPrefs.SetInt("sound", setup.soundOn);

    }

    public void soundNo ()
    {
        on1.SetActive(true);
        on2.SetActive(false);
        off1.SetActive(false);
        off2.SetActive(true);
        AudioListener.volume=0.0f;
        setup.soundOn = 0;
        PlayerPrefs.SetInt("sound", setup.soundOn);

    }

    void Update ()
    {

        // While this screen is active, the high score is pushed and redrawn every frame.
        highValue.GetComponent<numbers>().value = setup.highScore;
        highValue.GetComponent<numbers>().showValue();

        if (Input.GetMouseButtonDown(0)) 
        {
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;
            // Clicks are matched by the name of the hit 3D collider. Only the unselected "1"
            // objects are listed, so clicking the current choice does nothing.
            if (Physics.Raycast(ray, out hit)) 
            {	
                switch (hit.transform.name)
                {
                case "left1":leftControls();break;
                case "right1":rightControls();break;
                case "tilt1":tiltControls();break;
                case "on1":soundYes();break;
                case "off1":soundNo();break;

                case "getpro":
                    // Platforms without a case open nothing: "getpro" does nothing on 1, 4 and 5,
                    // and "more" does nothing on 5.
                    switch (setup.platformVersion)
                    {
                    case 0:
                    case 2:
                        Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.starDestroyersPro");
                        break;
                    case 3:
                        Application.OpenURL("https://itunes.com/apps/examplestudio/appname?at=starDestroyersPro"); 
                        break;
                    }
                    break;

                case "more":
                    switch (setup.platformVersion)
                    {
                    case 0:
                    case 1:
                    case 2:
                        Application.OpenURL("https://play.google.com/store/apps/developer?id=examplestudio");
                        break;
                    case 3:
                    case 4:
                        Application.OpenURL("http://itunes.com/examplestudio"); 
                        break;
                    }
                    break;

                case "www":
                    Application.OpenURL("http://www.studio.example");
                    break;

                case "back":				
                    // Returns the camera to the game view and hides this screen.
                    cam.transform.position = new Vector3 (0.0f,0.0f, -9.31f);
                    gameObject.SetActive(false);
                    break;
                }
            }	
        }

    }
}
