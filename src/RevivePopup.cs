/*
 * Timed revive offer. A 3-second countdown drives a circular fill and a whole-second label, and
 * the popup closes itself when the time runs out. Watching an incentivized ad stops the countdown
 * and reports the ad's result through OnRevivePopupComplete. Closing, or timing out, reports false
 * and destroys the popup. Both paths strip the buttons' listeners first, so a second tap cannot
 * start either path again.
 */
using System;
using DarkTonic.MasterAudio;
using Script.Data;
using Script.Data.Types;
using Script.Utils;
using Script.Utils.Ads;
using Script.Utils.Analytics;
using UnityEngine;
using UnityEngine.UI;

public class RevivePopup : MonoBehaviour
{
    public Button closeButton;
    public Button watchButton;

    private float timeLeft;
    private const float totalTime = 3.0f;
    private PowerUpIndicatorController countDownIndicator;
    private CircularFillController timerFill;
    private Text timerText;

    private bool countdownEnabled = false;
    
    //Result returned, if any (false in case of close button clicked)
    public Action<bool> OnRevivePopupComplete;

    private void Awake()
    {
        countDownIndicator = GetComponentInChildren<PowerUpIndicatorController>();
        timerFill = GetComponentInChildren<CircularFillController>();
        timerText = transform.Find("Countdown/CountdownText").GetComponent<Text>();

        closeButton.onClick.AddListener(OnClose);
        watchButton.onClick.AddListener(OnWatchClicked);

        timeLeft = totalTime;
        countdownEnabled = true;
    }
    
    public void OnWatchClicked()
    {
        RemoveListeners();
        MasterAudio.PlaySound(SoundType.Button);
        countdownEnabled = false;

        Ads.ShowIncentivized(result =>
        {
            AnalyticsWrapper.ReportWatchedVideo("revive", (result ? WatchStatus.Complete : WatchStatus.InComplete));

            if (OnRevivePopupComplete != null)
                OnRevivePopupComplete(result);
        });
    }

    void Update()
    {
        if (countdownEnabled)
            timeLeft -= Time.deltaTime;

        // Once watch is clicked the countdown freezes while timeLeft is still non-negative, so the
        // timeout branch cannot fire while the ad plays.
        if (timeLeft >= 0.0f)
        {
            timerFill.amount = timeLeft / totalTime;
            // CeilToInt rounds up, so 2.4 seconds left shows 3 and 0.2 seconds shows 1.
            timerText.text = Mathf.CeilToInt(timeLeft).ToString();
        }
        else
        {
            OnClose();
        }
    }

    private void OnClose()
    {
        RemoveListeners();
        MasterAudio.PlaySound(SoundType.Button);
        // Destroy takes effect at the end of the frame, so the callback below still runs on a live
        // object.
        Destroy(gameObject);

        if (OnRevivePopupComplete != null)
            OnRevivePopupComplete(false);
    }

    private void RemoveListeners()
    {
        closeButton.onClick.RemoveAllListeners();
        watchButton.onClick.RemoveAllListeners();
    }
}
