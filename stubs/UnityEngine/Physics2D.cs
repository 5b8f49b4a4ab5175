// Stand-in for Unity's 2D physics: box and circle trigger colliders (overlapping enabled colliders get
// OnTriggerEnter2D once when they start to overlap) and a Rigidbody2D that moves under gravity and impulses.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum ForceMode2D { Force, Impulse }

	public abstract class Collider2D : Behaviour
	{
		public Vector2 offset;
		internal Vector3 Center => transform.TransformPoint(offset);
		internal static Vector2 Vector2Scale(Vector2 v, Vector3 s) => new Vector2(v.x * Mathf.Abs(s.x), v.y * Mathf.Abs(s.y));
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = Vector2.one;
	}

	public class CircleCollider2D : Collider2D
	{
		public float radius = 0.5f;
		internal float WorldRadius => radius * Mathf.Max(Mathf.Abs(transform.lossyScale.x), Mathf.Abs(transform.lossyScale.y));
	}

	public class Rigidbody2D : Component
	{
		public float gravityScale = 1;
		public Vector2 velocity;
		public float angularVelocity;

		public void AddRelativeForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force) => velocity += (Vector2)(transform.rotation * force);
		public void AddTorque(float torque, ForceMode2D mode = ForceMode2D.Force) => angularVelocity += torque;

		internal void Move()
		{
			velocity += Physics2D.gravity * gravityScale * Time.deltaTime;
			transform.position += (Vector3)(velocity * Time.deltaTime);
			transform.rotation = transform.rotation * Quaternion.Euler(0, 0, angularVelocity * Time.deltaTime);
		}
	}

	public static class Physics2D
	{
		public static Vector2 gravity = new Vector2(0, -981f);
		static HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();

		internal static void Step(List<GameObject> objects)
		{
			var active = objects.Where(go => go.activeInHierarchy).ToList();
			foreach (var body in active.SelectMany(go => go.components.OfType<Rigidbody2D>()).ToList())
				body.Move();
			var colliders = active.SelectMany(go => go.components.OfType<Collider2D>()).Where(c => c.enabled && !c.destroyed).ToList();
			var now = new HashSet<(Collider2D, Collider2D)>();
			for (int i = 0; i < colliders.Count; i++)
				for (int j = i + 1; j < colliders.Count; j++)
					if (colliders[i].gameObject != colliders[j].gameObject && Overlap(colliders[i], colliders[j]))
						now.Add((colliders[i], colliders[j]));
			var started = now.Where(pair => !contacts.Contains(pair)).ToList();
			contacts = now;
			foreach (var (a, b) in started)
			{
				Send(a, b);
				Send(b, a);
			}
		}

		static void Send(Collider2D to, Collider2D other)
		{
			if (to == null || other == null)
				return;
			foreach (var behaviour in to.gameObject.components.OfType<MonoBehaviour>().Where(b => b.running).ToList())
				Engine.Call(behaviour, "OnTriggerEnter2D", other);
		}

		static bool Overlap(Collider2D a, Collider2D b)
		{
			if (a is CircleCollider2D ca && b is CircleCollider2D cb)
				return (a.Center - b.Center).magnitude <= ca.WorldRadius + cb.WorldRadius;
			if (a is CircleCollider2D)
				return Overlap(b, a);
			var box = (BoxCollider2D)a;
			var half = Collider2D.Vector2Scale(box.size, a.transform.lossyScale) * 0.5f;
			var d = b.Center - a.Center;
			if (b is CircleCollider2D circle)
			{
				var dx = Mathf.Max(Mathf.Abs(d.x) - half.x, 0);
				var dy = Mathf.Max(Mathf.Abs(d.y) - half.y, 0);
				return dx * dx + dy * dy <= circle.WorldRadius * circle.WorldRadius;
			}
			var other = Collider2D.Vector2Scale(((BoxCollider2D)b).size, b.transform.lossyScale) * 0.5f;
			return Mathf.Abs(d.x) <= half.x + other.x && Mathf.Abs(d.y) <= half.y + other.y;
		}

		internal static void Reset() => contacts.Clear();
	}
}
