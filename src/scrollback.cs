/*
 * Scrolls this object's texture vertically. The offset comes from elapsed time rather than adding
 * up per call, e.g. -0.5 at ten seconds.
 */
using UnityEngine;

public class scrollBack : MonoBehaviour
{
    private float scrollSpeed = -0.05f;

    void Start ()
    {
        InvokeRepeating("scrollIt",0.08f,0.08f);
    }

    void scrollIt ()
    {
        float offset = Time.time * scrollSpeed;
        GetComponent<Renderer>().material.SetTextureOffset ("_MainTex", new Vector2(0f,offset));
    }
}
