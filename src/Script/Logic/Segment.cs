/*
 * Lays one piece of the run at world x. The constructor picks one of the data's variants with the
 * level random source. SpawnItems turns the base hotspots and the chosen variant's into pooled
 * game items. Each collected gem then calls OnGemCollected, which counts its group down toward a
 * combo. GetYAtX and EndX convert between world x and the terrain's own x, which starts at 0 where
 * the segment starts. The group counts are filled only by SpawnItems, so combos need it to have
 * run first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DarkTonic.MasterAudio;
using Script.Data;
using Script.Data.Structs;
using Script.Data.Structs.GameObjects;
using Script.Data.Types;
using Script.Gui;
using Script.Utils;
using Script.View;
using SegmentEditor;
using UnityEngine;

namespace Script.Logic
{
	/// <summary>
	/// One segment laid on the run from x: its data, its terrain and view, one of its variants chosen
	/// at random, and the items its hotspots placed.
	/// </summary>
	public class Segment
	{
		private static readonly HotspotEditorType[] floatingTypes = { HotspotEditorType.GEM, HotspotEditorType.PATROL_BEAST, HotspotEditorType.ROCKET };

		public readonly SegmentDataStruct data;
		public readonly SegmentTerrain terrain;
		public readonly float x;
		public TerrainView view;
		public string selectedVariantId;
		/// <summary>
		/// Stays -1 when the data has no variants, and SpawnItems then uses only the base hotspots.
		/// </summary>
		public int selectedVariantIndex = -1;
		private readonly Dictionary<string, int> groupSizes = new Dictionary<string, int>();
		private readonly Dictionary<string, int> groupsLeft = new Dictionary<string, int>();

		public Region ParentRegion { get; private set; }
		public string Id { get { return data.Id; } }
		public float EndX { get { return x + terrain.width; } }

		public Segment(SegmentDataStruct data, Region parentRegion, float x)
		{
			this.data = data;
			this.x = x;
			ParentRegion = parentRegion;
			terrain = data.Terrain;
			if (data.Variants != null && data.Variants.Length > 0)
			{
				// Both ends are included, so with three variants this picks 0, 1 or 2.
				selectedVariantIndex = RandomWrapper.Next(0, data.Variants.Length - 1);
				selectedVariantId = data.Variants[selectedVariantIndex].id;
			}
		}

		public float GetYAtX(float worldX, string surface)
		{
			return terrain.GetYAtX(worldX - x, surface);
		}

		public static PrefabManager.GameItems GetItemType(HotspotEditorType type)
		{
			switch (type)
			{
				case HotspotEditorType.GEM:
					return PrefabManager.GameItems.Gem;
				case HotspotEditorType.PATROL_BEAST:
					// The kind is drawn again on every spawn, with even odds, from Unity's random
					// rather than RandomWrapper.
					return NumberUtils.ChanceTest(50) ? PrefabManager.GameItems.CagePatrolBeast : PrefabManager.GameItems.ElectricPatrolBeast;
				case HotspotEditorType.ROCKET:
					return PrefabManager.GameItems.Rocket;
				case HotspotEditorType.FIRE_BEAST:
					return PrefabManager.GameItems.BurnSurfaceBeast;
				case HotspotEditorType.ICE_BEAST:
					return PrefabManager.GameItems.FreezeSurfaceBeast;
				case HotspotEditorType.FIRE:
					return PrefabManager.GameItems.Fire;
				case HotspotEditorType.JELLY:
					return PrefabManager.GameItems.Jelly;
				case HotspotEditorType.POWERUP:
					return PrefabManager.GameItems.PowerupPickup;
			}
			return PrefabManager.GameItems.None;
		}

		/// <summary>
		/// Each hotspot, and each of the selected variant's, makes an item with its Percentage as the
		/// chance (below 0: always). Floating kinds stay at the hotspot's own height; the others stand
		/// on one of the hotspot's surfaces (any surface when none is named) that the terrain has there.
		/// </summary>
		public void SpawnItems(GameItemPool pool)
		{
			var hotspots = data.HotSpots ?? new HotSpotStruct[0];
			if (selectedVariantIndex >= 0)
			{
				hotspots = hotspots.Concat(data.Variants[selectedVariantIndex].hotspots ?? new HotSpotStruct[0]).ToArray();
			}
			foreach (var hotspot in hotspots)
			{
				// A Percentage of 30 spawns when Unity's random draw falls below 30; a negative
				// one skips the test.
				if (hotspot.Percentage >= 0 && !NumberUtils.ChanceTest(hotspot.Percentage))
				{
					continue;
				}
				// Only the first game object is used, so each hotspot needs at least one. Its Type
				// must spell a HotspotEditorType member, or Enum.Parse throws.
				var gameObject = hotspot.GameObjects[0];
				var type = (HotspotEditorType)Enum.Parse(typeof(HotspotEditorType), gameObject.Type);
				var surfaces = gameObject.Surfaces == null || gameObject.Surfaces.Length == 0 ? SurfaceType.ALL : gameObject.Surfaces;
				var surface = new SurfaceStruct { segmentX = x, x = hotspot.X, y = hotspot.Y, path = string.Empty };
				if (floatingTypes.Contains(type))
				{
					// A floating item keeps a path only when exactly one surface is named; Restore
					// uses it to decide the vertical flip.
					surface.path = surfaces.Length == 1 ? surfaces[0] : string.Empty;
				}
				else
				{
					// Keeps the surfaces the terrain has in this column, since -1 means none. If
					// none is left, nothing spawns.
					var possible = surfaces.Where(path => terrain.GetYAtX(hotspot.X, path) != -1).ToArray();
					if (possible.Length == 0)
					{
						continue;
					}
					// The hotspot's own Y is replaced by the chosen surface's row, so the item
					// stands on it.
					surface.path = possible.Sample(true);
					surface.y = terrain.GetYAtX(hotspot.X, surface.path);
				}

				var item = pool.Get(GetItemType(type), surface);
				item.segment = this;
				item.group = hotspot.Group;
				item.Restore();
				if (type == HotspotEditorType.GEM && !string.IsNullOrEmpty(hotspot.Group))
				{
					// Three gems spawned in group "a" leave size 3 and left 3; only gems are
					// counted.
					groupSizes[hotspot.Group] = (groupSizes.ContainsKey(hotspot.Group) ? groupSizes[hotspot.Group] : 0) + 1;
					groupsLeft[hotspot.Group] = groupSizes[hotspot.Group];
				}
			}
		}

		/// <summary>
		/// A gem group collected whole is a combo worth 100 points a gem.
		/// </summary>
		public void OnGemCollected(GameItem gem)
		{
			// The decrement runs only for a gem of a counted group, and the combo fires when it
			// reaches 0: size 3 goes 3→2→1→0 and pays on the third gem.
			if (string.IsNullOrEmpty(gem.group) || !groupsLeft.ContainsKey(gem.group) || --groupsLeft[gem.group] > 0)
			{
				return;
			}
			var size = groupSizes[gem.group];
			var bonus = 100 * size;
			var playerData = Main.playerData;
			playerData.CurrentRunScore += bonus;
			// The largest combo is kept in points, not in gems: 300 for a group of three.
			playerData.CurrentRunLargestCombo = Mathf.Max(playerData.CurrentRunLargestCombo, bonus);
			MasterAudio.PlaySound(SoundType.GemCombo);
			GameHud.ShowScoreBonusLabel("Combo +" + bonus);
			// Integer division then clamping gives level 1 for up to 5 gems, 2 for 6 to 8, and 3
			// from 9.
			GameHud.ShowEpicLabelTextAt(gem.transform.position, Mathf.Clamp(size / 3, 1, 3));
		}
	}
}
