/*
 * Drives the game from start-up through each run's end, using static members that other scripts
 * call. Start loads saved progress, the configuration and the three view pools, then opens the
 * main menu. StartEscapeSequence replaces the menu with the HUD and a new Game, and OnRunnerDied
 * offers one revive before EndRun saves and shows the end menu. The scene's single instance is
 * kept in a static field, so the static methods work only after Start has run. State and
 * IsPausePossible are shared with the rest of the game, and each PauseGame must be followed by
 * ResumeGame, which restores the pause flag saved when pausing.
 */
using System;
using System.Collections;
using DG.Tweening;
using Script.Data;
using Script.Data.Structs;
using Script.Data.Types;
using Script.Gui;
using Script.Logic;
using Script.Logic.Achievements;
using Script.Utils;
using Script.View;
using UnityEngine;

/// <summary>
/// The start, held by the scene beside the PrefabManager: loads the progress, the configuration and
/// the pools, opens the main menu and leads each run from its start to its end.
/// </summary>
public class Main : MonoBehaviour
{
    public static SoundsManager soundsManager;
    public static PlayerData playerData;
    public static Game CurrentGame;
    public static TerrainViewPool terrainViewPool;
    public static BackgroundPool backgroundPool;
    public static MidgroundPool midgroundPool;
    public static GameState State;
    public static bool IsUseLocalConfig = true;

    /// <summary>
    /// Set in Start; every static method below dereferences it.
    /// </summary>
    private static Main instance;
    private static bool isPausePossible;
    /// <summary>
    /// Holds the pause flag saved by the last PauseGame so that ResumeGame can restore it. Pauses
    /// do not nest: each PauseGame overwrites the saved value.
    /// </summary>
    private static bool wasPausePossible;
    private AchievementsManager achievements;
    private GameObject mainMenu;
    private GameHud hud;
    private EndGameMenu endGameMenu;
    private PauseGameMenu pauseMenu;
    private RatePopup ratePopup;
    /// <summary>
    /// Reset in StartEscapeSequence, so each run gets its own single revive offer.
    /// </summary>
    private bool isReviveOffered;

    public static bool IsEditor { get { return Application.isEditor; } }
    public static bool IsDebug { get { return Debug.isDebugBuild; } }

    public static bool IsPausePossible
    {
        get { return isPausePossible; }
        set
        {
            isPausePossible = value;
            // Before the first HUD exists, the flag is only stored.
            if (instance.hud != null)
            {
                GameHud.SetPauseButtonEnabled(value);
            }
        }
    }

    private void Start()
    {
        instance = this;
        soundsManager = new SoundsManager();
        LocalData.LoadData();
        playerData = PlayerData.Load();
        PrefabManager.InstantiatePrefab<MainCameraController>(PrefabManager.Core.Camera);
        Configurations.Init(new ConfigurationsStruct());
        PrefabManager.Init();
        terrainViewPool = CreatePool<TerrainViewPool>();
        terrainViewPool.Load();
        backgroundPool = CreatePool<BackgroundPool>();
        backgroundPool.Load();
        midgroundPool = CreatePool<MidgroundPool>();
        // The pool needs its theme before Load, as AddRegionBackground also shows when it switches
        // themes.
        midgroundPool.theme = Configurations.Themes[0];
        midgroundPool.Load();
        achievements = new AchievementsManager();
        // Unsubscribed in OnDestroy so that the static event does not keep calling a destroyed
        // Main.
        SocialProvidersWrapper.onLogin += OnLogin;
        State = GameState.Menu;
        mainMenu = PrefabManager.InstantiatePrefab<GameObject>(PrefabManager.GUI.MainMenu);
    }

    private void OnDestroy()
    {
        SocialProvidersWrapper.onLogin -= OnLogin;
    }

    private T CreatePool<T>() where T : Component
    {
        var pool = new GameObject(typeof(T).Name).AddComponent<T>();
        // Each pool is parented under Main, so it sits in Main's hierarchy.
        pool.transform.SetParent(transform);
        return pool;
    }

    private void OnLogin(bool result)
    {
        if (result)
        {
            achievements.SyncAchievements();
        }
    }

    /// <summary>
    /// Starts a run: the main menu closes, the HUD opens and the game makes the runner.
    /// </summary>
    public static void StartEscapeSequence()
    {
        Destroy(instance.mainMenu);
        // The HUD is created before IsPausePossible is set, so the setter can enable its pause
        // button.
        instance.hud = PrefabManager.InstantiatePrefab<GameHud>(PrefabManager.GUI.GameHud);
        instance.isReviveOffered = false;
        playerData.StartRun();
        State = GameState.Play;
        // The Game's Awake lays the first segment, places the runner and may use up one stored
        // extra life.
        CurrentGame = PrefabManager.InstantiatePrefab<Game>(PrefabManager.Core.Game);
        IsPausePossible = true;
    }

