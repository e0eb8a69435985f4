using UnityEngine;
using UnityEngine.UI;

namespace FenveFen {
	public class OpenURL : ButtonClickHandler {
		/// <summary>
		/// Ссылка для перехода в браузер.
		/// </summary>
		public string URL = "http://www.developer.example/";
		/// <summary>
		/// Переход в браузер по нажатию на кнопку.
		/// </summary>
		private void Action()
		{
			Application.OpenURL (URL);
		}

		protected override void OnButtonClick()
		{
			Action ();
		}
	}
}
