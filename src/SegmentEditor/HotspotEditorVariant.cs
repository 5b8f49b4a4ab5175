/*
 * Groups hotspots under one variant object: each Add method hands creation to the parent
 * SegmentEditorSingle, then reparents the new hotspots under this object.
 */
using Script.Data.Structs.GameObjects;
using Script.SegmentEditor;
using System.Collections.Generic;
using UnityEngine;

namespace SegmentEditor {
    public class HotspotEditorVariant : MonoBehaviour {
        
        public bool isTest;
        public HotspotEditorType hotspotType;
        public SegmentEditorSingle.CoinsBatch coinsBatch;
        
        public HotspotEditor AddHotspot(
            HotspotEditorType type = HotspotEditorType.NONE
        ) {
            // NONE, the default argument, means this variant's hotspotType is used.
            if (type == HotspotEditorType.NONE) {
                type = hotspotType;
            }
            HotspotEditor hotspot = GetComponentInParent<SegmentEditorSingle>().AddHotspot(
                type
            );
            hotspot.transform.SetParent(transform);
            return hotspot;
        }

        public List<HotspotEditor> AddCoinBatch() {
            SegmentEditorSingle segment = GetComponentInParent<SegmentEditorSingle>();
            var segmentCoinsBatch = segment.coinsBatch;
            // The segment's coinsBatch is swapped for this variant's only during the call and
            // restored afterwards, so the segment's own setting is unchanged.
            segment.coinsBatch = coinsBatch;
            var coins = segment.AddCoinBatch();
            segment.coinsBatch = segmentCoinsBatch;
            // Passing true keeps each coin's world position while it is reparented.
            coins.ForEach(coin => coin.transform.SetParent(transform, true));
            return coins;
        }

        public HotspotEditor AddHotspotFromData(HotSpotStruct hotspotData) {
            HotspotEditor hotspot = GetComponentInParent<SegmentEditorSingle>().AddHotspotFromData(hotspotData);
            hotspot.transform.SetParent(transform);
            return hotspot;
        }
    }
}
