using UnityEngine;

namespace FenveFen {
	/// <summary>
	/// Pauses the game by stopping game time; the time scale in use is restored on resume.
	/// </summary>
	public class PauseManager {
		public delegate void PauseDelegate(bool pause);
		public static event PauseDelegate OnPause;

		private static PauseManager instance;
		private bool paused = false;
		private float time_scale = 1f;

		public static PauseManager Instance {
			get {
				if (instance == null) {
					instance = new PauseManager();
				}
				return instance;
			}
		}

		public bool IsPaused() {
			return paused;
		}

		/// <summary>
		/// Setting the state it is already in does nothing; with notify, OnPause tells the
		/// listeners of the change.
		/// </summary>
		public void SetPause(bool pause, bool notify) {
			if (pause == paused) {
				return;
			}
			paused = pause;
			if (pause) {
				time_scale = Time.timeScale;
				Time.timeScale = 0;
			} else {
				Time.timeScale = time_scale;
			}
			if (notify && OnPause != null) {
				OnPause(pause);
			}
		}

		public void TogglePause() {
			SetPause(!paused, true);
		}
	}
}
