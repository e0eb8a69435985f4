/*
 * Binds a toggle to the music, sound or vibration setting, where the toggle's on state means the
 * setting is off. On enable it reads the setting into the toggle, and user changes write the
 * inverted value back.
 */
using UnityEngine;

namespace FenveFen {
	public class AudioToggle : ToggleButton {
		public enum Toggles
		{
			Music = 0,
			Sounds,
			Vibro,
		};

		/// <summary>
		/// Тип параметра.
		/// </summary>
		public Toggles ToggleType = Toggles.Music;

		private bool active;

		protected override void Awake ()
		{
			base.Awake ();
			// A Music toggle deactivates its own object during Awake.
			if (ToggleType == Toggles.Music) {
				gameObject.SetActive (false);
			}
		}

		void OnEnable()
		{
			SetValues ();
		}

		private void SetValues()
		{
			// active stays false while SetToggle runs, so OnValueChanged ignores the change caused
			// by loading the setting and does not write it back.
			active = false;
			bool isActive = false;
			switch (ToggleType) {
			case Toggles.Music:
				isActive = !GameSettings.IsMusicEnabled ();
				break;
			case Toggles.Sounds:
				isActive = !GameSettings.IsSoundsEnabled ();
				break;
			case Toggles.Vibro:
				isActive = !GameSettings.IsVibroEnabled ();
				break;
			}
			SetToggle (isActive);
			active = true;
		}

		/// <summary>
		/// перебор переключения кнопки.
		/// </summary>
		/// <param name="param">если было <c>true</c> - переключаем их в состояние <c>false</c>.</param>
		protected override void OnValueChanged (bool param)
		{
			if (active) {
				switch (ToggleType) {
				case Toggles.Music:
					GameSettings.EnableMusic (!param);
					break;
				case Toggles.Sounds:
					GameSettings.EnableSounds (!param);
					break;
				case Toggles.Vibro:
					GameSettings.EnableVibro (!param);
					break;
				}
			}
		}
	}
}
