/*
 * Edits one hotspot marker in the segment editor, whose first item supplies the creature type and
 * allowed surfaces. It converts between the scene transform and HotSpotStruct, where the stored Y
 * is the negated world y. It moves or snaps the marker onto terrain surfaces read from the parent
 * SegmentEditorSingle, and its gizmos show the result in the Scene view.
 */
using System.Linq;
using UnityEngine;
using Script.Data.Types;
using Script.Data.Structs.GameObjects;
using System.Collections.Generic;
using Script.SegmentEditor;


namespace SegmentEditor {
    public class HotspotEditor : HotspotEditorBase {
        public HotspotEditorGameItem[] items;
        /// <summary>
        /// Types in this list stay where their data puts them when loaded; every other type is
        /// snapped to the nearest surface.
        /// </summary>
        private HotspotEditorType[] flotingTypes = new HotspotEditorType[] {HotspotEditorType.GEM, HotspotEditorType.PATROL_BEAST, HotspotEditorType.ROCKET};
        [Range(-1, 100)] public int percentage;
        public string group;

        /// <summary>
        /// Looked up on every access, so it is null when the hotspot is not under a
        /// SegmentEditorSingle.
        /// </summary>
        public SegmentEditorSingle segmentEditor {
            get { return GetComponentInParent<SegmentEditorSingle>(); }
        }

        /// <summary>
        /// Only the first item is read or exported; items needs at least one entry or this throws.
        /// </summary>
        public HotspotEditorGameItem CreatureShown {
            get { return items[0]; }
        }

        void OnDrawGizmosSelected() {
            if (segmentEditor == null || segmentEditor.Terrain == null) {
                return;
            }

            // Rockets show two vertical guide lines instead of surface markers: yellow 3800 units
            // and red 1800 units to the left of the hotspot.
            if (CreatureShown.type == HotspotEditorType.ROCKET) {
                Gizmos.color = Color.yellow;
                float warningX = transform.position.x - 3800;
                Gizmos.DrawLine(new Vector3(warningX, 0, 0), new Vector3(warningX, -1024, 0));
                Gizmos.color = Color.red;
                float launchX = transform.position.x - 1800;
                Gizmos.DrawLine(new Vector3(launchX, 0, 0), new Vector3(launchX, -1024, 0));
                return;
            }

            Gizmos.color = Color.red;
            Gizmos.DrawSphere(transform.position, 5f);

            List<string> surfaces = new List<string>();


            if (CreatureShown.surfaces.isTop) {
                surfaces.Add(SurfaceType.TOP);
            }

            if (CreatureShown.surfaces.isBottom) {
                surfaces.Add(SurfaceType.BOTTOM);
            }

            if (CreatureShown.surfaces.isTopMiddle) {
                surfaces.Add(SurfaceType.TOP_MIDDLE);
            }

            if (CreatureShown.surfaces.isBottomMiddle) {
                surfaces.Add(SurfaceType.BOTTOM_MIDDLE);
            }

            float x = transform.position.x;
            // Surface markers are drawn only while the hotspot's x lies within the terrain's
            // width.
            if (x > segmentEditor.Terrain.width || x < 0) {
                return;
            }

            Gizmos.color = Color.green;
            foreach (string surface in surfaces) {
                float y = segmentEditor.Terrain.GetYAtX((int) x, surface);
                // A -1 height stops drawing the remaining surfaces too, not just this one.
                if (y == -1) {
                    return;
                }
                Gizmos.DrawSphere(new Vector3(x, -y, 0), 10f);
            }
        }

        public override HotSpotStruct GetData() {
            // Exports CreatureShown as the single game object, with world y negated and both
            // coordinates rounded, e.g. position (120.4, -300.6) becomes X 120, Y 301.
            HotSpotStruct hotSpotStruct = new HotSpotStruct() {
                Id = name,
                X = Mathf.RoundToInt(transform.position.x),
                Y = Mathf.RoundToInt(-transform.position.y),
                Percentage = percentage,
                GameObjects = new GameObjectStruct[] { new GameObjectStruct() {   
                        Surfaces = CreatureShown.surfaces.ToStrings(),
                        Type = CreatureShown.type.ToString()
                } },
                Group = group
            };
            return hotSpotStruct;
        }

