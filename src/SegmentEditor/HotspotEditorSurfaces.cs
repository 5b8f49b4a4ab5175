using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using Script.Data.Structs.GameObjects;

namespace SegmentEditor {
    [System.Serializable]
    public class HotspotEditorSurfaces
    {
        public bool isTop = true;
        public bool isBottom = true;
        public bool isTopMiddle = true;
        public bool isBottomMiddle = true;

        public HotspotEditorSurfaces() {

        }

        public HotspotEditorSurfaces(string[] data) {
            Clear();
            foreach (var surface in data) {
                if (surface == "top") {
                    isTop = true;
                }
                if (surface == "bottom") {
                    isBottom = true;
                }
                if (surface == "top_middle") {
                    isTopMiddle = true;
                }
                if (surface == "bottom_middle") {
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

        public void SetSurface(string surface) {
            Clear();
            if (surface == "top") {
                isTop = true;
            }
            if (surface == "bottom") {
                isBottom = true;
            }
            if (surface == "top_middle") {
                isTopMiddle = true;
            }
            if (surface == "bottom_middle") {
                isBottomMiddle = true;
            }
        }

        public string[] ToStrings() {
            var surfaces = new List<string>();

            if (isTop) {
                surfaces.Add("top");
            }
            if (isBottom) {
                surfaces.Add("bottom");
            }
            if (isTopMiddle) {
                surfaces.Add("top_middle");
            }
            if (isBottomMiddle) {
                surfaces.Add("bottom_middle");
            }

            if (surfaces.Count == 0 || surfaces.Count == 4) {
                surfaces.Clear();
            }

            return surfaces.ToArray();
        }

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
