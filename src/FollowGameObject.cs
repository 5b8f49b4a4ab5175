using UnityEngine;

/// <summary>
/// Moves toward the target's position plus offset, closing dragForce of the gap each frame, at
/// most maxSpeed per second (-1: no limit).
/// </summary>
public class FollowGameObject : MonoBehaviour {

	public GameObject target;
	public Vector3 offset;
	public float maxSpeed = -1f;
	public float dragForce = 0.1f;

	void Update () {
		if (target == null) {
			return;
		}
		Vector3 move = (target.transform.position + offset - transform.position) * dragForce;
		float maxStep = maxSpeed * Time.deltaTime;
		if (maxSpeed >= 0 && move.magnitude > maxStep) {
			move = move.normalized * maxStep;
		}
		transform.position += move;
	}
}
