/*
 * Drives a player shot that shrinks and is speed-capped each physics step and removes itself after
 * one second. On hitting an alien it adds 35 points, shows an explosion and can award an extra
 * life.
 */
using UnityEngine;

public class myShot : MonoBehaviour
{
    public GameObject killShip;
    public GameObject shotOnShot;
    public GameObject littleShip;
    public GameObject bonus;

    float fade = 0.99f;
    float maxSpeed = 20.0f;

    void Start()
    {
        Invoke("endShot", 1.0f);
    }

    void endShot()
    {
        Destroy(gameObject);
    }

    void FixedUpdate()
    {
        // The shot shrinks by 1% per step, so it is about 0.6 of its size after 50 steps.
        transform.localScale *= fade;

        if (GetComponent<Rigidbody2D>().velocity.magnitude > maxSpeed)
            GetComponent<Rigidbody2D>().velocity = GetComponent<Rigidbody2D>().velocity.normalized * maxSpeed;		
    }


    void OnCollisionEnter2D(Collision2D collision) 
    {
        if (collision.gameObject.tag == "alien") 
        {
            int oldScore = setup.score;
            Destroy(Instantiate(killShip,collision.gameObject.transform.position,transform.rotation),1.0f);	
            setup.score = setup.score + 35;
            // A life is awarded when the score crosses a multiple of 5000 while under 11000. For
            // example, 4980 to 5015 gives quotients 0 and 1, so at most two lives come this way,
            // at 5000 and 10000.
            if (oldScore / 5000 != setup.score / 5000 && setup.score < 11000)
            {
                setup.lives++;
                // The spare-life icon goes at x = 7.4 - lives * 0.8, which is 4.2 for four lives.
                Instantiate(littleShip,new Vector3(7.4f-setup.lives*0.8f, -9.5f, 0.0f),Quaternion.identity);
                Destroy(Instantiate(bonus), 0.7f);
            }
                
            Destroy(gameObject);
            Destroy(collision.gameObject);
        }
    }	
}
