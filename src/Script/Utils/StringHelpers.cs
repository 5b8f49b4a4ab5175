using System.Linq;

namespace Script.Utils
{
	public static class StringHelpers
	{
		/// <summary>
		/// The prefix followed by each number from one to the other, both included.
		/// </summary>
		public static string[] GetNames(string prefix, int from, int to)
		{
			return Enumerable.Range(from, to - from + 1).Select(i => prefix + i).ToArray();
		}
	}
}
