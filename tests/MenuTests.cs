/*
 * Drives whole runs through TestScene and Engine and checks the menus around them: the end menu,
 * pause, settings, the rate popup, ads and achievements. Each test calls Play to start a run on
 * two easy segments and step 30 frames, then usually Die to reach the end menu. It then asserts on
 * UI text found by path, on saved data and on the output that Die or Output returns. A test that
 * needs a second run either calls TestScene.NewProgress again before Play, dropping what the first
 * run saved, or clicks BtnPlayAgain, keeping it.
 */
using System.Linq;
using DarkTonic.MasterAudio;
using Script.Data;
using Script.Data.Structs;
using Script.Data.Types;
using Script.Utils;
using Script.Utils.Ads;
using UnityEngine;
using Xunit;

public class MenuTests
{
	/// <summary>
	/// xUnit builds a new instance for each test, so every test begins from new progress.
	/// </summary>
	public MenuTests() => TestScene.NewProgress();

	/// <summary>
	/// Starts the scene, limits it to the two named segments, begins the run and steps 30 frames so
	/// the runner is already moving before a test acts.
	/// </summary>
	static void Play()
	{
		TestScene.Start();
		TestScene.UseSegments("SegmentEasy1", "SegmentEasy3");
		TestScene.Play();
		Engine.Step(30);
	}

	// A beast ahead kills the runner, the revive is declined and the end menu opens.
	static string Die()
	{
		// Returns what Output captured while the death played out, so callers can search it for
		// sounds or achievement ids.
		return TestScene.Output(() =>
		{
			var runner = Main.CurrentGame.PlayerRunner;
			// The beast is placed 150 ahead of the runner's x, on row 864 of the bottom path,
			// where the runner runs into it.
			var beast = Main.CurrentGame.itemPool.Get(PrefabManager.GameItems.BurnSurfaceBeast, new SurfaceStruct { x = runner.transform.position.x + 150, y = 864, path = "bottom" });
			beast.Restore();
			TestScene.StepUntil(() => TestScene.Has("RevivePopup"), 3);
			// Closing the popup declines the revive.
			TestScene.Click("RevivePopup/BtnClose");
			// The 60 extra frames let the end menu open before callers assert on it.
			Engine.Step(60);
		});
	}

	[Fact]
	public void TheEndMenuShowsTheRunAndPutsItsScoreAmongTheHighScores()
	{
		// The run's score is expected to fall between these two saved scores, so the board reads
		// 100,000, then the run, then 20.
		LocalData.data.highScores.AddRange(new[] { 100000, 20 });
		LocalData.SaveData();
		Play();
		var output = Die();
		Assert.True(TestScene.Has("EndGameMenu"));
		var score = Mathf.FloorToInt(Main.playerData.CurrentRunScore);
		// The score is floored, then formatted with N0, which groups thousands and drops decimals,
		// e.g. 100000 becomes 100,000.
		Assert.Equal(score.ToString("N0"), TestScene.Text("EndGameMenu/Background/PanelScore/TextScore"));
		Assert.Equal((int)Main.playerData.CurrentRunDistance + "m", TestScene.Text("EndGameMenu/Background/PanelRight/TextDistance"));
		Assert.Equal("300", TestScene.Text("EndGameMenu/Background/PanelRight/TextLargestCombo"));
		Assert.Equal(new[] { "1. 100,000", "2. " + score.ToString("N0"), "3. 20" }, new[] { 1, 2, 3 }.Select(i => TestScene.Text("EndGameMenu/Background/PanelHighscore/Score" + i)));
		// A second place is not a new high score, so the NewHighScore sound must not appear.
		Assert.DoesNotContain(SoundType.NewHighScore, output);

		// Fresh progress with a single saved score of 5, so this run's score lands first.
		TestScene.NewProgress();
		LocalData.data.highScores.Add(5);
		LocalData.SaveData();
		Play();
		Assert.Contains(SoundType.NewHighScore, Die());
		// The saved list holds the run's floored score ahead of the 5.
		Assert.Equal(new[] { Mathf.FloorToInt(Main.playerData.CurrentRunScore), 5 }, LocalData.data.highScores);
	}

