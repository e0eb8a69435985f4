using UnityEngine;

namespace FenveFen {
	/// <summary>
	/// Places its object at a screen edge, offset inwards by offset world units.
	/// </summary>
	public class Alignment : MonoBehaviour {
		public enum Edge {
			Top,
			Bottom,
			Left,
			Right
		}

		public Edge edge = Edge.Top;
		public float offset;

		public void SetAlignment() {
			Vector3 pos = transform.position;
			switch (edge) {
			case Edge.Top:
				pos.y = GetScreen.top - offset;
				break;
			case Edge.Bottom:
				pos.y = GetScreen.bottom + offset;
				break;
			case Edge.Left:
				pos.x = GetScreen.left + offset;
				break;
			case Edge.Right:
				pos.x = GetScreen.right - offset;
				break;
			}
			transform.position = pos;
		}
	}
}
