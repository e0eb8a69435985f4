/*
 * Shows and hides a rating prompt panel and opens a store page. Init hides the panel and stores a
 * flag under ask_key in PlayerPrefs; AskRate shows the panel only while need_ask is true, RateNow
 * clears that flag, and RateLater and GoToRate just close the panel.
 */
using UnityEngine;

public class RateMeDialog : MonoBehaviour {
	public static RateMeDialog Instance;

	public GameObject dialog;
	private bool enable;
	
	private bool need_ask;
	public string package_name;
	private string ask_key = "need_ask";

	void Awake() {
		Instance = this;
	}

	void Start () {
		Init ();
	}

	public void Init () {
		enable = false;
		dialog.SetActive (false);

		if (PlayerPrefs.HasKey (ask_key)) {
			need_ask = false;
			return;
		}

		need_ask = false;
		PlayerPrefs.SetInt (ask_key, need_ask ? 1 : 0);
	}

	public bool IsEnabled () {
		return enable;
	}

	public void EnableDialog (bool _enable) {
		enable = _enable;
		dialog.SetActive (enable);
	}

	public void AskRate () {
		EnableDialog (need_ask);
	}

	public void RateLater () {
		EnableDialog (false);
	}

	public void RateNow () {
		need_ask = false;
		PlayerPrefs.SetInt (ask_key, need_ask ? 1 : 0);
		Application.OpenURL("market://details?id=com.example.shoppinggame");
		EnableDialog (false);
	}

	public void GoToRate () {
		// package_name comes from the Inspector and fills the page address.
		Application.OpenURL (string.Format ("market://details?id={0}", package_name));
		EnableDialog (false);
	}
}
