/*
 * Serializes a level segment edited in the scene to and from SegmentDataStruct, and builds its
 * hotspot children. SetData rebuilds hotspots and inactive variant containers under this
 * transform. GetData walks the same hierarchy back into structs. Publish swaps this segment's
 * entry, matched by GameObject name, into the configuration that SegmentEditorScript loads and
 * saves. The Add methods create hotspot prefabs through the editor, parent them here and reset
 * their position, so they all need a SegmentEditorScript in the scene.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Script.Data.Structs;
using Script.Data.Structs.GameObjects;
using Script.Data.Types;
using SVGImporter;
using UnityEngine;
using SegmentEditor;

namespace Script.SegmentEditor
{
    public class SegmentEditorSingle : MonoBehaviour
    {
        /// <summary>
        /// Settings for AddCoinBatch: how many gems to place and the world-space step between each
        /// one.
        /// </summary>
        [Serializable]
        public class CoinsBatch
        {
            public int amount = 5;
            public float distanceX;
            public float distanceY;
        }
        
        public float Height => 1024;
        /// <summary>
        /// Resolves terrainId through SegmentTerrain.Get and returns null if that lookup throws.
        /// </summary>
        public SegmentTerrain Terrain
        {
            get
            {
                try
                {
                    return SegmentTerrain.Get(terrainId);
                }
                catch (Exception)
                {
                }

                return null;
            }
        }

        /// <summary>
        /// Searches the scene on every access, so each call pays for FindObjectOfType.
        /// </summary>
        public SegmentEditorScript Editor => FindObjectOfType<SegmentEditorScript>();

        public string terrainId;
        public bool isRocketable;
        public int difficultyLevel;
        public string[] couples;
        public bool isPublish = true;

        public bool showFlora;
        
        public CoinsBatch coinsBatch;
        public HotspotEditorType hotspotType;
        
        private string previousTerrainId;

        private void OnDrawGizmos()
        {
            // Reloads the mesh from Resources/svg/Segments/<terrainId> and assigns it only when
            // that asset exists.
            if (terrainId != previousTerrainId)
            {
                var svgAsset = Resources.Load<SVGAsset>($"svg/Segments/{terrainId}");
                if (svgAsset != null)
                {
                    gameObject.GetComponent<MeshFilter>().mesh = svgAsset.mesh;
                }
            }
        }

        /// <summary>
        /// Uses the GameObject name as Id, which Publish relies on to find this segment's entry.
        /// </summary>
        public SegmentDataStruct GetData()
        {
            return new SegmentDataStruct
            {
                Id = name,
                TerrainId = terrainId,
                DifficultyLevel = difficultyLevel,
                IsRocketable = isRocketable,
                Couples = couples,
                HotSpots = GetAllTransformHotspots(transform).Select(hotspot => hotspot.GetData()).ToArray(),
                Variants = GetAllVariantHotspots()
            };
        }

        public void SetData(SegmentDataStruct segmentData)
        {
            terrainId = segmentData.TerrainId;
            isRocketable = segmentData.IsRocketable;
            difficultyLevel = segmentData.DifficultyLevel;
            couples = segmentData.Couples;

            // Variants are read only inside this block, so data whose HotSpots is null loads no
            // variants either.
            if (segmentData.HotSpots != null)
            {
                foreach (HotSpotStruct hotspotData in segmentData.HotSpots)
                {
                    AddHotspotFromData(hotspotData);
                }

                if (segmentData.Variants != null)
                {
                    foreach (var variant in segmentData.Variants)
                    {
                        // Each variant gets its own inactive child container, and its hotspots are
                        // parented under it rather than under the segment.
                        var variantEditor = AddVariant();
                        variantEditor.name = variant.id;

                        foreach (var hotspotData in variant.hotspots)
                        {
                            variantEditor.AddHotspotFromData(hotspotData);
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Replaces the first segment whose Id equals this name and then saves; if no Id matches,
        /// the loaded data is saved back unchanged.
        /// </summary>
        public void Publish()
        {
            SegmentConfiguraionStruct data = Editor.LoadData();
            for (int i = 0; i < data.Segments.Length; i++)
            {
                var segmentData = data.Segments[i];
                if (segmentData.Id == name)
                {
                    data.Segments[i] = GetData();
                    break;
                }
            }

            Editor.SaveData(data);
        }

        /// <summary>
        /// Places gems in world space starting at the origin, each one offset by the step from the
        /// last; for example amount 3 with distanceX 2 and distanceY 0 gives (0,0), (2,0) and
        /// (4,0).
        /// </summary>
        public List<HotspotEditor> AddCoinBatch()
        {
            float posX = 0;
            float posY = 0;
            var hotspots = new List<HotspotEditor>();
            for (int i = 0; i < coinsBatch.amount; i++)
            {
                var hotspot = AddHotspot(HotspotEditorType.GEM);
                // Overrides the local zero position and surface placement that AddHotspot applied.
                hotspot.transform.position = new Vector3(posX, posY);
                hotspots.Add(hotspot);

                posX += coinsBatch.distanceX;
                posY += coinsBatch.distanceY;
            }

            return hotspots;
        }

        /// <summary>
        /// NONE falls back to the hotspotType field; if the editor has no prefab for the chosen
        /// type, an error is logged and the GEM prefab is used, but the name still comes from the
        /// requested type.
        /// </summary>
        public HotspotEditor AddHotspot(HotspotEditorType type = HotspotEditorType.NONE)
        {
            if (type == HotspotEditorType.NONE)
            {
                type = hotspotType;
            }
            
            var hotspot = Editor.GetHotspot(type);
            if (hotspot == null)
            {
                Debug.LogError("Could not load hotspot of type = " + type);
                hotspot = Editor.GetHotspot(HotspotEditorType.GEM);
            }
            HotspotEditor newHotspot = Instantiate(hotspot);

            newHotspot.name = type.ToString().ToLower();
            newHotspot.transform.SetParent(transform);
            newHotspot.transform.localPosition = Vector3.zero;
            newHotspot.SendToSurface(SurfaceType.BOTTOM);

            return newHotspot;
        }

        /// <summary>
        /// The type comes from the first entry of GameObjects by enum name, so an empty array or an
        /// unknown name throws here.
        /// </summary>
        public HotspotEditor AddHotspotFromData(HotSpotStruct hotspotData)
        {
            var type = (HotspotEditorType)Enum.Parse(typeof(HotspotEditorType),
                hotspotData.GameObjects[0].Type);
            var hotspot = AddHotspot(type);

            // Replaces the lowercased type name that AddHotspot gave it.
            hotspot.name = hotspotData.Id;
            hotspot.transform.SetParent(transform);
            hotspot.SetData(hotspotData);

            return hotspot;
        }

        public HotspotEditorVariant AddVariant()
        {
            var hotspot = new GameObject("Variant");
            HotspotEditorVariant hotspotVariant = hotspot.AddComponent<HotspotEditorVariant>();
            hotspotVariant.transform.SetParent(transform);
            // Variants start hidden, so only the base hotspots show in the scene.
            hotspotVariant.gameObject.SetActive(false);
            return hotspotVariant;
        }


        /// <summary>
        /// Only direct children that carry HotspotEditorVariant count as variants; returns null
        /// when there are none.
        /// </summary>
        private HotspotVariantStruct[] GetAllVariantHotspots()
        {
            List<HotspotEditorVariant> variantEditors = new List<HotspotEditorVariant>();
            foreach (Transform hotspot in transform)
            {
                var variantEditor = hotspot.GetComponent<HotspotEditorVariant>();
                if (variantEditor == null)
                {
                    continue;
                }

                variantEditors.Add(variantEditor);
            }

            if (variantEditors.Count == 0)
                return null;

            // Outside publishing, if any variant is flagged isTest, only the flagged ones are
            // exported; with three variants and one flagged, only that one is written.
            if(!GameObject.FindObjectOfType<SegmentEditorScript>().isPublishing)
            {
                var list = variantEditors.Where(varient => varient.isTest).ToList();
                if(list.Count != 0)
                    variantEditors = list;
            }    
            
            return variantEditors.Select(variant => 
                new HotspotVariantStruct()
                { 
                    id = variant.name,
                    hotspots = GetAllTransformHotspots(variant.transform).Select(hotspot =>
                    {
                        return hotspot.GetData();
                    }).ToArray(),
                }).ToArray();
        }

        /// <summary>
        /// Depth-first collection of hotspot editors under target, in child order. Whole variant
        /// subtrees are skipped, and children without an editor are still searched through.
        /// </summary>
        private HotspotEditorBase[] GetAllTransformHotspots(Transform target)
        {
            var allHotspots = new List<HotspotEditorBase>();
            foreach (Transform hotspot in target)
            {
                if (hotspot.GetComponent<HotspotEditorVariant>() != null)
                {
                    continue;
                }
                     
                var hotspotEditor = hotspot.GetComponent<HotspotEditorBase>();
                        
                if (hotspotEditor != null)
                {
                    allHotspots.Add(hotspotEditor);
                }

                allHotspots.AddRange(GetAllTransformHotspots(hotspot));
            }

            return allHotspots.ToArray();
        }
    }
}
