using UnityEngine;

namespace Script.Data
{
	/// <summary>
	/// Coins and totals kept across starts (stored as JSON under one PlayerPrefs key, as LocalData
	/// does), and the figures of the current run.
	/// </summary>
	[System.Serializable]
	public class PlayerData
	{
		private const string DATA_KEY = "PlayerDataJson";

		public int Coins;
		public int ExtraLives;
		public float TotalDistance;
		public int TotalJumps;
		public int TotalDeaths;
		public int TotalGemsCollected;

		[System.NonSerialized] public int Jumps;
		[System.NonSerialized] public float CurrentRunDistance;
		[System.NonSerialized] public float CurrentRunScore;
		[System.NonSerialized] public int CurrentRunGems;
		[System.NonSerialized] public int CurrentRunGemsCollected;
		[System.NonSerialized] public int CurrentRunKills;
		[System.NonSerialized] public int CurrentRunKillStreak;
		[System.NonSerialized] public int CurrentRunLargestCombo;
		[System.NonSerialized] public int CurrentRunPowerupsCollected;

		public static PlayerData Load()
		{
			return PlayerPrefs.HasKey(DATA_KEY) ? JsonUtility.FromJson<PlayerData>(PlayerPrefs.GetString(DATA_KEY)) : new PlayerData();
		}

		public void Save()
		{
			PlayerPrefs.SetString(DATA_KEY, JsonUtility.ToJson(this));
			PlayerPrefs.Save();
		}

		public void StartRun()
		{
			Jumps = 0;
			CurrentRunDistance = 0;
			CurrentRunScore = 0;
			CurrentRunGems = 0;
			CurrentRunGemsCollected = 0;
			CurrentRunKills = 0;
			CurrentRunKillStreak = 0;
			CurrentRunLargestCombo = 0;
			CurrentRunPowerupsCollected = 0;
		}

		/// <summary>
		/// The run's gems go to the coins and its jumps and death to the totals, saved. The distance
		/// is added to the total as it is run.
		/// </summary>
		public void EndRun()
		{
			Coins += CurrentRunGems;
			TotalJumps += Jumps;
			TotalDeaths++;
			Save();
		}

		/// <summary>
		/// Doubles the run's gems, and so adds them once more to the coins.
		/// </summary>
		public void DoubleGems()
		{
			Coins += CurrentRunGems;
			CurrentRunGems *= 2;
			Save();
		}
	}
}
