/*
 * Pulls gems toward the magnet's parent. Any object whose name contains "Gem" that enters the
 * trigger gets a FollowGameObject targeting that parent, with maxSpeed -1 and a drag chosen by
 * which side of the magnet it is on.
 */
using UnityEngine;

public class Magnet : MonoBehaviour {

	const float REGULAR_DRAG_FORCE = 0.2f;
	const float CHASE_DRAG_FORCE = 0.4f;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	}

	void OnTriggerEnter2D(Collider2D other) {
		if (other.name.IndexOf("Gem") != -1) {
			Magnetize(other.gameObject);
		}
	}

	void Magnetize(GameObject target) {
		// The check stops a gem that re-enters, or already follows something, from getting a
		// second follower.
		if (target.GetComponent<FollowGameObject>() == null) {
			// A gem with a smaller x than the magnet gets the 0.4 drag; any other gem gets 0.2.
			float dragForce = target.transform.position.x < gameObject.transform.position.x ? CHASE_DRAG_FORCE : REGULAR_DRAG_FORCE;
			FollowGameObject behaviour = target.AddComponent<FollowGameObject>();
			behaviour.target = gameObject.transform.parent.gameObject;
			behaviour.maxSpeed = -1;
			behaviour.dragForce = dragForce;
		}
	}

	public void Dectivated() {
		Destroy(gameObject);
	}
}
