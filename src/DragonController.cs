using UnityEngine;

public class DragonController : MonoBehaviour
{
	public float health = 100;
	public float damage = 10;
	float fullHealth;

	void Start ()
	{
		fullHealth = health;
	}
	/// <summary>
	/// An arrow's hit: the hurt sound and the damage. With no health left the level fails and the
	/// dragon falls, as at time-up.
	/// </summary>
	public void Hit ()
	{
		GameController game = FindObjectOfType<GameController> ();
		game.PlayHurtSfx ();
		health -= damage;
		if (health <= 0) {
			game.OnFail ();
			GetComponent<Rigidbody> ().useGravity = true;
			transform.FindChild ("dragon_skin").GetComponent<Animation> ().Play ("fly death");
		}
	}
	public void RewardResumeonHealth ()
	{
		health = fullHealth;
	}
}
