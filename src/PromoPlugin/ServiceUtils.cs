using UnityEngine;

namespace PromoPlugin {
	public static class ServiceUtils {
		/// <summary>
		/// A house ad may promote any app but this one.
		/// </summary>
		public static bool IsAppAllowed(string bundle) {
			return bundle != Application.bundleIdentifier;
		}
	}
}
