/*
 * Tests the power-ups, extra lives and the revive popup by stepping runs frame by frame. Run
 * resets progress, sets coins to 0, saves the requested extra lives and starts the scene with the
 * chosen segments. It then reloads the configuration with every POWERUP hot spot removed and keeps
 * the runner in a field. Spawn and X place enemies relative to that runner. Tests start a power-up
 * through powerupController or by keys, step the engine and assert on runner state, run stats, HUD
 * objects and game state.
 */
using System.Linq;
using Script.Data;
using Script.Data.Structs;
using Script.Data.Types;
using Script.Logic;
using UnityEngine;
using Xunit;

public class PowerupTests
{
	/// <summary>
	/// Set by Run and read by X; a test must call Run, or assign it itself, before X is used.
	/// </summary>
	RunnerController runner;

	// Without the pickups on the way, no other power-up takes over.
	void Run(int extraLives = 0, params string[] segments)
	{
		TestScene.NewProgress();
		TestScene.SaveCoins(0);
		var saved = PlayerData.Load();
		saved.ExtraLives = extraLives;
		saved.Save();
		TestScene.Start();
		TestScene.UseSegments(segments.Length > 0 ? segments : new[] { "SegmentEasy1", "SegmentEasy3" });
		// Configurations is re-initialised from its own current segments, regions and constants,
		// changing only the hot spots: any whose first game object has type POWERUP is dropped,
		// after UseSegments and before Play.
		Configurations.Init(new ConfigurationsStruct
		{
			Segments = new SegmentConfiguraionStruct { Segments = Configurations.Segments.Select(s => { s.HotSpots = s.HotSpots.Where(h => h.GameObjects[0].Type != "POWERUP").ToArray(); return s; }).ToArray() },
			Regions = new RegionConfigurationStruct { Regions = Configurations.Regions },
			Constants = Configurations.Constants,
		});
		runner = TestScene.Play();
	}

	/// <summary>
	/// Takes a pooled item at x on the given row and path, restores it so it is live, and returns
	/// it cast with as, which yields null for a non-Enemy.
	/// </summary>
	static Enemy Spawn(PrefabManager.GameItems type, float x, float row = 864, string path = "bottom")
	{
		var item = Main.CurrentGame.itemPool.Get(type, new SurfaceStruct { x = x, y = row, path = path });
		item.Restore();
		return item as Enemy;
	}

	/// <summary>
	/// The runner's current x, read again on each use.
	/// </summary>
	float X => runner.transform.position.x;

	[Fact]
	public void TheDroneShootsAnEnemyDeadAndLeaves()
	{
		Run();
		runner.powerupController.ActivatePowerup(PowerupType.Drone);
		var drone = Object.FindObjectOfType<DroneController>();
		// The beast starts 1500 ahead; the check below demands it die more than 100 ahead of the
		// runner, so the drone killed it, not a collision.
		var beast = Spawn(PrefabManager.GameItems.BurnSurfaceBeast, X + 1500);
		Assert.True(TestScene.StepUntil(() => !beast.isAlive, 3));
		Assert.True(beast.transform.position.x > X + 100);
		Assert.Equal(1, Main.playerData.CurrentRunKills);
		Assert.True(runner.IsAlive);

		// Ending the power-up must make the drone leave and be destroyed.
		runner.powerupController.DeactivatePowerup();
		Assert.True(TestScene.StepUntil(() => drone == null, 3));
	}

	[Fact]
	public void ThePlatformRidesFastClearsItsEndAndLands()
	{
		Run(0, "SegmentMedium1", "SegmentMedium2");
		// Enemies everywhere, which the rider passes in god mode.
		var end = X + Configurations.Constants.powerups.platform.speed * 5;
		runner.isGodMode = true;
		runner.powerupController.ActivatePowerup(PowerupType.Platform);
		Engine.Step(30);
		Assert.Equal(Configurations.Constants.powerups.platform.speed, runner.speed);
		// The ride ends in a pause; by then the power-up is over and no live, active enemy lies
		// within 300 of end.
		Assert.True(TestScene.StepUntil(() => Main.State == GameState.Paused, 6));
		Assert.Equal(PowerupType.NoPowerup, runner.powerupController.activePowerup);
		Assert.DoesNotContain(Main.CurrentGame.itemPool.All.OfType<Enemy>(), e => e.gameObject.activeSelf && e.isAlive && Mathf.Abs(e.transform.position.x - end) < 300);
		// Play then resumes at the normal run speed and the hover board is destroyed.
		Assert.True(TestScene.StepUntil(() => Main.State == GameState.Play, 2));
		Assert.Equal(Configurations.Constants.runXSpeed, runner.speed);
		var board = Object.FindObjectOfType<Script.Logic.powerups.HoverBoardController>().gameObject;
		Assert.True(TestScene.StepUntil(() => board == null, 6));
	}

