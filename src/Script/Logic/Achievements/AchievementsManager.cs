/*
 * Tracks achievements, reports completions to the social service and remembers them across
 * sessions in PlayerPrefs. The constructor fills the threshold table, builds achievements from
 * Main.playerData members and LocalData checks, then drops the names already saved as complete, so
 * Main.playerData must exist before construction. TestAll re-tests the remaining achievements. A
 * completion fires OnAchievementComplete, which reports the Google ID and saves. SyncAchievements
 * re-reports every saved name.
 */
using System.Collections.Generic;
using Script.Data;
using Script.Utils;
using UnityEngine;

namespace Script.Logic.Achievements
{
    public class AchievementsManager
    {
        /// <summary>
        /// Thresholds keyed by achievement name. Comparison achievements read their threshold at
        /// each Test, so a name without an entry throws KeyNotFoundException at that point.
        /// </summary>
        private readonly Dictionary<string, float> achievementValues;

        /// <summary>
        /// After construction this holds only achievements not yet saved as complete.
        /// </summary>
        private Dictionary<string, Achievement> achievementsMap;

        private const string COMPLETED_KEY = "CompletedAchievements";

        /// <summary>
        /// Loaded from and written back to PlayerPrefs as one comma-joined string.
        /// </summary>
        private readonly List<string> completedAchievements = new List<string>();

        public AchievementsManager()
        {
            achievementValues = new Dictionary<string, float>
            {
                {AchievementsData.ACHIEVEMENT_TOTAL_DISTANCE, 50000},
                {AchievementsData.ACHIEVEMENT_SINGLE_RUN_DISTANCE, 2000},
                {AchievementsData.ACHIEVEMENT_SINGLE_RUN_POWERUPS, 5},
                {AchievementsData.ACHIEVEMENT_JUMPS, 1000},
                {AchievementsData.ACHIEVEMENT_DEATHS, 100},
                {AchievementsData.ACHIEVEMENT_ENEMIES_SINGLE_RUN, 50},
                {AchievementsData.ACHIEVEMENT_GEMS_COLLECTED, 1000},
                {AchievementsData.ACHIEVEMENT_SINGLE_RUN_SCORE, 100000},
                {AchievementsData.ACHIEVEMENT_SINGLE_RUN_COMBO, 20000},
                {AchievementsData.ACHIEVEMENT_TOTAL_POWERUPS, 1},

                {AchievementsData.ACHIEVEMENT_GEM_GROUPS_SINGLE_RUN, 10},

                {AchievementsData.ACHIEVEMENT_USAGE_HOVERBOARD, 100},
                {AchievementsData.ACHIEVEMENT_USAGE_POWER_SUIT, 100},
                {AchievementsData.ACHIEVEMENT_USAGE_MAGNET, 100},
                {AchievementsData.ACHIEVEMENT_USAGE_DRONE, 100},

                {AchievementsData.ACHIEVEMENT_BUY_EXTRA_LIVES, 100},

                {AchievementsData.ACHIEVEMENT_DIE_BY_FIRE, 100},

                {AchievementsData.ACHIEVEMENT_MID_AIR_DASHES, 100}
            };
            
            achievementsMap = new Dictionary<string, Achievement>();

            PopulateAchievements();
            LoadCompletedFromMemory();
        }

        public void SyncAchievements()
        {
            foreach (var name in completedAchievements)
            {
                // A name without a Google mapping passes an empty ID.
                SocialProvidersWrapper.CompleteAchievement(AchievementsData.GetGoogleId(name));
            }
        }

        public void TestAll()
        {
            foreach(KeyValuePair<string, Achievement> kvp in achievementsMap)
            {
                // Completed achievements stay in the map and return early here until the next load
                // removes them.
                kvp.Value.Test();
            }
        }

        /// <summary>
        /// Strictly greater: a single run of exactly 2000 does not meet the 2000 distance
        /// threshold, while 2000.5 does.
        /// </summary>
        bool Bigger(float a, float b)
        {
            return a > b;
        }

