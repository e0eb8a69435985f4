// Working replacement for the DOTween tweening library: the static entry points, the eases and the
// frame update that the engine drives.
using System;
using System.Collections.Generic;

namespace DG.Tweening
{
	public delegate void TweenCallback();

	public enum Ease { Linear, InFlash, OutBack, InBack, InOutBack, OutSine, InCubic }

	public enum LogBehaviour { Verbose }

	public class DOTweenInit
	{
		public void SetCapacity(int tweenersCapacity, int sequencesCapacity)
		{
			DOTween.tweens.Capacity = System.Math.Max(DOTween.tweens.Count, tweenersCapacity + sequencesCapacity);
		}
	}

	public static class DOTween
	{
		// Running top-level tweens; tweens joined into a sequence are driven by it instead.
		internal static readonly List<Tween> tweens = new List<Tween>();
		static readonly List<Tween> frame = new List<Tween>();
		static bool safeMode;

		// Recycling and logging have no counterpart here, and destroyed targets are always killed
		// silently. Safe mode also keeps a callback that throws from ending the frame.
		public static DOTweenInit Init(bool recycleAllByDefault, bool useSafeMode, LogBehaviour logBehaviour)
		{
			safeMode = useSafeMode;
			return new DOTweenInit();
		}

		public static Sequence Sequence()
		{
			var s = new Sequence();
			tweens.Add(s);
			return s;
		}

		public static void Kill(object target)
		{
			foreach (var t in ByTarget(target))
				t.Stop();
		}

		public static void Pause(object target)
		{
			foreach (var t in ByTarget(target))
				t.SetPaused(true);
		}

		public static void Play(object target)
		{
			foreach (var t in ByTarget(target))
				t.SetPaused(false);
		}

		internal static void TogglePause(object target)
		{
			foreach (var t in ByTarget(target))
				t.SetPaused(!t.isPaused);
		}

		static List<Tween> ByTarget(object target)
		{
			var found = new List<Tween>();
			foreach (var t in tweens)
				if (t.target != null && t.target == target)
					found.Add(t);
			return found;
		}

		internal static void EngineUpdate(float deltaTime, float unscaledDeltaTime)
		{
			// Callbacks may add or kill tweens, so the frame works on a copy.
			frame.Clear();
			frame.AddRange(tweens);
			foreach (var t in frame) {
				if (!t.active || t.sequence != null)
					continue;
				if (t.IsGone()) {
					t.Stop();
					continue;
				}
				if (t.isPaused)
					continue;
				try {
					t.Advance(t.isIndependentUpdate ? unscaledDeltaTime : deltaTime);
				} catch (Exception e) when (safeMode) {
					// Like the library's safe mode: tell of it, kill the tween and go on.
					UnityEngine.Debug.Log("DOTween safe mode: a tween callback threw (" + e.Message + "), the tween is killed");
					t.Stop();
				}
			}
			frame.Clear();
		}

		internal static void EngineReset()
		{
			safeMode = false;
			foreach (var t in tweens)
				t.active = false;
			tweens.Clear();
		}

		internal static float Evaluate(Ease? ease, float t)
		{
			const float s = 1.70158f;
			switch (ease) {
			case Ease.Linear:
				return t;
			case Ease.InFlash:
				// Blinks twice between the start and a rising value that reaches the end.
				return t * t * (0.5f + 0.5f * MathF.Cos(4f * MathF.PI * t));
			case Ease.OutBack:
				t -= 1f;
				return 1f + (s + 1f) * t * t * t + s * t * t;
			case Ease.InBack:
				return (s + 1f) * t * t * t - s * t * t;
			case Ease.InOutBack: {
				const float s2 = s * 1.525f;
				t *= 2f;
				if (t < 1f)
					return 0.5f * t * t * ((s2 + 1f) * t - s2);
				t -= 2f;
				return 0.5f * (t * t * ((s2 + 1f) * t + s2) + 2f);
			}
			case Ease.OutSine:
				return MathF.Sin(t * MathF.PI * 0.5f);
			case Ease.InCubic:
				return t * t * t;
			default:
				// No ease set: a quadratic ease-out, the library's default.
				return t * (2f - t);
			}
		}
	}

	public static class DOVirtual
	{
		public static Tween DelayedCall(float delay, TweenCallback callback, bool ignoreTimeScale = true)
		{
			var t = new Tween();
			t.duration = delay;
			t.onComplete = callback;
			t.isIndependentUpdate = ignoreTimeScale;
			DOTween.tweens.Add(t);
			return t;
		}
	}
}