	[Fact]
	public void AWatchedAdDoublesTheGemsAndASkippedOneDoesNot()
	{
		Play();
		Die();
		var gems = Main.playerData.CurrentRunGems;
		Assert.True(gems > 0);
		// The run's gems are already saved as coins before the ad is watched.
		Assert.Equal(gems, PlayerData.Load().Coins);
		TestScene.Click("EndGameMenu/Background/BtnWatchAd");
		// A watched ad doubles both the run's gems and the saved coins at once, e.g. 12 gems
		// become 24.
		Assert.Equal(2 * gems, Main.playerData.CurrentRunGems);
		Assert.Equal(2 * gems, PlayerData.Load().Coins);
		Engine.Step(60);
		Assert.Equal((2 * gems).ToString("N0"), TestScene.Text("EndGameMenu/Background/PanelCoins/TextCoins"));
		// The ad button is hidden after one use.
		Assert.False(TestScene.Find("EndGameMenu/Background/BtnWatchAd").gameObject.activeSelf);

		TestScene.NewProgress();
		// With the viewer set to skip, the same click must leave gems and saved coins unchanged.
		Ads.viewerSkips = true;
		Play();
		Die();
		gems = Main.playerData.CurrentRunGems;
		TestScene.Click("EndGameMenu/Background/BtnWatchAd");
		Assert.Equal(gems, Main.playerData.CurrentRunGems);
		Assert.Equal(gems, PlayerData.Load().Coins);
	}

	[Fact]
	public void PlayAgainShowsTheInterstitialAndStartsANewRun()
	{
		Play();
		var firstGame = Main.CurrentGame;
		Die();
		// The click is wrapped in Output so the interstitial log line can be checked.
		var output = TestScene.Output(() => TestScene.Click("EndGameMenu/Background/BtnPlayAgain"));
		Assert.Contains("[Ads] interstitial", output);
		Assert.Equal(GameState.Play, Main.State);
		Assert.NotSame(firstGame, Main.CurrentGame);
		// Unity's overloaded == reports a destroyed object as null, so this checks the first game
		// was destroyed, while NotSame only checks that a new game exists.
		Assert.True(firstGame == null);
		Assert.False(TestScene.Has("EndGameMenu"));
		var runner = Main.CurrentGame.PlayerRunner;
		var x = runner.transform.position.x;
		// Stepping must move the new runner forward, proving the new run is live.
		Engine.Step(30);
		Assert.True(runner.transform.position.x > x);
	}

	[Fact]
	public void TheEndMenuSharesOpensTheLeaderboardAndTheSettings()
	{
		Play();
		Die();
		var score = Mathf.FloorToInt(Main.playerData.CurrentRunScore);
		// The share text carries the floored score with thousands separators.
		Assert.Contains($"share: I scored {score:N0} points", TestScene.Output(() => TestScene.Click("EndGameMenu/Background/BtnShare")));
		Assert.Contains("[Social] leaderboard shown", TestScene.Output(() => TestScene.Click("EndGameMenu/Background/BtnLeaderboards")));
		// Settings replaces the end menu, and closing settings brings the end menu back.
		TestScene.Click("EndGameMenu/Background/BtnSettings");
		Assert.False(TestScene.Has("EndGameMenu"));
		TestScene.Click("SettingsMenu/BtnClose");
		Assert.False(TestScene.Has("SettingsMenu"));
		Assert.True(TestScene.Has("EndGameMenu"));
	}

