// Stand-in for the Unity player loop. The host (examples/Player) and the tests drive it: Step() runs
// one frame of 1/60 s (Start, trigger contacts, Update, coroutines, Invoke, LateUpdate, destroys);
// Reset() destroys the scene, sending no messages. Messages are called by name as Unity calls them; an exception in one is
// printed and the frame goes on, as in Unity.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	internal sealed class Scene
	{
		internal readonly List<GameObject> roots = new List<GameObject>();
	}

	public static class Engine
	{
		public const float FrameTime = 1f / 60f;
		internal static Scene Scene = new Scene();
		internal static readonly List<Object> pendingDestroy = new List<Object>();
		static List<(float time, Action action)> scheduled = new List<(float, Action)>();
		static List<Coroutine> coroutines = new List<Coroutine>();
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		public static readonly List<Exception> Exceptions = new List<Exception>();

		public static void Reset()
		{
			foreach (var go in AllObjects())
			{
				go.components.ForEach(c => c.destroyed = true);
				go.destroyed = true;
			}
			Scene = new Scene();
			pendingDestroy.Clear();
			scheduled.Clear();
			coroutines.Clear();
			Physics2D.Reset();
			Exceptions.Clear();
			Time.time = 0;
			Input.EndFrame();
		}

		public static void Step(int frames = 1)
		{
			for (int i = 0; i < frames; i++)
				StepOne();
		}

		static void StepOne()
		{
			DestroyPending();
			// Each frame advances the clock by exactly FrameTime, whatever the wall clock shows,
			// whereas Unity's deltaTime is the measured length of the last frame.
			Time.deltaTime = FrameTime;
			Time.time += FrameTime;
			var behaviours = Running();
			foreach (var b in behaviours)
				if (b.running && !b.started)
				{
					b.started = true;
					Call(b, "Start");
				}
			Physics2D.Step(AllObjects());
			foreach (var b in behaviours)
				if (b.running)
					Call(b, "Update");
			foreach (var c in coroutines.ToList())
				if (Ready(c))
					Advance(c);
			coroutines.RemoveAll(c => c.done);
			var due = scheduled.Where(s => s.time <= Time.time).ToList();
			scheduled.RemoveAll(s => s.time <= Time.time);
			foreach (var s in due)
				Guard(s.action);
			foreach (var b in behaviours)
				if (b.running)
					Call(b, "LateUpdate");
			DestroyPending();
			Input.EndFrame();
		}

		static void DestroyPending()
		{
			var objects = pendingDestroy.ToList();
			pendingDestroy.Clear();
			foreach (var obj in objects)
				Object.DestroyImmediate(obj);
		}

		// The scene's root objects, for the host.
		public static IEnumerable<GameObject> Roots() => Scene.roots.ToList();

		internal static List<GameObject> AllObjects()
		{
			var result = new List<GameObject>();
			void Walk(GameObject go)
			{
				result.Add(go);
				foreach (var child in go.transform.children.ToList())
					Walk(child.gameObject);
			}
			foreach (var root in Scene.roots.ToList())
				Walk(root);
			return result;
		}

		static List<MonoBehaviour> Running() =>
			AllObjects().SelectMany(go => go.components.OfType<MonoBehaviour>()).Where(b => b.running).ToList();

		internal static void Sync(GameObject go)
		{
			if (!go.inScene)
				return;
			foreach (var b in go.components.OfType<MonoBehaviour>().ToList())
				SyncOne(b);
			foreach (var child in go.transform.children.ToList())
				Sync(child.gameObject);
		}

		internal static void SyncOne(MonoBehaviour b)
		{
			if (b.destroyed || !b.gameObject.inScene)
				return;
			bool active = b.gameObject.activeInHierarchy;
			if (active && !b.awoken)
			{
				b.awoken = true;
				Call(b, "Awake");
			}
			bool run = active && b.enabledField && b.awoken && !b.destroyed;
			if (run == b.running)
				return;
			b.running = run;
			Call(b, run ? "OnEnable" : "OnDisable");
		}

		internal static void Shutdown(MonoBehaviour b)
		{
			if (b.running)
			{
				b.running = false;
				Call(b, "OnDisable");
			}
			if (b.awoken)
				Call(b, "OnDestroy");
			StopCoroutines(b);
		}

		static MethodInfo Find(Type type, string name)
		{
			if (methods.TryGetValue((type, name), out var found))
				return found;
			for (var t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
				found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1);
			return methods[(type, name)] = found;
		}

		public static void Call(MonoBehaviour b, string name, object argument = null)
		{
			var method = Find(b.GetType(), name);
			if (method != null)
				Guard(() => method.Invoke(b, method.GetParameters().Length == 0 ? null : new[] { argument }));
		}

		static void Guard(Action action)
		{
			try
			{
				action();
			}
			catch (Exception e)
			{
				var inner = e is TargetInvocationException t && t.InnerException != null ? t.InnerException : e;
				Exceptions.Add(inner);
				// The exception is printed as an ordinary log line and kept in Exceptions for the
				// host and tests; Unity reports an exception thrown from a message as an error in
				// the console.
				Debug.Log($"Exception: {inner}");
			}
		}

		internal static void Schedule(float delay, Action action) => scheduled.Add((Time.time + delay, action));

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			var c = new Coroutine { owner = owner, routine = routine };
			coroutines.Add(c);
			Advance(c);
			return c;
		}

		internal static void StopCoroutines(MonoBehaviour owner)
		{
			foreach (var c in coroutines.Where(c => c.owner == (object)owner))
				c.done = true;
		}

		static bool Ready(Coroutine c)
		{
			if (c.done || c.owner == null || !c.owner.gameObject.activeInHierarchy)
				return !(c.done = true);
			switch (c.waiting)
			{
				case CustomYieldInstruction custom: return !custom.keepWaiting;
				case Coroutine other: return other.done;
				default: return Time.time >= c.waitUntil;
			}
		}

		static void Advance(Coroutine c)
		{
			bool more = false;
			Guard(() => more = c.routine.MoveNext());
			if (!more)
			{
				c.done = true;
				return;
			}
			var current = c.routine.Current;
			c.waiting = current;
			c.waitUntil = current is WaitForSeconds wait ? Time.time + wait.seconds : Time.time + FrameTime / 2;
			if (current is IEnumerator nested && !(current is CustomYieldInstruction))
				c.waiting = StartCoroutine(c.owner, nested);
		}
	}

	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; } = Engine.FrameTime;
	}
}
