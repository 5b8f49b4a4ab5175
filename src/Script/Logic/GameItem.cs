/*
 * Places a pooled item on the run and returns it to the game's item pool once it falls far enough
 * behind the camera. When a living runner's collider enters its trigger, it reacts by type. A gem
 * adds to the run's gem and score counts, plays its effects and reports to its segment so gem
 * groups can be counted. A power-up pickup grants a random available power-up. Both are then
 * released under the type read from PrefabManagerObject.
 */
using DarkTonic.MasterAudio;
using Script.Data;
using Script.Data.Structs;
using Script.Data.Types;
using Script.Gui;
using Script.Utils;
using UnityEngine;

namespace Script.Logic
{
	/// <summary>
	/// Anything a segment's hotspots place on the run: gems, power-up pickups and, through Enemy, the
	/// enemies. The game item pool hands it out; Restore places it at its surface and Dispose gives it back.
	/// </summary>
	public class GameItem : MonoBehaviour
	{
		/// <summary>
		/// Distance in world units left of the camera's left edge at which Update releases the
		/// item, so it leaves the screen before it goes back to the pool.
		/// </summary>
		private const float DISPOSE_BEHIND_CAMERA = 500f;

		public SurfaceStruct surface;
		public int points = 10;
		public string group;
		public Segment segment;

		public PrefabManager.GameItems type
		{
			get { return (PrefabManager.GameItems)GetComponent<PrefabManagerObject>().type; }
		}

		public virtual void Awake()
		{
		}

		public virtual void Restore()
		{
			// Surface y grows downward while world y grows upward, hence the minus: segmentX 1000,
			// x 40, y 120 gives (1040, -120, 0).
			transform.position = new Vector3(surface.segmentX + surface.x, -surface.y, 0);
			transform.localScale = new Vector3(1, SurfaceType.IsUpsideDown(surface.path) ? -1 : 1, 1);
		}

		public virtual void Update()
		{
			var game = Main.CurrentGame;
			if (game != null && transform.position.x < game.CameraLeft - DISPOSE_BEHIND_CAMERA)
			{
				Dispose();
			}
		}

		private void OnTriggerEnter2D(Collider2D other)
		{
			var runner = other.GetComponent<RunnerController>();
			// A dead runner neither collects gems nor triggers pickups.
			if (runner != null && runner.IsAlive)
			{
				Touch(runner);
			}
		}

		protected virtual void Touch(RunnerController runner)
		{
			if (type == PrefabManager.GameItems.Gem)
			{
				Collect();
			}
			else if (type == PrefabManager.GameItems.PowerupPickup)
			{
				// With no power-up available, nothing is activated, but the count, sound and
				// release still happen.
				var available = LocalData.GetAvailablePowerups();
				if (available.Count > 0)
				{
					runner.powerupController.ActivatePowerup(available.ToArray().Sample());
				}
				Main.playerData.CurrentRunPowerupsCollected++;
				MasterAudio.PlaySound(SoundType.BreakCrate);
				Dispose();
			}
		}

		private void Collect()
		{
			var data = Main.playerData;
			data.CurrentRunGems++;
			data.CurrentRunGemsCollected++;
			data.TotalGemsCollected++;
			data.CurrentRunScore += points;
			MasterAudio.PlaySound(SoundType.Gem);
			GameHud.ShowOnScreenTextAt(points, transform.position, Color.yellow);
			var particle = PrefabManager.GetPrefab(PrefabManager.GameItems.GemParticle);
			particle.transform.position = transform.position;
			PrefabManager.ReleasePrefabDelay(PrefabManager.GameItems.GemParticle, particle, 1f);
			if (segment != null)
			{
				segment.OnGemCollected(this);
			}
			Dispose();
		}

		public virtual void Kill()
		{
			Dispose();
		}

		public virtual void Dispose()
		{
			// Removed before release so that a reused item does not keep following.
			var follow = GetComponent<FollowGameObject>();
			if (follow != null)
			{
				Destroy(follow);
			}
			Main.CurrentGame.itemPool.Release(type, this);
		}
	}
}
