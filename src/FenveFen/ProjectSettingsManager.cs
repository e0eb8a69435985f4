/*
 * Holds one shared settings object, starting from the container's defaults.
 */
namespace FenveFen {
	public static class ProjectSettingsManager {
		public static ProjectSettingsContainer settings = new ProjectSettingsContainer();
	}
}
