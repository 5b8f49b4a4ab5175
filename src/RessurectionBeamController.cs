using UnityEngine;

/// <summary>
/// A beam stretched from its source to its target, which fades out when killed.
/// </summary>
public class RessurectionBeamController : MonoBehaviour {

	public void LockOn(Transform target, Transform source) {
		Vector3 diff = target.position - source.position;
		transform.position = source.position;
		transform.rotation = Quaternion.Euler(0, 0, Mathf.Atan2(diff.y, diff.x) * Mathf.Rad2Deg);
		transform.localScale = new Vector3(diff.magnitude, 1, 1);
	}

	public void Kill(float fadeDuration) {
		Destroy(gameObject, fadeDuration);
	}
}
