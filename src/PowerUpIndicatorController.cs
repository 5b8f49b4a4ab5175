using Script.Data.Types;
using Script.Utils;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A HUD indicator: the power-up's name and a gauge of the time it has left, shown while active.
/// </summary>
public class PowerUpIndicatorController : MonoBehaviour {

	public GameObject content;
	public Text label;
	public CircularFillController gauge;

	public bool isActive { get; private set; }

	public void SetPowerup(PowerupType powerupType) {
		label.text = powerupType.GetExplosionPowerupName();
		gauge.amount = 1f;
	}

	public void SetActive(bool active) {
		isActive = active;
		content.SetActive(active);
	}

	public void SetGaugeFill(float amount) {
		gauge.amount = amount;
	}
}
