using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using Script.Data;
using Script.Data.Structs.GameObjects;
using Script.Data.Types;
using Script.Gui;
using Script.Utils;
using Script.View;
using UnityEngine;

namespace Script.Logic
{
	/// <summary>
	/// One run: lays segments end to end ahead of the runner from the current region, then the
	/// transitional segment and the next region; backgrounds and midgrounds beside them; moves the
	/// runner while the game is played and answers questions about the terrain at a world x.
	/// Terrain rows grow downward from the ceiling, so world y is minus the row.
	/// </summary>
	public class Game : MonoBehaviour
	{
		private const float BUILD_AHEAD = 1000f;
		private const float REMOVE_BEHIND = 2000f;
		private const float ENEMY_CLEAR_RANGE = 600f;
		private const float RANGE_STEP = 10f;

		public float GameHeight = 1024f;
		public float gravity = 3600f;
		public float escapeDuration = 1f;
		public float runnerStartX = 200f;
		public float startTime;
		public int killStreak;
		public GameItemPool itemPool;

		private readonly List<Segment> segments = new List<Segment>();
		private readonly List<KeyValuePair<string, SplitHorizontalSprite>> backgrounds = new List<KeyValuePair<string, SplitHorizontalSprite>>();
		private readonly List<KeyValuePair<string, MidgroundItemView>> midgrounds = new List<KeyValuePair<string, MidgroundItemView>>();
		private Region region;
		private int regionIndex;
		private float nextSegmentX;
		private float nextBackgroundX;
		private string backgroundTheme;
		private float lastDistance;
		private MainCameraController mainCamera;

		public RunnerController PlayerRunner { get; private set; }
		public float GameTime { get; private set; }
		public float CameraLeft { get { return mainCamera.LeftPosition; } }

		private void Awake()
		{
			mainCamera = FindObjectOfType<MainCameraController>();
			itemPool = new GameObject("GameItemPool").AddComponent<GameItemPool>();
			itemPool.transform.SetParent(transform);
			region = new Region(regionIndex);
			backgroundTheme = region.theme;
			AddSegment(Mathf.CeilToInt(runnerStartX));

			PlayerRunner = PrefabManager.InstantiatePrefab<RunnerController>(PrefabManager.Core.Runner);
			PlayerRunner.transform.SetParent(transform);
			PlayerRunner.transform.position = new Vector3(runnerStartX, -GetYAtX(runnerStartX, SurfaceType.BOTTOM), 0);
			PlayerRunner.fallingToPit += runner => mainCamera.target = null;
			PlayerRunner.fellToPit += runner => runner.KillWithPit();
			PlayerRunner.killedByPit += runner => Main.OnRunnerDied();
			PlayerRunner.hit += (runner, enemy) => runner.KillWith(enemy);
			PlayerRunner.killed += (runner, enemy) => Main.OnRunnerDied();
			mainCamera.target = PlayerRunner;
			startTime = GameTime + escapeDuration;

			if (Main.playerData.ExtraLives > 0)
			{
				Main.playerData.ExtraLives--;
				Main.playerData.Save();
				PlayerRunner.powerupController.ActivateExtraLife();
			}
		}

		private void Update()
		{
			if (Main.State != GameState.Play)
			{
				return;
			}
			GameTime += Time.deltaTime;
			PlayerRunner.PerformUpdate(Time.deltaTime);

			var playerData = Main.playerData;
			var run = playerData.CurrentRunDistance - lastDistance;
			lastDistance = playerData.CurrentRunDistance;
			playerData.CurrentRunScore += run;
			playerData.TotalDistance += run;
			GameHud.SetScore(playerData.CurrentRunScore);

			LayUpTo(mainCamera.RightPosition + BUILD_AHEAD);
			segments.RemoveAll(segment => segment.EndX < CameraLeft - REMOVE_BEHIND);
			UpdateBackgrounds();
			ShowUnlockedPowerup();
		}

