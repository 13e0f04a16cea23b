/*
 * Clicking this object opens the settings screen by activating it and moving the camera to x -19.
 * This is skipped within two seconds of a death; a timeDied of 0 means no death yet.
 */
using UnityEngine;

public class showSettings : MonoBehaviour
{
    public GameObject cam;
    public GameObject settings;

    void Start ()
    {

    }

    void OnMouseUp ()
    {
        switch (setup.platformVersion)
        {
        case 0:
        case 3:
            break;
        case 5:
            break;
        }

        if (setup.timeDied + 2.0f < Time.time || setup.timeDied == 0.0f)
        {
            settings.SetActive(true);
            cam.transform.position = new Vector3 (-19.0f,0.0f, -10.0f);
        }
    }
}
