/*
 * Runs a halo whose trigger stays off from Start until StartShootingAtThings switches it on. After
 * that, each live Enemy entering it whose name has no blacklisted fragment is killed at once. A
 * beam is then drawn between the target and the halo. After 0.2 s the beam fades out over 0.5 s.
 */
using UnityEngine;
using Script.Logic;
using System.Collections.Generic;
using DG.Tweening;

public class RessurectionHalo : MonoBehaviour {

	Collider2D collider;

	/// <summary>
	/// Substring list like the drone's, except that powerup pickups are not excluded here.
	/// </summary>
	static List<string> prefabBlackList = new List<string>(){"Fire", "Rocket", "Gem", "Drone"};

	void Start () {
		collider = GetComponent<Collider2D>();
		collider.enabled = false;
	}
	
	void Update () {
	}

	public void StartShootingAtThings() {
		collider.enabled = true;
	}

	void OnTriggerEnter2D (Collider2D other) {
		Enemy collidingEnemy = other.GetComponent<Enemy>();

		if (collidingEnemy != null && !IsInBlackList(other.name) && collidingEnemy.isAlive) {
			ShootAt(other.transform);
		}
	}

	bool IsInBlackList(string gameObjectName) {
		bool inBlackList = false;
		foreach (var prefabName in prefabBlackList) {
			if (gameObjectName.IndexOf(prefabName) != -1) {
				inBlackList = true;
				break;
			}
		}
		return inBlackList;
	}

	public void ShootAt(Transform target) {
		float showBeamShotDelay = 0.2f;
		float fadeDuration = 0.5f;

		GameObject targetObject = target.gameObject;
		// The kill happens immediately; the beam that follows only shows the shot.
		targetObject.GetComponent<GameItem>().Kill();

		RessurectionBeamController controller = Script.Data.PrefabManager.InstantiatePrefab<RessurectionBeamController>(Script.Data.PrefabManager.Powerups.ResurrectionBeam);
		controller.LockOn(target, this.transform);

		// The true argument makes DOTween ignore Time.timeScale, so the beam still fades while
		// time is scaled.
		DOVirtual.DelayedCall(showBeamShotDelay, delegate() {
			controller.Kill(fadeDuration);
		}, true).SetId(Script.Data.Types.TweenId.GameItems);
	}
}
