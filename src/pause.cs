/*
 * Clicking this object pauses or resumes the game through the time scale. While paused it is
 * enlarged at the screen centre, and on resume it returns to its corner.
 */
using UnityEngine;

public class pause : MonoBehaviour
{


    void Start ()
    {
    }

    void OnMouseDown ()
    {
        // Clicks are ignored in gameState 0 or 2.
        if (setup.gameState == 0 || setup.gameState == 2)
            return;

        if (Time.timeScale == 1.0f)
        {
            gameObject.transform.position = new Vector3 (0.0f,0.0f,0.0f);
            gameObject.transform.localScale = new Vector3 (4.0f,4.0f,1.0f);
            Time.timeScale = 0.0f;
        }
        else
        {
            gameObject.transform.position = new Vector3 (5.5f,6.4f,0.0f);
            gameObject.transform.localScale = new Vector3 (1.15f,1.15f,1.0f);
            Time.timeScale = 1.0f;
        }
    }
}
