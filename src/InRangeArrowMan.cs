/*
 * Makes an archer shoot arrows at the dragon while the dragon is within range horizontally and
 * FollowCamera does not report isDied. Update sets inRange and starts one Fire coroutine on each
 * entry. Fire loops while inRange stays true. The parent's animation plays idle on entry and stops
 * on exit.
 */
using System;
using System.Collections;
using UnityEngine;

public class InRangeArrowMan : MonoBehaviour
{
		public GameObject arrowPrefab;

		public float fireSpeed = 10.0f;
		public float range = 10000000f;
		private bool inRange;

		private void Update ()
		{
				if (GameObject.FindGameObjectWithTag ("Dragon") != null) {
						if (Vector2.Distance (new Vector2 (GameObject.FindGameObjectWithTag ("Dragon").transform.position.x, GameObject.FindGameObjectWithTag ("Dragon").transform.position.z),
				new Vector2 (transform.position.x, transform.position.z)) < range && !inRange && !FindObjectOfType<FollowCamera> ().isDied) {
								transform.parent.gameObject.GetComponent<Animation> ().Play ("idle");
								inRange = true;
								StartCoroutine (Fire ());
						}
						if (Vector2.Distance (new Vector2 (GameObject.FindGameObjectWithTag ("Dragon").transform.position.x, GameObject.FindGameObjectWithTag ("Dragon").transform.position.z),
				new Vector2 (transform.position.x, transform.position.z)) > range || FindObjectOfType<FollowCamera> ().isDied) {
								inRange = false;
								transform.parent.gameObject.GetComponent<Animation> ().Stop ();
						}
				}
		}
		IEnumerator Fire()
		{
			while(inRange)
			{
				yield return new WaitForSeconds(0.9f);
				var projectile = Instantiate (arrowPrefab, transform.position, transform.rotation) as GameObject;
				// The aim point is the dragon's position raised by a random 0 to 20 units, which
				// spreads the arrows vertically.
				Vector3 targetPoint = GameObject.FindGameObjectWithTag ("Dragon").transform.position + new Vector3 (0, UnityEngine.Random.Range (0f, 20f), 0);
				
				transform.LookAt (targetPoint);
				// The arrow flies at fireSpeed along the archer's forward after LookAt; each shot
				// cycle takes about 1.7 seconds.
				projectile.GetComponent<Rigidbody> ().velocity = transform.forward * fireSpeed;
				yield return new WaitForSeconds(0.8f);
			}
			yield return new WaitForSeconds(0.1f);
		}
}
