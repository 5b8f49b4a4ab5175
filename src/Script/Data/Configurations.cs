/*
 * Loads the game's segment, region and constant configuration into static properties, then derives
 * the transition segment, the tutorial segment and the list of distinct themes from them. Init
 * must run before any other member is read, because the powerup lookups and Region read Constants,
 * Segments and Regions directly. Data comes from the passed struct, or, when its segment list is
 * null or local configuration is forced, from editor scene objects or from JSON in Resources. The
 * powerup helpers combine these constants with the player's saved level and travelled distance.
 */
using Script.Data.Structs;
using Script.Data.Structs.GameObjects;
using Script.Data.Types;
using Script.SegmentEditor;
using System.Linq;
using UnityEngine;

namespace Script.Data
{
    public class Configurations
    {
        public static SegmentDataStruct[] Segments { get; private set; }
        public static RegionDataStruct[] Regions { get; private set; }
        public static ConstantsStruct Constants { get; private set; }
        public static string[] Themes { get; private set; }
        public static SegmentDataStruct transitionalSegment { get; private set; }
        public static SegmentDataStruct tutorialSegment { get; private set; }

        public static void Init(ConfigurationsStruct data)
        {
            // In this branch regions and constants are always reloaded from Resources, discarding
            // whatever the passed struct held for them. Only segments have an editor-scene source.
            if (data.Segments.Segments == null || Main.IsUseLocalConfig)
            {
                if (Main.IsEditor)
                {
                    var segmentsEditor = GameObject.FindObjectOfType<global::SegmentEditor.SegmentEditorScript>();
                    var segmentEditors = new System.Collections.Generic.List<SegmentEditorSingle>();
                    foreach (Transform child in segmentsEditor.transform)
                    {
                        var segmentEditor = child.GetComponent<SegmentEditorSingle>();
                        if (segmentEditor == null)
                        {
                            continue;
                        }
                        // Inactive children are skipped except the one named TransitionSegment, so
                        // the transition segment is collected even while it is hidden in the
                        // scene.
                        if (!child.gameObject.activeSelf && child.name != "TransitionSegment")
                        {
                            continue;
                        }

                        segmentEditors.Add(segmentEditor);
                    }
                    data.Segments = new SegmentConfiguraionStruct
                    {
                        Segments = segmentEditors.Select(segment => segment.GetData()).ToArray(),
                    };
                }
                else
                {
                    var segments = Resources.Load<TextAsset>("config/segments/SegmentsConfigObject");
                    data.Segments = JsonUtility.FromJson<SegmentConfiguraionStruct>(segments.text);
                }
                Segments = data.Segments.Segments;

                var regions = Resources.Load<TextAsset>("config/regions/RegionsConfigObject");
                data.Regions = JsonUtility.FromJson<RegionConfigurationStruct>(regions.text);
                Regions = data.Regions.Regions;

                var constants = Resources.Load<TextAsset>("config/constants/ConstantsConfig");
                data.Constants = JsonUtility.FromJson<ConstantsStruct>(constants.text);
                Constants = data.Constants;
            }
            else
            {
                Segments = data.Segments.Segments;
                Regions = data.Regions.Regions;
                Constants = data.Constants;
            }

            // If several segments share one of these Ids, the last one wins. If none matches, the
            // property keeps its previous or default value.
            foreach (var segment in Segments)
            {
                if (segment.Id == "TransitionSegment")
                {
                    transitionalSegment = segment;
                }
                if (segment.Id == "SegmentTutorial")
                {
                    tutorialSegment = segment;
                }
            }
            // Collects themes in first-seen order without duplicates: regions with themes [A, B]
            // and [B, C] give [A, B, C].
            var themes = new System.Collections.Generic.List<string>();
            foreach (var region in Regions)
            {
                foreach (var theme in region.Themes)
                {
                    if (!themes.Contains(theme))
                    {
                        themes.Add(theme);
                    }
                }
            }
            Themes = themes.ToArray();
        }

        public static int GetPowerupCost(PowerupType powerupType)
        {
            var powerupLevel = LocalData.GetPowerupLevel(powerupType);
            // Level 3 is the cap set by LocalData.UpgradePowerup, so a maxed powerup costs 0 and
            // the level-indexed cost arrays are read only with levels below it.
            if (powerupLevel >= 3)
            {
                return 0;
            }
            switch (powerupType)
            {
                case PowerupType.ExtraLife:
                    // Extra life has a single cost rather than a per-level array.
                    // LocalData.GetPowerupLevel has no case for it, so its level is always 0 here.
                    return Constants.powerups.extraLife.cost;
                case PowerupType.Magnet:
					return Constants.powerups.magnet.cost[powerupLevel];
				case PowerupType.PowerSuit:
					return Constants.powerups.powerSuit.cost[powerupLevel];
				case PowerupType.Drone:
					return Constants.powerups.drone.cost[powerupLevel];
				case PowerupType.Platform:
					return Constants.powerups.platform.cost[powerupLevel];
            }
            return 0;
        }

        public static int GetPowerupDistanceToUnlock(PowerupType powerupType)
        {
            switch (powerupType)
            {
                case PowerupType.Magnet:
                    // Remaining distance, truncated and clamped to 0..100000: with
                    // distanceToUnlock 5000 and TotalDistance 3200.7, the result is 5000 - 3200 =
                    // 1800. Once the threshold is reached it stays 0, which LocalData treats as
                    // unlocked.
                    return Mathf.Clamp(Constants.powerups.magnet.distanceToUnlock - (int)Main.playerData.TotalDistance, 0, 100000);
                case PowerupType.PowerSuit:
                    return Mathf.Clamp(Constants.powerups.powerSuit.distanceToUnlock - (int)Main.playerData.TotalDistance, 0, 100000);
                case PowerupType.Drone:
                    return Mathf.Clamp(Constants.powerups.drone.distanceToUnlock - (int)Main.playerData.TotalDistance, 0, 100000);
                case PowerupType.Platform:
                    return Mathf.Clamp(Constants.powerups.platform.distanceToUnlock - (int)Main.playerData.TotalDistance, 0, 100000);
            }
            // Types without a distance rule, such as ExtraLife, are reported as already reachable.
            return 0;
        }
    }
}
