/*
 * Lays sprites loaded from resource paths end to end as one horizontal strip. Each late update
 * enables only parts whose left edge is within 3000 units of the camera's x.
 */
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
        float x = transform.position.x;
        float cameraX = Camera.main.transform.position.x;
        foreach (var item in renderers)
        {
            // Example: a part whose left edge is 3500 units from the camera stays disabled.
            item.enabled = Math.Abs(x - cameraX) < RENDER_THRESHOLD;
            x += item.bounds.size.x;
        }
    }

    public void MakeSprites(string sortingLayer, string[] imagePaths)
    {
        totalWidth = 0f;
        renderers = new List<SpriteRenderer>();
        float x = 0f;
        foreach (string imagePath in imagePaths)
        {
            Sprite sprite = Resources.Load<Sprite>(imagePath);
            if (sprite == null)
            {
                Debug.Log("Could not find " + imagePath);
                // Loading stops at the first missing sprite, so later paths are skipped and
                // totalWidth covers only the loaded parts.
                break;
            }
            GameObject part = new GameObject();
            part.name = $"part_{imagePath}";
            SpriteRenderer spriteRenderer = part.AddComponent<SpriteRenderer>();
            spriteRenderer.sprite = sprite;
            spriteRenderer.sortingLayerName = sortingLayer;
            part.transform.parent = transform;
            part.transform.localPosition = Vector3.right * x;
            x += spriteRenderer.bounds.size.x;
            renderers.Add(spriteRenderer);
        }
        totalWidth = x;
    }
}
