/*
 * Publishes and loads the segment editor's JSON configuration. Child SegmentEditorSingle objects
 * are serialized through GetData into one file under Assets/Resources/config/segments, and
 * LoadJson rebuilds those children from that file. It also looks up hotspot prefabs by type and
 * creates empty segments.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using Script.Data.Structs;
using Script.Data.Structs.GameObjects;
using Script.SegmentEditor;

namespace SegmentEditor {
    public class SegmentEditorScript : MonoBehaviour {
        public bool isOverride;
        public bool isPublishAll = true;
        public string fileName;
        public SegmentEditorSingle segmentPrefab;
        public HotspotEditor[] hotspotPrefabs;
        /// <summary>
        /// True only while Publish is running; Awake resets it.
        /// </summary>
        public bool isPublishing { get; private set; }

        void Awake() {
            isPublishing = false;
        }

        public void AddSegment() {
            var instance = Instantiate(segmentPrefab);
            instance.transform.SetParent(transform);
        }
        
        public void Publish() {
            isPublishing = true;
            
            var segments = new List<SegmentEditorSingle>();

            foreach (Transform child in transform) {
                var segment = child.GetComponent<SegmentEditorSingle>();
                if (segment != null) {
                    segments.Add(segment);
                }
            }
            if (!isPublishAll) {
                // With isPublishAll off, a segment is kept if its difficultyLevel is -1 or its
                // isPublish flag is set.
                segments = segments.Where(segment => segment.difficultyLevel == -1 || segment.isPublish).ToList();
            }

            var newData = new SegmentConfiguraionStruct() {
                Segments = segments.Select(segment => segment.GetData()).ToArray()
            };
            SaveData(newData);
            isPublishing = false;
        }

        public void Clear() {
            List<GameObject> gameObjects = new List<GameObject>();
            // Children are collected before destroying so the transform is not enumerated while it
            // changes.
            foreach (Transform child in transform) {
                gameObjects.Add(child.gameObject);
            }
            foreach (GameObject go in gameObjects) {
                DestroyImmediate(go);
            }
        }

        public void LoadJson() {
            Clear();
            var data = LoadData();
            foreach (var segmentData in data.Segments) {
                var instance = Instantiate(segmentPrefab);
                instance.transform.SetParent(transform);
                instance.name = segmentData.Id;
                instance.SetData(segmentData);
                // Loaded segments are named after their Id and left inactive.
                instance.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Returns the first prefab whose first item has the type, skipping prefabs without items,
        /// or null when none match.
        /// </summary>
        public HotspotEditor GetHotspot(HotspotEditorType type) {
            foreach (var hotspotPrefab in hotspotPrefabs) {
                if (hotspotPrefab.items.Length == 0) {
                    continue;
                }
                if (hotspotPrefab.items[0].type == type) {
                    return hotspotPrefab;
                }
            }
            return null;
        }

        /// <summary>
        /// A null or empty fileName is replaced by "Empty" on the field itself; with fileName
        /// "Forest", index 0 gives .../Forest.json and index 2 gives .../Forest2.json.
        /// </summary>
        public string GetPath(int index = 0) {
            if (fileName == null || fileName.Length == 0) {
                fileName = "Empty";
            }
            return "Assets/Resources/config/segments/" + fileName + (index <= 0 ? string.Empty : index.ToString()) + ".json";
        }

        public void SaveData(SegmentConfiguraionStruct data) {
            var path = GetPath();
            var dataString = JsonUtility.ToJson(data, true);
            int index = 1;
            // Unless isOverride is set, numbered names are tried from 1 upward until a free one is
            // found: Forest.json, Forest1.json, Forest2.json, and so on.
            while (!isOverride && File.Exists(path)) {
                path = GetPath(index++);
            }
            Debug.Log(string.Format("Writing to {0} - {1}", path, dataString));
            StreamWriter writer = File.CreateText(path);
            writer.Close();
            File.WriteAllText(path, dataString);
            Debug.Log("Done");
        }

        public SegmentConfiguraionStruct LoadData() {
            // Always reads the unnumbered file; when it is missing, an empty configuration with a
            // zero-length Segments array is returned.
            string path = GetPath();
            if (File.Exists(path) == false) {
                return new SegmentConfiguraionStruct() { Segments = new SegmentDataStruct[] { } };
            }
            StreamReader reader = File.OpenText(path);
            SegmentConfiguraionStruct newData = JsonUtility.FromJson<SegmentConfiguraionStruct>(reader.ReadToEnd());
            reader.Close();
            return newData;
        }
    }
}
