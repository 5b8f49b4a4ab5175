using UnityEngine;

namespace Script.Utils
{
	[System.Serializable]
	public class Oscillator
	{
		public float amplitude;
		public float frequency = 1f;
		public float phase;

		/// <summary>
		/// A sine wave: amplitude times the sine of the time in cycles of the frequency, shifted by phase.
		/// </summary>
		public float GetValue(float time)
		{
			return amplitude * Mathf.Sin(2f * Mathf.PI * frequency * time + phase);
		}
	}
}
