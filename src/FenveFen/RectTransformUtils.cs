using UnityEngine;

namespace FenveFen {
	public static class RectTransformUtils
	{
		/// <summary>
		/// Центрирует pivot в объекте. При этом не нарушает размещение на экране.
		/// </summary>
		/// <param name="rt">transform.</param>
		public static void CenterPivot(this RectTransform rt)
		{
			Vector2 prev_pivot = rt.pivot;
			Vector2 target_pivot = Vector2.one * 0.5f;
			rt.pivot = target_pivot; 
			Vector2 pivot_shift = target_pivot - prev_pivot;
			rt.anchoredPosition += MultiplyV2 (new Vector2[] { pivot_shift, rt.rect.size, rt.localScale });
		}
		/// <summary>
		/// The product of all vectors component-wise; null or empty input gives (1,1).
		/// </summary>
		public static Vector2 MultiplyV2(Vector2[] items)
		{
			Vector2 res = Vector2.one;
			if (items != null) {
				for (int i = 0; i < items.Length; i++) {
					res.x *= items [i].x;
					res.y *= items [i].y;
				}
			}
			return res;
		}
	}
}
