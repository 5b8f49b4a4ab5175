// Stand-in for DOTween (DG.Tweening): tweens of float, int, Vector3 and Color, sequences, DOVirtual,
// the Transform and Text shortcuts the project calls, ids and targets, Kill/Pause/Play by id and the
// eases the project names. A hidden updater object, created on demand, advances them every frame.
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening.Core;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening.Core
{
	public delegate T DOGetter<out T>();
	public delegate void DOSetter<in T>(T pNewValue);
}

namespace DG.Tweening
{
	public delegate void TweenCallback();
	public delegate void TweenCallback<in T>(T value);

	public enum Ease { Linear, OutQuad, InQuint, OutSine, InOutSine, OutExpo, InCirc, OutCirc, InBack, OutBack }

	public class Tween
	{
		internal object id, target;
		internal float delay, duration, position;
		internal Ease ease = DOTween.defaultEaseType;
		internal bool relative, paused, killed, started, complete;
		internal TweenCallback onComplete, onUpdate;
		internal Action begin;
		internal Action<float> apply;

		internal virtual void GoTo(float time)
		{
			if (complete || time < delay)
				return;
			if (!started)
			{
				started = true;
				begin?.Invoke();
			}
			var t = duration <= 0 ? 1 : Mathf.Clamp01((time - delay) / duration);
			apply?.Invoke(DOTween.Evaluate(ease, t));
			onUpdate?.Invoke();
			if (t >= 1)
			{
				complete = true;
				onComplete?.Invoke();
			}
		}

		internal void Restart()
		{
			position = 0;
			started = complete = paused = false;
		}

		public void Kill(bool complete = false)
		{
			if (complete && !this.complete)
				GoTo(delay + duration);
			killed = true;
		}
	}

	public class Tweener : Tween { }

	public sealed class Sequence : Tween
	{
		readonly List<(float at, Tween tween)> items = new List<(float, Tween)>();

		public Sequence Append(Tween tween)
		{
			DOTween.tweens.Remove(tween);
			items.Add((duration, tween));
			duration += tween.delay + tween.duration;
			return this;
		}

		public Sequence AppendInterval(float interval)
		{
			duration += interval;
			return this;
		}

		public Sequence AppendCallback(TweenCallback callback)
		{
			items.Add((duration, new Tween { onComplete = callback }));
			return this;
		}

		internal override void GoTo(float time)
		{
			if (time >= delay)
				foreach (var (at, tween) in items.ToList())
					if (time - delay >= at && !killed)
						tween.GoTo(time - delay - at);
			base.GoTo(time);
		}
	}

	public static class DOTween
	{
		public static Ease defaultEaseType = Ease.OutQuad;
		internal static readonly List<Tween> tweens = new List<Tween>();
		static GameObject updater;

		sealed class DOTweenComponent : MonoBehaviour
		{
			void Update()
			{
				foreach (var tween in tweens.ToList())
				{
					if (tween.killed || tween.paused)
						continue;
					if (tween.target is UnityEngine.Object o && o == null)
					{
						tween.killed = true;
						continue;
					}
					tween.position += Time.deltaTime;
					tween.GoTo(tween.position);
				}
				tweens.RemoveAll(t => t.killed || t.complete);
			}
		}

		internal static T Add<T>(T tween) where T : Tween
		{
			if (updater == null)
			{
				// This stub never marks the updater DontDestroyOnLoad, unlike DOTween, so a scene
				// load destroys it, and tweens left in the list are dropped here when the next
				// tween is added.
				tweens.Clear();
				updater = new GameObject("[DOTween]");
				updater.AddComponent<DOTweenComponent>();
			}
			tweens.Add(tween);
			return tween;
		}

		internal static Tweener Make<T>(DOGetter<T> getter, DOSetter<T> setter, Func<T, T> endFrom, Func<T, T, float, T> lerp, float duration)
		{
			var tween = new Tweener { duration = duration };
			T start = default, end = default;
			tween.begin = () => { start = getter(); end = endFrom(start); };
			tween.apply = t => setter(lerp(start, end, t));
			return Add(tween);
		}

		static Tweener To<T>(DOGetter<T> getter, DOSetter<T> setter, T end, Func<T, T, T> add, Func<T, T, float, T> lerp, float duration)
		{
			Tweener tween = null;
			tween = Make(getter, setter, start => tween.relative ? add(start, end) : end, lerp, duration);
			return tween;
		}

