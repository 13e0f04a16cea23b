/*
 * Plays one of the first five otherClip entries at random, so otherClip needs at least five clips.
 */
using UnityEngine;

public class randBang : MonoBehaviour
{
    public AudioClip[] otherClip;

    void Start ()
    {
        gameObject.GetComponent<AudioSource>().clip = otherClip[Random.Range(0,5)];
        gameObject.GetComponent<AudioSource>().Play();	
    }
}
