/*
 * Pools background strips keyed by theme name. Load warms one strip per configured theme by
 * getting it and releasing it at once. The first Get of a strip builds its sprites; later gets
 * only reactivate it. Release(view) recovers the key from the object's name.
 */
namespace Script.Logic
{
	public class BackgroundPool : ObjectPoolCluster<string, SplitHorizontalSprite>
	{
		public void Load() {
			foreach (var theme in Data.Configurations.Themes) {
				Release(theme, Get(theme));
			}
		}

		public override SplitHorizontalSprite InstantiateOne(string id) {
			// The "$" is literal. For id "forest" the name is "background_$forest", which
			// Release(view) strips back to "forest", so this prefix and that Replace must match.
			var sprite = new UnityEngine.GameObject(string.Format("background_${0}", id)).AddComponent<SplitHorizontalSprite>();
			return sprite;
		}

		public override void ActionOnGet(string key, SplitHorizontalSprite view) {
			view.gameObject.SetActive(true);
			// A total width of 0 marks a strip whose sprites were never built, so the build
			// happens once per strip.
			if (view.totalWidth == 0) {
				view.MakeSprites(Data.Types.SortingLayerType.Background, Utils.StringHelpers.GetNames(string.Format("images/Backgrounds/bg_{0}", key), 1, 4));
			}
		}

		public override void ActionOnRelease(SplitHorizontalSprite view) {
			view.gameObject.SetActive(false);
			view.transform.SetParent(transform);
		}

		public void Release(SplitHorizontalSprite view)
		{
			Release(view.name.Replace("background_$", ""), view);
		}
	}
}
