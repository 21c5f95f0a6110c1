/*
 * Keeps a flying arrow facing along its velocity and destroys it when it touches the dragon or the
 * environment.
 */
using UnityEngine;

public class ArrowMove : MonoBehaviour
{
	public GameObject dragon;
	public float demageValue;

	void Update ()
	{
		transform.rotation = Quaternion.LookRotation (GetComponent<Rigidbody>().velocity);
	}
	void OnTriggerEnter(Collider col)
	{
		if (col.tag == "Dragon") {
				FindObjectOfType<DragonController> ().Hit ();
				Destroy(gameObject);

		}
		if (col.tag == "Enviornment") {
			Destroy(gameObject);
		}
	}
}
