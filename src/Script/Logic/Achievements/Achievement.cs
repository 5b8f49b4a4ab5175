/*
 * Achievement model. Achievement holds a name, a completion flag and an onComplete event, and each
 * subclass decides completion in Test. AchievementCompared reads a named public field or property
 * of a target object by reflection, converts it to float and passes it to a predicate.
 * AchievementsBoolean calls a supplied function instead. Both latch: once complete, Test returns
 * true without re-evaluating and raises onComplete only on the first transition. AchievementsData
 * holds the achievement name constants and maps some of them to Google Play achievement IDs.
 */
using Script.Data;

namespace Script.Logic.Achievements
{
    using System;
    using System.Collections.Generic;

    public abstract class Achievement
    {
        /// <summary>
        /// Raised with the achievement itself when Test first finds it complete.
        /// </summary>
        public event Action<Achievement> onComplete;
        
        protected string achievementName;
        protected bool isComplete;


        public bool IsComplete { get { return isComplete; } }
        
        public string Name { get { return achievementName; } }

        public abstract bool Test();

        protected void InvokeComplete()
        {
            
            // Copying the delegate to a local keeps the null check and the call on the same
            // handler list, even if a handler unsubscribes in between.
            var complete = onComplete;
            if (complete != null)
            {
                UnityEngine.Debug.Log("success");
                complete(this);
            }
        }
    }

    public class AchievementCompared : Achievement
    {
        protected object testTargetRef;
        protected string fieldToTest;
        
        protected Func<float, bool> comparatorFunc;
        
        public AchievementCompared(string achievementName, 
                                     object testTargetRef, 
                                     string fieldToTest, 
                                     Func<float, bool> comparatorFunc)
        {
            this.achievementName = achievementName;
            this.testTargetRef = testTargetRef;
            this.fieldToTest = fieldToTest;
            this.comparatorFunc = comparatorFunc;
        }

        public override bool Test()
        {
            if (!isComplete)
            {
                // Fields are tried before properties, so a field and a property with the same name
                // resolve to the field. The default reflection lookups find only public members.
                object val = GetFieldValue(testTargetRef, fieldToTest);
                if (val == null)
                {
                    val = GetPropValue(testTargetRef, fieldToTest);
                }
                
                // Null here means the member was not found by either lookup, or the property
                // exists but holds null. Both cases end in this exception.
                if (val == null)
                {
                    throw new Exception(string.Format("Field {0} wasn't found", fieldToTest));
                }

                // Convert.ToSingle accepts ints, doubles and other IConvertible values, so an int
                // field holding 2001 becomes 2001f. A non-convertible value throws.
                float v = Convert.ToSingle(val);
                // Once this is true the branch is skipped on later calls, so a later drop in the
                // value cannot clear isComplete.
                isComplete = comparatorFunc(v);
                if (isComplete)
                {
                    InvokeComplete();
                }
            }
            return isComplete;
        }

        object GetPropValue(object src, string propName)
        {
            object value = null;
            var prop = src.GetType().GetProperty(propName);
            if (prop != null)
            {
                // Passing null index arguments reads only non-indexed properties.
                value = prop.GetValue(src, null);
            }

            return value;
        }

        object GetFieldValue(object src, string fieldName)
        {
            object value = null;
            var f = src.GetType().GetField(fieldName);
            if (f != null)
            {
                value = f.GetValue(src);
            }

            return value;
        }
    }

    public class AchievementsBoolean : Achievement
    {
        private Func<bool> boolFunction;

        /// <summary>
        /// Test calls boolFunction without a null check, so a function must be supplied before Test
        /// runs.
        /// </summary>
        public AchievementsBoolean(string achievementName, Func<bool> boolFunction = null)
        {
            this.achievementName = achievementName;
            this.boolFunction = boolFunction;
        }

        public override bool Test()
        {
            if(!isComplete)
            {
                isComplete = boolFunction();
                if(isComplete)
                {
                    InvokeComplete();
                }
            }

            return isComplete;
        }
    }
    
    /// <summary>
    /// The name constants serve as keys in AchievementsManager and as each Achievement's Name.
    /// </summary>
    public class AchievementsData
    {
        public const string ACHIEVEMENT_REACH_DISTANCE_WITHOUT_KILLING = "ACHIEVEMENT_REACH_DISTANCE_WITHOUT_KILLING"; 
        public const string ACHIEVEMENT_MAX_ALL_POWERUP = "ACHIEVEMENT_MAX_ALL_POWERUP";
        public const string ACHIEVEMENT_UNLOCK_ALL_POWERUPS = "ACHIEVEMENT_UNLOCK_ALL_POWERUPS";
        
        public const string ACHIEVEMENT_TOTAL_DISTANCE = "ACHIEVEMENT_TOTAL_DISTANCE";
        public const string ACHIEVEMENT_SINGLE_RUN_SCORE = "ACHIEVEMENT_SINGLE_RUN_SCORE";
        public const string ACHIEVEMENT_SINGLE_RUN_COMBO = "ACHIEVEMENT_SINGLE_RUN_COMBO";
        public const string ACHIEVEMENT_SINGLE_RUN_DISTANCE = "ACHIEVEMENT_SINGLE_RUN_DISTANCE";
        
