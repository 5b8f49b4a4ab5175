/*
 * Shows a powerup-unlock banner. Show pauses the game, puts the effect at the camera's x, restarts
 * the "new_powerup" animation and starts a countdown of `time` seconds. Update counts the
 * countdown down and, once it reaches zero, resumes the game and returns the object to the prefab
 * pool. SetUnlockName chooses the image from the sprites loaded in Awake and fills in the label.
 */
using UnityEngine;
using UnityEngine.UI;
using Script.Data;
using Script.Utils;

public class NewPowerupEffect : MonoBehaviour {

	private Animator animator;
	private Sprite[] sprites;

	private float currentTime;
	public float time = 1.47f;

	private void Awake()
	{
		sprites = Resources.LoadAll<Sprite>("images/powerups");
		animator = GetComponent<Animator>();
	}

	public void Show()
	{
		Main.PauseGame(true);
		this.transform.position = new Vector3(Camera.main.transform.position.x, -175, 0);
		// Rebind resets the animator's state, so a reused instance plays the animation from its
		// first frame.
		animator.Rebind();
		animator.Play("new_powerup");
		currentTime = time;
	}

	void Update()
	{
		currentTime -= Time.deltaTime;
		if (currentTime <= 0)
		{
			Main.ResumeGame();
			PrefabManager.ReleasePrefab(PrefabManager.Powerups.NewPowerupEffect, gameObject);
		}
	}

	public void SetUnlockName(Script.Data.Types.PowerupType powerupType)
	{
		Transform powerupImageTransform = transform.FindChild("PowerupImage");
		Transform powerupNameTransform = transform.FindChild("TextContainer/UnlockItemName");

		SpriteRenderer spriteRenderer = powerupImageTransform.GetComponent<SpriteRenderer>();
		Text powerupName = powerupNameTransform.GetComponent<Text>();

		foreach (Sprite s in sprites)
		{
			// If no sprite name matches, the renderer keeps whatever sprite it already had.
			if (powerupType.GetExplosionImagePath() == s.name)
			{
				spriteRenderer.sprite = s;
				break;
			}
		}

		powerupName.text = powerupType.GetExplosionPowerupName();
	}
}
