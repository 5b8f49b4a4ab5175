// Stand-in for Unity's Transform and RectTransform: local position, rotation and scale under a parent,
// world values derived from them, SetParent with worldPositionStays, Find by path and child enumeration.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal readonly List<Transform> children = new List<Transform>();
		Transform parentField;
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		public Transform parent { get => parentField; set => SetParent(value); }
		public Transform root => parentField == null ? this : parentField.root;
		public int childCount => children.Count;
		public Transform GetChild(int index) => children[index];
		public IEnumerator GetEnumerator() => new List<Transform>(children).GetEnumerator();

		public Vector3 position
		{
			get => parentField == null ? localPosition : parentField.TransformPoint(localPosition);
			set => localPosition = parentField == null ? value : parentField.InverseTransformPoint(value);
		}

		public Quaternion rotation
		{
			get => parentField == null ? localRotation : parentField.rotation * localRotation;
			set => localRotation = parentField == null ? value : Quaternion.Inverse(parentField.rotation) * value;
		}

		public Vector3 lossyScale => parentField == null ? localScale : Vector3.Scale(parentField.lossyScale, localScale);

		public Vector3 TransformPoint(Vector3 point)
		{
			var p = localPosition + localRotation * Vector3.Scale(localScale, point);
			return parentField == null ? p : parentField.TransformPoint(p);
		}

		public Vector3 InverseTransformPoint(Vector3 point)
		{
			if (parentField != null)
				point = parentField.InverseTransformPoint(point);
			var p = Quaternion.Inverse(localRotation) * (point - localPosition);
			return new Vector3(Divide(p.x, localScale.x), Divide(p.y, localScale.y), Divide(p.z, localScale.z));
		}

		static float Divide(float a, float b) => b == 0 ? 0 : a / b;

		public void SetParent(Transform newParent) => SetParent(newParent, true);

		public void SetParent(Transform newParent, bool worldPositionStays)
		{
			if (newParent == parentField)
				return;
			Vector3 pos = position, scale = lossyScale;
			Quaternion rot = rotation;
			parentField?.children.Remove(this);
			parentField = newParent;
			var scene = gameObject.owner;
			if (newParent != null)
			{
				newParent.children.Add(this);
				scene?.roots.Remove(gameObject);
				gameObject.owner = newParent.gameObject.owner;
			}
			else if (scene != null && !gameObject.destroyed && !scene.roots.Contains(gameObject))
				scene.roots.Add(gameObject);
			if (worldPositionStays)
			{
				position = pos;
				rotation = rot;
				var p = newParent == null ? Vector3.one : newParent.lossyScale;
				localScale = new Vector3(Divide(scale.x, p.x), Divide(scale.y, p.y), Divide(scale.z, p.z));
			}
			Engine.Sync(gameObject);
		}

		public void Translate(float x, float y, float z) => position += rotation * new Vector3(x, y, z);

		public Transform Find(string path)
		{
			var current = this;
			foreach (var part in path.Split('/'))
			{
				current = current.children.Find(c => c.name == part);
				if (current == null)
					return null;
			}
			return current;
		}

		public Transform FindChild(string path) => Find(path);

		internal void Adopt(Transform old)
		{
			localPosition = old.localPosition;
			localRotation = old.localRotation;
			localScale = old.localScale;
			parentField = old.parentField;
			if (parentField != null)
				parentField.children[parentField.children.IndexOf(old)] = this;
			foreach (var child in old.children)
			{
				child.parentField = this;
				children.Add(child);
			}
			old.destroyed = true;
		}
	}

	/// <summary>
	/// Only sizeDelta is kept here, as a plain field that changes no size or position, whereas
	/// Unity's RectTransform also has anchors, pivot, anchoredPosition and rect, and there
	/// sizeDelta feeds into the rect's size.
	/// </summary>
	public class RectTransform : Transform
	{
		public Vector2 sizeDelta;
	}
}