	[Fact]
	public void TheSuitTakesOneHitThrowsItsPartsAndDashesLonger()
	{
		Run();
		// Two A presses one frame apart start the PowerSuit.
		Input.PressKey(KeyCode.A);
		Engine.Step();
		Input.PressKey(KeyCode.A);
		Engine.Step(60);
		Assert.Equal(PowerupType.PowerSuit, runner.powerupController.activePowerup);
		// Dash with X: it is still dashing 45 frames in, then stops within the limit.
		Input.PressKey(KeyCode.X);
		Engine.Step(45);
		Assert.True(runner.isDashing);
		Assert.True(TestScene.StepUntil(() => !runner.isDashing, 1));

		// The beast hit takes the suit instead of the runner's life, and its parts remain as
		// sprites under the last MechParts child of the main camera.
		Spawn(PrefabManager.GameItems.BurnSurfaceBeast, X + 150);
		Assert.True(TestScene.StepUntil(() => runner.powerupController.activePowerup == PowerupType.NoPowerup, 1));
		Assert.True(runner.IsAlive);
		Assert.NotEmpty(Camera.main.transform.Cast<Transform>().Last(t => t.name == "MechParts").GetComponentsInChildren<SpriteRenderer>());
	}

	[Fact]
	public void TheMagnetPullsAGemOutOfReach()
	{
		Run();
		runner.powerupController.ActivatePowerup(PowerupType.Magnet);
		// The gem sits 300 ahead and up at y 500, out of the runner's reach; collecting it
		// deactivates it and adds gems.
		var gem = Main.CurrentGame.itemPool.Get(PrefabManager.GameItems.Gem, new SurfaceStruct { x = X + 300, y = 500 });
		gem.Restore();
		var gems = Main.playerData.CurrentRunGems;
		Assert.True(TestScene.StepUntil(() => !gem.gameObject.activeSelf, 2));
		Assert.True(Main.playerData.CurrentRunGems > gems);
	}

	[Fact]
	public void APowerupLastsItsDurationWithTheGaugeAndEndsAfterALanding()
	{
		Run();
		LocalData.UpgradePowerup(PowerupType.Drone);
		runner.powerupController.ActivatePowerup(PowerupType.Drone);
		var indicator = TestScene.Find("GameHud/Controller/PowerUpIndicator").GetComponent<PowerUpIndicatorController>();
		Assert.True(indicator.isActive);
		Assert.Equal("Drone", indicator.label.text);
		Engine.Step(60);
		// After 60 frames the gauge reads 0.9, compared to one decimal place.
		Assert.Equal(0.9f, indicator.gauge.amount, 1);

		Assert.True(TestScene.StepUntil(() => indicator.gauge.amount < 0.01f, 12));
		// With the gauge empty, a jump keeps the power-up alive while airborne; it ends on the
		// frame after landing and the indicator turns off.
		Input.PressKey(KeyCode.Z);
		Engine.Step(10);
		Assert.True(runner.isFalling);
		Assert.Equal(PowerupType.Drone, runner.powerupController.activePowerup);
		Assert.True(TestScene.StepUntil(() => !runner.isFalling, 1));
		Engine.Step();
		Assert.Equal(PowerupType.NoPowerup, runner.powerupController.activePowerup);
		Assert.False(indicator.isActive);
	}

