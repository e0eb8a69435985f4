/*
 * Hooks a click sound and a short vibration onto the object's Button, or onto its Toggle when
 * there is no Button, where it fires on every value change; the public enabled flag mutes both.
 */
using UnityEngine;
using UnityEngine.UI;

namespace FenveFen {
	/// <summary>
	/// Проигрывние кликового звука.
	/// </summary>
	public class ButtonClickSound : MonoBehaviour {
		private string ClickSound = "Button - Click";
		[HideInInspector]
		public bool enabled = true;

		private void Awake() {
			Button button = GetComponent<Button>();

		
			if( button )
			{
				button.onClick.AddListener( PlayOnCLick );
			} else {
				Toggle toggle = GetComponent<Toggle>();
				if( toggle )
				{
					toggle.onValueChanged.AddListener( (bool param) => PlayOnCLick() );
				}
			}
		}

		private void PlayOnCLick()
		{
			if (enabled) {
				AudioController.PlaySound (ClickSound);
				Vibration.Vibrate (10);
			}
		}
	}
}
