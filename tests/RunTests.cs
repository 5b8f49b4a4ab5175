/*
 * Covers the core run: moving through segments into the next region, jumps between floor and
 * ceiling, the dash cooldown, death in a hole, view pools and the Shake component. StartRun starts
 * the scene, sets the segments and returns the runner from Play. The pool and shake tests run
 * without a run. Results are read from positions, flags, saved player data and HUD text after
 * stepping the engine.
 */
using System.Collections.Generic;
using System.Linq;
using Script.Data;
using Script.Data.Types;
using Script.Logic;
using Script.View;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class RunTests
{
	public RunTests() => TestScene.NewProgress();

	static RunnerController StartRun(params string[] segments)
	{
		TestScene.Start();
		TestScene.UseSegments(segments);
		return TestScene.Play();
	}

	[Fact]
	public void TheRunnerRunsOverSegmentsIntoTheNextRegion()
	{
		// A debug build makes the HUD show the debug segment line checked at the end.
		Debug.isDebugBuild = true;
		var runner = StartRun("SegmentEasy1", "SegmentEasy3");
		Assert.False(TestScene.Has("MainMenu"));
		Assert.Same(runner, Object.FindObjectOfType<MainCameraController>().target);
		Assert.True(TestScene.Find("GameHud/Controller/PauseButton").GetComponent<Button>().enabled);

		var passed = new HashSet<string>();
		// Each frame records the current segment id until the runner reaches region index 1, which
		// must gather at least three ids including the transition.
		Assert.True(TestScene.StepUntil(() =>
		{
			passed.Add(Main.CurrentGame.GetCurrentSegment().Id);
			return runner.currentRegion.index == 1;
		}, 10));
		Assert.Contains("TransitionSegment", passed);
		Assert.True(passed.Count >= 3);
		// True once a background sprite named background_$cave exists under Game; it appears only
		// after the wall between regions is disabled.
		bool Cave() => TestScene.Find("Game").GetComponentsInChildren<SplitHorizontalSprite>().Any(b => b.name == "background_$cave");
		Assert.False(Cave());
		var wall = Object.FindObjectOfType<Script.Logic.BetweenWall>();
		Assert.True(TestScene.StepUntil(() => !wall.enabled, 2));
		Assert.True(Cave());
		Assert.Equal(Mathf.FloorToInt(Main.playerData.CurrentRunScore).ToString("N0"), TestScene.Text("GameHud/Controller/ScoreText"));
		Assert.True(Main.playerData.CurrentRunDistance > 30);
		Assert.StartsWith("Debug Segment: ", TestScene.Text("GameHud/Debug"));
	}

	[Fact]
	public void JumpsLandOnTheCeilingThenTheFloor()
	{
		var runner = StartRun("SegmentEasy1", "SegmentEasy3");
		// A tap near the bottom of the left quarter leaves the runner grounded.
		Input.Tap(new Vector2(Screen.width * 0.25f, Screen.height * 0.9f));
		Engine.Step();
		Assert.False(runner.isFalling);

		// Z jumps; landing on the top path puts the runner at y -160 flipped to scale y -1.
		Input.PressKey(KeyCode.Z);
		Engine.Step();
		Assert.True(runner.isFalling);
		Assert.True(TestScene.StepUntil(() => !runner.isFalling, 2));
		Assert.Equal("top", runner.currentPath);
		Assert.Equal(-160f, runner.transform.position.y);
		Assert.Equal(-1f, runner.transform.localScale.y);

		// A mid-height tap on the left drops it back to the floor at y -864; both jumps are
		// counted.
		Input.Tap(new Vector2(Screen.width * 0.25f, Screen.height * 0.5f));
		Engine.Step();
		Assert.True(TestScene.StepUntil(() => !runner.isFalling, 2));
		Assert.Equal("bottom", runner.currentPath);
		Assert.Equal(-864f, runner.transform.position.y);
		Assert.Equal(2, Main.playerData.Jumps);
	}

	[Fact]
	public void DashSpeedsUpAndWaitsForItsCooldown()
	{
		var runner = StartRun("SegmentEasy1", "SegmentEasy3");
		// Dash is refused at the start of the run and again right after a dash ends, until 60
		// frames pass.
		Input.PressKey(KeyCode.X);
		Engine.Step();
		Assert.False(runner.isDashing);

		Engine.Step(60);
		// A tap on the right three-quarter mark starts a dash above run speed.
		Input.Tap(new Vector2(Screen.width * 0.75f, Screen.height * 0.5f));
		Engine.Step();
		Assert.True(runner.isDashing);
		Assert.True(runner.speed > Configurations.Constants.runXSpeed);
		Assert.True(TestScene.StepUntil(() => !runner.isDashing, 2));
		Assert.Equal(Configurations.Constants.runXSpeed, runner.speed);

		Input.PressKey(KeyCode.X);
		Engine.Step();
		Assert.False(runner.isDashing);
		Engine.Step(60);
		Input.PressKey(KeyCode.X);
		Engine.Step();
		Assert.True(runner.isDashing);
	}

	[Fact]
	public void AHoleEndsTheRunByPit()
	{
		var runner = StartRun("SegmentEasy1", "SegmentEasy3", "SegmentEasy2");
		var events = new List<string>();
		runner.fallingToPit += r => events.Add("falling");
		runner.fellToPit += r => events.Add("fell");
		runner.killedByPit += r => events.Add("killed");
		Assert.True(TestScene.StepUntil(() => TestScene.Has("RevivePopup"), 10));
		// Sorting before comparing checks that each pit event fired exactly once, in any order.
		Assert.Equal(new[] { "falling", "fell", "killed" }, events.OrderBy(e => e == "falling" ? 0 : e == "fell" ? 1 : 2));
		Assert.False(runner.IsAlive);
		Assert.False(TestScene.Find("GameHud/Controller/PauseButton").GetComponent<Button>().enabled);

		// Declining the revive ends the run and saves one death, the run's gems as coins and a
		// positive distance.
		TestScene.Click("RevivePopup/BtnClose");
		Assert.Equal(GameState.Ended, Main.State);
		var saved = PlayerData.Load();
		Assert.Equal(1, saved.TotalDeaths);
		Assert.Equal(Main.playerData.CurrentRunGems, saved.Coins);
		Assert.True(saved.TotalDistance > 0);
	}

	[Fact]
	public void APoolTakesBackAViewReleasedByItsName()
	{
		TestScene.Start();
		// Releasing a view and asking again by the same name returns that same instance.
		var background = Main.backgroundPool.Get("forest");
		Main.backgroundPool.Release(background);
		Assert.Same(background, Main.backgroundPool.Get("forest"));
		// The midground key is taken from the pool's own name list.
		var key = Main.midgroundPool.names[0];
		var midground = Main.midgroundPool.Get(key);
		Main.midgroundPool.Release(midground);
		Assert.Same(midground, Main.midgroundPool.Get(key));
	}

	[Fact]
	public void AShakeSwingsAroundWhereItRests()
	{
		// The shake swings around its rest x of 10: with amplitude 5 it reads 15 after 15 frames
		// and 10 again after 30, to two decimals.
		var shake = new GameObject("Shaken").AddComponent<Shake>();
		shake.transform.localPosition = new Vector3(10, 0, 0);
		shake.oscillatorX.amplitude = 5;
		Engine.Step(15);
		Assert.Equal(15f, shake.transform.localPosition.x, 2);
		Engine.Step(15);
		Assert.Equal(10f, shake.transform.localPosition.x, 2);
	}
}
