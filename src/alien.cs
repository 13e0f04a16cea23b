/*
 * Drives one enemy ship. After a level-dependent delay it rolls for a dive every half second.
 * While diving it falls and spins on its own; otherwise it circles a point below itself at its
 * row's shared speed in setup.rowSpeed. Each frame it may fire a randomly tilted shot. Hitting the
 * side colliders reverses either its own dive or the whole row.
 */
using System;
using UnityEngine;

public class alien : MonoBehaviour
{
	bool dive;

	float diveYSpeed;
	float diveXSpeed;
	float diveRot;

	public int rowNum;


	GameObject shot1;
	GameObject shot2;
	GameObject shotClone;
	void Start(){
		shot1 = (GameObject)Resources.Load("alienShot1",typeof(GameObject));
		shot2 = (GameObject)Resources.Load("alienShot2",typeof(GameObject));
		// Ten seconds minus the level, never below one; level 4 waits 6 seconds, level 12 waits 1.
		int firstDiveDelay = 10-setup.level;
		if(firstDiveDelay<1){
			firstDiveDelay = 1;
		}
		InvokeRepeating("startDive", firstDiveDelay ,0.5f);
	}
	
	void startDive(){
		// Integer Random.Range excludes its maximum, so this is a one-in-ten chance per
		// half-second check.
		if(UnityEngine.Random.Range(0,10)==1){
			dive = true;
			diveYSpeed =0.1f;
			diveXSpeed = UnityEngine.Random.Range(-0.1f,0.1f);
			diveRot = 150f;
			// This replaces the 150 above with -500 to 400 in steps of 100; 0 gives no spin.
			diveRot = UnityEngine.Random.Range(-5,5)*100;
		}

		//reuse if off bottom of screen

		if(transform.position.y<-10){
			transform.position = new Vector3(UnityEngine.Random.Range(-2f,2f),11f,0);
		}
	}

	void Update(){

		// Values 1 to shootTime-1, so each frame fires with chance 1/(shootTime-1).
		if(UnityEngine.Random.Range(1,setup.shootTime)==1){
			fire();

		}

		if(dive){
			transform.position = new Vector3(transform.position.x+diveXSpeed,transform.position.y-diveYSpeed,transform.position.z);
			transform.Rotate (Vector3.forward,diveRot*Time.deltaTime);
		}else{
			// All ships in a row read the same speed, so the row swings together.
			transform.RotateAround(new Vector3(0,transform.position.y-5,0),Vector3.forward,
				setup.rowSpeed[rowNum]*Time.deltaTime);
		}

	}

	void fire(){
		if(setup.gameState==2 || Time.timeScale==0){
			return;
		}
		if(UnityEngine.Random.Range(0,2)==1){

			shotClone = (GameObject)Instantiate(shot2, new Vector3(transform.position.x,transform.position.y,1), Quaternion.Euler(0,0,UnityEngine.Random.Range(-20,20)));
			Destroy(shotClone,2);
		}
			else{
			shotClone = (GameObject)Instantiate(shot1, new Vector3(transform.position.x,transform.position.y,1), Quaternion.Euler(0,0,UnityEngine.Random.Range(-20,20)));
			Destroy(shotClone, 2);
			}
	}

	void OnTriggerEnter2D(Collider2D coll){
		if(coll.gameObject.name=="left"){

			if(dive){
				diveXSpeed = Mathf.Abs(diveXSpeed);
				diveRot = -diveRot;
			}else{
			// The whole row's sign flips, turning every ship in it back from the left edge.
			setup.rowSpeed[rowNum] = -Mathf.Abs(setup.rowSpeed[rowNum]);
			}
		}
		if(coll.gameObject.name=="right"){
			if(dive){
				diveXSpeed = -Mathf.Abs(diveXSpeed);
				diveRot = -diveRot;
			}else{
				setup.rowSpeed[rowNum] = Mathf.Abs(setup.rowSpeed[rowNum]);
			}

		}
	}

}
