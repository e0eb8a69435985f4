/*
 * Clicking sets the pause state to this button's pause value.
 */
using UnityEngine;
using UnityEngine.UI;

namespace FenveFen {
	public class PauseButton : ButtonClickHandler {
		public bool pause;
		
		protected override void OnButtonClick()
		{
			PauseManager.Instance.SetPause (pause, true);
		}
	}
}
