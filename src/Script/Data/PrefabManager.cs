/*
 * Pools game objects loaded from Resources, keyed by values of the nested enums. A key's enum type
 * picks the folder through typemap, and its name picks the asset, so GameItems.Gem loads
 * "prefabs/GameItems/Gem". The inherited pool calls InstantiateOne when it needs a new object,
 * ActionOnGet when one is handed out and ActionOnRelease when one comes back. The static wrappers
 * route every call through the single scene instance that Init finds, so Init must run before any
 * of them. Init also fills the pool for a fixed set of keys.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using Script.Logic;
using Script.Utils;

namespace Script.Data
{
	public class PrefabManager : ObjectPoolCluster<object, GameObject>
	{
		// Keys must be UNIQUE!!!
		public enum Type
		{
			/// <summary>
			/// Each member's name is a folder under "prefabs", so GetPath turns Terrains into
			/// "prefabs/Terrains".
			/// </summary>
			Core = 0,
			GameItems,
			GUI,
			TallezoDeaths,
			Midgrounds,
			Terrains,
			Powerups
		}
		
		public enum Core
		{
			OpeningScreen = 0,
			BetweenWall,
			Camera,
			DistanceMarker,
			Game,
			Main,
			Runner,
			GameItemKiller,
			LandingEffect,
			TutorialPoint,
			EnemyHit,
			Gap,
		}
		
		public enum GUI
		{
			SettingsMenu = 0,
			EndGameMenu,
			FadingText,
			EpicSuccessLabel,
			ScoreBonusLabel,
			GameHud,
			MainMenu,
			RatePopup,
			PanelCoins,
			PauseGameMenu,
			RevivePopup,
			PowerupIndicator,
			TapRightTutorial,
			TapLeftTutorial,
		}
		
		public enum GameItems
		{
			None,
			BurnSurfaceBeast,
			BurnSurfaceBeastFlame,
			CagePatrolBeast,
			ElectricPatrolBeast,
			Fire,
			FreezeSurfaceBeast,
			FreezeSurfaceBeastFreeze,
			Gem,
			GemParticle,
			GemGroupParticle,
			Jelly,
			PowerupPickup,
			Rocket,
			RocketFlare,
		}
		
		public enum TallezoDeaths
		{
			DeathJail = 0,
			DeathBurn,
			DeathElectric,
			DeathFreeze,
			DeathJelly,
			DeathRocket,
		}

		public enum Powerups
		{
			NewPowerupEffect = 0,
			Drone,
			DroneProjectile,
			Magnet,
			Platform,
			ResurrectionBeam,
			ResurrectionBlast,
			ResurrectionHalo,
			PowerupFxEnd,
			CrateExplosion
		}
		
		public enum Terrains
		{
			SegmentEasy1 = 0,
			SegmentEasy2,
			SegmentEasy3,
			SegmentHard1,
			SegmentHard2,
			SegmentMedium1,
			SegmentMedium2,
			SegmentMedium3,
			TransitionSegment,
			SegmentGarsario1,
			SegmentGarsario2,
			SegmentGarsario3,
			SegmentGarsario4,
			SegmentGarsario5,
			SegmentGarsario6,
			SegmentTutorial
		}
		
		static PrefabManager instance;
		
		/// <summary>
		/// Maps an enum's own type to its folder, which is how the one-argument Fetch finds a path
		/// from a bare key; a key whose enum type is not listed here makes the dictionary lookup
		/// throw, and such keys can only be loaded through the overloads that take a Type.
		/// </summary>
		static Dictionary<System.Type, Type> typemap = new Dictionary<System.Type, Type> () {
			{typeof(GameItems), Type.GameItems},
			{typeof(GUI), Type.GUI},
			{typeof(TallezoDeaths), Type.TallezoDeaths},
			{typeof(Powerups), Type.Powerups},
			{typeof(Core), Type.Core},
			{typeof(Terrains), Type.Terrains},					
		};	
		
		public PrefabManager ()
		{

		}
			
		public static void Init ()
		{	
			instance = FindObjectOfType<PrefabManager> ();

			// Counts are how many copies of each key exist after warm-up, e.g. 50 Gems and 20
			// GemParticles.
			var allobjects = new Dictionary<object, int> () {
				{ GameItems.BurnSurfaceBeast, 5 },
				{ GameItems.CagePatrolBeast, 5 },
				{ GameItems.ElectricPatrolBeast, 5 },
				{ GameItems.Fire, 3 },
				{ GameItems.FreezeSurfaceBeast, 5 },
				{ GameItems.Gem, 50 },
				{ GameItems.GemParticle, 20 },
				{ GameItems.GemGroupParticle, 1 },
				{ GameItems.Jelly, 3 },
				{ GameItems.PowerupPickup, 1 },
				{ GameItems.Rocket, 2 },				
				{ Powerups.NewPowerupEffect, 1 },
				{ GUI.ScoreBonusLabel, 4 },
				{ Core.EnemyHit, 2 },
			};

			// All copies of a key are taken before any is released, so kv.Value objects are out at
			// the same time, e.g. 50 for Gem, and then all of them go back into the pool inactive.
			foreach (var kv in allobjects) {			
				var items = new List<GameObject>();
				
				for (int i = 0; i < kv.Value; i++) {
					var prefab = GetPrefab(kv.Key);
					items.Add(prefab);
				}
				
				foreach (var o in items) {
					ReleasePrefab(kv.Key, o);
				}
			}
		}
		
		public static string GetPath (Type type)
		{
			return string.Format ("prefabs/{0}", type.ToString ());			
		}
		
		/// <summary>
		/// Takes a pooled object and returns its component of type T, which is null when the object
		/// has no such component.
		/// </summary>
		public static T GetPrefab<T> (object prefab) where T : Object
		{
			return instance.Get (prefab).GetComponent<T> ();
		}
		
		public static GameObject GetPrefab (object prefab)
		{
			return instance.Get (prefab);
		}
			
		public static void ReleasePrefab (object prefab, GameObject item)
		{
			instance.Release (prefab, item);
		}	
		
		public static void ReleasePrefab (object prefab, Component item)
		{
			instance.Release (prefab, item.gameObject);
		}	
		
		/// <summary>
		/// The item stays out of the pool until the coroutine ends, and the coroutine runs on the
		/// manager, so it stops if the manager's object is disabled or destroyed.
		/// </summary>
		public static void ReleasePrefabDelay (object prefab, Component item, float time, bool isGameTime = false)
		{
			instance.StartCoroutine (WaitTime (prefab, item.gameObject, time, isGameTime));
		}	
		
		public static void ReleasePrefabDelay (object prefab, GameObject item, float time, bool isGameTime = false)
		{
			instance.StartCoroutine (WaitTime (prefab, item, time, isGameTime));
		}
					
		private static IEnumerator WaitTime (object prefab, GameObject item, float time, bool isGameTime)
		{
			if (isGameTime) {
				yield return new WaitGameTime (time, true);
			} else {
				yield return new WaitForSeconds (time);
			}
			instance.Release (prefab, item.gameObject);
		}
		
		/// <summary>
		/// Loads by key and clones without the pool, then tags the clone with a PrefabManagerObject
		/// holding the key, which ActionOnGet depends on. When T is a component, the loaded asset
		/// is that component on the prefab root, so its gameObject is the clone's root.
		/// </summary>
		public static T InstantiatePrefab<T> (object prefab) where T : Object
		{
			var obj = Instantiate (Fetch<T>(prefab));
			GameObject gameObject;
			if (typeof(T) == typeof(GameObject)) {
				gameObject = obj as GameObject;
			}
			else {
				gameObject = (obj as Component).gameObject;
			}
			
			var controller = gameObject.AddComponent<PrefabManagerObject> ();
			controller.type = prefab;
			return obj;
		}
		
		/// <summary>
		/// Same as the overload above, but the folder comes from type instead of typemap.
		/// </summary>
		public static T InstantiatePrefab<T> (Type type, object prefab) where T : Object
		{
			var obj = Instantiate (Fetch<T>(type, prefab));
			GameObject gameObject;
			if (typeof(T) == typeof(GameObject)) {
				gameObject = obj as GameObject;
			}
			else {
				gameObject = (obj as Component).gameObject;
			}
			
			var controller = gameObject.AddComponent<PrefabManagerObject> ();
			controller.type = prefab;
			return obj;
		}

		static T Fetch<T> (object prefab) where T : Object
		{
			var path = GetPath (typemap [prefab.GetType ()]);	
			var name = prefab.ToString ();
			return Resources.Load<T> (string.Format ("{0}/{1}", path, name));
		}	
	
		static T Fetch<T> (Type type, object prefab) where T : Object
		{	
			var path = GetPath (type);	
			var name = prefab.ToString ();
			return Resources.Load<T> (string.Format ("{0}/{1}", path, name));
		}				
		
		/// <summary>
		/// Runs when the pool needs a new object; going through InstantiatePrefab means every
		/// pooled object carries a PrefabManagerObject.
		/// </summary>
		public override GameObject InstantiateOne (object key)
		{
			return InstantiatePrefab<GameObject> (key);
		}
		
		public override void ActionOnGet (object key, GameObject item)
		{		
			item.SetActive (true);
			// Fails with a null reference if the object has no PrefabManagerObject, which objects
			// made by InstantiatePrefab always have.
			item.GetComponent<PrefabManagerObject> ().Get ();
		}
		
		/// <summary>
		/// Parks a released object under a child of the manager named after it, creating that child
		/// on first use, so copies with the same name share one group.
		/// </summary>
		public override void ActionOnRelease (GameObject item)
		{	
			var name = item.name;
			var obj = transform.Find (name);		
			if (obj == null) {
				obj = new GameObject (name).transform;
				obj.SetParent (transform);
			}
			item.SetActive (false);
			item.transform.SetParent (obj);
		}

		
	}
}
