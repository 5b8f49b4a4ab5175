/*
 * Hotspot kinds that segment data names by these exact spellings, read with Enum.Parse.
 */
namespace SegmentEditor {
    public enum HotspotEditorType {
        NONE,
        GEM,
        PATROL_BEAST,
        ROCKET,
        FIRE_BEAST,
        ICE_BEAST,
        FIRE,
        JELLY,
        POWERUP
    }
}
