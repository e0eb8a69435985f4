/*
 * Ties a toggle to one language: it hides itself if that language is not available, turns on in
 * Start when it is the current language, and switches the language when the user turns it on
 * afterwards.
 */
using UnityEngine;
using UnityEngine.UI;

namespace FenveFen {
	public class LangToggle : ToggleButton
	{
		public Languages.Language lang;
		private bool initialized = false;

		protected override void OnValueChanged (bool param)
		{
			if (initialized)
			{
				if(param) {
					SetLanguage ();
				}
			}
		}

		protected override void Awake ()
		{
			if (!Languages.languages.ContainsKey (lang)) {
				gameObject.SetActive (false);
			} else {
				base.Awake();
			}
		}

		/// <summary>
		/// Переключаем язык.
		/// </summary>
		void SetLanguage ()
		{
			Languages.SetLanguage (lang);
		}

		void Start () {
			if (Languages.GetLanguage () == lang) {
				SetToggle (true);
			}
			initialized = true;
		}
	}
}
