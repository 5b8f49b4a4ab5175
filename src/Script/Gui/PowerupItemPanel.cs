using Script.Data;
using Script.Data.Types;
using UnityEngine;
using UnityEngine.UI;

namespace Script.Gui
{
    /// <summary>
    /// A power-up in the store: its level, the cost of the next one and, while it is locked, the
    /// distance left to unlock it.
    /// </summary>
    public class PowerupItemPanel : MonoBehaviour
    {
        public PowerupType powerupType;
        public Text textLevel;
        public Text textCost;
        public Text textLocked;

        public void UpdateData()
        {
            var level = LocalData.GetPowerupLevel(powerupType);
            var locked = LocalData.GetPowerupLocked(powerupType);
            textLevel.text = string.Format("Level {0}/3", level);
            textCost.text = level >= 3 ? "MAX" : Configurations.GetPowerupCost(powerupType).ToString("N0");
            textLocked.gameObject.SetActive(locked);
            textLocked.text = string.Format("Unlocks in {0:N0}m", Configurations.GetPowerupDistanceToUnlock(powerupType));
        }
    }
}
