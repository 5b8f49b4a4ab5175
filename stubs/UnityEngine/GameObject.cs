// Stand-in for Unity's GameObject: a name, an active flag and a list of components, in the scene
// or (for prefabs loaded through Resources) outside it, where no message reaches them.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal Scene owner;
		bool active;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, Engine.Scene, true) { }

		internal GameObject(string name, Scene owner, bool active)
		{
			this.name = name;
			this.owner = owner;
			this.active = active;
			Attach(new Transform());
			owner?.roots.Add(this);
		}

		public Transform transform => (Transform)components[0];
		public GameObject gameObject => this;
		public bool activeSelf => active;
		public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
		public bool inScene => owner != null && owner == Engine.Scene;

		public void SetActive(bool value)
		{
			if (active == value)
				return;
			active = value;
			Engine.Sync(this);
		}

		internal void Attach(Component c)
		{
			c.gameObject = this;
			if (c is Transform t && components.Count > 0)
				components[0] = t;
			else
				components.Add(c);
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

		public Component AddComponent(Type type)
		{
			if (type == typeof(RectTransform))
			{
				var old = transform;
				var rect = new RectTransform();
				Attach(rect);
				rect.Adopt(old);
				return rect;
			}
			var c = (Component)Activator.CreateInstance(type, true);
			Serializer.CreateEmpty(c);
			Attach(c);
			if (c is MonoBehaviour b)
				Engine.SyncOne(b);
			return c;
		}

		internal void RemoveComponent(Component c)
		{
			if (c is MonoBehaviour b)
				Engine.Shutdown(b);
			components.Remove(c);
			c.destroyed = true;
		}

		internal void DestroyTree()
		{
			foreach (var child in transform.children.ToList())
				child.gameObject.DestroyTree();
			foreach (var c in components.ToList())
				if (c is MonoBehaviour b)
					Engine.Shutdown(b);
			foreach (var c in components)
				c.destroyed = true;
			destroyed = true;
			transform.SetParent(null, false);
			owner?.roots.Remove(this);
		}

		public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

		public Component GetComponent(Type type) => components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed);

		public T[] GetComponents<T>() => components.Where(c => !c.destroyed).OfType<T>().ToArray();

		public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			var result = new List<T>();
			Collect(this, includeInactive, result);
			return result.ToArray();
		}

		static void Collect<T>(GameObject go, bool includeInactive, List<T> result)
		{
			if (!includeInactive && !go.activeInHierarchy)
				return;
			result.AddRange(go.components.Where(c => !c.destroyed).OfType<T>());
			foreach (var child in go.transform.children)
				Collect(child.gameObject, includeInactive, result);
		}

		/// <summary>
		/// Components on inactive objects are found here too, while Unity's overload without
		/// includeInactive returns only components on active GameObjects.
		/// </summary>
		public T GetComponentInParent<T>()
		{
			for (var t = transform; t != null; t = t.parent)
			{
				var c = t.gameObject.GetComponent<T>();
				if (c != null)
					return c;
			}
			return default;
		}
	}
}
