/*
 * Each physics step, pulls each active object tagged "grav" toward this object by adding a force
 * to its Rigidbody2D at this object's position.
 */
using UnityEngine;

public class grav : MonoBehaviour
{
    GameObject[] gravItems;
    public float gravStren = 1.0f;


    void Start()
    {

    }

    void FixedUpdate()
    {
        gravItems = GameObject.FindGameObjectsWithTag("grav");
        foreach (GameObject item in gravItems)
        {
            // The offset vector has length d, so dividing by d^4 leaves a pull of 1000 * gravStren
            // / d^3; at d = 2 that is 125 * gravStren.
            float distanceToTheFourth = Mathf.Pow(Vector2.Distance(gameObject.transform.position,item.transform.position),4);
            var pullScale = 1000.0f/distanceToTheFourth;
            Vector2 pullVector = -(item.transform.position - gameObject.transform.position) * pullScale * gravStren;
            item.GetComponent<Rigidbody2D>().AddForceAtPosition(pullVector,transform.position);	
        }

    }



}
