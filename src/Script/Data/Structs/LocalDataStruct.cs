/*
 * Saved local progress: each power-up's level and whether its unlock was shown, the tutorial and
 * rating flags, the high-score list and the store totals.
 */
using System.Collections.Generic;

namespace Script.Data.Structs
{
	[System.Serializable]
	public struct LocalDataStruct
	{
		[System.Serializable]
		public struct PowerupData
		{
			public int level;
			public bool isUnlockShown;
		}

		public PowerupData magnet;
		public PowerupData powerSuit;
		public PowerupData drone;
		public PowerupData platform;
		public bool finishedTutorial;
		public bool didRateGame;
		public List<int> highScores;
		public int totalGemsSpent;
		public int totalPowerupsBought;
	}
}
