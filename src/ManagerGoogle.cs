using System;
using UnityEngine;
using FenveFen;

/// <summary>
/// The game's side of the ads: asks for them through AdsInterop (AdsManager takes the requests)
/// and tells the game when a full-screen ad was shown and closed, and when ads go off or on.
/// </summary>
public class ManagerGoogle : MonoBehaviour
{
	const string disable_admob_key = "ManagerGoogle:DisableAdmob";

	public static ManagerGoogle Instance;

	public static event Action<bool> OnAdsEnabled;
	public static event Action OnInterstitialShown;
	public static event Action OnInterstitialClosed;

	public bool tagged_for_children = true;
	public bool designed_for_families = true;

	bool admob_enabled = true;
	bool banner_shown;
	AdsInterop.AdPosition banner_pos = SceneLoaderSettings.small_banner_default_pos;
	AdsInterop.AdSize banner_size = SceneLoaderSettings.small_banner_default_size;

	void Awake()
	{
		// The first instance wins and survives scene loads; a later copy destroys its object.
		if (Instance == null)
		{
			Instance = this;
			DontDestroyOnLoad(gameObject);

			admob_enabled = PlayerPrefs.GetInt(disable_admob_key, 0) == 0;
		}
		else
		{
			Destroy(gameObject);
		}
	}

	void OnEnable()
	{
		if (Instance == this)
		{
			AdsInterop.OnInterstitialShown += InterShown;
			AdsInterop.OnInterstitialClosed += InterClosed;
		}
	}

	void OnDisable()
	{
		AdsInterop.OnInterstitialShown -= InterShown;
		AdsInterop.OnInterstitialClosed -= InterClosed;
	}

	/// <summary>
	/// By Start every Awake and OnEnable of the scene has run, so AdsManager is listening.
	/// </summary>
	void Start()
	{
		if (Instance == this)
			AdsInterop.InitialiseAds(admob_enabled, tagged_for_children, designed_for_families);
	}

	void InterShown()
	{
		if (OnInterstitialShown != null)
			OnInterstitialShown();
	}

	void InterClosed()
	{
		if (OnInterstitialClosed != null)
			OnInterstitialClosed();
	}

	public void ShowSmallBanner()
	{
		banner_shown = true;
		AdsInterop.ShowBannerAd(false);
	}

	/// <summary>
	/// The banner has no hide animation, so it goes at once either way.
	/// </summary>
	public void HideSmallBanner(bool instant)
	{
		banner_shown = false;
		AdsInterop.HideBannerAd();
	}

	public void RefreshSmallBanner(AdsInterop.AdPosition pos, AdsInterop.AdSize size)
	{
		banner_pos = pos;
		banner_size = size;
		AdsInterop.RefreshBannerAd(pos, size);
	}

	public void ShowNativeBanner()
	{
		AdsInterop.ShowNativeAd(false);
	}

	public void HideNativeBanner(bool instant)
	{
		AdsInterop.HideNativeAd();
	}

	public void RefreshNativeBanner(AdsInterop.AdPosition pos, AdsInterop.AdSize size)
	{
		AdsInterop.RefreshNativeAd(pos, size);
	}

	/// <summary>
	/// Always ends in OnInterstitialClosed: AdsManager answers closed at once when no provider
	/// has an ad, and so does AdsInterop when nobody listens. Every caller passes false for both
	/// flags: the ad is asked for once, with no retry and no queue.
	/// </summary>
	public void ShowFullscreenBanner(bool show_if_fail, bool add_to_queue)
	{
		AdsInterop.ShowInterstitialAd(false);
	}

	/// <summary>
	/// The small banner's size in screen pixels while it is asked to show and ads are on, else zero.
	/// </summary>
	public Vector2 GetBannerSizeInPX()
	{
		if (!banner_shown || !admob_enabled)
			return Vector2.zero;

		// Ad sizes are in dp, 160 of which make an inch.
		float px_per_dp = Screen.dpi > 0 ? Screen.dpi / 160f : 1f;
		return new Vector2(banner_size.width * px_per_dp, banner_size.height * px_per_dp);
	}

	public AdsInterop.AdPosition GetAdPos()
	{
		return banner_pos;
	}

	public void DisableAdmob()
	{
		SetAdmobEnabled(false);
	}

	public void EnableAdmob()
	{
		SetAdmobEnabled(true);
	}

	void SetAdmobEnabled(bool enabled)
	{
		admob_enabled = enabled;
		PlayerPrefs.SetInt(disable_admob_key, enabled ? 0 : 1);
		PlayerPrefs.Save();

		if (enabled)
			AdsInterop.EnableAds();
		else
			AdsInterop.DisableAds();

		if (OnAdsEnabled != null)
			OnAdsEnabled(enabled);
	}
}
