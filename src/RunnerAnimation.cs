/*
 * Drives the runner's Spine skeleton, sounds and effects when gameplay calls in for jumps,
 * landings, dashes, powerup changes, deaths and revives. The active powerup adds a prefix to
 * animation names, so the same call plays the mech or magnet version. The offset field holds the
 * skeleton's resting local Y. The platform powerup changes it, and the dash lift coroutine moves
 * toward it, so both share that baseline. PlayDeath stands an effect or the killing enemy in for
 * the hidden skeleton and remembers that enemy. PlayRevive releases it, and PlayReviveEnd lands
 * the runner with the game paused until the animation ends.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using DarkTonic.MasterAudio;
using Script.Data;
using Script.Data.Types;
using Script.Logic;
using Script.Logic.items;
using Script.Logic.powerups;
using Script.View;
using Spine;
using Spine.Unity;
using UnityEngine;

public class RunnerAnimation : MonoBehaviour
{
    private const float REVIVE_HEIGHT = 80f;

    /// <summary>
    /// Local Y the skeleton moves to while riding the platform; PlayPlatform copies it into offset.
    /// </summary>
    public float platformOffset = 125f;

    /// <summary>
    /// Local Y of the hover board under the runner.
    /// </summary>
    public float platformPosition = 90f;

    /// <summary>
    /// Extra height above offset that DashLift moves toward while dashing.
    /// </summary>
    public float dashLiftHeight = 20f;

    /// <summary>
    /// Divisor of elapsed time in DashLift's lerp factor: with 2, after 0.5 s the factor is 0.25.
    /// </summary>
    public float dashLiftTime = 2f;

    /// <summary>
    /// RemoveHalo finds the halo by this name, so AddHalo must set the same one.
    /// </summary>
    public string HALO_TRANSFORM_NAME = "ResurrectionHalo";

    private RunnerController controller;

    private RunnerPowerupController powerupController;

    private SkeletonAnimation spine;

    private GameObject deathContainer;

    private DashView dashView;

    private BoneData torsoBone;

    /// <summary>
    /// Current resting local Y of the skeleton, used as the target by DashLift and the platform
    /// tweens.
    /// </summary>
    private float offset;

    /// <summary>
    /// Resting Y read in Start and restored by RemovePlatform.
    /// </summary>
    private float originalOffset;

    private HoverBoardController platformController;

    private ThrowSprites powersuitParts;

    private ThrowSprites magnetParts;

    /// <summary>
    /// Enemy from the last PlayDeath; PlayRevive releases the runner from it and then clears it.
    /// </summary>
    private Enemy deathBy;

    /// <summary>
    /// Static, so it is shared by every instance; Start spawns the prefab batch while it is true.
    /// </summary>
    private static bool needsPrefabInstantiation = true;

    /// <summary>
    /// Handle of the running DashLift, kept so the next dash start or end can stop it first; it is
    /// not cleared when the lift stops or finishes.
    /// </summary>
    private Coroutine dashCoroutine;

    /// <summary>
    /// Power suit gives "mech_" and magnet gives "magnet_", so "jump" becomes "mech_jump" while the
    /// suit is on; any other powerup leaves names bare.
    /// </summary>
    private string animationPrefix
    {
        get
        {
            switch (powerupController.activePowerup)
            {
                case PowerupType.PowerSuit:
                    return "mech_";
                case PowerupType.Magnet:
                    return "magnet_";
                default:
                    return string.Empty;
            }
        }
    }

    /// <summary>
    /// Child lookups need objects named "Dash", "PowersuitParts" and "MagnetParts"; if one is
    /// missing, Find returns null and the chained call throws.
    /// </summary>
    private void Awake()
    {
        controller = gameObject.GetComponent<RunnerController>();
        spine = gameObject.GetComponentInChildren<SkeletonAnimation>();
        powerupController = gameObject.GetComponent<RunnerPowerupController>();
        dashView = spine.transform.Find("Dash").gameObject.GetComponent<DashView>();

        powersuitParts = transform.Find("PowersuitParts").GetComponent<ThrowSprites>();
        magnetParts = transform.Find("MagnetParts").GetComponent<ThrowSprites>();
    }

    private void Start()
    {
        spine.state.SetAnimation(0, "run", loop: true);
        // Reads the resting Y from the skeleton's placement before any lift or platform moves it.
        originalOffset = (offset = spine.transform.localPosition.y);
        torsoBone = spine.Skeleton.Data.FindBone("torso");
        if (needsPrefabInstantiation)
        {
            PrefabsInstantiation();
        }
    }

    public void PlayJump()
    {
        // On the platform, its own animations hold track 0, so jumps play neither animation nor
        // sound.
        if (powerupController.activePowerup != PowerupType.Platform)
        {
            spine.state.SetAnimation(0, animationPrefix + "jump", loop: false);
            MasterAudio.PlaySound(SoundType.Jump);
        }
    }

    public void PlayLanded()
    {
        if (powerupController.activePowerup != PowerupType.Platform)
        {
            spine.state.SetAnimation(0, animationPrefix + "run", loop: true);
            GameObject landingEffect = PrefabManager.InstantiatePrefab<GameObject>(PrefabManager.Core.LandingEffect);
            // The effect is parented to the controller to take its position and scale. It is then
            // moved to the root with its world pose kept, so it stays where the landing happened.
            landingEffect.transform.SetParent(controller.transform);
            landingEffect.transform.localPosition = Vector3.zero;
            landingEffect.transform.localScale = Vector3.one;
            landingEffect.transform.SetParent(transform.root, worldPositionStays: true);
            MasterAudio.PlaySound(SoundType.Land);
        }
    }

    public void PlayDashStart()
    {
        if (powerupController.activePowerup == PowerupType.PowerSuit)
        {
            dashView.StrongDash();
        }
        else
        {
            dashView.Dash();
        }
        spine.state.SetAnimation(0, animationPrefix + "dash_in", loop: true);
        // Stops any running lift before starting the upward one, so two coroutines never write Y
        // at once.
        StopDashLift();
        Main.soundsManager.PlayEffect(SoundType.Dash);
        dashCoroutine = StartCoroutine(DashLift(isUp: true));
        MasterAudio.PlaySound(SoundType.Dash);
    }

    public void PlayDashEnd()
    {
        // Clearing the tracks drops the looping dash_in before run is set.
        spine.state.ClearTracks();
        spine.state.SetAnimation(0, animationPrefix + "run", loop: true);
        // Sets the torso bone's setup-pose rotation back to 90 degrees.
        ResetTorsoBone();
        StopDashLift();
        dashCoroutine = StartCoroutine(DashLift(isUp: false));
    }

    /// <summary>
    /// Each frame moves Y a fraction currentTime / dashLiftTime of the remaining gap toward offset
    /// + dashLiftHeight (up) or offset (down), then stops after one second. Example: with
    /// dashLiftTime 2, at 0.5 s a quarter of the gap is covered that frame.
    /// </summary>
    private IEnumerator DashLift(bool isUp)
    {
        float currentTime = 0f;
        while (currentTime < 1f)
        {
            // Yields first, so the first step happens next frame with deltaTime already added.
            yield return null;
            currentTime += Time.deltaTime;
            if (currentTime >= 1f)
            {
                break;
            }
            Vector3 position = spine.transform.localPosition;
            position.y = Mathf.Lerp(position.y, isUp ? (offset + dashLiftHeight) : offset, currentTime / dashLiftTime);
            spine.transform.localPosition = position;
        }
    }

    /// <summary>
    /// Only stops the coroutine; the handle stays set.
    /// </summary>
    private void StopDashLift()
    {
        if (dashCoroutine != null)
        {
            StopCoroutine(dashCoroutine);
        }
    }

    public void PlayPowerSuit()
    {
        spine.state.ClearTracks();
        spine.state.SetAnimation(0, "mech_run", loop: true);
    }

    public void RemovePowerSuit()
    {
        // Scatters the suit's part sprites before the skeleton goes back to plain run.
        ThrowStuff(powersuitParts);
        spine.state.ClearTracks();
        spine.state.SetAnimation(0, "run", loop: true);
    }

    public void PlayMagnet()
    {
        spine.state.ClearTracks();
        spine.state.SetAnimation(0, "magnet_run", loop: true);
    }

    public void RemoveMagnet()
    {
        ThrowStuff(magnetParts);
        spine.state.ClearTracks();
        spine.state.SetAnimation(0, "run", loop: true);
    }

    /// <summary>
    /// Spawns the hover board as a child at platformPosition and makes platformOffset the new
    /// resting Y. A sequence then plays platform_in with platform queued to loop, and raises the
    /// skeleton over 0.2 s with an OutBack overshoot. Only after that does it invoke the callback
    /// and set the board flying. The sequence is tagged with the GameItems id.
    /// </summary>
    public void PlayPlatform(TweenCallback callback)
    {
        platformController = PrefabManager.InstantiatePrefab<HoverBoardController>(PrefabManager.Powerups.Platform);
        platformController.transform.SetParent(transform);
        platformController.transform.localPosition = Vector3.up * platformPosition;
        platformController.transform.localScale = Vector3.one;
        offset = platformOffset;
        Sequence sequence = DOTween.Sequence();
        sequence.AppendCallback(delegate
        {
            spine.state.SetAnimation(0, "platform_in", loop: false);
            spine.state.AddAnimation(0, "platform", loop: true, 0f);
        });
        sequence.Append(spine.transform.DOLocalMoveY(offset, 0.2f).SetEase(Ease.OutBack));
        sequence.AppendCallback(delegate
        {
            callback();
            platformController.Fly();
        });
        sequence.SetId(TweenId.GameItems);
    }

    /// <summary>
    /// Restores the original resting Y, stops the board and pauses the game. The sequence tweens
    /// TargetSpeed to 0 over 0.25 s, waits 0.2 s and replays platform_in. It then lowers the
    /// skeleton over 0.2 s with InBack, waits 0.2 s and switches to run, about 0.85 s in all. Last,
    /// it resumes the game and invokes the callback.
    /// </summary>
    public void RemovePlatform(TweenCallback callback)
    {
        offset = originalOffset;
        controller.TargetSpeed = 0f;
        platformController.Stop();
        Main.PauseGame(true, true);
        Sequence sequence = DOTween.Sequence();
        sequence.Append(DOTween.To(() => controller.TargetSpeed, delegate (float value)
        {
            controller.TargetSpeed = value;
        }, 0f, 0.25f));
        sequence.AppendInterval(0.2f);
        sequence.AppendCallback(delegate
        {
            spine.state.SetAnimation(0, "platform_in", loop: false);
        });
        sequence.Append(spine.transform.DOLocalMoveY(offset, 0.2f).SetEase(Ease.InBack));
        sequence.AppendInterval(0.2f);
        sequence.AppendCallback(delegate
        {
            spine.state.SetAnimation(0, "run", loop: true);
        });
        sequence.AppendCallback(delegate
        {
            Main.ResumeGame();
            callback.Invoke();
        });
        sequence.SetId(TweenId.GameItems);
    }

    public void PlayDeathByPit()
    {
        Main.soundsManager.PlayEffect(SoundType.DeathByFalling);
    }

    /// <summary>
    /// Fire and fire-beast deaths burn, ice beasts freeze, and jelly, rocket, electric and cage
    /// enemies take the runner through SwallowTallezo. Any other type gets only the shared steps
    /// below. The dash view and skeleton are then hidden, so the effect or enemy stands in for the
    /// runner.
    /// </summary>
    public void PlayDeath(Enemy causeOfDeath)
    {
        deathBy = causeOfDeath;
        switch (causeOfDeath.enemyType)
        {
            case EnemyType.FIRE:
                BurnDeath();
                break;
            case EnemyType.JELLY_BEAST:
                JellyDeath(causeOfDeath);
                break;
            case EnemyType.ROCKET:
                RocketDeath(causeOfDeath);
                break;
            case EnemyType.NORMAL_SURFACE_BEAST_FIRE:
                BurnDeath();
                break;
            case EnemyType.NORMAL_SURFACE_BEAST_ICE:
                FreezeDeath();
                break;
            case EnemyType.ELECTRIC_BEAST:
                ElectricDeath(causeOfDeath);
                break;
            case EnemyType.CAGE_BEAST:
                LockDeath(causeOfDeath);
                break;
        }
        Main.soundsManager.PlayEffect("dead");
        // A container destroyed by an earlier revive compares equal to null under Unity's
        // overloaded operator, so it is skipped here.
        if (deathContainer != null)
        {
            deathContainer.transform.localScale = Vector3.one;
        }
        dashView.gameObject.SetActive(false);
        spine.transform.gameObject.SetActive(false);
    }

    /// <summary>
    /// The burn effect sits 67 units above the runner's origin and bounces in place.
    /// </summary>
    private void BurnDeath()
    {
        deathContainer = PrefabManager.InstantiatePrefab<GameObject>(PrefabManager.TallezoDeaths.DeathBurn);
        deathContainer.transform.SetParent(transform);
        float deathY = 67f;
        deathContainer.transform.localPosition = new Vector3(0f, deathY, 0f);
        Bounce(deathContainer.transform);
        MasterAudio.PlaySound(SoundType.DeathByFire);
    }

    private void FreezeDeath()
    {
        deathContainer = PrefabManager.InstantiatePrefab<GameObject>(PrefabManager.TallezoDeaths.DeathFreeze);
        float deathY = 67f;
        deathContainer.transform.SetParent(transform);
        deathContainer.transform.localPosition = new Vector3(0f, deathY, 0f);
        Bounce(deathContainer.transform);
        MasterAudio.PlaySound(SoundType.DeathByIce);
    }

    private void JellyDeath(Enemy jelly)
    {
        // GetComponent yields null if the enemy lacks this component, and the next call then
        // throws; the same holds for the other swallow deaths.
        JellyBeast item = jelly.GetComponent<JellyBeast>();
        item.SwallowTallezo();
        MasterAudio.PlaySound(SoundType.DeathByJelly);
    }

    private void RocketDeath(Enemy enemy)
    {
        RocketController item = enemy.GetComponent<RocketController>();
        item.SwallowTallezo();
        MasterAudio.PlaySound(SoundType.DeathByRocket);
    }

    private void ElectricDeath(Enemy beast)
    {
        // Electric deaths play no extra sound beyond the shared "dead" effect.
        ElectricBeast electricBeast = beast.GetComponent<ElectricBeast>();
        electricBeast.SwallowTallezo();
    }

    private void LockDeath(Enemy beast)
    {
        CageBeast cageBeast = beast.GetComponent<CageBeast>();
        cageBeast.SwallowTallezo();
        MasterAudio.PlaySound(SoundType.DeathByCage);
    }

    /// <summary>
    /// Three hops of 100, 50 and 25 units, each 0.2 s up with OutCirc and 0.2 s down with InCirc,
    /// 1.2 s in all. Every target is computed from the starting Y when the sequence is built.
    /// Example: from 67 the peaks are 167, 117 and 92, and each hop returns to 67.
    /// </summary>
    private void Bounce(Transform imageTransform)
    {
        float bounceHeight = 100f;
        Sequence sequence = DOTween.Sequence();
        sequence.Append(imageTransform.DOLocalMoveY(imageTransform.localPosition.y + bounceHeight, 0.2f).SetEase(Ease.OutCirc)).Append(imageTransform.DOLocalMoveY(imageTransform.localPosition.y, 0.2f).SetEase(Ease.InCirc)).Append(imageTransform.DOLocalMoveY(imageTransform.localPosition.y + bounceHeight / 2f, 0.2f).SetEase(Ease.OutCirc))
            .Append(imageTransform.DOLocalMoveY(imageTransform.localPosition.y, 0.2f).SetEase(Ease.InCirc))
            .Append(imageTransform.DOLocalMoveY(imageTransform.localPosition.y + bounceHeight / 4f, 0.2f).SetEase(Ease.OutCirc))
            .Append(imageTransform.DOLocalMoveY(imageTransform.localPosition.y, 0.2f).SetEase(Ease.InCirc));
        sequence.SetId(TweenId.GameItems);
    }

    /// <summary>
    /// Destroys the death effect, shows the dash view and skeleton again, and adds the halo. The
    /// controller moves to the lane middle over 1 s, and the halo starts shooting when that move
    /// completes. A blast fires, the runner turns upright, and resurrected_in plays.
    /// </summary>
    public void PlayRevive(Action callback)
    {
        float reviveInDuration = 1.367f;
        float middleAt = controller.GetMiddleAt(controller.transform.position);
        if (deathContainer != null)
        {
            UnityEngine.Object.Destroy(deathContainer);
        }
        dashView.gameObject.SetActive(true);
        RessurectionHalo halo = AddHalo();
        spine.transform.gameObject.SetActive(true);
        controller.transform.DOMoveY(middleAt, 1f).OnComplete(delegate
        {
            halo.StartShootingAtThings();
        });
        AddResurrectionBlast();
        controller.SetUpsideDown(upsideDown: false);
        spine.DORestart();
        spine.state.SetAnimation(0, "resurrected_in", loop: false);
        // The fly loop is queued with the same 1.367 s delay used for the callback below.
        spine.state.AddAnimation(0, "resurrected_fly", loop: true, reviveInDuration);
        DOVirtual.DelayedCall(reviveInDuration, delegate
        {
            callback();
        });
        // Casts by prefab type to release the runner from the enemy that swallowed it; burn,
        // freeze and unmatched types just clear deathBy.
        if (deathBy != null)
        {
            if (deathBy.type == PrefabManager.GameItems.Jelly)
            {
                (deathBy as JellyBeast).ClearTallezo();
            }
            else if (deathBy.type == PrefabManager.GameItems.ElectricPatrolBeast)
            {
                (deathBy as ElectricBeast).ClearTallezo();
            }
            else if (deathBy.type == PrefabManager.GameItems.CagePatrolBeast)
            {
                (deathBy as CageBeast).ClearTallezo();
            }
            else if (deathBy.type == PrefabManager.GameItems.Rocket)
            {
                (deathBy as RocketController).ClearTallezo();
            }
            deathBy = null;
        }
    }

    /// <summary>
    /// Pauses the game and moves the controller to -landingY over 1 s, with a second blast at 0.8
    /// s. It switches to the bottom path and plays resurrected_out before run. The game resumes and
    /// the callback fires after 1.167 s, while the halo is removed at once.
    /// </summary>
    public void PlayReviveEnd(Action callback)
    {
        float landingDuration = 1f;
        float blastDelay = 0.8f;
        float reviveOutDuration = 1.167f;
        float landingPosition = controller.GetLandingPosition(SurfaceType.TOP_MIDDLE);
        // GetLandingPosition returns -1 when there is no top-middle surface, so the bottom surface
        // is used instead.
        float landingY = landingPosition != -1f ? landingPosition : controller.GetLandingPosition(SurfaceType.BOTTOM);
        Main.PauseGame(true, true);
        spine.DORestart();
        controller.transform.DOMoveY(-landingY, landingDuration);
        DOVirtual.DelayedCall(blastDelay, AddResurrectionBlast);
        controller.SetPath(SurfaceType.BOTTOM);
        spine.state.SetAnimation(0, "resurrected_out", loop: false);
        spine.state.AddAnimation(0, "run", loop: true, reviveOutDuration);
        DOVirtual.DelayedCall(reviveOutDuration, delegate
        {
            Main.ResumeGame();
            callback();
        });
        RemoveHalo();
    }

    private RessurectionHalo AddHalo()
    {
        RessurectionHalo halo = PrefabManager.InstantiatePrefab<RessurectionHalo>(PrefabManager.Powerups.ResurrectionHalo);
        halo.transform.SetParent(transform);
        halo.transform.name = HALO_TRANSFORM_NAME;
        // Places the halo 55 units above the runner's origin.
        halo.transform.localPosition = new Vector3(0f, 55f, 0f);
        return halo;
    }

    private void RemoveHalo()
    {
        // Find checks direct children, which is where AddHalo parents the halo.
        Transform halo = transform.Find(HALO_TRANSFORM_NAME);
        if (halo != null)
        {
            Destroy(halo.gameObject);
        }
    }

    public void AddResurrectionBlast()
    {
        GameObject blast = PrefabManager.InstantiatePrefab<GameObject>(PrefabManager.Powerups.ResurrectionBlast);
        blast.transform.position = controller.transform.position;
        // The blast is not parented, so it stays where it spawned; it is flipped on Y when the
        // runner is upside down.
        blast.transform.localScale = new Vector3(1f, controller.isUpsideDown ? (-1) : 1, 1f);
    }

    public void ResetTorsoBone()
    {
        torsoBone.rotation = 90f;
    }

    private void ThrowStuff(ThrowSprites thrower)
    {
        thrower.isFlipY = controller.isUpsideDown;
        // Taking the absolute value first means repeated calls set the sign by orientation and do
        // not toggle it.
        thrower.gravityScale = Mathf.Abs(thrower.gravityScale) * (controller.isUpsideDown ? -1 : 1);
        SpriteRenderer[] parts = thrower.Fire();
        // Thrown parts move under a new container on the main camera, and all of them are
        // destroyed with it after 3 s.
        Transform partsContainer = new GameObject("MechParts").transform;
        partsContainer.SetParent(Camera.main.transform, worldPositionStays: true);
        Destroy(partsContainer.gameObject, 3f);
        foreach (SpriteRenderer spriteRenderer in parts)
        {
            spriteRenderer.transform.SetParent(partsContainer);
        }
    }

    public void OnPowerupDeactivation()
    {
        GameObject fxEnd = PrefabManager.InstantiatePrefab<GameObject>(PrefabManager.Powerups.PowerupFxEnd);
        fxEnd.transform.SetParent(transform);
        fxEnd.transform.localPosition = Vector3.zero;
    }

    /// <summary>
    /// Creates one instance of each of ten effect prefabs at zero scale, so none is visible, and
    /// destroys them all after 0.5 s.
    /// </summary>
    private void PrefabsInstantiation()
    {
        List<GameObject> instances = new List<GameObject>();
        List<object> prefabs = new List<object>
        {
            PrefabManager.Core.LandingEffect,
            PrefabManager.Powerups.Platform,
            PrefabManager.TallezoDeaths.DeathBurn,
            PrefabManager.TallezoDeaths.DeathElectric,
            PrefabManager.TallezoDeaths.DeathFreeze,
            PrefabManager.TallezoDeaths.DeathJail,
            PrefabManager.TallezoDeaths.DeathRocket,
            PrefabManager.Powerups.PowerupFxEnd,
            PrefabManager.Powerups.ResurrectionHalo,
            PrefabManager.Powerups.ResurrectionBlast
        };
        foreach (object prefab in prefabs)
        {
            GameObject instance = PrefabManager.InstantiatePrefab<GameObject>(prefab);
            instance.transform.localScale = Vector3.zero;
            instances.Add(instance);
        }
        StartCoroutine(DelyaedObjectsDestruction(instances, 0.5f));
    }
    /// <summary>
    /// Waits the delay, destroys every instance in the list, then sets the static flag.
    /// </summary>
    private IEnumerator<WaitForSeconds> DelyaedObjectsDestruction(List<GameObject> gameObjectsToDestroy, float delayTime)
    {
        yield return new WaitForSeconds(delayTime);
        foreach (GameObject gameObjectObj in gameObjectsToDestroy)
        {
            Destroy(gameObjectObj);
        }
        needsPrefabInstantiation = true;
    }

}
