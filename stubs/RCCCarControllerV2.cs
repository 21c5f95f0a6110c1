// Stand-in for the vehicle controller of an outside asset (Realistic Car Controller): only
// AssignSpeed, which sends its Rigidbody forward at its speed.
using UnityEngine;

public class RCCCarControllerV2 : MonoBehaviour
{
	public float speed;

	public void AssignSpeed ()
	{
		GetComponent<Rigidbody> ().velocity = transform.forward * speed;
		Engine.Log (name + " speed " + speed);
	}
}