        void PopulateAchievements()
        {
            // Each string must match a public field or property of playerData exactly. The lookup
            // happens by reflection inside Test, so a mismatch surfaces only there, as an
            // exception.
            AddBiggerComparisonAchievement(AchievementsData.ACHIEVEMENT_TOTAL_DISTANCE, 
                                           Main.playerData,
                                           "TotalDistance");
            
            AddBiggerComparisonAchievement(AchievementsData.ACHIEVEMENT_SINGLE_RUN_DISTANCE, 
                                           Main.playerData, 
                                           "CurrentRunDistance");
            
            AddBiggerComparisonAchievement(AchievementsData.ACHIEVEMENT_SINGLE_RUN_POWERUPS, 
                                           Main.playerData, 
                                           "CurrentRunPowerupsCollected");
            
            AddBiggerComparisonAchievement(AchievementsData.ACHIEVEMENT_JUMPS, 
                                           Main.playerData, 
                                           "TotalJumps");
            
            AddBiggerComparisonAchievement(AchievementsData.ACHIEVEMENT_DEATHS, 
                                           Main.playerData, 
                                           "TotalDeaths");
            
            AddBiggerComparisonAchievement(AchievementsData.ACHIEVEMENT_ENEMIES_SINGLE_RUN, 
                                           Main.playerData, 
                                           "CurrentRunKills");
            
            AddBiggerComparisonAchievement(AchievementsData.ACHIEVEMENT_GEMS_COLLECTED, 
                                           Main.playerData, 
                                          "TotalGemsCollected");

            AddBiggerComparisonAchievement(AchievementsData.ACHIEVEMENT_SINGLE_RUN_COMBO,
                                           Main.playerData,
                                           "CurrentRunLargestCombo");

            AddBiggerComparisonAchievement(AchievementsData.ACHIEVEMENT_SINGLE_RUN_SCORE,
                                           Main.playerData,
                                           "CurrentRunScore");

            AddBooleanAchievement(AchievementsData.ACHIEVEMENT_MAX_ALL_POWERUP, CheckMaxedPowerup);
            AddBooleanAchievement(AchievementsData.ACHIEVEMENT_UNLOCK_ALL_POWERUPS, CheckUnlockedPowerups);
        }

        void OnAchievementComplete(Achievement completedAchievement)
        {
            UnityEngine.Debug.Log(string.Format("Achievement {0} completed", completedAchievement.Name));
            string googlePlayId = AchievementsData.GetGoogleId(completedAchievement.Name); 

            SocialProvidersWrapper.CompleteAchievement(googlePlayId);
            
            // SaveToMemory scans the whole map, so any other achievement already complete is
            // stored as well.
            SaveToMemory();
        }

        Achievement AddBiggerComparisonAchievement(string name, object objectRef, string fieldName)
        {
            Achievement achievement = new AchievementCompared(name, objectRef, fieldName, (val) =>
                {
                    // The threshold is looked up at each evaluation, not captured at registration.
                    return Bigger(val, achievementValues[name]);
                });

            achievement.onComplete += OnAchievementComplete;
            // Dictionary.Add throws on a duplicate name, so each name can be registered only once.
            achievementsMap.Add(name, achievement);
            return achievement;
        }

        Achievement AddBooleanAchievement(string name, System.Func<bool> func)
        {
            Achievement achievement = new AchievementsBoolean(name, func);
            achievement.onComplete += OnAchievementComplete;
            achievementsMap.Add(name, achievement);
            return achievement;
        }

        void LoadCompletedFromMemory()
        {
            // A missing key yields an empty string, which RemoveEmptyEntries turns into no names.
            // "A,B" yields A and B.
            completedAchievements.AddRange(PlayerPrefs.GetString(COMPLETED_KEY).Split(new[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries));
            foreach (var name in completedAchievements)
            {
                // Remove ignores names with no registered achievement.
                achievementsMap.Remove(name);
            }
        }

        void SaveToMemory()
        {
            foreach (var achievement in achievementsMap.Values)
            {
                // The Contains check keeps the saved list free of duplicates.
                if (achievement.IsComplete && !completedAchievements.Contains(achievement.Name))
                {
                    completedAchievements.Add(achievement.Name);
                }
            }
            // Joining with commas reloads as the same names in the same order, as long as no name
            // contains a comma.
            PlayerPrefs.SetString(COMPLETED_KEY, string.Join(",", completedAchievements.ToArray()));
            PlayerPrefs.Save();
        }

        bool CheckMaxedPowerup()
        {
            return LocalData.AreAllPowerupsMaxed();
        }

       bool CheckUnlockedPowerups()
        {
            return LocalData.AreAllPowerupsUnlokced();
        }
    }
}
