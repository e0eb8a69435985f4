using System;

namespace FenveFen
{
	/// <summary>
	/// The bridge between the game's side of the ads (ManagerGoogle) and AdsManager: the game raises
	/// its requests here, AdsManager takes them and sends its answers back the same way.
	/// </summary>
	public static class AdsInterop
	{
		public enum AdPosition
		{
			Undefined,
			Top_Left,
			Top_Centered,
			Top_Right,
			Middle_Left,
			Middle_Centered,
			Middle_Right,
			Bottom_Left,
			Bottom_Centered,
			Bottom_Right
		}

		/// <summary>
		/// A banner's size in dp, as the ad networks take it.
		/// </summary>
		public class AdSize
		{
			public static readonly AdSize Standard_banner_320x50 = new AdSize(320, 50);

			public readonly int width;
			public readonly int height;

			public AdSize(int w, int h)
			{
				width = w;
				height = h;
			}
		}

		#region Requests

		/// <summary>
		/// The parameter asks for home ads.
		/// </summary>
		public static event Action<bool> OnShowBannerAd;
		public static event Action OnHideBannerAd;
		public static event Action<bool> OnShowNativeAd;
		public static event Action OnHideNativeAd;
		public static event Action<AdPosition, AdSize> OnRefreshBannerAd;
		public static event Action<AdPosition, AdSize> OnRefreshNativeAd;
		/// <summary>
		/// ads_enabled, children_tagged, for_families.
		/// </summary>
		public static event Action<bool, bool, bool> OnInitialiseAds;
		public static event Action<bool> OnShowInterstitialAd;
		public static event Action<bool> OnShowRewarded;
		public static event Action OnDisableAds;
		public static event Action OnEnableAds;

		public static void InitialiseAds(bool ads_enabled, bool children_tagged, bool for_families)
		{
			if (OnInitialiseAds != null)
				OnInitialiseAds(ads_enabled, children_tagged, for_families);
		}

		public static void ShowBannerAd(bool use_home_ads)
		{
			if (OnShowBannerAd != null)
				OnShowBannerAd(use_home_ads);
		}

		public static void HideBannerAd()
		{
			if (OnHideBannerAd != null)
				OnHideBannerAd();
		}

		public static void RefreshBannerAd(AdPosition ad_pos, AdSize ad_size)
		{
			if (OnRefreshBannerAd != null)
				OnRefreshBannerAd(ad_pos, ad_size);
		}

		public static void ShowNativeAd(bool use_home_ads)
		{
			if (OnShowNativeAd != null)
				OnShowNativeAd(use_home_ads);
		}

		public static void HideNativeAd()
		{
			if (OnHideNativeAd != null)
				OnHideNativeAd();
		}

		public static void RefreshNativeAd(AdPosition ad_pos, AdSize ad_size)
		{
			if (OnRefreshNativeAd != null)
				OnRefreshNativeAd(ad_pos, ad_size);
		}

		/// <summary>
		/// With nobody to show it, the ad is answered closed at once, so a caller waiting for the
		/// close goes on.
		/// </summary>
		public static void ShowInterstitialAd(bool use_home_ads)
		{
			if (OnShowInterstitialAd != null)
				OnShowInterstitialAd(use_home_ads);
			else
				InterstitialClosed();
		}

		public static void ShowRewarded(bool use_home_ads)
		{
			if (OnShowRewarded != null)
				OnShowRewarded(use_home_ads);
			else
				RewardedClosed();
		}

		public static void DisableAds()
		{
			if (OnDisableAds != null)
				OnDisableAds();
		}

		public static void EnableAds()
		{
			if (OnEnableAds != null)
				OnEnableAds();
		}

		#endregion

		#region Answers

		/// <summary>
		/// The network's name and whether it has that format ready.
		/// </summary>
		public static event Action<string, bool> OnBannerAvailable;
		public static event Action<string, bool> OnInterstitialAvailable;
		public static event Action<string, bool> OnNativeAvailable;
		public static event Action<string, bool> OnRewardedAvailable;

		public static event Action OnInterstitialShown;
		public static event Action OnInterstitialClosed;
		public static event Action OnRewardedShown;
		public static event Action OnRewardedClosed;
		public static event Action OnRewardedCompleted;

		public static void BannerEvent(string net, bool available)
		{
			if (OnBannerAvailable != null)
				OnBannerAvailable(net, available);
		}

		public static void InterstitialEvent(string net, bool available)
		{
			if (OnInterstitialAvailable != null)
				OnInterstitialAvailable(net, available);
		}

		public static void NativeEvent(string net, bool available)
		{
			if (OnNativeAvailable != null)
				OnNativeAvailable(net, available);
		}

		public static void RewardedEvent(string net, bool available)
		{
			if (OnRewardedAvailable != null)
				OnRewardedAvailable(net, available);
		}

		public static void InterstitialShown()
		{
			if (OnInterstitialShown != null)
				OnInterstitialShown();
		}

		public static void InterstitialClosed()
		{
			if (OnInterstitialClosed != null)
				OnInterstitialClosed();
		}

		public static void RewardedShown()
		{
			if (OnRewardedShown != null)
				OnRewardedShown();
		}

		public static void RewardedClosed()
		{
			if (OnRewardedClosed != null)
				OnRewardedClosed();
		}

		public static void RewardedCompleted()
		{
			if (OnRewardedCompleted != null)
				OnRewardedCompleted();
		}

		#endregion
	}
}
