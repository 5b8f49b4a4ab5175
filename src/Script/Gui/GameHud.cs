/*
 * Runs the in-game HUD: score text, pause button, powerup and extra-life indicators, and floating
 * labels. Awake stores the single instance in a static field, and every static method goes through
 * it, so none may be called before the HUD has awoken. Floating labels are placed by turning a
 * world position into canvas coordinates, and the extra-life indicator slides sideways depending
 * on whether the powerup indicator is showing.
 */
using UnityEngine;
using Script.Data.Types;
using DarkTonic.MasterAudio;
using Script.Gui;
using Script.Logic;
using Script.Data;
using DG.Tweening;
using UnityEngine.UI;
using Script.View;

namespace Script.Gui
{
	public class GameHud : MenuBase
	{
		static GameHud instance;		
		
		GameObject ScoreTextGameObject;
		GameObject PauseButtonGameObject;
			
		Text scoreText;
		Button pauseButton;
		PowerUpIndicatorController powerUpIndicator;
		PowerUpIndicatorController extraLifeIndicator;
		
		// Position related
		RectTransform canvas;

		Text textDebug;
			
		void Awake() {
			instance = this;
			
			// Position related
			canvas = GetComponent<RectTransform> ();
				
			var controller = transform.Find("Controller");
			ScoreTextGameObject = controller.Find("ScoreText").gameObject;
			PauseButtonGameObject = controller.Find("PauseButton").gameObject;
			
			scoreText = ScoreTextGameObject.GetComponent<Text>();
			pauseButton = PauseButtonGameObject.GetComponent<Button>();
						
			// Stays disabled until SetPauseButtonEnabled turns it on.
			pauseButton.enabled = false;
			
			powerUpIndicator = controller.Find("PowerUpIndicator").GetComponent<PowerUpIndicatorController>();
			extraLifeIndicator = controller.Find("ExtraLifeIndicator").GetComponentInChildren<PowerUpIndicatorController>();

			textDebug = transform.Find("Debug").GetComponent<Text>();
		}
		
		void Start() {		
			if (!Main.IsDebug) {
				// Destroys only the Text component; Update returns early outside debug, so it
				// never touches the destroyed component.
				Destroy(textDebug);			
			}
			
			scoreText.text = "0";
			
			pauseButton.onClick.AddListener(this.OnPauseClick);
			
			extraLifeIndicator.SetPowerup(PowerupType.ExtraLife);
		}
		
		void Update () {
			if (!Main.IsDebug || Main.CurrentGame == null || Main.CurrentGame.PlayerRunner == null) {
				return;	
			}

			var segment = Main.CurrentGame.GetCurrentSegment();
			// Shows the Id, then the variant index, then the variant id in parentheses, because of
			// the {0}, {2}, {1} order.
			textDebug.text = string.Format("Debug Segment: {0} - {2} ({1})", segment.Id, segment.selectedVariantId, segment.selectedVariantIndex);
		}
		
		public static void ShowOnScreenTextAt(int amount, Vector3 worldPosition, Color color, int size = 30)
		{
			var text = FadingText.Get();
			text.Animate(amount, ConvertToCanvasSpace(worldPosition),  color, size);
		}

		public static void PunchOnScreenText()
		{
			var text = FadingText.Get();
			text.PunchText();
		}

		public static void ShowEpicLabelTextAt(Vector3 worldPosition, int epicLevel = 1)
		{
			// Creates a new label each time rather than taking one from the pool; the default
			// epicLevel of 1 becomes index 0 for Init.
			var label = PrefabManager.InstantiatePrefab<EpicSuccessLabel>(PrefabManager.GUI.EpicSuccessLabel);
			var position = ConvertToCanvasSpace(worldPosition);
			
			label.transform.SetParent(instance.transform);
			label.transform.localPosition = position;
			
			label.Init(epicLevel - 1);
		}

		public static void ShowScoreBonusLabel(string text)
		{
			// Taken from the pool, unlike the epic label.
			var label = PrefabManager.GetPrefab<ScoreBonusLabel>(PrefabManager.GUI.ScoreBonusLabel);
			var worldPosition = Main.CurrentGame.PlayerRunner.textPosition.position;
			// Each active label raises the new one by 60 world units before conversion, e.g. two
			// active labels lift it by 120, so labels stack instead of overlapping.
			worldPosition.y += ScoreBonusLabel.activeLabels * 60;
			
			var position = ConvertToCanvasSpace(worldPosition);
			
			label.transform.SetParent(instance.transform);
			label.transform.localPosition = position;
			label.Animate(text);
		}

		public static void SetPowerup(PowerupType powerupType, bool isActive)
		{
			// Switching off keeps the last powerup type and only hides the indicator.
			if (isActive)
			{
				instance.powerUpIndicator.SetPowerup(powerupType);
			}

			instance.powerUpIndicator.SetActive(isActive);
			// Must come after SetActive, since the position is chosen from the indicator's
			// isActive.
			UpdateIndicatorsPosition();
		}

		public static void SetExtraLife(bool isActive)
		{
			instance.extraLifeIndicator.SetActive(isActive);
			UpdateIndicatorsPosition();
		}
		
		public static void SetScore(int newScore)
		{					
			instance.scoreText.text = newScore.ToString("N0");
		}
		
		public static void SetScore(float newScore)
		{			
			// The cast truncates, so 12.9 displays as 12.
			SetScore((int)newScore);
		}
		
		public static void SetPauseButtonEnabled(bool enabled)
		{					
			instance.pauseButton.enabled = enabled;
		}
		
		public static void SetPowerupIndicatorGauge(float amount) 
		{
			instance.powerUpIndicator.SetGaugeFill(amount);
		}
		
		void OnPauseClick() 
		{
			Main.PauseGame(false, false);
		}

		static Vector3 ConvertToCanvasSpace(Vector3 worldPosition)
			{
				//0,0 for the canvas is at the center of the screen, whereas WorldToViewPortPoint treats the lower left corner as 0,0. Because of this, you need to subtract the height / width of the canvas * 0.5 to get the correct position.

				Vector2 ViewportPosition = Camera.main.WorldToViewportPoint(worldPosition);
				// Example: viewport (0.75, 0.5) on an 800 by 600 canvas gives (600 - 400, 300 -
				// 300) = (200, 0).
				Vector2 proportionalPosition = new Vector2(ViewportPosition.x * instance.canvas.sizeDelta.x - instance.canvas.sizeDelta.x * 0.5f,
				                                  ViewportPosition.y * instance.canvas.sizeDelta.y - instance.canvas.sizeDelta.y * 0.5f);

				return proportionalPosition;
			}

		static void UpdateIndicatorsPosition()
		{
			// The extra-life indicator's parent tweens over 0.25 s to x -215 beside an active
			// powerup indicator, and to -314 when that indicator is hidden.
			if (instance.powerUpIndicator.isActive)
			{
				instance.extraLifeIndicator.transform.parent.DOLocalMove(new Vector3(-215, 220, 0), 0.25f);
			}
			else
			{
				instance.extraLifeIndicator.transform.parent.DOLocalMove(new Vector3(-314, 220, 0), 0.25f);
			}
		}
	}
}
