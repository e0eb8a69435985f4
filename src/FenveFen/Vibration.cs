using UnityEngine;

namespace FenveFen {
	public static class Vibration {
		/// <summary>
		/// Handheld.Vibrate has one fixed length, so milliseconds is not used.
		/// </summary>
		public static void Vibrate(long milliseconds) {
			if (GameSettings.IsVibroEnabled()) {
				Handheld.Vibrate();
			}
		}
	}
}
