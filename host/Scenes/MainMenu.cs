using System;
using FenveFen;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
	public static partial class SceneBuilders
	{
		/// <summary>
		/// The menu: the sliding logo and the car, and a canvas with the play button, the settings
		/// panel (sound, vibration and language), the quit menu, the rate-me dialogue, the store and
		/// web buttons, the remove-ads button and the banner panel.
		/// </summary>
		public static void MainMenu()
		{
			Make.Camera();
			var menu = Make.Object("Menu").AddComponent<MenuController>();
			menu.peppaLogo = Make.Object("Logo", null, 0, 9);
			Make.Renderer(menu.peppaLogo, Make.Sprite("Logo", 6, 3));
			menu.car = Make.Object("Car", null, -5, -3);
			Make.Renderer(menu.car, Make.Sprite("Car", 3, 2));

			var canvas = Make.UI("Canvas", null, 0, 0, Screen.width, Screen.height).transform;
			var banner = Make.UI("BannerPanel", canvas, 0, 0, 0, 0).AddComponent<BannerPanelController>();
			// A new screen size re-lays out the banner panel (its Margin setter does).
			canvas.gameObject.AddComponent<RectTransformUpdater>().OnDimensionsChanged.AddListener(() => banner.Margin = 0.2f);

			var play = Make.Button("Play", canvas, null, 0, -150);
			play.gameObject.AddComponent<ButtonClickSound>();
			play.gameObject.AddComponent<GoToSceneButton>().target = Scenes.Playground;
			MenuLabel("PlayLabel", play.transform, LanguageText.AliasNames.play_btn);

			MenuSettings(canvas);
			MenuRateMe(canvas);
			var like = Make.Button("Like", canvas, null, -560, -300);
			like.onClick.AddListener(like.gameObject.AddComponent<LikeButton>().Action);
			Make.Button("WebSite", canvas, null, -440, -300).gameObject.AddComponent<OpenURL>();
			var removeAds = Make.Button("RemoveAds", canvas, null, 560, 300);
			removeAds.gameObject.AddComponent<PurchaseButton>();
			MenuLabel("RemoveAdsLabel", removeAds.transform, LanguageText.AliasNames.disable_ads_btn);
			MenuQuit(canvas);
		}

		static Text MenuLabel(string name, Transform parent, LanguageText.AliasNames alias, float x = 0, float y = 0)
		{
			var label = Make.Label(name, parent, "", x, y);
			label.gameObject.AddComponent<LanguageText>().alias = alias;
			return label;
		}

		/// <summary>
		/// The settings button, and the panel with its blocker, the sound, vibration (and hidden
		/// music) toggles, the language button and the sliding list of languages.
		/// </summary>
		static void MenuSettings(Transform canvas)
		{
			var settings = Make.Object("SettingsPanel", canvas).AddComponent<SettingsPanel>();
			var button = Make.Button("Settings", canvas, settings.OpenSettingsPannel, 560, -300);
			button.gameObject.AddComponent<ButtonClickSound>();

			settings.blocker = Make.UI("Blocker", settings.transform, 0, 0, Screen.width, Screen.height);
			settings.blocker.AddComponent<Image>().color = new Color(0, 0, 0, 0.5f);
			settings.blocker.AddComponent<CanvasBlocker>();
			settings.pannel = (RectTransform)Make.UI("SettingsPannel", settings.transform, 0, 0, 600, 400).transform;
			settings.pannel.gameObject.AddComponent<Image>().sprite = Make.Sprite("SettingsBack", 6, 4);
			MenuLabel("SettingsTitle", settings.pannel, LanguageText.AliasNames.game_label, 0, 160);

			MenuToggle("MusicToggle", settings.pannel, AudioToggle.Toggles.Music, -200);
			MenuToggle("SoundsToggle", settings.pannel, AudioToggle.Toggles.Sounds, -100);
			MenuToggle("VibroToggle", settings.pannel, AudioToggle.Toggles.Vibro, 0);

			// The list rests at its holder (Init puts it at local zero) and slides down by its height.
			var holder = Make.UI("LangHolder", settings.pannel, 150, -20, 120, 300);
			var slider = Make.UI("LangPanel", holder.transform, 0, 0, 120, 300);
			var sliding = slider.AddComponent<SlidingPanel>();
			sliding.slide_direction = new Vector2(0, -1);
			var scroll = Make.UI("LangScroll", slider.transform, 0, 0, 120, 300).AddComponent<ScrollRect>();
			scroll.content = (RectTransform)Make.UI("LangContent", scroll.transform, 0, 0, 120, 600).transform;
			var group = scroll.content.gameObject.AddComponent<ToggleGroup>();
			var langs = (Languages.Language[])Enum.GetValues(typeof(Languages.Language));
			var icons = new Sprite[langs.Length];
			for (int i = 0; i < langs.Length; i++)
			{
				icons[i] = Make.Sprite(langs[i].ToString());
				var go = Make.UI(langs[i].ToString(), scroll.content, 0, 270 - i * 60, 100, 50);
				var flag = go.AddComponent<Image>();
				flag.sprite = icons[i];
				var toggle = go.AddComponent<Toggle>();
				toggle.targetGraphic = flag;
				toggle.group = group;
				go.AddComponent<ButtonClickSound>();
				go.AddComponent<LangToggle>().lang = langs[i];
			}

			var lang = Make.Button("LangButton", settings.pannel, sliding.ShowMenu, 150, 0);
			lang.gameObject.AddComponent<Image>();
			lang.gameObject.AddComponent<LangButton>().lang_array = icons;
			sliding.Rotator = (RectTransform)Make.UI("LangArrow", lang.transform, 40, 0, 20, 20).transform;
		}

		static void MenuToggle(string name, Transform parent, AudioToggle.Toggles type, float x)
		{
			var go = Make.UI(name, parent, x, 0, 80, 80);
			go.AddComponent<Image>().sprite = Make.Sprite(name, 0.8f, 0.8f);
			go.AddComponent<Toggle>();
			go.AddComponent<ButtonClickSound>();
			go.AddComponent<AudioToggle>().ToggleType = type;
		}

		/// <summary>
		/// The rate-me button and its dialogue (hidden by RateMeDialog.Init).
		/// </summary>
		static void MenuRateMe(Transform canvas)
		{
			var rate = Make.Object("RateMeDialog", canvas).AddComponent<RateMeDialog>();
			rate.package_name = Application.bundleIdentifier;
			rate.dialog = Make.UI("RateDialog", rate.transform, 0, 0, 500, 300);
			rate.dialog.AddComponent<Image>().sprite = Make.Sprite("RateDialog", 5, 3);
			Make.Button("RateNow", rate.dialog.transform, rate.RateNow, -150, -100);
			Make.Button("RateLater", rate.dialog.transform, rate.RateLater, 0, -100);
			Make.Button("GoToRate", rate.dialog.transform, rate.GoToRate, 150, -100);

			var button = Make.Button("RateMe", canvas, null, -560, 300);
			button.onClick.AddListener(button.gameObject.AddComponent<ShowRateMe>().Action);
			MenuLabel("RateLabel", button.transform, LanguageText.AliasNames.rate_btn);
		}

		/// <summary>
		/// The quit menu: a dark back panel and a panel that slides in from above with OK and
		/// Cancel. Escape reaches it through the persistent KeyListener.
		/// </summary>
		static void MenuQuit(Transform canvas)
		{
			var go = Make.UI("QuitMenu", canvas, 0, 0, Screen.width, Screen.height);
			var quit = go.AddComponent<QuitMenu>();
			quit.PanelRaycaster = go.AddComponent<GraphicRaycaster>();
			quit.BackObject = Make.UI("QuitBack", go.transform, 0, 0, Screen.width, Screen.height);
			quit.BackPanel = quit.BackObject.AddComponent<Image>();
			quit.QuitMenuPanel = (RectTransform)Make.UI("QuitPanel", quit.BackObject.transform, 0, 0, 500, 300).transform;
			MenuLabel("ExitLabel", quit.QuitMenuPanel, LanguageText.AliasNames.exit_label, 0, 80);
			Make.Button("QuitOK", quit.QuitMenuPanel, quit.OkPressed, -100, -80);
			Make.Button("QuitCancel", quit.QuitMenuPanel, quit.CancelPressed, 100, -80);
		}
	}
}
