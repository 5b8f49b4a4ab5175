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
    }
}
