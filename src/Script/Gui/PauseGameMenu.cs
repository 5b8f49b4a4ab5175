/*
 * Pause menu whose resume and restart buttons call Main's static handlers, wired in Awake.
 * MenuBase handles showing and hiding.
 */
using Script.Data;
using Script.Data.Types;
using Script.Utils;
using UnityEngine;
using UnityEngine.UI;
using DarkTonic.MasterAudio;

namespace Script.Gui
{
    public class PauseGameMenu : MenuBase
    {
        public Button btnResume;
        public Button btnRestart;

        private void Awake()
        {
            btnResume.onClick.AddListener(Main.ResumeGame);
            btnRestart.onClick.AddListener(Main.RestartGame);
        }
    }
}
