/*
 * Declares the contract each ad network meets: it names its network and the ad unit ids it needs,
 * starts with the ads-on and child and family flags plus a settings object, can switch ads off and
 * on, and shows or refreshes banner, native, interstitial and rewarded ads, reporting back through
 * events.
 */
using System;

namespace FenveFen
{
	/// <summary>
	/// One ad network as AdsManager and MediationTest drive it; AdProviderBase holds the shared part.
	/// </summary>
	public interface IAdProvider
	{
		event Action<AdNetwork, bool> OnBannerEvent;
		event Action<AdNetwork, bool> OnNativeEvent;
		event Action<AdNetwork, bool> OnInterstitialEvent;
		event Action<AdNetwork, bool> OnRewardedEvent;

		event Action<string> OnEventOccured;
		event Action<string, bool> OnMessageLogged;

		event Action OnInterstitialShown;
		event Action OnInterstitialClosed;
		event Action OnBannerReadyChanged;
		event Action OnNativeReadyChanged;
		event Action OnRewardedShown;
		event Action OnRewardedClosed;
		event Action OnRewardedCompleted;

		AdNetwork GetNetworkType();
		ProviderParams[] GetNecessaryParams();
		void SetRequestInterval(float interval);
		void Init(bool ads_enabled, bool children_tagged, bool for_families, object settings);

		void DisableAds();
		void EnableAds();

		bool IsBannerAdAvailable();
		/// <summary>
		/// Banner and native ads share one shape, an availability check, a show call and a refresh
		/// by position and size, while interstitial and rewarded ads are single calls that answer
		/// with a bool.
		/// </summary>
		void ShowBannerAd(bool show);
		void RefreshBannerAd(AdsInterop.AdPosition ad_pos, AdsInterop.AdSize ad_size);

		bool ShowInterstitialAd();
		bool ShowRewardedAd();

		bool IsNativeAdAvailable();
		void ShowNativeAd(bool show);
		void RefreshNativeAd(AdsInterop.AdPosition ad_pos, AdsInterop.AdSize ad_size);
	}
}
