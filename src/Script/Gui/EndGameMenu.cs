/*
 * Drives the end-of-run screen. Awake looks up panels, texts and buttons by child name and wires
 * the button handlers, and Show fills in the stats from Main.playerData, counts the score up with
 * a tween and picks the starting mode. The Mode property decides which panels show; DoubleGem
 * offers a rewarded video whose callback doubles the run's gems and drops back to Normal. Restart,
 * settings, share and leaderboard taps hand off to Main, Ads or the social wrapper.
 */
using System;
using UnityEngine;
using UnityEngine.UI;


using DarkTonic.MasterAudio;
using Script.Data.Types;
using Script.Data;
using DG.Tweening;


using Script.Utils.Analytics;
using Script.Utils;
using Ads = Script.Utils.Ads.Ads;
using WatchStatus = Script.Utils.Ads.WatchStatus;


namespace Script.Gui {
	public class EndGameMenu : MenuBase {	
		
		public event Action videoWatched;
		
			
		// Coin panel field
		Script.View.CoinsPanel panelCoins;
		
		// High score field
		HighScorePanel highScorePanel;
		
		// Score panel
		Text textDistance;
		
		Text textScore;
		Text textEnemiesKilled;
		Text textEnemiesPassedStreak;
		Text textGemsCollected;
		Text textLargestCombo;
		Text textDoubleGemsDistance;
		
		public Button btnSettings;
		public Button btnWatchAd;
		public Button btnRestart;
		public Button btnShare;
		public Button btnLeaderboard;
		
		GameObject leftPanel;
		GameObject rightPanel;
		GameObject extraLives;
		GameObject doubleGems;
		

		/// <summary>
		/// Show tweens this from 0 up to the run score, and UpdaterScorePanel copies it into
		/// textScore on each tween update.
		/// </summary>
		int scoreCounter;

		public enum EndMenuMode {
			Normal,
			DoubleGem,
			ExtraLives
		}

		/// <summary>
		/// Defaults to Normal; only assigning through Mode refreshes the visible panels.
		/// </summary>
		EndMenuMode mode;
		public EndMenuMode Mode {
			get { 
				return mode; 
			}
			set {
				mode = value;
				UpdateModeRelevantGameObjects();
			}
		}

		/// <summary>
		/// Each lookup below fails with a null reference if its child is missing or renamed, since
		/// the result is used straight away.
		/// </summary>
		public void Awake() {
			var backgronudTransform = transform.FindChild("Background");
			leftPanel = backgronudTransform.FindChild("PanelLeft").gameObject;
			rightPanel = backgronudTransform.FindChild("PanelRight").gameObject;
			extraLives = backgronudTransform.FindChild("ExtraLives").gameObject;
			doubleGems = backgronudTransform.FindChild("DoubleGem").gameObject;

			highScorePanel = backgronudTransform.FindChild("PanelHighscore").GetComponent<HighScorePanel>();

			panelCoins = backgronudTransform.Find("PanelCoins").GetComponent<Script.View.CoinsPanel>();

			textScore = backgronudTransform.Find("PanelScore/TextScore").GetComponent<Text>();

			textEnemiesKilled = leftPanel.transform.Find("TextEnemiesKilled").GetComponent<Text>();
			textEnemiesPassedStreak = leftPanel.transform.Find("TextEnemiesStreak").GetComponent<Text>();
			textLargestCombo = rightPanel.transform.Find("TextLargestCombo").GetComponent<Text>();
			textDistance = rightPanel.transform.Find("TextDistance").GetComponent<Text>();
			textDoubleGemsDistance = doubleGems.transform.Find("PanelDistance/TextDistnace").GetComponent<Text>();

			btnWatchAd = backgronudTransform.FindChild("BtnWatchAd").GetComponent<Button>();
			btnRestart = backgronudTransform.FindChild("BtnPlayAgain").GetComponent<Button>();
			btnSettings = backgronudTransform.FindChild("BtnSettings").GetComponent<Button>();

			btnShare = backgronudTransform.FindChild("BtnShare").GetComponent<Button>();
			btnLeaderboard = backgronudTransform.FindChild("BtnLeaderboards").GetComponent<Button>();

			// Listeners are added only here, so a button whose handler removes its listeners stays
			// inert for the rest of this menu's life.
			btnWatchAd.onClick.AddListener(OnWatchAdClicked);
			btnRestart.onClick.AddListener(OnRestartClicked);
			btnShare.onClick.AddListener(OnShareScreenPressed);
			btnLeaderboard.onClick.AddListener(OnLeaderboardClicked);
			btnSettings.onClick.AddListener(OnSettingsClicked);

		}
		
		public void Show() {
			panelCoins.AnimateTo(Main.playerData.CurrentRunGems, true, 0);
			panelCoins.UpdateView();
			scoreCounter = 0;
			// SetId(this) tags the tween so OnDestroy can kill it; after the 0.1 s delay and 0.4 s
			// run, the final value shows about half a second after Show. FloorToInt turns a score
			// of 1234.9 into 1234.
			DOTween.To (() => scoreCounter, x => scoreCounter = x, Mathf.FloorToInt (Main.playerData.CurrentRunScore), 0.4f)
					.SetEase (Ease.OutSine)
					.OnUpdate (UpdaterScorePanel)
					.SetDelay (.1f)
					.SetId (this);
						
			textEnemiesKilled.text = Main.playerData.CurrentRunKills.ToString();
			textEnemiesPassedStreak.text = Main.playerData.CurrentRunKillStreak.ToString();
			textLargestCombo.text = Main.playerData.CurrentRunLargestCombo.ToString("N0");
			// The cast truncates, so 1234.9 shows as "1,234m", with the group separator of the
			// current culture.
			textDistance.text = ((int)Main.playerData.CurrentRunDistance).ToString("N0") + "m";
			textDoubleGemsDistance.text = ((int)Main.playerData.CurrentRunDistance).ToString("N0") + "m";

			highScorePanel.Show();
			// Runs before the score tween's first update, so it measures whatever textScore shows
			// at this moment.
			PositionShareButton();
			SetInitialMode();
		}

