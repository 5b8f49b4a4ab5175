/*
 * Plays a short game and checks what items do to the runner and the score. The constructor starts
 * a fresh scene and limits play to two easy segments plus the transition through UseSegments. It
 * then presses Play and turns on god mode, so the runner survives until a fact switches it off.
 * Facts take items from the current game's pool near the runner, step the engine frame by frame
 * with StepUntil until the expected effect shows, and check counters, labels and warnings.
 */
using System.Linq;
using Script.Data;
using Script.Data.Structs;
using Script.Data.Types;
using Script.Gui;
using Script.Logic;
using Script.View;
using UnityEngine;
using Xunit;

public class ItemTests
{
	readonly RunnerController runner;

	public ItemTests()
	{
		TestScene.NewProgress();
		TestScene.Start();
		TestScene.UseSegments("SegmentEasy1", "SegmentEasy3");
		runner = TestScene.Play();
		runner.isGodMode = true;
	}

	/// <summary>
	/// The item gets x and row through a SurfaceStruct; path names the surface it stands on and is
	/// left empty for the floating gem.
	/// </summary>
	static GameItem Spawn(PrefabManager.GameItems type, float x, float row, string path)
	{
		var item = Main.CurrentGame.itemPool.Get(type, new SurfaceStruct { x = x, y = row, path = path });
		item.Restore();
		return item;
	}

	[Fact]
	public void EachHotspotOfTheNextSegmentBecomesAnItem()
	{
		// The segment starting at the current one's EndX is the next one, and its items are
		// expected to be placed already.
		var segment = Main.CurrentGame.GetSegmentAtX(Main.CurrentGame.GetCurrentSegment().EndX);
		var hotspots = segment.data.HotSpots.ToList();
		// A selectedVariantIndex below 0 means no variant, so only the base hotspots count.
		if (segment.selectedVariantIndex >= 0)
			hotspots.AddRange(segment.data.Variants[segment.selectedVariantIndex].hotspots);
		var items = Main.CurrentGame.itemPool.All.Where(i => i.segment == segment).ToList();
		Assert.Equal(hotspots.Count, items.Count);
		foreach (var item in items)
		{
			// A hotspot matches an item by X and by the item type its editor type maps to.
			var hotspot = hotspots.Single(h => h.X == item.surface.x && Segment.GetItemType((SegmentEditor.HotspotEditorType)System.Enum.Parse(typeof(SegmentEditor.HotspotEditorType), h.GameObjects[0].Type)) == item.type);
			var floating = item.type == PrefabManager.GameItems.Gem;
			// Gems float at the negative of their data Y. Other items sit at the terrain height of
			// their surface at that X, so their data Y plays no part.
			Assert.Equal(floating ? -hotspot.Y : -segment.terrain.GetYAtX(hotspot.X, item.surface.path), item.transform.position.y);
		}
	}

	[Fact]
	public void AGemIsCollectedAndAWholeGroupIsACombo()
	{
		var gems = Main.playerData.CurrentRunGems;
		// Placed 100 ahead at height 764, the gem must be live after one step and collected within
		// one second.
		var gem = Spawn(PrefabManager.GameItems.Gem, runner.transform.position.x + 100, 764, "");
		Engine.Step();
		Assert.True(gem.gameObject.activeSelf);
		Assert.True(TestScene.StepUntil(() => !gem.gameObject.activeSelf, 1));
		Assert.True(Main.playerData.CurrentRunGems > gems);
		Assert.True(TestScene.StepUntil(() => Main.playerData.CurrentRunLargestCombo > 0, 10));
		// A single spawned gem is expected to give a largest combo of 300 within ten seconds.
		Assert.Equal(300, Main.playerData.CurrentRunLargestCombo);
		Assert.NotEmpty(TestScene.Find("GameHud").GetComponentsInChildren<ScoreBonusLabel>());
		// The bonus labels must be gone after 90 steps even though the game is paused.
		Main.PauseGame(true, true);
		Engine.Step(90);
		Assert.Empty(TestScene.Find("GameHud").GetComponentsInChildren<ScoreBonusLabel>());
	}

