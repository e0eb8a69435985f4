// Working replacement for the DOTween shortcut tweens on Transform, RectTransform, CanvasGroup and Image,
// and the control of a component's tweens by target.
using System;
using DG.Tweening.Plugins.Options;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening.Plugins.Options
{
	internal enum Axis { All, X, Y }

	// How a vector tween writes its value: one axis or all, rounded to whole units, Euler angles.
	internal struct VectorOptions
	{
		public Axis axis;
		public bool snapping;
		public bool rotation;
	}
}

namespace DG.Tweening
{
	public static class ShortcutExtensions
	{
		static Tweener Add(object target, Func<Vector3> getter, Action<Vector3> setter, Vector3 endValue, float duration, VectorOptions options)
		{
			var t = new Tweener(target, getter, setter, endValue, duration, options);
			DOTween.tweens.Add(t);
			return t;
		}

		/// <summary>
		/// DOMove and its X and Y forms take no snapping argument here, unlike the library's.
		/// </summary>
		public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
		{
			return Add(target, () => target.position, v => target.position = v, endValue, duration, new VectorOptions());
		}

		public static Tweener DOMoveX(this Transform target, float endValue, float duration)
		{
			return Add(target, () => target.position, v => target.position = v, new Vector3(endValue, 0f, 0f), duration, new VectorOptions { axis = Axis.X });
		}

		public static Tweener DOMoveY(this Transform target, float endValue, float duration)
		{
			return Add(target, () => target.position, v => target.position = v, new Vector3(0f, endValue, 0f), duration, new VectorOptions { axis = Axis.Y });
		}

		public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
		{
			return Add(target, () => target.localPosition, v => target.localPosition = v, endValue, duration, new VectorOptions { snapping = snapping });
		}

		public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration)
		{
			return Add(target, () => target.localPosition, v => target.localPosition = v, new Vector3(endValue, 0f, 0f), duration, new VectorOptions { axis = Axis.X });
		}

		public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration)
		{
			return Add(target, () => target.localPosition, v => target.localPosition = v, new Vector3(0f, endValue, 0f), duration, new VectorOptions { axis = Axis.Y });
		}

		public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
		{
			return Add(target, () => target.localScale, v => target.localScale = v, endValue, duration, new VectorOptions());
		}

		public static Tweener DOScale(this Transform target, float endValue, float duration)
		{
			return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
		}

		/// <summary>
		/// These take no RotateMode and always turn the shortest way, which is the library's
		/// default Fast mode.
		/// </summary>
		public static Tweener DORotate(this Transform target, Vector3 endValue, float duration)
		{
			return Add(target, () => target.eulerAngles, v => target.eulerAngles = v, endValue, duration, new VectorOptions { rotation = true });
		}

		public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration)
		{
			return Add(target, () => target.localEulerAngles, v => target.localEulerAngles = v, endValue, duration, new VectorOptions { rotation = true });
		}

		public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
		{
			return Add(target, () => new Vector3(target.alpha, 0f, 0f), v => target.alpha = v.x, new Vector3(endValue, 0f, 0f), duration, new VectorOptions());
		}

		public static Tweener DOFade(this Image target, float endValue, float duration)
		{
			return Add(target, () => new Vector3(target.color.a, 0f, 0f), v => {
				Color c = target.color;
				c.a = v.x;
				target.color = c;
			}, new Vector3(endValue, 0f, 0f), duration, new VectorOptions());
		}

		/// <summary>
		/// These three return nothing here, while the library's return how many tweens they
		/// affected, and its DOKill also takes a complete argument to finish the tweens first.
		/// </summary>
		public static void DOKill(this Component target)
		{
			DOTween.Kill(target);
		}

		public static void DOPause(this Component target)
		{
			DOTween.Pause(target);
		}

		public static void DOTogglePause(this Component target)
		{
			DOTween.TogglePause(target);
		}
	}
}
