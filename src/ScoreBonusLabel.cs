/*
 * Pooled floating score label. Animate pops it in from zero scale, drifts it up and right with a
 * slight tilt, and fades its text. When the fade completes, LabelKilled kills its tweens and
 * returns it to PrefabManager's pool. activeLabels is a static count shared by every instance:
 * each Animate raises it and each release lowers it, never below zero.
 */
using DG.Tweening;
using DarkTonic.MasterAudio;
using DG.Tweening.Core;
using Script.Data;
using Script.Data.Types;
using Script.Utils;
using UnityEngine;
using UnityEngine.UI;

/**
 * Used to animate score bonus labels.
 */
public class ScoreBonusLabel : MonoBehaviour
{

    public static int activeLabels = 0;

    void Start()
    {
        Canvas canvas = GetComponentInParent<Canvas>();
        canvas.worldCamera = Camera.main;
        canvas.sortingLayerName = SortingLayerType.GUI;
        canvas.sortingOrder = 1;
    }

    public void Animate(string labelText)
    {
        print(activeLabels + ", " + labelText + ", " + transform.position);

        // set vars
        ++activeLabels;
        Text label = GetComponentInChildren<Text>();
        label.color = new Color(0.6f, 1.0f, 0.0f, 1.0f);
        label.text = labelText;
        
        // move away up
        transform.DOLocalMoveY(20.0f, 0.2f, false).SetRelative().SetEase(Ease.OutBack).SetDelay(0.1f);
        // slow down and finish move
        transform.DOLocalMoveY(150.0f, 2.0f, false).SetRelative().SetDelay(0.3f);
        // The moves are relative and delayed. The label rises 20 units between 0.1 and 0.3
        // seconds, then starts a 150-unit rise due to end at 2.3 seconds.
        transform.DOLocalMoveX(50.0f, 0.2f, false).SetRelative().SetEase(Ease.OutBack).SetDelay(0.1f);
        
        // set scale
        transform.localScale = Vector3.zero;
        transform.DOScale(Vector3.one, 0.2f).SetEase(Ease.OutBack);
        // set rotation
        transform.DORotate(new Vector3(0.0f, 0.0f, -10), 0.4f).SetEase(Ease.OutBack).SetDelay(0.2f);
        // set alpha and free label when finished
        label.DOColor(Color.clear, 1.0f).SetDelay(0.4f).OnComplete(LabelKilled);
    }

    public void LabelKilled()
    {
        --activeLabels;
        // The clamp covers a release that has no matching Animate.
        if (activeLabels < 0)
        {
            activeLabels = 0;
        }
        // The fade ends at 1.4 seconds, so this kill cuts short the longer rise partway.
        DOTween.Kill(transform);
        PrefabManager.ReleasePrefab(PrefabManager.GUI.ScoreBonusLabel, this);
    }
}