        public const string ACHIEVEMENT_TOTAL_POWERUPS = "ACHIEVEMENT_TOTAL_POWERUPS";
        public const string ACHIEVEMENT_SINGLE_RUN_POWERUPS = "ACHIEVEMENT_SINGLE_RUN_POWERUPS";
        
        public const string ACHIEVEMENT_JUMPS = "ACHIEVEMENT_JUMPS";
        public const string ACHIEVEMENT_DEATHS = "ACHIEVEMENT_DEATHS";
        
        public const string ACHIEVEMENT_ENEMIES_SINGLE_RUN = "ACHIEVEMENT_ENEMIES_SINGLE_RUN";
        
        public const string ACHIEVEMENT_GEM_GROUPS_SINGLE_RUN = "ACHIEVEMENT_GEM_GROUPS_SINGLE_RUN";
        public const string ACHIEVEMENT_GEMS_COLLECTED = "ACHIEVEMENT_GEMS_COLLECTED";

        public const string ACHIEVEMENT_USAGE_HOVERBOARD = "ACHIEVEMENT_USAGE_HOVERBOARD";
        public const string ACHIEVEMENT_USAGE_POWER_SUIT = "ACHIEVEMENT_USAGE_POWER_SUIT";
        public const string ACHIEVEMENT_USAGE_MAGNET = "ACHIEVEMENT_USAGE_MAGNET";
        public const string ACHIEVEMENT_USAGE_DRONE = "ACHIEVEMENT_USAGE_DRONE";
        public const string ACHIEVEMENT_BUY_EXTRA_LIVES = "ACHIEVEMENT_BUY_EXTRA_LIVES";

        public const string ACHIEVEMENT_DIE_BY_FIRE = "ACHIEVEMENT_DIE_BY_FIRE";

        public const string ACHIEVEMENT_MID_AIR_DASHES = "ACHIEVEMENT_MID_AIR_DASHES";

        /// <summary>
        /// Eleven of the names have an ID here. Every other name resolves to an empty string.
        /// </summary>
        private static Dictionary<string, string> googleIdsMap;

        static AchievementsData()
        {
            googleIdsMap = new Dictionary<string, string>
            {
                {ACHIEVEMENT_TOTAL_DISTANCE, "<GOOGLE_PLAY_ACHIEVEMENT_ID_TOTAL_DISTANCE>"},
                {ACHIEVEMENT_SINGLE_RUN_DISTANCE, "<GOOGLE_PLAY_ACHIEVEMENT_ID_SINGLE_RUN_DISTANCE>"},
                {ACHIEVEMENT_SINGLE_RUN_POWERUPS, "<GOOGLE_PLAY_ACHIEVEMENT_ID_SINGLE_RUN_POWERUPS>"},
                {ACHIEVEMENT_JUMPS, "<GOOGLE_PLAY_ACHIEVEMENT_ID_JUMPS>"},
                {ACHIEVEMENT_DEATHS, "<GOOGLE_PLAY_ACHIEVEMENT_ID_DEATHS>"},
                {ACHIEVEMENT_ENEMIES_SINGLE_RUN, "<GOOGLE_PLAY_ACHIEVEMENT_ID_ENEMIES_SINGLE_RUN>"},
                {ACHIEVEMENT_GEMS_COLLECTED, "<GOOGLE_PLAY_ACHIEVEMENT_ID_GEMS_COLLECTED>"},
                {ACHIEVEMENT_MAX_ALL_POWERUP, "<GOOGLE_PLAY_ACHIEVEMENT_ID_MAX_ALL_POWERUP>"},
                {ACHIEVEMENT_UNLOCK_ALL_POWERUPS, "<GOOGLE_PLAY_ACHIEVEMENT_ID_UNLOCK_ALL_POWERUPS>"},
                {ACHIEVEMENT_SINGLE_RUN_COMBO, "<GOOGLE_PLAY_ACHIEVEMENT_ID_SINGLE_RUN_COMBO>"},
                {ACHIEVEMENT_SINGLE_RUN_SCORE, "<GOOGLE_PLAY_ACHIEVEMENT_ID_SINGLE_RUN_SCORE>"}
            };
        }

        public static string GetGoogleId(string name) 
        {
            // Unmapped names return string.Empty. A null name throws ArgumentNullException from
            // ContainsKey.
            string result = string.Empty;
            if (googleIdsMap.ContainsKey(name))
            {
                googleIdsMap.TryGetValue(name, out result);
            }

            return result;
        }

        /// <summary>
        /// Every name maps to an empty string for iOS.
        /// </summary>
        public static string GetIOSId(string name) 
        {
            return string.Empty;
        }
    }
}
