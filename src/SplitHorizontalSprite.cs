using System;
using System.Collections.Generic;
using Script.Utils;
using UnityEngine;

public class SplitHorizontalSprite : MonoBehaviour
{
    private const int RENDER_THRESHOLD = 3000;

    public List<SpriteRenderer> renderers;

    public float totalWidth
    {
        get;
        private set;
    }

    private void LateUpdate()
    {
        float x = base.transform.position.x;
        float x2 = Camera.main.transform.position.x;
        foreach (var item in renderers)
        {
            item.enabled = (Math.Abs((double)(x - x2)) < 3000.0);
            x += item.bounds.size.x;
        }
    }

    public void MakeSprites(string sortingLayer, string[] imagePaths)
    {
        totalWidth = 0f;
        renderers = new List<SpriteRenderer>();
        float num = 0f;
        string[] array = imagePaths;
        foreach (string text in array)
        {
            Sprite sprite = Resources.Load<Sprite>(text);
            if (sprite == null)
            {
                Debug.Log("Could not find " + text);
                break;
            }
            GameObject gameObject = new GameObject();
            gameObject.name = $"part_{text}";
            SpriteRenderer spriteRenderer = gameObject.AddComponent<SpriteRenderer>();
            spriteRenderer.sprite = sprite;
            spriteRenderer.sortingLayerName = sortingLayer;
            gameObject.transform.parent = base.transform;
            gameObject.transform.localPosition = Vector3.right * num;
            num += spriteRenderer.bounds.size.x;
            renderers.Add(spriteRenderer);
        }
        totalWidth = num;
    }
}
