/*
 * Broadcasts each show or hide of this dialogue panel through a static event, and offers a public
 * method that flips the shown state.
 */
using FenveFen;
using UnityEngine;

public class SettingsPanel : DialoguePanel {

	public delegate void Callback(bool is_shown);

	private static Callback OnSettingsStateChange;

	public static event Callback OnSettingsShown
	{
		add { OnSettingsStateChange += value; }
		remove { OnSettingsStateChange -= value; }
	}

	protected override void OnEnable ()
	{
		base.OnEnable ();
	}

	protected override void OnDisable ()
	{
		base.OnDisable ();
	}

	/// <summary>
	/// Because the base OnEnable calls this override, enabling the panel also raises the event with
	/// false.
	/// </summary>
	protected override void ShowPannel(bool param, bool use_tween = true) {
		base.ShowPannel(param,use_tween);

		if (OnSettingsStateChange != null) {
			OnSettingsStateChange (param);
		}
	}

	protected override void ActivatePanelObjects (bool param)
	{
		base.ActivatePanelObjects (param);
	}

	public void OpenSettingsPannel(){
		ShowPannel(!pannel_shown);
	}
}
