namespace Script.Utils
{
	public static class NumberUtils
	{
		/// <summary>
		/// True with the given chance in percent.
		/// </summary>
		public static bool ChanceTest(float percent)
		{
			return UnityEngine.Random.Range(0f, 100f) < percent;
		}
	}
}
