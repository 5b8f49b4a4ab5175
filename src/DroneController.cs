/*
 * Spawns a drone that follows the runner and fires guided projectiles at live enemies that enter
 * its trigger. SetFollowTarget must be called after instantiation. It moves the drone under the
 * runner's parent, aims its FollowGameObject at the runner's "DroneFollowTarget" child, and places
 * it 800 units toward negative x. On a qualifying hit, the Spine "gun" bone is tweened toward the
 * enemy, a projectile that kills what it hits is fired, and the gun swings back to angle 0.
 * Deactivate shifts the follow offset back, removes the collider so no new shots begin, and
 * destroys the drone two seconds later.
 */
using UnityEngine;
using Spine.Unity;
using Spine;
using Script.Logic;
using DG.Tweening;
using System.Collections.Generic;

public class DroneController : MonoBehaviour {

	public const float DRONE_AIM_DURATION = 0.2f;
	public const float DRONE_RETURN_DURATION = 1.0f;

	Script.Logic.RunnerController runner;
	Transform targetTransform;
	Transform projectileSource;
	BoneData DroneGunBone;
	/// <summary>
	/// Applied twice: once to the spawn position and once to the follow offset on deactivation,
	/// each time moving the drone 800 units toward negative x.
	/// </summary>
	Vector3 BACK_POSITION = new Vector3(-800f, 0f, 0f);

	/// <summary>
	/// Matched as substrings, not exact names, so "Gem(Clone)" or "RocketBig" are ignored too.
	/// </summary>
	static List<string> prefabBlackList = new List<string>(){"Fire", "Rocket", "Gem", "Drone", "PowerupPickup"};

	void Start () {
		SkeletonAnimation skel = GetComponentInChildren<SkeletonAnimation>();
		// The aiming tweens rotate this bone's data, so Start must have run before any trigger hit
		// is handled.
		DroneGunBone = skel.Skeleton.Data.FindBone("gun");
	}
	
	void Update () {
	}

	public void SetFollowTarget(RunnerController runnerController) {
		runner = runnerController;
		targetTransform = runner.transform.FindChild("DroneFollowTarget");
		projectileSource = transform.FindChild("ProjectilesSource");
		transform.SetParent(runner.transform.parent);
		FollowGameObject follow = GetComponent<FollowGameObject>();
		follow.target = targetTransform.gameObject;
		transform.position = runner.transform.position;
		// Snaps to the runner first, then applies the offset, so the drone starts at a fixed
		// distance from the runner wherever it was spawned.
		transform.position = transform.position + BACK_POSITION;
	}

	public void Deactivate() {
		FollowGameObject follow = GetComponent<FollowGameObject>();
		follow.offset = follow.offset + BACK_POSITION;
		Destroy(GetComponent<Collider2D>());
		Main.DelayedCall(2.0f, delegate(){
			Destroy(this.gameObject);
		});
	}

	void OnTriggerEnter2D (Collider2D other) {
		Enemy collidingEnemy = other.GetComponent<Enemy>();

		if (!IsInBlackList(other.name) && collidingEnemy != null && collidingEnemy.isAlive) {
			// The shot only fires when the 0.2 s aim tween completes; the enemy is not re-checked
			// for being alive at that moment.
			PointGunAt(other.transform).OnComplete(delegate() {
				ShootAt(other.transform);
				SetGunDirection(0.0f, 1.0f);
			});
		}
	}

	void ShootAt(Transform target) {
		GameObject projectile = Script.Data.PrefabManager.InstantiatePrefab<GameObject>(Script.Data.PrefabManager.Powerups.DroneProjectile);
		projectile.transform.position = projectileSource.position;
		GuidedProjectile projectileController = projectile.GetComponent<GuidedProjectile>();
		projectileController.SetTarget(target);
		projectileController.hitCallback = onMissileHit;
		DarkTonic.MasterAudio.MasterAudio.PlaySound(Script.Data.Types.SoundType.DroneShoot);
	}

	void onMissileHit(Transform hitTransform) {
		hitTransform.gameObject.GetComponent<GameItem>().Kill();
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

	Tweener PointGunAt(Transform targetTransform) {
		// Only x and y matter. A target straight above gives 90 degrees, and one straight toward
		// negative x gives 180.
		Vector2 diff = (Vector2)(targetTransform.position) - (Vector2)(this.transform.position);

		float rotationAngle = Mathf.Atan2(diff.y, diff.x) * Mathf.Rad2Deg;
		return SetGunDirection(rotationAngle, DRONE_AIM_DURATION);
	}

	Tweener SetGunDirection(float angle, float duration) {
		// Tagged with the GameItems tween id so these tweens can be addressed together with other
		// game-item tweens.
		return DOTween.To(() => DroneGunBone.rotation , x => DroneGunBone.rotation = x, angle, duration).SetEase(Ease.InOutSine).SetId(Script.Data.Types.TweenId.GameItems);
	}
}
