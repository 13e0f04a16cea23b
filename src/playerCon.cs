/*
 * Moves the player ship sideways from tilt, on-screen arrows or keys, depending on
 * setup.platformVersion and setup.controls, and fires shots. A hit takes a life and restarts a
 * fade-in during which the ship cannot collide. The last hit ends the run by setting
 * setup.gameState to 4, which setup.Update picks up to save the high score and return to the menu.
 * Each frame, the x position is clamped to between -6 and 6.
 */
using UnityEngine;

public class playerCon : MonoBehaviour
{	
    public static int moveSpeed = 10;
    public GameObject myShot;
    public GameObject leftBarrel;
    public GameObject rightBarrel;
    public AudioClip dead;	
    float fireDelay = 0.3f;

    int shotSpeed = 20;
    private GameObject myShotClone;
    private float nextShotTime;
    public GameObject killPlayer;
    public GameObject startButton;
    private bool stopMoving;
    private float tiltAngle;
    private float origY;

    void Start ()
    {
        origY = transform.position.y;
    }


    void Update ()
    {
        if (setup.gameState == 0)
            return;

        // After a hit the alpha is set to 0 and climbs 0.005 per frame, so about 200 frames pass
        // before the collider is switched back on.
        if (gameObject.GetComponent<Renderer>().material.color.a < 1.0f)
        {
            gameObject.GetComponent<Renderer>().material.color = new Color (1.0f,1.0f,1.0f,gameObject.GetComponent<Renderer>().material.color.a+0.005f);
            if (gameObject.GetComponent<Renderer>().material.color.a >= 1.0f)
                gameObject.GetComponent<Collider2D>().enabled = true;
        }
        // platformVersion 2 reads the keyboard; every other value uses touch, in the mode chosen
        // by setup.controls.
        switch (setup.platformVersion)
        {
        default:
            if (setup.controls == 1)  //tilt
            {
                // tiltAngle is never assigned in this class, so it stays 0 and any sideways tilt
                // moves the ship. Speed is moveSpeed * 4 * acceleration.x, e.g. 10 * 4 * 0.25 =
                // 10.
                if (Input.acceleration.x > tiltAngle)
                {
                    GetComponent<Rigidbody2D>().velocity = transform.right * moveSpeed * (Input.acceleration.x*4);
                }	
                else if (Input.acceleration.x < -tiltAngle)
                {
                    GetComponent<Rigidbody2D>().velocity = transform.right * moveSpeed * (Input.acceleration.x*4);
                }
                else
                {
                    GetComponent<Rigidbody2D>().velocity = transform.right * 0;
                }	
                // In tilt mode any touch fires, subject to the checks in fire.
                if (Input.touchCount > 0)
                    fire();
            }
            else //buttons
            {
                // The ship stops unless some held touch is on an arrow, and a touch that hits no
                // collider fires instead.
                stopMoving = true;
                foreach (Touch touch in Input.touches) 
                {	  
                    if (touch.phase != TouchPhase.Ended) 
                    {
                        Ray ray = Camera.main.ScreenPointToRay(touch.position);
                        RaycastHit hit;
                        // This is a 3D raycast, so the arrows need 3D colliders; they are matched
                        // by object name.
                        if (Physics.Raycast(ray, out hit)) 
                        {
                            if (hit.transform.name == "leftarrow")
                            {
                                GetComponent<Rigidbody2D>().velocity = transform.right * (-moveSpeed);
                                stopMoving = false;
                            }
                            else if (hit.transform.name == "rightarrow")
                            {	
                                GetComponent<Rigidbody2D>().velocity = transform.right * moveSpeed;
                                stopMoving = false;
                            }	
                        }
                        else
                        {
                            fire();
                        }
                    }
                }		
                if (stopMoving)
                    GetComponent<Rigidbody2D>().velocity = transform.right * 0;
            }
            break;


        case 2:
            if (Input.GetKey(KeyCode.Space)) 
            {
                fire ();
            }
            //left and right controls
            if (Input.GetKey(KeyCode.RightArrow))
            {
                GetComponent<Rigidbody2D>().velocity = transform.right * moveSpeed;
            }
            else if (Input.GetKey(KeyCode.LeftArrow))
            {
                GetComponent<Rigidbody2D>().velocity = transform.right * (-moveSpeed);
            }
            else
            {
                GetComponent<Rigidbody2D>().velocity = transform.right * 0;
            }	
            break;
        }

        // The clamp runs after velocity is set, so the ship is snapped back to the edge rather
        // than stopped before reaching it.
        if (transform.position.x < -6.0f)
        {
            transform.position = new Vector2(-6.0f,transform.position.y);
        }
        if (transform.position.x > 6.0f)
        {
            transform.position = new Vector2(6.0f,transform.position.y);
        }
    }

    /// <summary>
    /// Shots are limited to one per fireDelay (0.3 s). They are blocked while the ship is less than
    /// half faded in or when setup.level is below 1. Each shot starts 1.17 above the ship, moving
    /// up at shotSpeed.
    /// </summary>
    public void fire ()
    {
        if (Time.time < nextShotTime || gameObject.GetComponent<Renderer>().material.color.a < 0.5f || setup.level < 1)
            return;
        myShotClone = (GameObject) Instantiate(myShot, new Vector3(transform.position.x,transform.position.y+1.17f,transform.position.z), transform.rotation);
        nextShotTime = Time.time + fireDelay;
        myShotClone.GetComponent<Rigidbody2D>().velocity = myShotClone.transform.up * shotSpeed;
    }

    void OnCollisionEnter2D(Collision2D coll) 
    {
        // Contact with objects tagged "edge" or named "rubberbullet(Clone)" is ignored; anything
        // else is destroyed and costs a life.
        if (coll.gameObject.tag != "edge" && coll.gameObject.name != "rubberbullet(Clone)")
        {
            Destroy(coll.gameObject);
            Destroy(Instantiate(killPlayer,transform.position,transform.rotation),2.0f);

            setup.lives--;

            if (setup.lives > 0)
            {
                // One spare-life icon is removed, and the ship is hidden, made uncollidable and
                // reset to its start height. This starts the fade-in handled in Update.
                Destroy(GameObject.FindWithTag("littleShip"));
                gameObject.GetComponent<Collider2D>().enabled = false;
                gameObject.GetComponent<Renderer>().material.color = new Color (1.0f,1.0f,1.0f,0.0f);
                gameObject.transform.position = new Vector3(gameObject.transform.position.x,origY,gameObject.transform.position.z);
            }
            else
            {
                // setup.timeDied lets showSettings hold off the settings screen for two seconds
                // after death.
                setup.gameState = 0;
                setup.timeDied = Time.time;

                startButton.SetActive(true);
                setup.gameState = 4;

                // Deactivating the ship stops its Update until setup.nextLevel activates it again.
                gameObject.SetActive(false);
            }
        }	

    }

}
