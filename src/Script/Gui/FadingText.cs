/*
 * A HUD label taken from the PrefabManager pool. It either shows "+amount" rising 80 units while
 * fading over 0.8 s, or pops from 1.5 times its size back to normal, and then returns itself to
 * the pool. Get looks up a GameHud to parent the label under, so it needs a HUD in the scene. A
 * reused label's scale is reset on each Get.
 */
using DG.Tweening;
using Script.Data;
using UnityEngine;
using UnityEngine.UI;

namespace Script.Gui
{
    /// <summary>
    /// A pooled label on the HUD that rises and fades, or punches, and goes back to the pool.
    /// </summary>
    public class FadingText : MonoBehaviour
    {
        private Text label;

        void Awake()
        {
            label = GetComponent<Text>();
        }

        public static FadingText Get()
        {
            var text = PrefabManager.GetPrefab<FadingText>(PrefabManager.GUI.FadingText);
            // With worldPositionStays false, the local position that Animate sets is measured
            // inside the HUD.
            text.transform.SetParent(FindObjectOfType<GameHud>().transform, false);
            text.transform.localScale = Vector3.one;
            return text;
        }

        public void Animate(int amount, Vector3 position, Color color, int size)
        {
            label.text = "+" + amount;
            label.color = color;
            label.fontSize = size;
            transform.localPosition = position;
            transform.DOLocalMoveY(position.y + 80f, 0.8f);
            // The fade to clear is what triggers Release; the rise has the same duration, so both
            // end together and the label goes back to the pool only once.
            label.DOColor(Color.clear, 0.8f).OnComplete(Release);
        }

        public void PunchText()
        {
            label.color = Color.white;
            transform.localScale = Vector3.one * 1.5f;
            transform.DOScale(Vector3.one, 0.4f).SetEase(Ease.OutBack).OnComplete(Release);
        }

        private void Release()
        {
            PrefabManager.ReleasePrefab(PrefabManager.GUI.FadingText, this);
        }
    }
}
