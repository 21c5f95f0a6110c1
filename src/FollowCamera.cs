using UnityEngine;

public class FollowCamera : MonoBehaviour
{
	// Set when the level fails; the archers stop shooting while it is set.
	public bool isDied;
}
