/*
 * Holds which of the four terrain surfaces a hotspot may use as Inspector flags, and converts them
 * to and from the string arrays of SurfaceType values used in saved data.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using Script.Data.Structs.GameObjects;
using Script.Data.Types;

namespace SegmentEditor {
    [System.Serializable]
    public class HotspotEditorSurfaces
    {
        /// <summary>
        /// The flags default to true, so a set made with the parameterless constructor allows every
        /// surface.
        /// </summary>
        public bool isTop = true;
        public bool isBottom = true;
        public bool isTopMiddle = true;
        public bool isBottomMiddle = true;

        public HotspotEditorSurfaces() {

        }

        /// <summary>
        /// Starts with all flags false, so an empty array leaves no flag set; unknown strings are
        /// ignored.
        /// </summary>
        public HotspotEditorSurfaces(string[] data) {
            Clear();
            foreach (var surface in data) {
                if (surface == SurfaceType.TOP) {
                    isTop = true;
                }
                if (surface == SurfaceType.BOTTOM) {
                    isBottom = true;
                }
                if (surface == SurfaceType.TOP_MIDDLE) {
                    isTopMiddle = true;
                }
                if (surface == SurfaceType.BOTTOM_MIDDLE) {
                    isBottomMiddle = true;
                }
            }
        }

        public void Clear() {
            isTop = false;
            isBottom = false;
            isTopMiddle = false;
            isBottomMiddle = false;
        }

        /// <summary>
        /// Leaves exactly one flag set, or none if the string matches no surface.
        /// </summary>
        public void SetSurface(string surface) {
            Clear();
            if (surface == SurfaceType.TOP) {
                isTop = true;
            }
            if (surface == SurfaceType.BOTTOM) {
                isBottom = true;
            }
            if (surface == SurfaceType.TOP_MIDDLE) {
                isTopMiddle = true;
            }
            if (surface == SurfaceType.BOTTOM_MIDDLE) {
                isBottomMiddle = true;
            }
        }

        public string[] ToStrings() {
            var surfaces = new List<string>();

            if (isTop) {
                surfaces.Add(SurfaceType.TOP);
            }
            if (isBottom) {
                surfaces.Add(SurfaceType.BOTTOM);
            }
            if (isTopMiddle) {
                surfaces.Add(SurfaceType.TOP_MIDDLE);
            }
            if (isBottomMiddle) {
                surfaces.Add(SurfaceType.BOTTOM_MIDDLE);
            }

            // None set and all four set both export as an empty array, e.g. only isTop and
            // isBottom gives [TOP, BOTTOM], but all four gives [].
            if (surfaces.Count == 0 || surfaces.Count == 4) {
                surfaces.Clear();
            }

            return surfaces.ToArray();
        }

        /// <summary>
        /// Copies the four flags into a new instance, so later changes to this one leave the copy
        /// untouched.
        /// </summary>
        public HotspotEditorSurfaces Clone() {
            var result = new HotspotEditorSurfaces() {
                isTop = isTop,
                isBottom = isBottom,
                isTopMiddle = isTopMiddle,
                isBottomMiddle = isBottomMiddle
            };
            return result;
        }
    }
}
