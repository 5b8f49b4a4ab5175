namespace Script.Utils
{
	public static class ArrayExtensions
	{
		/// <summary>
		/// A random element, drawn from RandomWrapper when asked, else from Unity's Random; the
		/// default value for an empty array.
		/// </summary>
		public static T Sample<T>(this T[] array, bool isRandomWrapper = false)
		{
			if (array.Length == 0)
			{
				return default(T);
			}
			return array[isRandomWrapper ? RandomWrapper.Next(0, array.Length - 1) : UnityEngine.Random.Range(0, array.Length)];
		}
	}
}
