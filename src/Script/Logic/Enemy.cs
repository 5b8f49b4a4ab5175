using DarkTonic.MasterAudio;
using Script.Data.Types;
using Script.Gui;
using UnityEngine;

namespace Script.Logic
{
	/// <summary>
	/// An item that kills the runner it touches. Its kind (enemyType) is set in its prefab and chooses
	/// the runner's death.
	/// </summary>
	public class Enemy : GameItem
	{
		public EnemyType enemyType;
		public float nearDistance = 800f;
		private bool isNear;

		public bool isAlive { get; private set; }

		public override void Restore()
		{
			base.Restore();
			isAlive = true;
			isNear = false;
		}

		public override void Update()
		{
			base.Update();
			var game = Main.CurrentGame;
			if (!isAlive || isNear || game == null || game.PlayerRunner == null)
			{
				return;
			}
			if (Mathf.Abs(game.PlayerRunner.transform.position.x - transform.position.x) < nearDistance)
			{
				isNear = true;
				NearWith(game.PlayerRunner);
			}
		}

		public virtual void NearWith(RunnerController runner)
		{
		}

		public virtual void TouchWith(RunnerController runner)
		{
			runner.HitWith(this);
		}

		protected override void Touch(RunnerController runner)
		{
			if (isAlive)
			{
				TouchWith(runner);
			}
		}

		/// <summary>
		/// Counts a kill, and the streak of kills that no enemy left alive behind the runner breaks.
		/// </summary>
		public override void Kill()
		{
			if (!isAlive)
			{
				return;
			}
			isAlive = false;
			var data = Main.playerData;
			data.CurrentRunKills++;
			data.CurrentRunKillStreak = Mathf.Max(data.CurrentRunKillStreak, ++Main.CurrentGame.killStreak);
			data.CurrentRunScore += points;
			MasterAudio.PlaySound(SoundType.BeastDeath);
			GameHud.ShowOnScreenTextAt(points, transform.position, Color.red);
			Dispose();
		}

		public override void Dispose()
		{
			var runner = Main.CurrentGame.PlayerRunner;
			if (isAlive && runner != null && transform.position.x < runner.transform.position.x)
			{
				Main.CurrentGame.killStreak = 0;
			}
			isAlive = false;
			base.Dispose();
		}
	}
}