		public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float end, float duration) =>
			To(getter, setter, end, (a, b) => a + b, (a, b, t) => a + (b - a) * t, duration);
		public static Tweener To(DOGetter<int> getter, DOSetter<int> setter, int end, float duration) =>
			To(getter, setter, end, (a, b) => a + b, (a, b, t) => (int)Math.Round(a + (b - a) * t), duration);
		public static Tweener To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 end, float duration) =>
			To(getter, setter, end, (a, b) => a + b, (a, b, t) => a + (b - a) * t, duration);
		public static Tweener To(DOGetter<Color> getter, DOSetter<Color> setter, Color end, float duration) =>
			To(getter, setter, end, (a, b) => new Color(a.r + b.r, a.g + b.g, a.b + b.b, a.a + b.a), (a, b, t) => new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t), duration);

		public static Sequence Sequence() => Add(new Sequence());

		static IEnumerable<Tween> Matching(object targetOrId) => tweens.Where(t => Equals(t.id, targetOrId) || Equals(t.target, targetOrId)).ToList();
		public static int Kill(object targetOrId, bool complete = false) { var found = Matching(targetOrId); foreach (var t in found) t.Kill(complete); return found.Count(); }
		public static int Pause(object targetOrId) { var found = Matching(targetOrId); foreach (var t in found) t.paused = true; return found.Count(); }
		public static int Play(object targetOrId) { var found = Matching(targetOrId); foreach (var t in found) t.paused = false; return found.Count(); }
		internal static int Restart(object target) { var found = Matching(target); foreach (var t in found) t.Restart(); return found.Count(); }

		internal static float Evaluate(Ease ease, float t)
		{
			const float c1 = 1.70158f, c3 = c1 + 1;
			switch (ease)
			{
				case Ease.OutQuad: return 1 - (1 - t) * (1 - t);
				case Ease.InQuint: return t * t * t * t * t;
				case Ease.OutSine: return (float)Math.Sin(t * Math.PI / 2);
				case Ease.InOutSine: return (float)(-(Math.Cos(Math.PI * t) - 1) / 2);
				case Ease.OutExpo: return t >= 1 ? 1 : 1 - (float)Math.Pow(2, -10 * t);
				case Ease.InCirc: return 1 - (float)Math.Sqrt(1 - t * t);
				case Ease.OutCirc: return (float)Math.Sqrt(1 - (t - 1) * (t - 1));
				case Ease.InBack: return c3 * t * t * t - c1 * t * t;
				case Ease.OutBack: return 1 + c3 * (float)Math.Pow(t - 1, 3) + c1 * (t - 1) * (t - 1);
				default: return t;
			}
		}
	}

	public static class DOVirtual
	{
		public static Tweener Float(float from, float to, float duration, TweenCallback<float> onVirtualUpdate)
		{
			float value = from;
			return DOTween.To(() => value, x => { value = x; onVirtualUpdate(x); }, to, duration);
		}

		/// <summary>
		/// This stub ignores ignoreTimeScale and counts scaled time, whereas DOTween, by default
		/// here, waits in unscaled time.
		/// </summary>
		public static Tween DelayedCall(float delay, TweenCallback callback, bool ignoreTimeScale = true) =>
			DOTween.Add(new Tween { delay = delay, onComplete = callback, ease = Ease.Linear });
	}

	public static class TweenSettingsExtensions
	{
		public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
		public static T SetId<T>(this T t, object id) where T : Tween { t.id = id; return t; }
		public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
		public static T SetRelative<T>(this T t) where T : Tween { t.relative = true; return t; }
		public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
		public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween { t.onUpdate = action; return t; }
	}

	public static class ShortcutExtensions
	{
		static Tweener On(Tweener tween, object target) { tween.target = target; return tween; }

		/// <summary>
		/// The snapping argument is ignored in this stub, whereas DOTween rounds the values to
		/// integers when it is true. The same holds for the other Move shortcuts.
		/// </summary>
		public static Tweener DOLocalMove(this Transform t, Vector3 end, float duration, bool snapping = false) =>
			On(DOTween.To(() => t.localPosition, v => t.localPosition = v, end, duration), t);
		public static Tweener DOLocalMoveX(this Transform t, float end, float duration, bool snapping = false) =>
			On(DOTween.To(() => t.localPosition.x, x => t.localPosition = new Vector3(x, t.localPosition.y, t.localPosition.z), end, duration), t);
		public static Tweener DOLocalMoveY(this Transform t, float end, float duration, bool snapping = false) =>
			On(DOTween.To(() => t.localPosition.y, y => t.localPosition = new Vector3(t.localPosition.x, y, t.localPosition.z), end, duration), t);
		public static Tweener DOMoveY(this Transform t, float end, float duration, bool snapping = false) =>
			On(DOTween.To(() => t.position.y, y => t.position = new Vector3(t.position.x, y, t.position.z), end, duration), t);
		public static Tweener DOScale(this Transform t, Vector3 end, float duration) =>
			On(DOTween.To(() => t.localScale, v => t.localScale = v, end, duration), t);
		public static Tweener DORotate(this Transform t, Vector3 end, float duration)
		{
			Tweener tween = null;
			tween = DOTween.Make(() => t.rotation, r => t.rotation = r, start => tween.relative ? start * Quaternion.Euler(end) : Quaternion.Euler(end), (a, b, k) => Quaternion.Lerp(a, b, k), duration);
			return On(tween, t);
		}
		public static Tweener DOColor(this Text text, Color end, float duration) =>
			On(DOTween.To(() => text.color, c => text.color = c, end, duration), text);
		public static int DORestart(this Component target) => DOTween.Restart(target);
	}
}
