using UnityEngine;

namespace Script.Logic.items
{
	/// <summary>
	/// Sits on a surface and swallows the runner it touches.
	/// </summary>
	public class JellyBeast : Enemy
	{
		public GameObject tallezoDeath;

		public override void Restore()
		{
			base.Restore();
			ClearTallezo();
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
