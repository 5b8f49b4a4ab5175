using DarkTonic.MasterAudio;
using DG.Tweening;
using Script.Data.Types;
using UnityEngine;
using UnityEngine.UI;

namespace Script.View
{
    public class CoinsPanel : MonoBehaviour
    {
        public int count;
        public Text text;
        private int shown;

        public void UpdateView()
        {
            text.text = count.ToString("N0");
        }

        /// <summary>
        /// Flashes the figure red, as when the coins are too few.
        /// </summary>
        public void Highlight()
        {
            text.color = Color.red;
            text.DOColor(Color.white, 0.5f);
        }

        /// <summary>
        /// Counts the shown figure up as gems go from one amount to another. When they are added to
        /// the coins, the count is the player's coins and the figure starts where the coins stood
        /// before the gems above "from" were added.
        /// </summary>
        public void AnimateTo(int amount, bool isAddedToCoins, int from)
        {
            int target = amount;
            if (isAddedToCoins)
            {
                count = Main.playerData.Coins;
                target = count;
                from = count - (amount - from);
            }
            shown = from;
            DOTween.To(() => shown, x => { shown = x; text.text = x.ToString("N0"); }, target, 0.6f)
                .OnComplete(() => MasterAudio.PlaySound(SoundType.CounterSound));
        }
    }
}
