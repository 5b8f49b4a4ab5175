/*
 * Adds the run's floored score to the saved high scores, sorts them highest first, trims the list
 * to the number of texts, saves it, and fills each text with a rank and score or leaves it blank.
 */
using System.Linq;
using DarkTonic.MasterAudio;
using Script.Data;
using Script.Data.Types;
using UnityEngine;
using UnityEngine.UI;

namespace Script.Gui
{
    /// <summary>
    /// The best scores, one a text, highest first; Show adds the run's score to them.
    /// </summary>
    public class HighScorePanel : MonoBehaviour
    {
        public Text[] texts;

        public void Show()
        {
            var highScores = LocalData.data.highScores;
            var score = Mathf.FloorToInt(Main.playerData.CurrentRunScore);
            // The sound plays when the list is empty or the score beats the best; a tie does not
            // count.
            if (highScores.Count == 0 || score > highScores.Max())
            {
                MasterAudio.PlaySound(SoundType.NewHighScore);
            }
            highScores.Add(score);
            highScores.Sort((a, b) => b.CompareTo(a));
            if (highScores.Count > texts.Length)
            {
                // Example: with 5 texts and 6 scores, only the lowest score is dropped.
                highScores.RemoveRange(texts.Length, highScores.Count - texts.Length);
            }
            LocalData.SaveData();

            for (int i = 0; i < texts.Length; i++)
            {
                texts[i].text = i < highScores.Count ? string.Format("{0}. {1:N0}", i + 1, highScores[i]) : string.Empty;
            }
        }
    }
}
