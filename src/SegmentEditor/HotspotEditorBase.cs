/*
 * Contract that lets the editor read and write any hotspot as a HotSpotStruct.
 */
using Script.Data.Structs.GameObjects;
using UnityEngine;

namespace SegmentEditor {
    public abstract class HotspotEditorBase : MonoBehaviour {
        public abstract HotSpotStruct GetData();
        public abstract void SetData(HotSpotStruct hotspotData);
    }
}
