/*
 * Dissolves a grouping object by moving its children up to its parent, then destroying the object
 * itself immediately.
 */
using System.Collections.Generic;
using UnityEngine;
using Script.Data.Structs.GameObjects;

namespace SegmentEditor {
    public class HotspotEditorGroup : MonoBehaviour
    {
        public void Disband() {
            // Copied first because reparenting shifts the child indices.
            List<Transform> children = new List<Transform>();
            for (int i = 0; i < transform.childCount; i++) {
                children.Add(transform.GetChild(i));
            }

            foreach (Transform child in children) {
                child.SetParent(transform.parent);
            }

            DestroyImmediate(gameObject);
        }
    }
}
