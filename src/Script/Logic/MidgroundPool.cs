/*
 * Pools midground views for one theme. Load reads every MidgroundItemView prefab in the theme
 * folder, stores their names and pre-fills two inactive copies per prefab, keyed by prefab name.
 * Get creates more views on demand. Release(view) rebuilds the key from the instance name.
 */
using System.Linq;
using Script.Data;
using UnityEngine;
using Script.View;
using Script.Utils;
using System.Collections.Generic;

using PM = Script.Data.PrefabManager;

namespace Script.Logic
{
	public class MidgroundPool : ObjectPoolCluster<string, MidgroundItemView>
	{
		public string theme;
		public string[] names;

		public MidgroundItemView[] prefabs;

		public void Load() {
			// `theme` must be set before Load, because it picks the resource folder.
			prefabs = Resources.LoadAll<MidgroundItemView>(string.Format("{0}/{1}", PM.GetPath(PM.Type.Midgrounds), theme));
			var names = new List<string>();
			foreach (var prefab in prefabs) {
				names.Add(prefab.name);
				Release(prefab.name, Object.Instantiate<MidgroundItemView>(prefab));
				Release(prefab.name, Object.Instantiate<MidgroundItemView>(prefab));
			}
			this.names = names.ToArray();
		}

		public override MidgroundItemView InstantiateOne(string theme) {
			// The key is used as a name prefix, and one match is sampled at random. Key "tree"
			// could therefore create a view from "tree" or from "tree2".
			return Object.Instantiate<MidgroundItemView>(prefabs.Where(prefab => prefab.name.StartsWith(theme)).ToArray().Sample());
		}

		public override void ActionOnGet(string key, MidgroundItemView view) {
			view.gameObject.SetActive(true);
		}

		public override void ActionOnRelease(MidgroundItemView view) {
			view.gameObject.SetActive(false);
			view.transform.SetParent(transform);
		}

		public void Release(MidgroundItemView view)
		{
			// Unity names copies "<prefab>(Clone)", so removing the suffix gives back the prefab
			// name used as the key in Load.
			Release(view.name.Replace("(Clone)", ""), view);
		}
	}
}
