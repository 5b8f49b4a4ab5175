/*
 * Main menu where the player starts a run, opens settings, buys powerup upgrades and buys extra
 * lives with coins. Awake gathers the child panels, and Start wires each powerup panel's button
 * and loads the coin panel from player data. Each purchase checks the coin panel's count against
 * the cost and highlights the panel when coins are short. Otherwise it updates LocalData or player
 * data, saves, and refreshes the coin and powerup views.
 */
using Script.Data;
using Script.Data.Types;
using Script.Utils;
using Script.View;
using DarkTonic.MasterAudio;
using Script.Utils.Ads;
using Script.Utils.Analytics;
using UnityEngine;
using UnityEngine.UI;

namespace Script.Gui
{
    public class MainMenu : MenuBase
    {
        public Button btnPlay;
        public Button settingsButton;
        private CoinsPanel coinsPanel;
        private PowerupItemPanel[] powerupItems;
        private PowerupBoosterPanel extraLifePanel;

        private void Awake()
        {
            powerupItems = GetComponentsInChildren<PowerupItemPanel>();
            coinsPanel = GetComponentInChildren<CoinsPanel>();
            extraLifePanel = GetComponentInChildren<PowerupBoosterPanel>();
        }

        private void Start()
        {
            foreach (var powerupItem in powerupItems)
            {
                ProcessPowerupItem(powerupItem);
            }
            btnPlay.onClick.AddListener(OnPlayClicked);
            settingsButton.onClick.AddListener(() => Main.GoToSettingsMenu(gameObject));
            extraLifePanel.GetComponent<Button>().onClick.AddListener(OnExtraLifeClicked);
            coinsPanel.count = Main.playerData.Coins;
            UpdateCoins();
            UpdatePanels();
        }

        private void OnPlayClicked()
        {
            // Listeners are removed first, so repeated taps cannot start the escape sequence
            // twice.
            btnPlay.onClick.RemoveAllListeners();
            MasterAudio.PlaySound(SoundType.Button);
            Main.StartEscapeSequence();
        }

        private void ProcessPowerupItem(PowerupItemPanel powerupItem)
        {
            var btnUpgrade = powerupItem.GetComponent<Button>();
            // The lambda captures this panel, so each button upgrades its own powerup type.
            btnUpgrade.onClick.AddListener(() =>
            {
                OnPowerupBoosterClicked(powerupItem);
            });
        }

        private void OnPowerupBoosterClicked(PowerupItemPanel powerupItem)
        {
            var powerupLevel = LocalData.GetPowerupLevel(powerupItem.powerupType);
            // Level 3 is the cap here. A powerup at level 3 or above, or one not available in the
            // store, is ignored with no sound and no highlight.
            if (powerupLevel >= 3) return;
            if (!LocalData.GetAvailableInStore(powerupItem.powerupType)) return;

            var cost = Configurations.GetPowerupCost(powerupItem.powerupType);
            // The check uses the coin panel's count, which UpdateCoins keeps equal to
            // playerData.Coins.
            if (coinsPanel.count < cost)
            {
                coinsPanel.Highlight();
                return;
            }
            
            LocalData.data.totalGemsSpent += cost;
            LocalData.data.totalPowerupsBought += 1;
            LocalData.UpgradePowerup(powerupItem.powerupType);
            AnalyticsWrapper.ReportWatchedVideo(powerupItem.powerupType, Main.playerData.Coins);

            Main.playerData.Coins -= cost;
            Main.playerData.Save();
            // UpdateCoins right after overwrites this value with a fresh read of the saved coin
            // total.
            coinsPanel.count -= cost;
            
            UpdateCoins();
            UpdatePanels();
            
            MasterAudio.PlaySound(SoundType.Button);
        }

        private void OnExtraLifeClicked()
        {
            // Extra lives have no cap: each click with enough coins adds one life.
            if (coinsPanel.count < Configurations.Constants.powerups.extraLife.cost)
            {
                coinsPanel.Highlight();
                return;
            }
            
            AnalyticsWrapper.ReportWatchedVideo(PowerupType.ExtraLife, Main.playerData.Coins);
            Main.playerData.Coins -= Configurations.Constants.powerups.extraLife.cost;
            Main.playerData.ExtraLives++;
            Main.playerData.Save();
            
            UpdateCoins();
            UpdatePanels();
            
            MasterAudio.PlaySound(SoundType.Button);
        }

        private void UpdateCoins()
        {
            var coinsCount = Main.playerData.Coins;
            coinsPanel.count = coinsCount;
            coinsPanel.UpdateView();
        }

        private void UpdatePanels()
        {
            foreach (var powerupItem in powerupItems)
            {
                // Refreshes only the powerup item panels gathered in Awake.
                powerupItem.UpdateData();
            }
        }
    }
}
