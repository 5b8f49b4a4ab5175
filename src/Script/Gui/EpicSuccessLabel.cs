using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Script.Gui
{
    /// <summary>
    /// A label that praises a feat, by level from 0, and goes away after a moment.
    /// </summary>
    public class EpicSuccessLabel : MonoBehaviour
    {
        public string[] labels = { "Nice!", "Great!", "Epic!" };

        public void Init(int level)
        {
            GetComponent<Text>().text = labels[Mathf.Clamp(level, 0, labels.Length - 1)];
            transform.localScale = Vector3.zero;
            transform.DOScale(Vector3.one, 0.3f).SetEase(Ease.OutBack);
            Destroy(gameObject, 1.2f);
        }
    }
}
