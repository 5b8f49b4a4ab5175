// Stand-in for Unity's UnityEngine.Object: equality that treats destroyed objects as null,
// Instantiate (a whole object tree, serialized fields copied, references inside the tree remapped),
// Destroy (also delayed), DestroyImmediate and FindObjectOfType.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;
		string objectName;

		public virtual string name { get => objectName; set => objectName = value; }

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
			return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => o != null;
		public override bool Equals(object other) => other is Object o ? this == o : other == null && destroyed;
		public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
		public override string ToString() => $"{name} ({GetType().Name})";

		public static T Instantiate<T>(T original) where T : Object
		{
			if (original is GameObject go)
				return (T)(Object)CloneTree(go, null);
			var component = (Component)(Object)original;
			var map = new Dictionary<Object, Object>();
			CloneTree(component.gameObject, map);
			return (T)map[component];
		}

		static GameObject CloneTree(GameObject original, Dictionary<Object, Object> map)
		{
			map ??= new Dictionary<Object, Object>();
			var copy = CopyObjects(original, null, map);
			copy.name = original.name + "(Clone)";
			foreach (var pair in map)
				if (pair.Key is Component from && !(from is Transform))
					Serializer.CopyFields(from, pair.Value, map);
			Engine.Sync(copy);
			return copy;
		}

		static GameObject CopyObjects(GameObject original, Transform parent, Dictionary<Object, Object> map)
		{
			var copy = new GameObject(original.name, parent == null ? Engine.Scene : parent.gameObject.owner, original.activeSelf);
			map[original] = copy;
			if (original.transform is RectTransform rect)
				copy.AddComponent<RectTransform>().sizeDelta = rect.sizeDelta;
			map[original.transform] = copy.transform;
			var t = copy.transform;
			t.SetParent(parent, false);
			t.localPosition = original.transform.localPosition;
			t.localRotation = original.transform.localRotation;
			t.localScale = original.transform.localScale;
			foreach (var component in original.components)
				if (!(component is Transform) && !component.destroyed)
				{
					var c = (Component)Activator.CreateInstance(component.GetType(), true);
					if (c is Behaviour b)
						b.enabledField = ((Behaviour)component).enabledField;
					copy.Attach(c);
					map[component] = c;
				}
			foreach (var child in original.transform.children.ToList())
				CopyObjects(child.gameObject, t, map);
			return copy;
		}

		public static void Destroy(Object obj, float t = 0f)
		{
			if (obj == null)
				return;
			if (t > 0)
				Engine.Schedule(t, () => DestroyImmediate(obj));
			else
				Engine.pendingDestroy.Add(obj);
		}

		public static void DestroyImmediate(Object obj)
		{
			if (obj == null)
				return;
			if (obj is GameObject go)
				go.DestroyTree();
			else if (obj is Component c)
				c.gameObject.RemoveComponent(c);
			else
				obj.destroyed = true;
		}

		public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));

		public static Object FindObjectOfType(Type type)
		{
			foreach (var go in Engine.AllObjects())
			{
				if (!go.activeInHierarchy)
					continue;
				if (type == typeof(GameObject))
					return go;
				var c = go.GetComponent(type);
				if (c != null)
					return c;
			}
			return null;
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class SerializeField : Attribute { }

	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
	public class HideInInspector : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public class RangeAttribute : Attribute
	{
		public RangeAttribute(float min, float max) { }
	}
}
