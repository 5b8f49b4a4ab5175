/*
 * Serializable pairing of a hotspot type with its allowed surfaces.
 */
using Script.Data.Structs.GameObjects;

namespace SegmentEditor {
    [System.Serializable]
    public class HotspotEditorGameItem {
        public HotspotEditorType type;
        public HotspotEditorSurfaces surfaces;
    }
}
