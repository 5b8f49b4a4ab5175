using Script.Data.Types;
using UnityEngine;

namespace Script.Utils
{
	/// <summary>
	/// Waits the given time; with isPausable the time counts only while the game is played.
	/// </summary>
	public class WaitGameTime : CustomYieldInstruction
	{
		private readonly float time;
		private readonly bool isPausable;
		private float elapsed;

		public WaitGameTime(float time, bool isPausable)
		{
			this.time = time;
			this.isPausable = isPausable;
		}

		public override bool keepWaiting
		{
			get
			{
				if (!isPausable || Main.State == GameState.Play)
				{
					elapsed += Time.deltaTime;
				}
				return elapsed < time;
			}
		}
	}
}
