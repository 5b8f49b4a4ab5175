/*
 * Keeps at most one powerup active on the runner, plus a separate extra-life flag. ActivatePowerup
 * first deactivates the current powerup, runs the new type's setup, updates the HUD and, for a
 * positive duration, starts a coroutine that deactivates it once time runs out and the runner is
 * not falling. Platform changes hand control back to RunnerController through animation callbacks,
 * and the extra-life methods are driven by the controller's revive sequence.
 */
using DG.Tweening;
using Script;
using Script.Data;
using static Script.Data.Configurations;
using Script.Data.Types;
using Script.Gui;
using System.Collections;
using UnityEngine;

namespace Script.Logic
{
    public class RunnerPowerupController : MonoBehaviour
    {
        public PowerupType activePowerup;

        public bool IsPowerUpActive
        {
            get { return activePowerup != PowerupType.NoPowerup; }
        }

        private RunnerController controller;
        private RunnerAnimation animationController;
        private Coroutine activatedPowerupCoroutine;

        private DroneController drone;
        /// <summary>
        /// Shared by the Magnet powerup and the extra-life float; Revive deactivates any powerup
        /// before StartFloating fills this field again.
        /// </summary>
        protected Magnet magnet;

        private float currentPowerupTime;
        private float currentPowerupDuration;
        /// <summary>
        /// While set, KillWith and KillWithPit revive the runner instead of killing it; Revive
        /// clears it.
        /// </summary>
        public bool isExtraLife;

        private void Awake()
        {
            controller = GetComponent<RunnerController>();
            animationController = GetComponent<RunnerAnimation>();
        }

        /// <summary>
        /// A duration of 0 or less leaves the powerup on until something else deactivates it.
        /// </summary>
        public void ActivatePowerup(PowerupType type)
        {
            DeactivatePowerup();
            activePowerup = type;
            currentPowerupDuration = 0f;
            currentPowerupTime = 0f;

            currentPowerupDuration = LocalData.GetPowerupDuration(type);

            switch (type)
            {
                case PowerupType.Drone:
                    ActivateDrone();
                    break;
                case PowerupType.Platform:
                    ActivatePlatform();
                    // Clears enemies where the platform run will end.
                    RemoveEnemiesAtTheEnding();
                    break;
                case PowerupType.PowerSuit:
                    ActivatePowerSuit();
                    break;

                case PowerupType.Magnet:
                    ActivateMagnet();
                    break;
            }

            GameHud.SetPowerup(type, true);

            if (currentPowerupDuration > 0f)
                activatedPowerupCoroutine = StartCoroutine(StartCountingDuration());
        }

        /// <summary>
        /// With no argument, it ends the active powerup; with a type, it runs that type's teardown
        /// and clears activePowerup whatever it held. NoPowerup or an unlisted type returns before
        /// the HUD update and the coroutine stop.
        /// </summary>
        public void DeactivatePowerup(PowerupType type = PowerupType.NoPowerup)
        {
            if (type == PowerupType.NoPowerup)
                type = activePowerup;
            
            activePowerup = PowerupType.NoPowerup;

            switch (type)
            {
                case PowerupType.Drone:
                    DeactivateDrone();
                    break;

                case PowerupType.Platform:
                    DeactivatePlatform();
                    break;

                case PowerupType.PowerSuit:
                    DeactivatePowerSuit();
                    break;

                case PowerupType.Magnet:
                    DeactivateMagnet();
                    break;
                default: return;
            }
            GameHud.SetPowerup(type, false);
            controller.OnPowerupDeactivated();

            if (activatedPowerupCoroutine != null)
                StopCoroutine(activatedPowerupCoroutine);
        }

        private void ActivateDrone()
        {
            drone = PrefabManager.InstantiatePrefab<DroneController>(PrefabManager.Powerups.Drone);
            drone.SetFollowTarget(controller);
        }

        private void DeactivateDrone()
        {
            drone.Deactivate();
            drone = null;
        }

        private void ActivatePowerSuit()
        {
            animationController.PlayPowerSuit();
        }

        private void DeactivatePowerSuit()
        {
            animationController.RemovePowerSuit();
        }

        /// <summary>
        /// Input is off and any dash is stopped while the platform animation plays; its callback
        /// sets the platform speed and re-enables input.
        /// </summary>
        private void ActivatePlatform()
        {
            controller.isDisabled = true;
            controller.StopDash();
            animationController.PlayPlatform(() => { controller.TargetSpeed = Constants.powerups.platform.speed; controller.isDisabled = false; });
        }

        /// <summary>
        /// NormalSpeed is restored and input re-enabled only when the removal animation finishes.
        /// </summary>
        private void DeactivatePlatform()
        {
            controller.isDisabled = true;
            animationController.RemovePlatform(() => { controller.TargetSpeed = controller.NormalSpeed; controller.isDisabled = false; });
        }

        private void ActivateMagnet()
        {
            magnet = PrefabManager.InstantiatePrefab<Magnet>(PrefabManager.Powerups.Magnet);
            magnet.transform.SetParent(transform.Find("MagnetParent"));
            magnet.transform.localPosition = Vector3.zero;
            animationController.PlayMagnet();
        }

        private void DeactivateMagnet()
        {
            magnet.Dectivated();
            magnet = null;
            animationController.RemoveMagnet();
        }

        public void ActivateExtraLife()
        {
            isExtraLife = true;
            GameHud.SetExtraLife(true);
        }

        public void DeactivateExtraLife()
        {
            isExtraLife = false;
            GameHud.SetExtraLife(false);
        }

        public void StartExtraLife()
        {
            magnet = PrefabManager.InstantiatePrefab<Magnet>(PrefabManager.Powerups.Magnet);
            magnet.transform.SetParent(transform.Find("MagnetParent"));
            magnet.transform.localPosition = Vector3.zero;
        }

        public void StopExtraLife()
        {
            if (magnet != null)
            {
                magnet.Dectivated();
                magnet = null;
            }
        }

        /// <summary>
        /// Time accrues only in GameState.Play, so pauses freeze the countdown. After it expires,
        /// deactivation waits until the runner is no longer falling.
        /// </summary>
        IEnumerator StartCountingDuration()
        {
            while (true)
            {
                if (Main.State == GameState.Play)
                {
                    currentPowerupTime += Time.deltaTime;
                    UpdatePowerupIndicator();
                    if (currentPowerupTime > currentPowerupDuration)
                    {
                        yield return new WaitUntil(() => !controller.isFalling);
                        DeactivatePowerup();
                        break;
                    }
                }
                yield return null;
            }
        }

        public void UpdatePowerupIndicator()
        {
            // The gauge falls from 1 to 0; for example, 2.5 s into a 10 s powerup gives 0.75.
            GameHud.SetPowerupIndicatorGauge(1f - (currentPowerupTime / currentPowerupDuration));
        }

        /// <summary>
        /// Example: a platform speed of 400 and a duration of 5 s put the cleared point 2000 units
        /// ahead of the runner.
        /// </summary>
        public void RemoveEnemiesAtTheEnding()
        {
            float startingX = controller.transform.position.x;
            float endingDistance = Constants.powerups.platform.speed * currentPowerupDuration;
            float endingX = startingX + endingDistance;

            var game = FindObjectOfType<Game>();
            game.RemoveEnemiesAt(endingX);
        }
    }
}