		/// <summary>
		/// Lays segments until the run reaches past x.
		/// </summary>
		private void LayUpTo(float x)
		{
			while (nextSegmentX <= x)
			{
				AddSegment();
			}
		}

		private void AddSegment(int avoidHoleInX = -1)
		{
			var parentRegion = region;
			SegmentDataStruct data;
			if (region.IsMakeTransitionSegment)
			{
				data = Configurations.transitionalSegment;
				region = new Region(++regionIndex);
			}
			else
			{
				data = region.GetNextSegmentData(avoidHoleInX);
			}

			var segment = new Segment(data, parentRegion, nextSegmentX);
			segment.view = Main.terrainViewPool.Get(data.TerrainId);
			segment.view.transform.SetParent(transform);
			segment.view.transform.position = new Vector3(nextSegmentX, 0, 0);
			segment.view.SetWallActive(true);
			segments.Add(segment);
			nextSegmentX = segment.EndX;
			segment.SpawnItems(itemPool);

			var midgroundPool = Main.midgroundPool;
			if (midgroundPool.names.Length > 0)
			{
				var key = midgroundPool.names.Sample();
				var midground = midgroundPool.Get(key);
				midground.transform.SetParent(transform);
				midground.transform.position = new Vector3(segment.x + segment.terrain.width / 2, -GameHeight / 2, 0);
				midgrounds.Add(new KeyValuePair<string, MidgroundItemView>(key, midground));
			}
		}

		private void UpdateBackgrounds()
		{
			while (nextBackgroundX < mainCamera.RightPosition)
			{
				var background = Main.backgroundPool.Get(backgroundTheme);
				if (background.totalWidth <= 0)
				{
					break;
				}
				background.transform.SetParent(transform);
				background.transform.position = new Vector3(nextBackgroundX, 0, 0);
				nextBackgroundX += background.totalWidth;
				backgrounds.Add(new KeyValuePair<string, SplitHorizontalSprite>(backgroundTheme, background));
			}
			foreach (var background in backgrounds.Where(b => b.Value.transform.position.x + b.Value.totalWidth < CameraLeft).ToList())
			{
				Main.backgroundPool.Release(background.Key, background.Value);
				backgrounds.Remove(background);
			}
			foreach (var midground in midgrounds.Where(m => m.Value.transform.position.x < CameraLeft - REMOVE_BEHIND).ToList())
			{
				Main.midgroundPool.Release(midground.Key, midground.Value);
				midgrounds.Remove(midground);
			}
		}

		/// <summary>
		/// Called by the transition's wall once the camera passes it: a background of the theme of the
		/// region the runner is in starts at the camera's left edge, and what follows is drawn in it.
		/// </summary>
		public void AddRegionBackground()
		{
			backgroundTheme = PlayerRunner.currentRegion.theme;
			nextBackgroundX = CameraLeft;
			UpdateBackgrounds();
			var midgroundPool = Main.midgroundPool;
			if (midgroundPool.theme != backgroundTheme)
			{
				midgroundPool.theme = backgroundTheme;
				midgroundPool.Load();
			}
		}

		private void ShowUnlockedPowerup()
		{
			var unlockable = LocalData.GetUnlockablePowerups();
			if (unlockable.Count == 0)
			{
				return;
			}
			var effect = PrefabManager.GetPrefab<NewPowerupEffect>(PrefabManager.Powerups.NewPowerupEffect);
			effect.SetUnlockName(unlockable[0]);
			effect.Show();
			LocalData.UnlockPowerup(unlockable[0]);
			LocalData.SaveData();
		}

		/// <summary>
		/// Gives the pooled views back to their pools and removes the run, with what its items put
		/// under the camera (the rockets' warnings).
		/// </summary>
		public void Release()
		{
			foreach (Transform child in mainCamera.transform)
			{
				Destroy(child.gameObject);
			}
			foreach (var segment in segments)
			{
				Main.terrainViewPool.Release(segment.view);
			}
			foreach (var background in backgrounds)
			{
				Main.backgroundPool.Release(background.Key, background.Value);
			}
			foreach (var midground in midgrounds)
			{
				Main.midgroundPool.Release(midground.Key, midground.Value);
			}
			Destroy(gameObject);
		}