	[Fact]
	public void AnExtraLifeRevivesTheRunnerWhoseHaloKills()
	{
		Run(extraLives: 1);
		var killer = Spawn(PrefabManager.GameItems.BurnSurfaceBeast, X + 150);
		var killed = false;
		// The killed event must never fire, since the extra life saves the run.
		runner.killed += (r, e) => killed = true;
		Assert.True(TestScene.StepUntil(() => !runner.IsAlive, 1));
		var diedAt = X;
		Assert.True(TestScene.StepUntil(() => runner.IsAlive, 2));
		// The revive uses up the extra life.
		Assert.False(runner.powerupController.isExtraLife);
		// The revived runner's halo kills the beast that killed it, giving one kill.
		Assert.True(TestScene.StepUntil(() => !killer.isAlive, 2));
		Assert.Equal(1, Main.playerData.CurrentRunKills);
		// The revived runner sits at the game's middle height for its position, compared to whole
		// units.
		Assert.Equal(Main.CurrentGame.GetMiddleAt(runner.transform.position), runner.transform.position.y, 0);

		// Later it lands back on the floor at y -864 at run speed, over 1000 past where it died,
		// and keeps moving with no revive popup.
		Assert.True(TestScene.StepUntil(() => runner.transform.position.y == -864 && !runner.isFalling && runner.speed == Configurations.Constants.runXSpeed, 10));
		Assert.True(X > diedAt + 1000);
		var x = X;
		Engine.Step(30);
		Assert.True(X > x);
		Assert.False(killed);
		Assert.False(TestScene.Has("RevivePopup"));
	}

	[Fact]
	public void TheRevivePopupRevivesOnAWatchedAdOnceARun()
	{
		Run();
		Spawn(PrefabManager.GameItems.BurnSurfaceBeast, X + 150);
		Assert.True(TestScene.StepUntil(() => TestScene.Has("RevivePopup"), 3));
		// A watched ad closes the popup and puts the runner back alive on the floor.
		TestScene.Click("RevivePopup/BtnWatch");
		Assert.False(TestScene.Has("RevivePopup"));
		Assert.True(TestScene.StepUntil(() => runner.IsAlive && !runner.isFalling && runner.transform.position.y == -864, 12));

		// A second death in the same run ends it with no popup, as the revive is offered once a
		// run.
		Spawn(PrefabManager.GameItems.FreezeSurfaceBeast, X + 150);
		Assert.True(TestScene.StepUntil(() => Main.State == GameState.Ended, 3));
		Assert.False(TestScene.Has("RevivePopup"));
	}

	[Fact]
	public void TheRevivePopupEndsTheRunWhenClosedOrTimedOut()
	{
		Run();
		Spawn(PrefabManager.GameItems.BurnSurfaceBeast, X + 150);
		Assert.True(TestScene.StepUntil(() => TestScene.Has("RevivePopup"), 3));
		// The popup keeps the game paused for 60 idle frames, then times out and ends the run.
		Engine.Step(60);
		Assert.Equal(GameState.Paused, Main.State);
		Assert.True(TestScene.StepUntil(() => Main.State == GameState.Ended, 3));
		Assert.True(TestScene.Has("EndGameMenu"));
		Assert.False(runner.IsAlive);
	}

	[Fact]
	public void ReachingAnUnlockDistanceShowsThePowerupOnce()
	{
		TestScene.NewProgress();
		TestScene.Start();
		TestScene.UseSegments("SegmentEasy1", "SegmentEasy3");
		// Total distance starts 2 short of the magnet's unlock distance, so the run crosses it
		// almost at once; god mode keeps the runner alive meanwhile.
		Main.playerData.TotalDistance = Configurations.Constants.powerups.magnet.distanceToUnlock - 2;
		runner = TestScene.Play();
		runner.isGodMode = true;
		// Crossing it pauses the game to show the NewPowerupEffect with the magnet's name and
		// sprite.
		Assert.True(TestScene.StepUntil(() => Main.State == GameState.Paused, 2));
		var effect = Object.FindObjectOfType<NewPowerupEffect>();
		Assert.Equal("Magnet", effect.transform.Find("TextContainer/UnlockItemName").GetComponent<UnityEngine.UI.Text>().text);
		Assert.Equal("powerup_magnet", effect.transform.Find("PowerupImage").GetComponent<SpriteRenderer>().sprite.name);
		Assert.True(TestScene.StepUntil(() => Main.State == GameState.Play, 2));
		// Reloaded data gives false for GetPowerupLockedShown on the magnet, and 120 more frames
		// bring no second pause.
		LocalData.LoadData();
		Assert.False(LocalData.GetPowerupLockedShown(PowerupType.Magnet));
		Engine.Step(120);
		Assert.Equal(GameState.Play, Main.State);
	}
}