		void UpdaterScorePanel ()
		{
			textScore.text = scoreCounter.ToString ("N0");
		}
		
		void UpdateModeRelevantGameObjects() {
			// Normal shows the stat panels and hides the ad button; DoubleGem and ExtraLives hide
			// the stat panels, show the ad button and show their own panel.
			var extraLivesActive = mode == EndMenuMode.ExtraLives;
			var doubleGemActive = mode == EndMenuMode.DoubleGem;
			var notInRunEndScreen = mode == EndMenuMode.Normal;

			leftPanel.gameObject.SetActive(notInRunEndScreen);
			rightPanel.gameObject.SetActive(notInRunEndScreen);
			btnWatchAd.gameObject.SetActive(!notInRunEndScreen);
			extraLives.gameObject.SetActive(extraLivesActive);
			doubleGems.gameObject.SetActive(doubleGemActive);
		}
						
		void OnLeaderboardClicked() {
			MasterAudio.PlaySound(SoundType.Button);
			SocialProvidersWrapper.ShowLeaderboard();
		}
		
		void OnWatchAdClicked() {
			//somsetimes Unity calls the handler action twice in rapid succession (extremely fast double tap), this is meant
			//  to prevent crashes if that occurs
			btnWatchAd.onClick.RemoveAllListeners();
			MasterAudio.PlaySound(SoundType.Button);

			// The callback always returns the menu to Normal, hiding the ad button whether or not
			// the video finished; only a completed video doubles the gems and animates the coin
			// panel up from the old count.
			Ads.ShowIncentivized((result) => {
				Mode = EndMenuMode.Normal;
				UpdateModeRelevantGameObjects();
				
				if (result) {
					var previousGemCount = Main.playerData.CurrentRunGems;
					Main.playerData.DoubleGems();
					AnalyticsWrapper.ReportWatchedVideo("double_gems", WatchStatus.Complete);
					panelCoins.AnimateTo(Main.playerData.CurrentRunGems, true, previousGemCount);
				} else {
					AnalyticsWrapper.ReportWatchedVideo("double_gems", WatchStatus.InComplete);
				}
			});
		}
		
		void OnRestartClicked() {
			// With listeners removed first, further taps can't start a second restart.
			btnRestart.onClick.RemoveAllListeners();
			MasterAudio.PlaySound(SoundType.Button);
			
			// With an interstitial ready, Main.RestartGame is handed to ShowInterstitial instead
			// of being called here.
			if (Ads.IsInterstitialAvailable()) {
				Ads.ShowInterstitial(Main.RestartGame);
			} else {
				Main.RestartGame();
			}
		}
		
		void OnSettingsClicked() {
			Main.GoToSettingsMenu(gameObject);
		}

		void OnShareScreenPressed()
		{
			var delay = 0.5f;

			MasterAudio.PlaySound (SoundType.Button);
			btnShare.gameObject.SetActive (false);
			Main.ShareScreen ();
			// Invoke finds SetShareScreenActive by its name string, so renaming that method stops
			// the button from coming back after 0.5 s.
			Invoke ("SetShareScreenActive", delay);
		}
		
		void SetShareScreenActive ()
		{
			btnShare.gameObject.SetActive (true);
		}

		/// <summary>
		/// Aligns the share button's x with the score text in world space, then shifts it left in
		/// local space by the measured width of the score string.
		/// </summary>
		void PositionShareButton()
		{
			Vector3 buttonPos = btnShare.transform.position;
			buttonPos.x = textScore.transform.position.x;
			btnShare.transform.position = buttonPos;		
			
			btnShare.transform.localPosition -= new Vector3(CalculateLengthOfMessage(textScore), 0, 0);	
		}

	    /// <summary>
	    /// Sums each glyph's advance from the font and scales the total by the text's size over the
	    /// font's size, rounded up to a whole multiplier. Example: size 40 on a 16-point font gives
	    /// Ceil(2.5) = 3, so five glyphs of advance 10 give 150.
	    /// </summary>
	    float CalculateLengthOfMessage(Text textToCalculate) {
		    CharacterInfo currentCharacter;
		    Font currentFont = textToCalculate.font;
		    int totalLength = 0;
		    char[] currentChars = textToCalculate.text.ToCharArray();
			// Glyphs must be in the font texture before GetCharacterInfo can report them.
			currentFont.RequestCharactersInTexture(textToCalculate.text);
		    int sizeMultiplier = Mathf.CeilToInt((float) textToCalculate.fontSize / currentFont.fontSize);
		    foreach (char c in currentChars)
		    {
			    currentFont.GetCharacterInfo(c, out currentCharacter);
			    totalLength += currentCharacter.advance;
		    }
		    float output = totalLength * sizeMultiplier;
		    return output;
	    }

		/// This function ensures that the initial info displayed on the main end game screen is properly displayed, without
		///   modifying the actions of the buttons (allows for external additional actions when the info displayed on this screen
		///   become more simple, eg. just one button instead of the double gem choice)
		public void SetInitialMode()
		{
			// When neither holds, the mode is left as it was and the panels are not refreshed.
			if (Application.isEditor || Ads.IsIncentivizedAvailable()) {
				Mode = EndMenuMode.DoubleGem;
			} 
		}
		
		void OnDestroy() {
			// Kills the score tween tagged in Show, so it stops writing to textScore once the menu
			// is gone.
			DOTween.Kill(this);
		}	
	}
}
