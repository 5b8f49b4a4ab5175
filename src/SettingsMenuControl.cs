/*
 * Settings panel with three controls: a sound toggle that mutes both the mixer and the playlists,
 * a close button that raises onClose, and a login button that starts a social sign-in and hides
 * itself on success. Start matches the toggle and the login button to the current state.
 */
using Script.Data.Types;
using Script.Utils;
using DarkTonic.MasterAudio;
using UnityEngine;
using UnityEngine.UI;

public class SettingsMenuControl : MonoBehaviour
{
    public event UnityEngine.Events.UnityAction onClose;

    public Toggle soundsToggle;

    public Button closeButton;

    public LoginButtonControl loginButtonControl;

    void Start()
    {
        closeButton.onClick.AddListener(OnCloseClicked);
        loginButtonControl.button.onClick.AddListener(OnLoginClick);
        soundsToggle.onValueChanged.AddListener(OnToggleChanged);


        // The listener is already attached, so a change here fires OnToggleChanged and plays the
        // button sound.
        soundsToggle.isOn = !MasterAudio.MixerMuted;

        loginButtonControl.SetLoginVisibility(!SocialProvidersWrapper.IsSignedIn);
    }

    private void OnCloseClicked()
    {
        // With no onClose subscriber the click does nothing, not even the sound.
        if(onClose != null)
        {
            MasterAudio.PlaySound(SoundType.Button);
            onClose();
        }

    }

    private void OnLoginClick()
    {
        MasterAudio.PlaySound(SoundType.Button);
        if (SocialProvidersWrapper.IsSignedIn)
        {
            loginButtonControl.SetLoginVisibility(false);
        }
        else
        {
            SocialProvidersWrapper.LogIn();
            // OnLoginResult removes itself when a result arrives, so each subscription handles one
            // result.
            SocialProvidersWrapper.onLogin += OnLoginResult;
        }
    }

    private void OnToggleChanged(bool soundOnToggled)
    {
        MasterAudio.MixerMuted = !soundOnToggled;
        MasterAudio.PlaylistsMuted = !soundOnToggled;
        MasterAudio.PlaySound(SoundType.Button);
    }

    public void OnLoginResult(bool result)
    {
        SocialProvidersWrapper.onLogin -= OnLoginResult;
        if (result)
        {
            loginButtonControl.SetLoginVisibility(false);
        }
    }
}
