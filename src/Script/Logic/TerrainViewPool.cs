/*
 * Pools terrain views keyed by terrain id. Load warms one view per SegmentTerrain configuration.
 * Every Get, including a reuse, stores the key on the view and calls Build. Release(view) uses the
 * stored terrainId as the key.
 */
using Script.View;

namespace Script.Logic
{
	public class TerrainViewPool : ObjectPoolCluster<string, TerrainView>
	{
		public void Load() {
			foreach (var config in SegmentTerrain.GetAll()) {
				Release(config.id, Get(config.id));
			}
		}

		public override TerrainView InstantiateOne(string id) {
			var terrain = new UnityEngine.GameObject(id).AddComponent<TerrainView>();
			return terrain;
		}

		public override void ActionOnGet(string key, TerrainView view) {
			view.gameObject.SetActive(true);
			// The id must be set before Build, and Release(view) later reads it back as the key.
			view.terrainId = key;
			view.Build();
		}

		public override void ActionOnRelease(TerrainView view) {
			view.gameObject.SetActive(false);
			view.transform.SetParent(transform);
		}

		public void Release(TerrainView view)
		{
			Release(view.terrainId, view);
		}
	}
}
