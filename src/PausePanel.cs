/*
 * Shows a pause dialogue in step with the pause manager: pause events open or close the panel,
 * Escape toggles pause when show_on_esc is set, and a blocker click resumes play. Disabling the
 * panel also lifts an active pause.
 */
using FenveFen;
using UnityEngine;

public class PausePanel : DialoguePanel {
	public bool show_on_esc = true;
	/// <summary>
	/// This starts true, so sending the app to the background pauses the game only after
	/// IgnoreApplicationPause(false) is called.
	/// </summary>
	private bool ignore_application_pause = true;
	protected override void OnEnable() {
		base.OnEnable();
		Show (PauseManager.Instance.IsPaused ());
		PauseManager.OnPause += OnPause;
		if (show_on_esc) {
			KeyListener.OnKeyPressed += KeyListener_OnKeyPressed;
		}
	}
	
	protected override void OnDisable() {
		base.OnDisable();
		PauseManager.OnPause -= OnPause;
		if (PauseManager.Instance.IsPaused ()) {
			PauseManager.Instance.SetPause (false, true);
		}
		if (show_on_esc) {
			KeyListener.OnKeyPressed -= KeyListener_OnKeyPressed;
		}
	}
	
	private void KeyListener_OnKeyPressed (KeyCode key)
	{
		if (key == KeyCode.Escape) {
			PauseManager.Instance.TogglePause ();
		}
	}
	
	private void OnPause(bool pause) {
		ShowPannel (pause);
	}
	
	protected override void OnBlockerClick() {
		PauseManager.Instance.SetPause (false, true);
	}

	void OnApplicationPause(bool pause)
	{
		if (!ignore_application_pause) {
			if (pause) {
				PauseManager.Instance.SetPause (true, true);
			}
		}
	}

	public void IgnoreApplicationPause (bool param)
	{
		ignore_application_pause = param;
	}
}
