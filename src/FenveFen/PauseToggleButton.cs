/*
 * Clicking flips the pause state through the pause manager.
 */
using UnityEngine;
using UnityEngine.UI;

namespace FenveFen {
	public class PauseToggleButton : ButtonClickHandler {

		protected override void OnButtonClick ()
		{
			PauseManager.Instance.TogglePause ();
		}
	}
}
