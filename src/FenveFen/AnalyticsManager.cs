using UnityEngine;

namespace FenveFen {
	public enum AnalyticsEvents {
		StartApplication,
		LogScreen,
		Custom
	}

	/// <summary>
	/// The project has no analytics service, so events go to the log.
	/// </summary>
	public static class AnalyticsManager {
		public static void LogEvent(AnalyticsEvents analytics_event, string param) {
			if (string.IsNullOrEmpty(param)) {
				Debug.Log("Analytics: " + analytics_event);
			} else {
				Debug.Log("Analytics: " + analytics_event + " " + param);
			}
		}
	}
}
