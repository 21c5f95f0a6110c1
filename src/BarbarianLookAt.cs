/*
 * Drives an enemy's reaction to the dragon based on its tag: a static enemy slowly turns to face
 * it, and a movable one runs toward it under a CharacterController with simple gravity. Start
 * reads the tag only after one second. Until then, Update does nothing but the idle check within
 * 10 units.
 */
using UnityEngine;
using System.Collections;

public class BarbarianLookAt : MonoBehaviour {

	bool enemyStatic;
	bool enemyMovable;
	public float moveSpeed = 5.0f;
	public Vector3 moveDirection = Vector3.zero;
	// Use this for initialization
	IEnumerator Start () {
		yield return new WaitForSeconds (1);
		if(gameObject.tag == "EnemyMovable")
		{
			enemyMovable = true;
			transform.FindChild("Body").GetComponent<Animation>().Play("run");
		}
		if(gameObject.tag == "EnemyStatic")
		{
			enemyStatic = true;
			if(transform.FindChild("Body") != null)
			{
				transform.FindChild("Body").GetComponent<Animation>().Play("idle");
			}
		}
		if (enemyMovable) {
			transform.FindChild("Body").GetComponent<Animation>().Play("run");
				}
	}
	void Update () {
		if(enemyStatic)
		{
			Vector3 lookDirection = GameObject.FindGameObjectWithTag("Dragon").transform.position - transform.position;
			// Zeroing y keeps the turn to a yaw, so the enemy does not tilt toward a dragon that
			// is above it.
			lookDirection.y = 0;
			Quaternion wantedLookRot = Quaternion.LookRotation(lookDirection);
			transform.rotation = Quaternion.Slerp(transform.rotation, wantedLookRot, Time.deltaTime *1.0f);
		}
		Vector3 dragonPosition = GameObject.FindGameObjectWithTag("Dragon").transform.position ;
		// The dragon's position is set to this enemy's height, so the 10-unit checks measure
		// horizontal distance only.
		dragonPosition.Set (dragonPosition.x,transform.position.y,dragonPosition.z);
		if(enemyMovable && Vector3.Distance(dragonPosition,transform.position) > 10)
		{
			transform.FindChild("Body").GetComponent<Animation>().Play("run");
			if(GetComponent<CharacterController>().enabled == false)
			{
				GetComponent<CharacterController>().enabled = true;
			}
			Vector3 chaseDirection = GameObject.FindGameObjectWithTag("Dragon").transform.position - transform.position;
			chaseDirection.y = 0;
			Quaternion wantedChaseRot = Quaternion.LookRotation(chaseDirection);
			transform.rotation = Quaternion.Slerp(transform.rotation, wantedChaseRot, Time.deltaTime *1.0f);
			if(!GetComponent<CharacterController>().isGrounded)
			{
				// While airborne, the previous move vector is reused and its y drops by 20 each
				// second, which acts as gravity.
				moveDirection.y -= 20 * Time.deltaTime;
				GetComponent<CharacterController>().Move(moveDirection * Time.deltaTime);
			}
			else
			{
				// On the ground, each step is half a unit along local forward times moveSpeed:
				// with the default of 5, that is 2.5 units per second.
				moveDirection = new Vector3(0,0,0.5f);
				moveDirection = transform.TransformDirection(moveDirection);
				moveDirection *= moveSpeed;
				moveDirection.y -= 20 * Time.deltaTime;
				GetComponent<CharacterController>().Move(moveDirection * Time.deltaTime);
			}
		}
		if(Vector3.Distance(dragonPosition,transform.position) < 10 && transform.FindChild("Body") != null)
		{
			transform.FindChild("Body").GetComponent<Animation>().Play("idle");
		}
	}
}
