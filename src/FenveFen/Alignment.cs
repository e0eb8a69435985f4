using UnityEngine;

namespace FenveFen {
	/// <summary>
	/// Places its object at the top screen edge, offset inwards by offset world units.
	/// </summary>
	public class Alignment : MonoBehaviour {
		public float offset;

		public void SetAlignment() {
			Vector3 pos = transform.position;
			pos.y = GetScreen.top - offset;
			transform.position = pos;
		}
	}
}
