/*
 * Shows the current language's icon on the button image and updates it on each language change.
 * Icons come from lang_array and are mapped by sprite name to a language enum value, so each
 * sprite must be named exactly like an enum member. An editor context menu entry rebuilds one
 * language toggle per mapped icon under toggles_parrent.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace FenveFen {
	/// <summary>
	/// Класс обрабатывает выбор языка.
	/// </summary>
	[RequireComponent (typeof(Image))]
	public class LangButton : MonoBehaviour
	{
		/// <summary>
		/// массив иконок языка.
		/// </summary>
		public Sprite[] lang_array;
		/// <summary>
		/// Словарь иконок для языка.
		/// </summary>
		private Dictionary<Languages.Language, int> lang_icons;
		/// <summary>
		/// Image button.
		/// </summary>
		private Image img;
		public Transform toggles_parrent;
		public GameObject toggle_prefab;

		[ContextMenu("SpawnAllToggles")]
		private void SpawnToggles() {
			if (toggles_parrent != null && toggle_prefab != null) {
				if (lang_icons == null) {
					ParseIcons();
				}
				// Children are destroyed from the last index down, since DestroyImmediate removes
				// them at once and would shift the later indices.
				for (int i = toggles_parrent.childCount - 1; i >= 0; i--) {
					DestroyImmediate(toggles_parrent.GetChild(i).gameObject);
				}
				var tg = toggles_parrent.GetComponent<ToggleGroup>();
				// Dictionary order decides the spawn order; each toggle gets its icon sprite, its
				// language and the parent's toggle group when one is present.
				foreach (var pair in lang_icons) {
					var t = Instantiate(toggle_prefab);
					t.name = pair.Key.ToString();
					t.transform.SetParent(toggles_parrent);
					t.transform.localScale = Vector3.one;
					var toggle = t.GetComponent<Toggle>();
					if (toggle != null) {
						Image img = toggle.targetGraphic as Image;
						if (img != null) {
							img.sprite = GetLangSprite(pair.Key);
						}
						LangToggle langToggle = t.GetComponent<LangToggle>();
						if (langToggle != null) {
							langToggle.lang = pair.Key;
						}
						if (tg != null) {
							toggle.group = tg;
						}
					}
				}
			}
		}

		/// <summary>
		/// Обработка выбора языка.
		/// </summary>
		private void Awake ()
		{
			img = GetComponent<Image> ();
			ParseIcons ();
		}
		/// <summary>
		/// Считываем иконки языков в словарь.
		/// Получаем значения из языка, при этом названия языка имеют синтаксис в соответствии с именем иконки.
		/// </summary>
		private void ParseIcons ()
		{
			lang_icons = new Dictionary<Languages.Language, int > ();
			for (int i = 0; i < lang_array.Length; i++) {
				if (lang_array [i] != null) {
					// Enum.Parse throws for a sprite whose name matches no language, which stops
					// the parsing in Awake.
					Languages.Language lang = (Languages.Language)System.Enum.Parse (typeof(Languages.Language), lang_array [i].name);
					// With two sprites for one language, the first index wins and the later one is
					// only logged.
					if (!lang_icons.ContainsKey (lang)) {
						lang_icons.Add (lang, i);
					} else {
						Debug.Log ("Key duplicate " + lang + " icon name : " + lang_array [i].name);
					}
				}
			}
		}

		void OnEnable() {
			Languages.Language lang = Languages.GetLanguage ();
			SetSprite (lang);
			Languages.OnLangChange += SetSprite;
		}

		void OnDisable() {
			Languages.OnLangChange -= SetSprite;
		}

		private void SetSprite(Languages.Language lang) {
			// A language without an icon keeps the previous sprite instead of clearing it.
			if (lang_icons.ContainsKey (lang)) {
				img.sprite = GetLangSprite (lang);
			}
		}

		private Sprite GetLangSprite(Languages.Language lang) {
			Sprite result = null;
			if (lang_icons.ContainsKey (lang)) {
				result = lang_array[lang_icons[lang]];
			}
			if (result == null) {
				Debug.Log ("No lang icon for " + lang);
			}
			return result;
		}
	}
}
