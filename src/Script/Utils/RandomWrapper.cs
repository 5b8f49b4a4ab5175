namespace Script.Utils
{
	/// <summary>
	/// The random source of level generation, apart from Unity's.
	/// </summary>
	public static class RandomWrapper
	{
		private static System.Random random = new System.Random();

		public static float Range(float min, float max)
		{
			return min + (float)random.NextDouble() * (max - min);
		}

		/// <summary>
		/// Both ends are included.
		/// </summary>
		public static int Next(int min, int max)
		{
			return random.Next(min, max + 1);
		}
	}
}
