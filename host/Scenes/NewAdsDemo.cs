using UnityEngine;
using UnityEngine.UI;

namespace Host
{
	public static partial class SceneBuilders
	{
		/// <summary>
		/// The ad mediation test: MediationTest with its network dropdown, the six buttons that move
		/// the banner (it wires them by name), the show and hide buttons with their labels, the
		/// go-to-game button and the log.
		/// </summary>
		public static void NewAdsDemo()
		{
			Make.Camera();
			var canvas = Make.UI("Canvas", null, 0, 0, Screen.width, Screen.height).transform;
			var test = Make.Object("MediationTest", canvas).AddComponent<MediationTest>();

			var dropdown = Make.UI("Network", test.transform, 0, 300, 300, 40).AddComponent<Dropdown>();
			dropdown.onValueChanged.AddListener(test.OnDropdownChange);

			string[] places = { "TopLeft", "TopCenter", "TopRight", "BottomLeft", "BottomCenter", "BottomRight" };
			test.navi_buttons = new Button[places.Length];
			for (int i = 0; i < places.Length; i++)
				test.navi_buttons[i] = Make.Button(places[i], canvas, null, -500 + (i % 3) * 500, i < 3 ? 200 : -200);

			test.inter_btn_lbl = Make.Label("InterLabel", Make.Button("ShowInter", canvas, test.ShowInter, -300, 100).transform);
			test.rewarded_btn_lbl = Make.Label("RewardedLabel", Make.Button("ShowRewarded", canvas, test.ShowRewarded, -300, 0).transform);
			test.banner_lbl = Make.Label("BannerLabel", Make.Button("ShowBanner", canvas, test.ShowBanner, 0, 100).transform, "Show banner");
			Make.Button("HideBanner", canvas, test.HideBanner, 0, 0);
			Make.Button("GoToGame", canvas, test.GoToGame, 300, 100);
			test.logger = Make.Label("Log", canvas, "", 300, -100);
		}
	}
}
