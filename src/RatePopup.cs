/*
 * Store rating prompt. Awake finds both buttons by child name, which overrides anything assigned
 * in the inspector.
 */
using Script.Data;
using UnityEngine;
using UnityEngine.UI;

public class RatePopup : MonoBehaviour
{
	public Button closeButton;
    public Button rateButton;

    void Awake()
    {
        closeButton = transform.Find("CloseButton").GetComponent<Button>();
        rateButton = transform.Find("RateButton").GetComponent<Button>();
        rateButton.onClick.AddListener(OnRateClicked);
    }

    void OnRateClicked()
    {
        Application.OpenURL("market://details?id=com.example.runnergame");
        // Runs whatever listeners the close button already has, so dismissing the popup is left to
        // them.
        closeButton.onClick.Invoke();
        LocalData.data.didRateGame = true;
    }
}
