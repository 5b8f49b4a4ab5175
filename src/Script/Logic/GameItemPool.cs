/*
 * Pools game items keyed by prefab type. Get reuses a spare item or creates one through the base
 * cluster. Create always instantiates a new item without registering it; the item joins a pool
 * only when it is later released. Both set the surface, parent the item under the pool and
 * activate it; release only deactivates.
 */
using Script.Data;
using Script.Data.Structs;

namespace Script.Logic
{
	public class GameItemPool : ObjectPoolCluster<PrefabManager.GameItems, GameItem>
	{
		public override GameItem InstantiateOne(PrefabManager.GameItems key) {
			return PrefabManager.InstantiatePrefab<GameItem>(key);
		}

		/// <summary>
		/// Left empty because InitGameItem activates the item after assigning its surface.
		/// </summary>
		public override void ActionOnGet(PrefabManager.GameItems key, GameItem item) { }

		public override void ActionOnRelease(GameItem item) {
			item.gameObject.SetActive(false);
		}

		public GameItem Get(PrefabManager.GameItems type, SurfaceStruct surface) {
			return InitGameItem(Get(type), surface);
		}
		
		public GameItem Create(PrefabManager.GameItems type, SurfaceStruct surface) {
			return InitGameItem(InstantiateOne(type), surface);
		}

		/// <summary>
		/// Used by both paths, so pooled and fresh items end up in the same state.
		/// </summary>
		private GameItem InitGameItem(GameItem item, SurfaceStruct surface) {
			item.surface = surface;
			item.transform.SetParent(transform);
			item.gameObject.SetActive(true);
			return item;
		}
	}
}