    /// <summary>
    /// A dead runner is offered one revive a run; after that, or when it is declined, the run ends.
    /// </summary>
    public static void OnRunnerDied()
    {
        // A second death in the same run ends the run without showing a popup.
        if (instance.isReviveOffered)
        {
            EndRun();
            return;
        }
        instance.isReviveOffered = true;
        // The pause is hidden and tweens keep running, so the popup appears over the stopped game
        // without the pause menu.
        PauseGame(true, true);
        var popup = PrefabManager.InstantiatePrefab<RevivePopup>(PrefabManager.GUI.RevivePopup);
        popup.OnRevivePopupComplete = result =>
        {
            Destroy(popup.gameObject);
            // The game resumes in both cases; when there is no revive, EndRun then sets State to
            // Ended.
            ResumeGame();
            if (result)
            {
                CurrentGame.PlayerRunner.Revive();
            }
            else
            {
                EndRun();
            }
        };
    }

    private static void EndRun()
    {
        State = GameState.Ended;
        IsPausePossible = false;
        // playerData.EndRun adds the gems, jumps and one death and saves that data; LocalData is
        // saved separately on the next line.
        playerData.EndRun();
        LocalData.SaveData();
        instance.achievements.TestAll();
        instance.endGameMenu = PrefabManager.InstantiatePrefab<EndGameMenu>(PrefabManager.GUI.EndGameMenu);
        instance.endGameMenu.Show();
        // The rate popup comes back after every run until didRateGame is set; the rate button
        // itself only saves.
        if (!LocalData.data.didRateGame)
        {
            var popup = instance.ratePopup = PrefabManager.InstantiatePrefab<RatePopup>(PrefabManager.GUI.RatePopup);
            popup.closeButton.onClick.AddListener(() => Destroy(popup.gameObject));
            popup.rateButton.onClick.AddListener(LocalData.SaveData);
        }
    }

    /// <summary>
    /// Stops the run, and pausing with it until it resumes. The pause menu opens unless hidden; the
    /// game items' tweens pause unless kept.
    /// </summary>
    public static void PauseGame(bool isHidden, bool isKeepTweens = false)
    {
        State = GameState.Paused;
        // Example: pausing while the flag is true stores true and clears it, and ResumeGame later
        // sets it back to true.
        wasPausePossible = IsPausePossible;
        IsPausePossible = false;
        if (!isKeepTweens)
        {
            DOTween.Pause(TweenId.GameItems);
        }
        if (!isHidden)
        {
            instance.pauseMenu = PrefabManager.InstantiatePrefab<PauseGameMenu>(PrefabManager.GUI.PauseGameMenu);
        }
    }

    public static void ResumeGame()
    {
        if (instance.pauseMenu != null)
        {
            Destroy(instance.pauseMenu.gameObject);
        }
        DOTween.Play(TweenId.GameItems);
        State = GameState.Play;
        IsPausePossible = wasPausePossible;
    }

    public static void RestartGame()
    {
        // Closes every menu that may be open; the null check skips those that were never created.
        foreach (var menu in new Component[] { instance.endGameMenu, instance.pauseMenu, instance.ratePopup, instance.hud })
        {
            if (menu != null)
            {
                Destroy(menu.gameObject);
            }
        }
        ScoreBonusLabel.activeLabels = 0;
        DOTween.Kill(TweenId.GameItems);
        // The old run is released before StartEscapeSequence builds the next one, so the pooled
        // views are back in their pools first.
        CurrentGame.Release();
        StartEscapeSequence();
    }

    /// <summary>
    /// Opens the settings menu in place of the given menu, which comes back when it closes.
    /// </summary>
    public static void GoToSettingsMenu(GameObject from)
    {
        from.SetActive(false);
        var settings = PrefabManager.InstantiatePrefab<SettingsMenuControl>(PrefabManager.GUI.SettingsMenu);
        settings.onClose += () =>
        {
            Destroy(settings.gameObject);
            from.SetActive(true);
        };
    }

    public static void ShareScreen()
    {
        // The score is floored and formatted with thousands grouping: 12345.7 becomes 12,345 under
        // a culture that uses commas.
        SocialProvidersWrapper.Share(string.Format("I scored {0:N0} points! Can you beat me?", Mathf.FloorToInt(playerData.CurrentRunScore)));
    }

    /// <summary>
    /// Calls back after the given game time, which stands still while the game is paused.
    /// </summary>
    public static void DelayedCall(float time, Action callback)
    {
        // The coroutine runs on Main's instance, so it keeps going across runs.
        instance.StartCoroutine(WaitAndCall(time, callback));
    }

    private static IEnumerator WaitAndCall(float time, Action callback)
    {
        yield return new WaitGameTime(time, true);
        callback();
    }
}