	[Fact]
	public void PauseHoldsTheRunUntilResumedOrRestarted()
	{
		Play();
		var runner = Main.CurrentGame.PlayerRunner;
		var pauseButton = TestScene.Find("GameHud/Controller/PauseButton").GetComponent<UnityEngine.UI.Button>();
		TestScene.Click("GameHud/Controller/PauseButton");
		Assert.Equal(GameState.Paused, Main.State);
		// The pause button is disabled while paused and enabled again on resume.
		Assert.False(pauseButton.enabled);
		var x = runner.transform.position.x;
		Engine.Step(30);
		// An unchanged position after 30 frames shows the run is frozen.
		Assert.Equal(x, runner.transform.position.x);

		TestScene.Click("PauseGameMenu/BtnResume");
		Assert.False(TestScene.Has("PauseGameMenu"));
		Assert.True(pauseButton.enabled);
		Engine.Step(30);
		Assert.True(runner.transform.position.x > x);

		TestScene.Click("GameHud/Controller/PauseButton");
		// Restart goes straight back to play and destroys the old runner, which Unity's == then
		// reports as null.
		TestScene.Click("PauseGameMenu/BtnRestart");
		Assert.Equal(GameState.Play, Main.State);
		Assert.True(runner == null);
		Assert.False(TestScene.Has("PauseGameMenu"));
	}

	[Fact]
	public void SettingsMuteTheSoundSignInAndGoBack()
	{
		TestScene.Start();
		TestScene.Click("MainMenu/BtnSettings");
		Assert.False(TestScene.Has("MainMenu"));
		// Setting isOn fires the toggle's change handler, which mutes the mixer.
		TestScene.Find("SettingsMenu/SoundToggle").GetComponent<UnityEngine.UI.Toggle>().isOn = false;
		Assert.True(MasterAudio.MixerMuted);
		// While muted, the login click must produce no MasterAudio output.
		Assert.DoesNotContain("[MasterAudio]", TestScene.Output(() => TestScene.Click("SettingsMenu/BtnLogin")));
		TestScene.Find("SettingsMenu/SoundToggle").GetComponent<UnityEngine.UI.Toggle>().isOn = true;
		Assert.False(MasterAudio.MixerMuted);

		// After the login click the button shows its logout image and hides the login one.
		Assert.True(TestScene.Find("SettingsMenu/BtnLogin/LogoutTextImage").gameObject.activeSelf);
		Assert.False(TestScene.Find("SettingsMenu/BtnLogin/LoginTextImage").gameObject.activeSelf);

		TestScene.Click("SettingsMenu/BtnClose");
		Assert.True(TestScene.Has("MainMenu"));
		Assert.False(TestScene.Has("SettingsMenu"));
	}

	[Fact]
	public void TheRatePopupComesAfterEachRunUntilTheGameIsRated()
	{
		Play();
		Die();
		Assert.True(TestScene.Has("RatePopup"));
		// Closing the popup records no rating, so it returns after the next run.
		TestScene.Click("RatePopup/CloseButton");
		Assert.False(TestScene.Has("RatePopup"));

		TestScene.Click("EndGameMenu/Background/BtnPlayAgain");
		Die();
		Assert.Contains("OpenURL market://", TestScene.Output(() => TestScene.Click("RatePopup/RateButton")));
		Assert.False(TestScene.Has("RatePopup"));
		LocalData.LoadData();
		Assert.True(LocalData.data.didRateGame);

		// Once rated, a third run ends without the popup.
		TestScene.Click("EndGameMenu/Background/BtnPlayAgain");
		Die();
		Assert.False(TestScene.Has("RatePopup"));
	}

	[Fact]
	public void AnAchievementIsReportedOnceRememberedAndSyncedAfterSignIn()
	{
		// With 100 deaths already saved, the next death reports the deaths achievement id.
		var saved = PlayerData.Load();
		saved.TotalDeaths = 100;
		saved.Save();
		const string deaths = "<GOOGLE_PLAY_ACHIEVEMENT_ID_DEATHS>";
		Play();
		Assert.Contains(deaths, Die());
		TestScene.Click("EndGameMenu/Background/BtnPlayAgain");
		// A second death in the same session does not report it again.
		Assert.DoesNotContain(deaths, Die());

		// After Engine.Reset a death in the new session does not report it; signing in and
		// stepping one frame sends it.
		Engine.Reset();
		Play();
		Assert.DoesNotContain(deaths, Die());
		Assert.Contains(deaths, TestScene.Output(() =>
		{
			SocialProvidersWrapper.LogIn();
			Engine.Step();
		}));
	}
}
