/*
 * Moves an enemy shot along its own downward axis at a level-based speed.
 */
using UnityEngine;

public class alienShot : MonoBehaviour
{

	float shotSpeed = 19;
	void Start(){
		// Integer division: level 7 gives 8+2 = 10, capped at 17.
		shotSpeed = 8+setup.level/3;
		if(shotSpeed>17){
			shotSpeed = 17;
		}
	}
	void Update(){
		transform.Translate(Vector3.up * Time.deltaTime * -shotSpeed);
	
	}
}
