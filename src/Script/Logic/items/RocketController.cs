/*
 * Runs a rocket enemy placed at its surface's x that reacts to the player's runner. Update moves
 * through three stages. When the runner comes within warningDistance, the rocket picks its height
 * and shows a flare near the camera's right edge. Within launchDistance it hides the flare and
 * starts moving toward negative x at `speed`. Once past deathLine it is disposed. Restore resets
 * position and stages so a pooled rocket can be reused.
 */
using Script.Data.Structs;
using Script.Data.Types;
using Script.Utils;
using System.Collections.Generic;
using UnityEngine;

namespace Script.Logic.items
{
	public class RocketController : Enemy
	{
		public float warningDistance;
		public float launchDistance;
		public float speed;
		public bool isMiddlePlatform;
		/// <summary>
		/// warningOffset moves the flare in from the right camera edge; yOffset is the clearance
		/// added to or subtracted from the terrain range.
		/// </summary>
		public float warningOffset = 60f;
		public float yOffset = 100f;
		public Transform rocketFlarePrefab;


		private bool isWarned;
		private bool isLaunched;
		private float deathLine;
		/// <summary>
		/// Created once per rocket in Awake and parented to the camera, so it moves with the screen
		/// rather than with the rocket.
		/// </summary>
		private Transform flare;
		private Transform tallezoDeath;

		public override void Awake()
		{
			base.Awake();
			flare = Instantiate<Transform>(rocketFlarePrefab);
			flare.gameObject.SetActive(false);
			flare.SetParent(Camera.main.transform);
			tallezoDeath = transform.Find("DeathRocket");
		}

		public override void Restore()
		{
			base.Restore();
			// y is 0 here; the real height is set only when the warning fires.
			transform.position = new Vector3(surface.segmentX + surface.x, 0, 0);
			// Example: start x 5000 with warningDistance 1500 gives a deathLine of 3500.
			deathLine = transform.position.x - warningDistance;
			isWarned = false;
			isLaunched = false;
			ClearTallezo();
		}

		private static Dictionary<string, int> ql;

		public override void Update()
		{
			// Hides the flare when the game ends, even if the rocket never launched.
			if (flare.gameObject.activeSelf && Main.State == Data.Types.GameState.Ended)
				flare.gameObject.SetActive(false);
			if (Main.State != Data.Types.GameState.Play || Main.CurrentGame == null || Main.CurrentGame.PlayerRunner == null) return;
			RunnerController runner = Main.CurrentGame.PlayerRunner;
			float runnerX = runner.transform.position.x;
			float selfX = transform.position.x;
			if (!isWarned)
			{
				// Strict comparison: at selfX 5000 and warningDistance 1200, the warning fires
				// once the runner passes x 3800.
				if (runnerX > selfX - warningDistance)
				{
					Warn();
				}
			}
			else if (!isLaunched)
			{
				if (runnerX > selfX - launchDistance)
				{
					Launch();
				}
			}
			else
			{
				// Translate works in the rocket's own space, so it moves along its local negative
				// x axis at `speed` units per second.
				transform.Translate(-speed * Time.deltaTime, 0, 0);
				if (transform.position.x < deathLine)
				{
					Dispose();
				}
			}
		}

		private void OnDrawGizmosSelected()
		{
			// Display the warning distance when selected
			Gizmos.color = Color.yellow;
			float posX = transform.position.x - warningDistance;
			Gizmos.DrawLine(new Vector3(posX, 0, 0), new Vector3(posX, -1024, 0));

			Gizmos.color = Color.red;
			posX = transform.position.x - launchDistance;
			Gizmos.DrawLine(new Vector3(posX, 0, 0), new Vector3(posX, -1024, 0));
		}

		public override void NearWith(RunnerController runner) { }

		public override void TouchWith(RunnerController runner)
		{
			// A runner with the Platform powerup passes through without being hit.
			if (runner.powerupController.activePowerup == Data.Types.PowerupType.Platform)
				return;
			runner.HitWith(this);
		}