        public override void SetData(HotSpotStruct hotspotData) {
            // A null or empty Id is stored as the name "0".
            name = hotspotData.Id == string.Empty || hotspotData.Id == null ? "0" : hotspotData.Id;
            transform.position = new Vector3(hotspotData.X, -hotspotData.Y, 0f);
            percentage = hotspotData.Percentage;
            // Enum.Parse throws for a Type string that names no HotspotEditorType member, which
            // stops the load.
            items = hotspotData.GameObjects.Select(item => {
                return new HotspotEditorGameItem() {
                    
                    type = (HotspotEditorType)System.Enum.Parse(
                        typeof(HotspotEditorType), 
                        item.Type
                    ),
                    surfaces = new HotspotEditorSurfaces(item.Surfaces)
                };
            }).ToArray();
            group = hotspotData.Group;
            // SnapToClosest replaces the surface flags with the single surface it lands on, so a
            // clone of the loaded flags is put back afterwards and only the position change is
            // kept.
            if (!flotingTypes.Contains(CreatureShown.type)) {
                var surfaces = CreatureShown.surfaces.Clone();
                SnapToClosest();
                CreatureShown.surfaces = surfaces;
            }
        }

        public void PrintPosition() {
            var x = (int) transform.position.x;
            var surfaceYs = new[] {
                segmentEditor.Terrain.GetYAtX(x, SurfaceType.TOP),
                segmentEditor.Terrain.GetYAtX(x, SurfaceType.BOTTOM),
                segmentEditor.Terrain.GetYAtX(x, SurfaceType.TOP_MIDDLE),
                segmentEditor.Terrain.GetYAtX(x, SurfaceType.BOTTOM_MIDDLE)
            };
            Debug.Log(string.Format("x={0}, y={5}, top={1}, bottom={2}, middleTop={3}, middleBottom={4}", 
                x, 
                surfaceYs[0],
                surfaceYs[1],
                surfaceYs[2],
                surfaceYs[3],
                -transform.position.y
            ));
        }

        public void SendToMiddle() {
            // Clearing every flag makes ToStrings export an empty surface list.
            CreatureShown.surfaces.Clear();
            transform.position = new Vector3(transform.position.x, -segmentEditor.Height * 0.5f);
        }

        public void SendToSurface(string surface) {
            SegmentTerrain terrain = segmentEditor.Terrain;
            float y = terrain.GetYAtX((int) transform.position.x, surface);
            if (y == -1) {
                return;
            }

            switch (CreatureShown.type) {
                case HotspotEditorType.GEM:
                    // Gems float 100 units off the surface on its open side: for a surface height
                    // of 300 a gem sits at y -200, or at -400 on an upside-down surface, and keeps
                    // no surface flag.
                    transform.position = new Vector3(transform.position.x, (-y + 100 * (SurfaceType.IsUpsideDown(surface) ? -1 : 1)));
                    CreatureShown.surfaces.Clear();
                    break;
                default:
                    transform.position = new Vector3(transform.position.x, -y);
                    var renderer = GetComponent<SpriteRenderer>();
                    // Creatures on upside-down surfaces are drawn flipped vertically and keep
                    // exactly that one surface flag.
                    renderer.flipY = SurfaceType.IsUpsideDown(surface);
                    CreatureShown.surfaces.SetSurface(surface);
                    break;
            }
        }

        /// <summary>
        /// Moves the hotspot onto whichever surface at its x is vertically nearest, skipping
        /// surfaces that report -1, and does nothing when none remain.
        /// </summary>
        public void SnapToClosest() {
            string[] surfaces = SurfaceType.ALL;
            string closestSurface = SurfaceType.NONE;
            float closestY = -1;
            foreach (string surface in surfaces) {
                var y = segmentEditor.Terrain.GetYAtX((int) transform.position.x, surface);
                if (y == -1) {
                    continue;
                }

                if (closestY != -1) {
                    // Terrain y grows downward while world y is negative, so y + position.y is the
                    // gap: with position.y -300, TOP at 250 (gap 50) beats BOTTOM at 400 (gap
                    // 100), and on a tie the earlier surface in SurfaceType.ALL wins.
                    if (Mathf.Abs(closestY + transform.position.y) <= Mathf.Abs(y + transform.position.y)) {
                        continue;
                    }
                }

                closestY = y;
                closestSurface = surface;
            }

            if (closestY == -1) {
                return;
            }

            transform.position = new Vector3(transform.position.x, -closestY);
            var renderer = GetComponent<SpriteRenderer>();
            renderer.flipY = SurfaceType.IsUpsideDown(closestSurface);
            CreatureShown.surfaces.SetSurface(closestSurface);
        }
        
        void OnDrawGizmos()
        {
            // Gems are tinted by group in the Scene view: "1" red, "2" green, "3" blue, anything
            // else white.
            if (items[0].type == HotspotEditorType.GEM) {
                SpriteRenderer spriteRenderer = GetComponent<SpriteRenderer>();
                if (spriteRenderer != null)
                {
                    if (group != null && group == "1")
                    {
                        spriteRenderer.color = Color.red;
                    }
                    else if (group != null && group == "2")
                    {
                        spriteRenderer.color = Color.green;
                    }
                    else if (group != null && group == "3")
                    {
                        spriteRenderer.color = Color.blue;
                    }
                    else
                    {
                        spriteRenderer.color = Color.white;
                    }
                }
            }
        }
    }
}
