/*
 * Physics-driven enemy shot that spins via torque, starts moving along its local down axis, and
 * has its speed clamped each physics step.
 */
using UnityEngine;

public class alienShot2 : MonoBehaviour
{

	const float maxSpeed = 12;
	const float shotSpeed = 10;

	void Start(){
		GetComponent<Rigidbody2D>().AddTorque(9000);
		GetComponent<Rigidbody2D>().velocity = -transform.up*shotSpeed;
	}
	void FixedUpdate ()
	{
		// Keeps the speed at most 12 while leaving the direction unchanged.
		if (GetComponent<Rigidbody2D>().velocity.magnitude > maxSpeed)
		{
			GetComponent<Rigidbody2D>().velocity = GetComponent<Rigidbody2D>().velocity.normalized * maxSpeed;
		}

	}


}