	[Fact]
	public void ARocketWarnsLaunchesAndKillsTheRunner()
	{
		var killedBy = (Enemy)null;
		runner.killed += (r, enemy) => killedBy = enemy;
		// The rocket starts 4000 ahead. Its warning flare is a child of the camera, and Last takes
		// the newest clone.
		var rocket = Spawn(PrefabManager.GameItems.Rocket, runner.transform.position.x + 4000, 0, "bottom");
		var flare = Camera.main.transform.Cast<Transform>().Last(t => t.name == "RocketFlare(Clone)");
		Assert.False(flare.gameObject.activeSelf);
		Assert.True(TestScene.StepUntil(() => flare.gameObject.activeSelf, 1));
		Assert.Equal(-764f, rocket.transform.position.y);
		var x = rocket.transform.position.x;
		// Launching means moving more than 100 left of where the rocket waited, after which the
		// flare must be hidden.
		Assert.True(TestScene.StepUntil(() => rocket.transform.position.x < x - 100, 5));
		Assert.False(flare.gameObject.activeSelf);
		// Only now can the rocket kill, and the killed event must name it as the enemy.
		runner.isGodMode = false;
		Assert.True(TestScene.StepUntil(() => killedBy != null, 5));
		Assert.Same(rocket, killedBy);
		Assert.True(rocket.transform.Find("DeathRocket").gameObject.activeSelf);
	}

	[Fact]
	public void ARestartLeavesNoLabelOrWarningOfTheOldRun()
	{
		Spawn(PrefabManager.GameItems.Rocket, runner.transform.position.x + 2000, 0, "bottom");
		// Waits until a bonus label and the rocket's camera warning are both live, so the restart
		// has something to clear.
		Assert.True(TestScene.StepUntil(() => ScoreBonusLabel.activeLabels > 0 && Camera.main.transform.Cast<Transform>().Any(t => t.gameObject.activeSelf), 3));
		TestScene.Click("GameHud/Controller/PauseButton");
		TestScene.Click("PauseGameMenu/BtnRestart");
		Assert.Equal(0, ScoreBonusLabel.activeLabels);
		Assert.DoesNotContain(Camera.main.transform.Cast<Transform>(), t => t.gameObject.activeSelf);
	}

	[Fact]
	public void AJellyCapturesTheRunner()
	{
		var killed = false;
		runner.killed += (r, enemy) => killed = true;
		runner.isGodMode = false;
		// Placed 150 ahead on the floor, the jelly must stop the runner within a second. The
		// camera then drops its target, and the runner's x stays fixed for 30 steps.
		var jelly = Spawn(PrefabManager.GameItems.Jelly, runner.transform.position.x + 150, 864, "bottom");
		Assert.True(TestScene.StepUntil(() => !runner.IsAlive, 1));
		var x = runner.transform.position.x;
		Assert.True(jelly.transform.Find("DeathJelly").gameObject.activeSelf);
		Assert.Null(Object.FindObjectOfType<MainCameraController>().target);
		Engine.Step(30);
		Assert.Equal(x, runner.transform.position.x);
		Assert.False(killed);
		// The killed event fires only after the capture, within two more seconds.
		Assert.True(TestScene.StepUntil(() => killed, 2));
	}

	[Fact]
	public void KilledEnemiesCountAndOnlyThoseNearXAreRemoved()
	{
		var x = runner.transform.position.x + 1000;
		var near = (Enemy)Spawn(PrefabManager.GameItems.BurnSurfaceBeast, x + 100, 864, "bottom");
		var far = (Enemy)Spawn(PrefabManager.GameItems.FreezeSurfaceBeast, x + 2000, 160, "top");
		var killed = (Enemy)Spawn(PrefabManager.GameItems.Fire, x + 500, 864, "bottom");
		int Labels() => TestScene.Find("GameHud").GetComponentsInChildren<FadingText>().Length;
		var labels = Labels();
		// A second Kill on the same enemy must add no label and no kill.
		killed.Kill();
		killed.Kill();
		Assert.Equal(labels + 1, Labels());
		Assert.Equal(1, Main.playerData.CurrentRunKills);
		Assert.Equal(1, Main.playerData.CurrentRunKillStreak);
		Assert.False(killed.gameObject.activeSelf);

		// Removal hits the beast 100 past x but not the one 2000 past, and removed enemies do not
		// count as kills.
		Main.CurrentGame.RemoveEnemiesAt(x);
		Assert.False(near.gameObject.activeSelf);
		Assert.True(far.gameObject.activeSelf);
		Assert.Equal(1, Main.playerData.CurrentRunKills);
	}
}
