/*
 * Keeps the player's saved progress in one static struct, persisted as JSON under a single
 * PlayerPrefs key, and answers powerup questions from it. Levels and unlock-shown flags come from
 * the struct, while durations and unlock distances come from Configurations, so both
 * Configurations.Init and LoadData must run before these lookups. Changes go to the in-memory
 * struct and reach storage only when SaveData runs, which UpgradePowerup does itself. Only the
 * four upgradable powerups have cases; other types fall through to neutral defaults.
 */
using Script.Data.Structs;
using Script.Data.Types;
using Script.Utils.Analytics;
using System.Collections.Generic;
using UnityEngine;

namespace Script.Data
{
    public class LocalData
    {
        private const string DATA_KEY = "LocalDataJson";

        /// <summary>
        /// Edits made directly to its fields are persisted only by a later SaveData call.
        /// </summary>
        public static LocalDataStruct data;

        /// <summary>
        /// The set iterated by the list queries below; ExtraLife is not part of it.
        /// </summary>
        static PowerupType[] upgradablePowerups = new PowerupType[] { PowerupType.Magnet, PowerupType.PowerSuit, PowerupType.Drone, PowerupType.Platform };

        public static float GetPowerupDuration(PowerupType powerupType)
        {
            var powerupLevel = GetPowerupLevel(powerupType);
            switch (powerupType)
            {
                case PowerupType.Magnet:
                    // Duration arrays are indexed by the saved level, which UpgradePowerup keeps
                    // between 0 and 3.
                    return Configurations.Constants.powerups.magnet.duration[powerupLevel];
                case PowerupType.PowerSuit:
                    return Configurations.Constants.powerups.powerSuit.duration[powerupLevel];
                case PowerupType.Drone:
                    return Configurations.Constants.powerups.drone.duration[powerupLevel];
                case PowerupType.Platform:
                    return Configurations.Constants.powerups.platform.duration[powerupLevel];
            }
            return 0;
        }

        public static int GetPowerupLevel(PowerupType powerupType)
        {
            switch (powerupType)
            {
                case PowerupType.Magnet:
                    return data.magnet.level;
                case PowerupType.PowerSuit:
                    return data.powerSuit.level;
                case PowerupType.Drone:
                    return data.drone.level;
                case PowerupType.Platform:
                    return data.platform.level;
            }
            return 0;
        }

        public static bool GetPowerupLocked(PowerupType powerupType)
        {
            // Locked means the player's total distance has not yet reached the configured
            // threshold; the shown flags play no part.
            return Configurations.GetPowerupDistanceToUnlock(powerupType) > 0;
        }
        /// <summary>
        /// Returns true while the unlock has not yet been shown to the player, the inverse of the
        /// stored flag.
        /// </summary>
        public static bool GetPowerupLockedShown(PowerupType powerupType)
        {
            switch (powerupType)
            {
                case PowerupType.Magnet:
                    return !data.magnet.isUnlockShown;
                case PowerupType.PowerSuit:
                    return !data.powerSuit.isUnlockShown;
                case PowerupType.Drone:
                    return !data.drone.isUnlockShown;
                case PowerupType.Platform:
                    return !data.platform.isUnlockShown;
            }
            return false;
        }


        /// <summary>
        /// This method and the next check only the shown flags, not distance, so a powerup past its
        /// distance counts here only after UnlockPowerup has run for it.
        /// </summary>
        public static bool AreAllPowerupsUnlokced()
        {
            return data.magnet.isUnlockShown && data.powerSuit.isUnlockShown && data.drone.isUnlockShown && data.platform.isUnlockShown;
        }

        public static bool AreAnyPowerupsUnlokced()
        {
            return data.magnet.isUnlockShown || data.powerSuit.isUnlockShown || data.drone.isUnlockShown || data.platform.isUnlockShown;
        }

        public static bool AreAllPowerupsMaxed()
        {
            // 3 is the cap enforced by UpgradePowerup.
            return data.magnet.level == 3 && data.powerSuit.level == 3 && data.drone.level == 3 && data.platform.level == 3;
        }

        public static void UnlockPowerup(PowerupType powerupType)
        {
            switch (powerupType)
            {
                case PowerupType.Magnet:
                    data.magnet.isUnlockShown = true;
                    break;
                case PowerupType.PowerSuit:
                    data.powerSuit.isUnlockShown = true;
                    break;
                case PowerupType.Drone:
                    data.drone.isUnlockShown = true;
                    break;
                case PowerupType.Platform:
                    data.platform.isUnlockShown = true;
                    break;
            }

            // The flag is changed in memory only and the unlock is reported to analytics; nothing
            // is saved here.
            AnalyticsWrapper.PowerupUnlock(powerupType);
        }

        public static void UpgradePowerup(PowerupType powerupType)
        {
            var powerupLevel = GetPowerupLevel(powerupType);
            // Clamps at 3, so upgrading a maxed powerup rewrites level 3 and still saves.
            powerupLevel = Mathf.Min(powerupLevel + 1, 3);
            switch (powerupType)
            {
                case PowerupType.Magnet:
                    data.magnet.level = powerupLevel;
                    break;
                case PowerupType.PowerSuit:
                    data.powerSuit.level = powerupLevel;
                    break;
                case PowerupType.Drone:
                    data.drone.level = powerupLevel;
                    break;
                case PowerupType.Platform:
                    data.platform.level = powerupLevel;
                    break;
            }
            SaveData();
        }

        private static void Init()
        {
            // Fresh defaults for first launch. The list is created explicitly because a new struct
            // leaves its reference fields null.
            data = new LocalDataStruct();
            data.finishedTutorial = false;
            data.didRateGame = false;
            data.highScores = new List<int>();
        }

        public static void SaveData()
        {
            PlayerPrefs.SetString(DATA_KEY, JsonUtility.ToJson(data));
            PlayerPrefs.Save();
            Debug.Log("Local data saved");
        }

        public static void LoadData()
        {
            if (PlayerPrefs.HasKey(DATA_KEY))
            {
                string json = PlayerPrefs.GetString(DATA_KEY);
                // Replaces the whole struct; fields absent from the stored JSON take JsonUtility's
                // default values.
                data = JsonUtility.FromJson<LocalDataStruct>(json);
                Debug.Log("Local data loaded");
            }
            else
            {
                Init();
            }
        }

        public static void ClearData()
        {
            // Deletes every PlayerPrefs key, not only DATA_KEY, and leaves the in-memory data
            // untouched until the next LoadData.
            PlayerPrefs.DeleteAll();
        }

        public static List<PowerupType> GetUnlockablePowerups()
        {
            var result = new List<PowerupType>();
            foreach (var powerupType in upgradablePowerups)
            {
                // Selects powerups whose distance has been reached but whose unlock has not yet
                // been shown, that is, those still waiting for their unlock to be presented.
                if (GetPowerupLockedShown(powerupType) && !GetPowerupLocked(powerupType))
                {
                    result.Add(powerupType);
                }
            }
            return result;
        }

        public static List<PowerupType> GetAvailablePowerups()
        {
            var result = new List<PowerupType>();
            foreach (var powerupType in upgradablePowerups)
            {
                if (!GetPowerupLocked(powerupType))
                {
                    result.Add(powerupType);
                }
            }
            return result;
        }

        public static bool GetAvailableInStore(PowerupType powerupType)
        {
            bool available = false;
            // Same result as !GetPowerupLocked.
            if (!GetPowerupLocked(powerupType)) available = true;
            return available;
        }
    }
}
