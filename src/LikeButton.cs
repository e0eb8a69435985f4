using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Позволяет открыть страничку игры в маркете.
/// Используйте методы для получения имени.
/// </summary>
public class LikeButton : MonoBehaviour {

	/// <summary>
	/// Имя iOS билда.
	/// </summary>
	private string ios_app_bundle = string.Empty;

	/// <summary>
	/// Имя wp билда.
	/// </summary>
	private string wp_app_bundle = string.Empty;
	
	/// <summary>
	/// Ссылка для гугл плэя.
	/// </summary>
	private string android_makret_app_url = "market://details?id=";

	/// <summary>
	/// Ссылка для app store.
	/// </summary>
	private string ios_market_app_url = "itms-apps://itunes.apple.com/app/";
	
	/// <summary>
	/// Ссылка для windows store.
	/// </summary>
	private string wp_market_app_url = "ms-windows-store:navigate?appid=";

	/// <summary>
	/// Открывает URL в маркете.
	/// </summary>
	public void Action () {
		Application.OpenURL (GetAppMarketURL (GetAppBundle ()));
	}
	/// <summary>
	/// Получает <see cref="Application.bundleIdentifier"/> для гугл плэя и имя билда для остальных платформ.
	/// </summary>
	/// <returns>Строку имени, необходимого для перехода в маркет.</returns>
	public string GetAppBundle() {
		string res = string.Empty;
		switch (GetPlatform()) {
		case 0:
			res = Application.bundleIdentifier;
			break;
		case 1:
			res = ios_app_bundle;
			break;
		case 2:
			res = wp_app_bundle;
			break;
		}
		return res;
	}
	/// <summary>
	/// Добавляет к нужной ссылке маркета имя билда.
	/// </summary>
	/// <returns>Url адрес странички игры.</returns>
	/// <param name="app_alias">параметр , получаемый <see cref="GetAppBundle"/>.</param>
	public string GetAppMarketURL(string app_alias) {
		string res = string.Empty;
		switch (GetPlatform()) {
		case 0:
			res = android_makret_app_url + app_alias;
			break;
		case 1:
			res = ios_market_app_url + app_alias;
			break;
		case 2:
			res = wp_market_app_url + app_alias;
			break;
		}
		return res;
	}

	private int GetPlatform() {
		return 0;
	}
}
