// Working replacement for the DOTween tween types: Tween (a timed call), Tweener (a value tween),
// Sequence, TweenParams and the setting and control calls on them.
using System;
using System.Collections.Generic;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening
{
	public class Tween
	{
		internal object target;
		internal GameObject link;
		internal Sequence sequence;
		internal float delay, duration, elapsed;
		internal Ease? ease;
		internal bool isIndependentUpdate, isPaused;
		internal bool active = true;
		internal TweenCallback onComplete, onPause;

		internal Tween() { }

		// A destroyed target or linked object (Unity null) ends the tween silently.
		internal bool IsGone()
		{
			return target is UnityEngine.Object o && o == null || (object)link != null && link == null;
		}

		// Moves time on; false while the delay runs, else the progress from 0 to 1.
		protected bool Tick(float dt, out float progress)
		{
			elapsed += dt;
			progress = duration > 0f ? Math.Min(1f, (elapsed - delay) / duration) : 1f;
			return elapsed >= delay;
		}

		internal virtual void Advance(float dt)
		{
			float p;
			if (Tick(dt, out p) && p >= 1f)
				Complete();
		}

		protected void Complete()
		{
			active = false;
			DOTween.tweens.Remove(this);
			if (onComplete != null)
				onComplete();
		}

		internal virtual void Stop()
		{
			active = false;
			DOTween.tweens.Remove(this);
		}

		internal void SetPaused(bool paused)
		{
			if (!active || paused == isPaused)
				return;
			isPaused = paused;
			if (paused && onPause != null)
				onPause();
		}
	}

	public class Tweener : Tween
	{
		readonly Func<Vector3> getter;
		readonly Action<Vector3> setter;
		readonly Vector3 endValue;
		readonly VectorOptions options;
		Vector3 startValue;
		bool started;

		internal Tweener(object target, Func<Vector3> getter, Action<Vector3> setter, Vector3 endValue, float duration, VectorOptions options)
		{
			this.target = target;
			this.getter = getter;
			this.setter = setter;
			this.endValue = endValue;
			this.duration = duration;
			this.options = options;
		}

		internal override void Advance(float dt)
		{
			float p;
			if (!Tick(dt, out p))
				return;
			if (!started) {
				started = true;
				startValue = options.rotation ? ShortWay(getter(), endValue) : getter();
			}
			Vector3 v = endValue;
			if (p < 1f) {
				float k = DOTween.Evaluate(ease, p);
				v = new Vector3(Lerp(startValue.x, endValue.x, k), Lerp(startValue.y, endValue.y, k), Lerp(startValue.z, endValue.z, k));
			}
			if (options.snapping)
				v = new Vector3(MathF.Round(v.x), MathF.Round(v.y), MathF.Round(v.z));
			if (options.axis != Axis.All) {
				// Only the one axis is written, so other tweens may move the others meanwhile.
				Vector3 current = getter();
				if (options.axis == Axis.X)
					current.x = v.x;
				else
					current.y = v.y;
				v = current;
			}
			setter(v);
			if (p >= 1f)
				Complete();
		}

		static float Lerp(float a, float b, float k)
		{
			return a + (b - a) * k;
		}

		// Euler angles: start from the angle nearest the end, so the turn is never over 180 degrees.
		static Vector3 ShortWay(Vector3 from, Vector3 to)
		{
			return new Vector3(to.x + DeltaAngle(to.x, from.x), to.y + DeltaAngle(to.y, from.y), to.z + DeltaAngle(to.z, from.z));
		}

		static float DeltaAngle(float a, float b)
		{
			float d = (b - a) % 360f;
			if (d > 180f)
				d -= 360f;
			else if (d < -180f)
				d += 360f;
			return d;
		}
	}

	public class Sequence : Tween
	{
		readonly List<Tween> joined = new List<Tween>();
		// Each callback waits for the tweens joined before it (by count) to end.
		readonly List<KeyValuePair<int, TweenCallback>> callbacks = new List<KeyValuePair<int, TweenCallback>>();
		int fired;

		internal Sequence() { }

		public Sequence Join(Tween t)
		{
			DOTween.tweens.Remove(t);
			t.sequence = this;
			joined.Add(t);
			return this;
		}

		public Sequence AppendCallback(TweenCallback callback)
		{
			callbacks.Add(new KeyValuePair<int, TweenCallback>(joined.Count, callback));
			return this;
		}

		internal override void Advance(float dt)
		{
			float p;
			if (!Tick(dt, out p))
				return;
			foreach (var t in joined.ToArray()) {
				if (!t.active)
					continue;
				if (t.IsGone())
					t.Stop();
				else if (!t.isPaused)
					t.Advance(dt);
			}
			while (active && fired < callbacks.Count && Ended(callbacks[fired].Key))
				callbacks[fired++].Value();
			if (active && fired == callbacks.Count && Ended(joined.Count))
				Complete();
		}

		bool Ended(int count)
		{
			for (int i = 0; i < count; i++)
				if (joined[i].active)
					return false;
			return true;
		}

		internal override void Stop()
		{
			base.Stop();
			foreach (var t in joined)
				t.active = false;
		}
	}

	/// <summary>
	/// Keeps only the ease, update mode and OnComplete, where the library's TweenParams holds more
	/// settings, so SetAs copies just these three.
	/// </summary>
	public class TweenParams
	{
		internal Ease? ease;
		internal bool isIndependentUpdate;
		internal TweenCallback onComplete;

		public TweenParams SetEase(Ease ease)
		{
			this.ease = ease;
			return this;
		}

		public TweenParams SetUpdate(bool isIndependentUpdate)
		{
			this.isIndependentUpdate = isIndependentUpdate;
			return this;
		}

		public TweenParams OnComplete(TweenCallback action)
		{
			onComplete = action;
			return this;
		}
	}

	public static class TweenSettingsExtensions
	{
		public static T SetEase<T>(this T t, Ease ease) where T : Tween
		{
			t.ease = ease;
			return t;
		}

		public static T SetDelay<T>(this T t, float delay) where T : Tween
		{
			t.delay = delay;
			return t;
		}

		public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween
		{
			t.isIndependentUpdate = isIndependentUpdate;
			return t;
		}

		/// <summary>
		/// No LinkBehaviour argument here: a destroyed linked object always kills the tween, as the
		/// library's default behaviour does.
		/// </summary>
		public static T SetLink<T>(this T t, GameObject gameObject) where T : Tween
		{
			t.link = gameObject;
			return t;
		}

		public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
		{
			t.onComplete = action;
			return t;
		}

		public static T OnPause<T>(this T t, TweenCallback action) where T : Tween
		{
			t.onPause = action;
			return t;
		}

		public static T SetAs<T>(this T t, TweenParams tweenParams) where T : Tween
		{
			t.ease = tweenParams.ease;
			t.isIndependentUpdate = tweenParams.isIndependentUpdate;
			t.onComplete = tweenParams.onComplete;
			return t;
		}
	}

	public static class TweenExtensions
	{
		// Killing calls no OnComplete; like the library, a null tween is let be.
		public static void Kill(this Tween t)
		{
			if (t != null && t.active)
				t.Stop();
		}

		public static T Play<T>(this T t) where T : Tween
		{
			if (t != null)
				t.SetPaused(false);
			return t;
		}

		public static bool IsActive(this Tween t)
		{
			return t != null && t.active;
		}
	}
}
