namespace Script.Data.Structs
{
	[System.Serializable]
	public struct ConstantsStruct
	{
		/// <summary>
		/// Costs by level, the distance that unlocks it and durations by level; dashTime is read for
		/// the power suit and speed for the platform.
		/// </summary>
		[System.Serializable]
		public struct PowerupConstants
		{
			public int[] cost;
			public int distanceToUnlock;
			public float[] duration;
			public float dashTime;
			public float speed;
		}

		[System.Serializable]
		public struct ExtraLifeConstants
		{
			public int cost;
			public float duration;
		}

		[System.Serializable]
		public struct PowerupsConstants
		{
			public PowerupConstants magnet;
			public PowerupConstants powerSuit;
			public PowerupConstants drone;
			public PowerupConstants platform;
			public ExtraLifeConstants extraLife;
		}

		public float dashCooldown;
		public float runXSpeed;
		public float dashTime;
		public float dashSpeed;
		public float pixelToDistanceRatio;
		public PowerupsConstants powerups;
	}
}
