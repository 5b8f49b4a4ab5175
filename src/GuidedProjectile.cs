using System;
using UnityEngine;

/// <summary>
/// Flies straight at its target and calls hitCallback when it arrives; it is gone once the target is.
/// </summary>
public class GuidedProjectile : MonoBehaviour {

	public float speed = 2000f;
	public Action<Transform> hitCallback;
	Transform target;

	public void SetTarget(Transform newTarget) {
		target = newTarget;
	}

	void Update () {
		if (target == null || !target.gameObject.activeInHierarchy) {
			Destroy(gameObject);
			return;
		}
		Vector3 diff = target.position - transform.position;
		float step = speed * Time.deltaTime;
		if (diff.magnitude <= step) {
			transform.position = target.position;
			if (hitCallback != null) {
				hitCallback(target);
			}
			Destroy(gameObject);
			return;
		}
		transform.position += diff.normalized * step;
		transform.rotation = Quaternion.Euler(0, 0, Mathf.Atan2(diff.y, diff.x) * Mathf.Rad2Deg);
	}
}
