/*
 * One pooled terrain segment. Awake creates a gap marker, and Build spawns the foreground prefab
 * named by terrainId and measures its width. Build adds a wall only for the transitional segment
 * and moves the gap to the right edge. Update returns the view to the pool once it is far behind
 * the camera.
 */
using System;
using Script.Data;
using Script.Data.Types;
using Script.Logic;
using UnityEngine;

namespace Script.View
{
    public class TerrainView : MonoBehaviour
    {
        public BetweenWall wall;
        public string terrainId;
        private GameObject foregroundGameObject;
        private float totalWidth;
        private Transform gap;

        void Awake()
        {
            gap = PrefabManager.InstantiatePrefab<Transform>(PrefabManager.Core.Gap);
            gap.transform.SetParent(transform);
        }

        void Update()
        {
            // Example: a segment at x 0 with width 1500 is released once the camera passes x 3500.
            if (transform.position.x + totalWidth + 2000f < Camera.main.transform.position.x)
            {
                Main.terrainViewPool.Release(this);
            }
        }

        public void Build()
        {
            // Build runs once per view; later calls return while a foreground exists.
            if (this.foregroundGameObject != null) return;

            // parse terrain id
            PrefabManager.Terrains terrain = (PrefabManager.Terrains)Enum.Parse(typeof(PrefabManager.Terrains), this.terrainId);
            // Enum.Parse throws if terrainId is not a Terrains name.
            this.foregroundGameObject = PrefabManager.InstantiatePrefab<GameObject>(PrefabManager.Type.Terrains, terrain);
            this.foregroundGameObject.transform.SetParent(transform);
            this.foregroundGameObject.transform.localPosition = Vector3.zero;

            GetWidth();

            if (terrainId == Configurations.transitionalSegment.TerrainId)
            {
                BuildWall();
            }

            this.gap.transform.localPosition = Vector3.right * totalWidth;
        }

        public void SetWallActive(bool isActive)
        {
            if (this.wall != null)
            {
                this.wall.enabled = true;
                this.wall.gameObject.SetActive(isActive);
            }
        }

        private void BuildWall()
        {
            // A wall that already exists is kept rather than created again.
            if (this.wall != null) return;

            this.wall = PrefabManager.InstantiatePrefab<BetweenWall>(PrefabManager.Core.BetweenWall);
            this.wall.transform.SetParent(transform);
            this.wall.transform.localPosition = Vector3.zero;
        }

        private void GetWidth()
        {
            var renderer = this.foregroundGameObject.GetComponentInChildren<Renderer>();
            // Width comes from the first Renderer in the foreground hierarchy and uses its
            // world-space bounds.
            totalWidth = renderer.bounds.size.x;
        }
    }
}