		public Segment GetSegmentAtX(float x)
		{
			LayUpTo(x);
			return segments.LastOrDefault(segment => segment.x <= x) ?? segments.FirstOrDefault();
		}

		public Segment GetCurrentSegment()
		{
			return GetSegmentAtX(PlayerRunner.transform.position.x);
		}

		/// <summary>
		/// The terrain row of the surface at a world x, or -1 where there is none.
		/// </summary>
		public float GetYAtX(float x, string surface)
		{
			var segment = GetSegmentAtX(x);
			return segment == null ? -1 : segment.GetYAtX(x, surface);
		}

		/// <summary>
		/// The surface's slope between two xs in degrees, in terrain rows (a rising floor is negative);
		/// 0 where the surface is missing at either.
		/// </summary>
		public float GetAngle(float fromX, float toX, string surface)
		{
			var fromY = GetYAtX(fromX, surface);
			var toY = GetYAtX(toX, surface);
			if (fromY == -1 || toY == -1)
			{
				return 0;
			}
			return Mathf.Atan2(toY - fromY, toX - fromX) * Mathf.Rad2Deg;
		}

		/// <summary>
		/// The world y halfway between ceiling and floor at the position's x, or the middle of the game
		/// where either is missing.
		/// </summary>
		public float GetMiddleAt(Vector3 position)
		{
			var top = GetYAtX(position.x, SurfaceType.TOP);
			var bottom = GetYAtX(position.x, SurfaceType.BOTTOM);
			if (top == -1 || bottom == -1)
			{
				return -GameHeight / 2;
			}
			return -(top + bottom) / 2;
		}

		/// <summary>
		/// The largest row of the surface between two xs, or -1 where it is nowhere.
		/// </summary>
		public float GetMaxRange(float fromX, float toX, string surface)
		{
			var rows = RangeRows(fromX, toX, surface);
			return rows.Count == 0 ? -1 : rows.Max();
		}

		/// <summary>
		/// The smallest row of the surface between two xs, or -1 where it is nowhere.
		/// </summary>
		public float GetMinRange(float fromX, float toX, string surface)
		{
			var rows = RangeRows(fromX, toX, surface);
			return rows.Count == 0 ? -1 : rows.Min();
		}

		private List<float> RangeRows(float fromX, float toX, string surface)
		{
			var rows = new List<float>();
			for (var x = fromX; x <= toX; x += RANGE_STEP)
			{
				var y = GetYAtX(x, surface);
				if (y != -1)
				{
					rows.Add(y);
				}
			}
			return rows;
		}

		/// <summary>
		/// Takes away the living enemies around x, laying the run up to there first.
		/// </summary>
		public void RemoveEnemiesAt(float x)
		{
			LayUpTo(x + ENEMY_CLEAR_RANGE);
			foreach (var enemy in itemPool.All.OfType<Enemy>().Where(e => e.gameObject.activeSelf && e.isAlive && Mathf.Abs(e.transform.position.x - x) < ENEMY_CLEAR_RANGE).ToList())
			{
				enemy.Dispose();
			}
		}

		/// <summary>
		/// The camera lets go of the runner, swings ahead and back, then calls back.
		/// </summary>
		public void StartCameraSlingShot(TweenCallback callback)
		{
			mainCamera.target = null;
			var cameraTransform = mainCamera.transform;
			var x = cameraTransform.localPosition.x;
			DOTween.Sequence()
				.Append(cameraTransform.DOLocalMoveX(x + 150f, 0.4f).SetEase(Ease.OutCirc))
				.Append(cameraTransform.DOLocalMoveX(x, 0.6f).SetEase(Ease.InOutSine))
				.AppendCallback(callback)
				.SetId(TweenId.GameItems);
		}
	}
}