		private void Warn()
		{
			SetRocketYPosition();
			ShowWarning();
			isWarned = true;
		}

		private void Launch()
		{
			if (flare != null)
			{
				flare.gameObject.SetActive(false);
			}
			isLaunched = true;
		}

		private void SetRocketYPosition()
		{
			Vector3 position = transform.position;
			// A positive surface.y is used as is. Zero or below means the height is computed. The
			// value is negated, so surface.y 300 puts the rocket at y -300.
			float y = surface.y <= 0 ? CalculatePointOfEntry() : surface.y;
			transform.position = new Vector3(position.x, -y, position.z);
		}

		private float CalculatePointOfEntry()
		{
			string path = string.IsNullOrEmpty(surface.path) ? CalculatePathOfEntry() : surface.path;
			Vector3 position = transform.position;
			float y = 0;
			switch (path)
			{
				case SurfaceType.TOP:
				case SurfaceType.BOTTOM_MIDDLE:
					// The window runs from launchDistance before the rocket up to its x. -1 means
					// no range was found, and the height falls back to half the game height.
					// Otherwise, with a maximum of 400 and yOffset 100, y becomes 500.
					y = Main.CurrentGame.GetMaxRange(position.x - launchDistance, position.x, path);
					if (y == -1) {
						y = Main.CurrentGame.GameHeight / 2;
					} else {
						y += yOffset;
					}
					break;
				case SurfaceType.BOTTOM:
				case SurfaceType.TOP_MIDDLE:
					// Mirror of the case above: the minimum of the range, less yOffset.
					y = Main.CurrentGame.GetMinRange(position.x - launchDistance, position.x, path);
					if (y == -1) {
						y = Main.CurrentGame.GameHeight / 2;
					} else {
						y -= yOffset;
					}
					break;
				default:
					y = Main.CurrentGame.GameHeight / 2;
					break;
			}
			return y;
		}

		private string CalculatePathOfEntry()
		{
			RunnerController runnerController = Main.CurrentGame.PlayerRunner;
			List<string> path = new List<string>();

			// In this branch the candidates are TOP and BOTTOM plus either both middle paths or
			// NONE. Otherwise the single candidate follows the runner's surface and orientation.
			if (NumberUtils.ChanceTest(30) || runnerController.isFalling)
			{
				path.Add(SurfaceType.TOP);
				path.Add(SurfaceType.BOTTOM);
				if (isMiddlePlatform)
				{
					path.Add(SurfaceType.TOP_MIDDLE);
					path.Add(SurfaceType.BOTTOM_MIDDLE);
				}
				else
				{
					path.Add(SurfaceType.NONE);
				}
			}
			else
			{
				if (runnerController.isOnMiddle)
				{
					if (runnerController.isUpsideDown)
					{
						path.Add(SurfaceType.BOTTOM_MIDDLE);
					}
					else
					{
						path.Add(SurfaceType.TOP_MIDDLE);
					}
				}
				else
				{
					if (runnerController.isUpsideDown)
					{
						path.Add(SurfaceType.TOP);
					}
					else
					{
						path.Add(SurfaceType.BOTTOM);
					}
				}
			}

			return path[RandomWrapper.Next(0, path.Count - 1)];
		}

		private void ShowWarning()
		{
			Camera camera = Camera.main;
			var cameraWidth = camera.orthographicSize * camera.aspect;
			flare.gameObject.SetActive(true);
			// The flare's height tracks the rocket's y plus the camera's orthographic size, with a
			// random jitter of ±20.
			flare.localPosition = new Vector3(cameraWidth - warningOffset, transform.position.y + camera.orthographicSize + Random.Range(-20f, 20f), 100);
		}

		/// <summary>
		/// Shows the "DeathRocket" child; Restore hides it again through ClearTallezo.
		/// </summary>
		public void SwallowTallezo()
		{
			tallezoDeath.gameObject.SetActive(true);
		}

		public void ClearTallezo()
		{
			tallezoDeath.gameObject.SetActive(false);
		}
	}
}
