/*
 * Represents one stretch of the run and supplies its segments at random, weighted by the region's
 * difficulty ratio. The constructor picks the region config and a theme, avoiding the previous
 * region's theme. GetNextSegmentData then counts and selects segments until
 * IsMakeTransitionSegment becomes true. The last segment, the last theme and the recently used
 * terrains are static, so they carry over from one region to the next.
 */
using Script.Data.Structs.GameObjects;
using Script.Utils;
using System.Collections.Generic;
using System.Linq;

namespace Script.Data
{
    public class Region
    {
        private static SegmentDataStruct lastSegmentConfig;
        public readonly RegionDataStruct config;
        public int index;
        public string theme
        {
            get;
            private set;
        }
        public int segmentsPassed { get; private set; }
        public bool IsMakeTransitionSegment => config.Segments <= segmentsPassed;

        private static string lastTheme;
        private static List<string> lastUsedTerrains;

        public Region(int i_index)
        {
            index = i_index;
            // Indexes past the last region reuse the final region's config.
            config = Configurations.Regions[System.Math.Min(index, Configurations.Regions.Length - 1)];
            if (string.IsNullOrEmpty(lastTheme) || config.Themes.Length == 1)
            {
                theme = config.Themes.Sample(false);
            }
            else
            {
                theme = config.Themes.Where(configTheme => configTheme != lastTheme).ToArray().Sample(false);
            }
            lastTheme = theme;
            segmentsPassed = 0;

            if (lastUsedTerrains == null)
            {
                lastUsedTerrains = new System.Collections.Generic.List<string>();
            }
        }

        public SegmentDataStruct GetNextSegmentData(int i_avoidHoleInX = -1)
        {
            segmentsPassed++;

            int chosenDifficulty = 0;

            //select a difficulty randomly
            int totalWeight = 0;
            foreach (var weight in config.SegmentDifficultyRatio)
            {
                totalWeight += weight;
            }
            // Weighted pick: with ratios [3, 1] the total is 4. A pick of 2.5 ends at index 0 (2.5
            // - 3 ≤ 0), while 3.5 reaches index 1 (0.5 - 1 ≤ 0). If no step reaches zero, the
            // difficulty stays 0.
            float pick = RandomWrapper.Range(0f, totalWeight);
            for (int i = 0; i < config.SegmentDifficultyRatio.Length; i++)
            {
                var difficultyWeight = config.SegmentDifficultyRatio[i];
                pick -= difficultyWeight;
                if (pick <= 0)
                {
                    chosenDifficulty = i;
                    break;
                }
            }

            var possibleSegments = Configurations.Segments.Where(segment =>
            {
                if (!IsCanUseSegment(segment, chosenDifficulty, i_avoidHoleInX))
                {
                    return false;
                }
                return lastUsedTerrains.IndexOf(segment.TerrainId) == -1;
            }).ToArray();

            // When every matching segment's terrain was used recently, the terrain history is
            // cleared and the segment rules are applied again without it.
            if (possibleSegments.Length == 0)
            {
                lastUsedTerrains.Clear();
                possibleSegments = Configurations.Segments;
            }
            //once we've got our difficulty, pick a segment that matches
            var possibleSegmentsAfter = possibleSegments.Where(segment => IsCanUseSegment(segment, chosenDifficulty, i_avoidHoleInX)).ToArray();

            lastSegmentConfig = possibleSegmentsAfter.Sample(true);
            lastUsedTerrains.Add(lastSegmentConfig.TerrainId);
            return lastSegmentConfig;
        }

        private bool IsCanUseSegment(SegmentDataStruct segment, int chosenDifficulty, int i_avoidHoleInX = -1)
        {
            if (Main.IsEditor)
            {
                // In the editor every segment except the transition one qualifies, regardless of
                // difficulty and repetition.
                return segment.Id != Configurations.transitionalSegment.Id;
            }
            if (lastSegmentConfig.Id == segment.Id)
            {
                return false;
            }
            if (i_avoidHoleInX != -1)
            {
                if (segment.Terrain.isContainHole)
                {
                    // Hole segments are rejected when their width reaches the given x: avoiding x
                    // 10 rejects width 12 (10 - 12 ≤ 0) and accepts width 8.
                    if (i_avoidHoleInX - segment.Terrain.width <= 0)
                    {
                        return false;
                    }
                }
            }
            return segment.DifficultyLevel == chosenDifficulty;
        }
    }
}
