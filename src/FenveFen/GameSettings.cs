/*
 * Three on/off switches are stored in PlayerPrefs as 1 or 0, and a missing key reads as on. Every
 * Enable call goes through Save, which stores the value at once and then reapplies the audio
 * settings.
 */
using UnityEngine;

namespace FenveFen {
	/// <summary>
	/// Music, sounds and vibration switches, kept in PlayerPrefs (on by default) and applied to
	/// AudioController.
	/// </summary>
	public static class GameSettings {
		const string music_key = "music_enabled";
		const string sounds_key = "sounds_enabled";
		const string vibro_key = "vibro_enabled";

		public static void UpdateSettings() {
			AudioController.ApplySettings();
		}

		public static bool IsMusicEnabled() {
			// Any stored value other than 1 counts as off.
			return PlayerPrefs.GetInt(music_key, 1) == 1;
		}

		public static void EnableMusic(bool enable) {
			Save(music_key, enable);
		}

		public static bool IsSoundsEnabled() {
			return PlayerPrefs.GetInt(sounds_key, 1) == 1;
		}

		public static void EnableSounds(bool enable) {
			Save(sounds_key, enable);
		}

		public static bool IsVibroEnabled() {
			return PlayerPrefs.GetInt(vibro_key, 1) == 1;
		}

		public static void EnableVibro(bool enable) {
			Save(vibro_key, enable);
		}

		private static void Save(string key, bool enable) {
			PlayerPrefs.SetInt(key, enable ? 1 : 0);
			PlayerPrefs.Save();
			// This runs after SetInt, so ApplySettings reads the new value; a vibration change
			// also triggers it.
			UpdateSettings();
		}
	}
}
