using Script.Utils;
using UnityEngine;

namespace Script.Logic.items
{
	/// <summary>
	/// Floats at its hotspot and patrols up and down; it captures the runner it touches.
	/// </summary>
	public class PatrolBeast : Enemy
	{
		public Oscillator patrol;
		public GameObject tallezoDeath;
		private float time;

		public override void Restore()
		{
			base.Restore();
			time = 0;
			ClearTallezo();
		}

		public override void Update()
		{
			base.Update();
			if (!isAlive)
			{
				return;
			}
			time += Time.deltaTime;
			var position = transform.position;
			position.y = -surface.y + patrol.GetValue(time);
			transform.position = position;
		}

		public void SwallowTallezo()
		{
			tallezoDeath.SetActive(true);
		}

		public void ClearTallezo()
		{
			tallezoDeath.SetActive(false);
		}
	}
}
