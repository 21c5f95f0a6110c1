/*
 * Swings the axe while the dragon is within range on the horizontal plane, replaying the attack
 * animation at random intervals until the dragon leaves.
 */
using UnityEngine;
using System.Collections;

public class BabarianAxe : MonoBehaviour
{
		public GameObject arrowPrefab;

		public float range = 1f;
		private bool inRange;
		void Start ()
		{
		}

		private void Update ()
		{
				if (GameObject.FindGameObjectWithTag ("Dragon") != null) {
						// Distance uses x and z only, so height is ignored; the inRange check
						// stops a second Fire coroutine from starting while one is already
						// looping.
						if (Vector2.Distance (new Vector2 (GameObject.FindGameObjectWithTag ("Dragon").transform.position.x, GameObject.FindGameObjectWithTag ("Dragon").transform.position.z),
				new Vector2 (transform.position.x, transform.position.z)) < range && !inRange) {
								inRange = true;
								StartCoroutine (Fire ());
						}
						if (Vector2.Distance (new Vector2 (GameObject.FindGameObjectWithTag ("Dragon").transform.position.x, GameObject.FindGameObjectWithTag ("Dragon").transform.position.z),
				new Vector2 (transform.position.x, transform.position.z)) > range) {
								inRange = false;
						}
				}
		}
		IEnumerator Fire()
		{
			yield return new WaitForSeconds(0.2f);
			while(inRange)
			{
				GetComponent<Animation>().Play("attact1");
				// The float overload of Random.Range gives a pause of 1 to 5 seconds between
				// swings.
				yield return new WaitForSeconds(Random.Range(1f,5f));
			}
		}
}
