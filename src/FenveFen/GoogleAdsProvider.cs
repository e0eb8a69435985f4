using System;
using GoogleMobileAds.Api;
using UnityEngine;

namespace FenveFen
{
	/// <summary>
	/// AdMob through the Google Mobile Ads plug-in. The plug-in may raise its events off the main
	/// thread, so each is handed to UnityMainThreadDispatcher before it touches the provider.
	/// </summary>
	public class GoogleAdsProvider : AdProviderBase
	{
		BannerView banner_view;
		NativeExpressAdView native_view;
		InterstitialAd interstitial;
		RewardedAd rewarded;

		AdsInterop.AdPosition banner_pos = SceneLoaderSettings.small_banner_default_pos;
		AdsInterop.AdSize banner_size = SceneLoaderSettings.small_banner_default_size;
		AdsInterop.AdPosition native_pos = SceneLoaderSettings.native_default_pos;
		AdsInterop.AdSize native_size = SceneLoaderSettings.native_default_size;

		UnityMainThreadDispatcher dispatcher;

		public override AdNetwork GetNetworkType()
		{
			return AdNetwork.GoogleAds;
		}

		protected override ProviderParams GetBannerParam()
		{
			return ProviderParams.GOOGLEADS_BANNER_ID;
		}

		protected override ProviderParams GetInterstitialParam()
		{
			return ProviderParams.GOOGLEADS_INTERSTITIAL_ID;
		}

		protected override ProviderParams GetRewardedParam()
		{
			return ProviderParams.GOOGLEADS_REWARDED_ID;
		}

		protected override ProviderParams GetNativeParam()
		{
			return ProviderParams.GOOGLEADS_NATIVE_ID;
		}

		public override ProviderParams[] GetNecessaryParams()
		{
			return new ProviderParams[] { GetBannerParam(), GetInterstitialParam(), GetRewardedParam(), GetNativeParam() };
		}

		public override void Init(bool ads_enabled, bool children_tagged, bool for_families, object settings)
		{
			// Taken here, on the main thread, so the dispatcher exists before the plug-in's first event.
			dispatcher = UnityMainThreadDispatcher.Instance;

			// A new Init (MediationTest switches networks so) drops the ads of the last one.
			DestroyBanner();
			DestroyNative();
			DestroyInterstitial();
			rewarded = null;
			banner_ready = false;
			interstitial_ready = false;
			rewarded_ready = false;
			native_ready = false;

			base.Init(ads_enabled, children_tagged, for_families, settings);
		}

		/// <summary>
		/// Banners, natives and interstitials go; rewarded ads stay, as the player asks for those.
		/// </summary>
		public override void DisableAds()
		{
			if (!ads_enabled)
				return;
			ads_enabled = false;
			LogMessage("DisableAds");

			// Dropped without telling the listeners: AdsManager disables its providers one by one
			// and would show the next one's banner for a moment in between.
			DestroyBanner();
			DestroyNative();
			DestroyInterstitial();
			banner_ready = false;
			native_ready = false;
			interstitial_ready = false;
		}

		public override void EnableAds()
		{
			if (ads_enabled)
				return;
			ads_enabled = true;
			LogMessage("EnableAds");

			if (!string.IsNullOrEmpty(GetBannerID()))
				LoadBanner(true);
			if (!string.IsNullOrEmpty(GetInterstitialID()))
				LoadInterstitial(true);
			if (!string.IsNullOrEmpty(GetNativeID()))
				LoadNativeAd(true);
		}

		void OnMainThread(Action action)
		{
			dispatcher.Enqueue(action);
		}

		AdRequest CreateRequest()
		{
			return new AdRequest.Builder()
				.TagForChildDirectedTreatment(tagged_for_children)
				.AddExtra("is_designed_for_families", is_designed_for_families ? "true" : "false")
				.Build();
		}

		#region Banner

		protected override void RequestBanner(string id, bool forse)
		{
			LogMessage("RequestBanner " + id);
			last_banner_request = Time.time;
			banner_loading = true;

			DestroyBanner();
			BannerView view;
			int x, y;
			if (GetPoint(banner_pos, banner_size, out x, out y))
				view = new BannerView(id, new AdSize(banner_size.width, banner_size.height), x, y);
			else
				view = new BannerView(id, new AdSize(banner_size.width, banner_size.height), GetPlace(banner_pos));
			banner_view = view;

			// Answers of a view that has since been replaced are dropped.
			view.OnAdLoaded += (sender, args) => OnMainThread(() =>
			{
				if (view != banner_view)
					return;
				LogMessage("banner loaded");
				LogEvent("banner loaded");
				BannerReadyChanged(true);
			});
			view.OnAdFailedToLoad += (sender, args) => OnMainThread(() =>
			{
				if (view != banner_view)
					return;
				LogMessage("banner failed to load: " + args.Message);
				LogEvent("banner failed");
				BannerReadyChanged(false);
			});
			view.LoadAd(CreateRequest());
		}

		protected override void ShowBanner()
		{
			banner_visible = true;
			if (banner_view != null)
				banner_view.Show();
		}

		protected override void HideBanner()
		{
			banner_visible = false;
			if (banner_view != null)
				banner_view.Hide();
		}

		/// <summary>
		/// The banner is dropped and a new one loaded at once at the new place and size. Listeners
		/// hear of it when it has loaded: AdsManager refreshes its providers one by one and would
		/// show the next one's banner for a moment in between.
		/// </summary>
		public override void RefreshBannerAd(AdsInterop.AdPosition ad_pos, AdsInterop.AdSize ad_size)
		{
			LogMessage("RefreshBannerAd " + ad_pos + " " + ad_size.width + "x" + ad_size.height);
			banner_pos = ad_pos;
			banner_size = ad_size;
			banner_ready = false;
			LoadBanner(true);
		}

		void DestroyBanner()
		{
			if (banner_view != null)
			{
				banner_view.Destroy();
				banner_view = null;
			}
		}

		#endregion

		#region Native

		protected override void RequestNativeAd(string id, bool forse)
		{
			LogMessage("RequestNativeAd " + id);
			last_native_request = Time.time;
			native_loading = true;

			DestroyNative();
			NativeExpressAdView view;
			int x, y;
			if (GetPoint(native_pos, native_size, out x, out y))
				view = new NativeExpressAdView(id, new AdSize(native_size.width, native_size.height), x, y);
			else
				view = new NativeExpressAdView(id, new AdSize(native_size.width, native_size.height), GetPlace(native_pos));
			native_view = view;

			view.OnAdLoaded += (sender, args) => OnMainThread(() =>
			{
				if (view != native_view)
					return;
				LogMessage("native ad loaded");
				LogEvent("native loaded");
				NativeReadyChanged(true);
			});
			view.OnAdFailedToLoad += (sender, args) => OnMainThread(() =>
			{
				if (view != native_view)
					return;
				LogMessage("native ad failed to load: " + args.Message);
				LogEvent("native failed");
				NativeReadyChanged(false);
			});
			view.LoadAd(CreateRequest());
		}

		protected override void ShowNativeAd()
		{
			native_visible = true;
			if (native_view != null)
				native_view.Show();
		}

		protected override void HideNativeAd()
		{
			native_visible = false;
			if (native_view != null)
				native_view.Hide();
		}

		/// <summary>
		/// As RefreshBannerAd: a new native ad at the new place and size, heard of once loaded.
		/// </summary>
		public override void RefreshNativeAd(AdsInterop.AdPosition ad_pos, AdsInterop.AdSize ad_size)
		{
			LogMessage("RefreshNativeAd " + ad_pos + " " + ad_size.width + "x" + ad_size.height);
			native_pos = ad_pos;
			native_size = ad_size;
			native_ready = false;
			LoadNativeAd(true);
		}

		void DestroyNative()
		{
			if (native_view != null)
			{
				native_view.Destroy();
				native_view = null;
			}
		}

		#endregion

		#region Interstitial

		protected override void RequestInterstitial(string id, bool forse)
		{
			LogMessage("RequestInterstitial " + id);
			last_interstitial_request = Time.time;
			interstitial_loading = true;

			DestroyInterstitial();
			var ad = new InterstitialAd(id);
			interstitial = ad;

			ad.OnAdLoaded += (sender, args) => OnMainThread(() =>
			{
				if (ad != interstitial)
					return;
				LogMessage("interstitial loaded");
				LogEvent("interstitial loaded");
				InterstitialReadyChanged(true);
			});
			ad.OnAdFailedToLoad += (sender, args) => OnMainThread(() =>
			{
				if (ad != interstitial)
					return;
				LogMessage("interstitial failed to load: " + args.Message);
				LogEvent("interstitial failed");
				InterstitialReadyChanged(false);
			});
			ad.OnAdOpening += (sender, args) => OnMainThread(() =>
			{
				LogEvent("interstitial shown");
				InterstitialShown();
			});
			// A shown ad is always reported closed, even one replaced meanwhile, as the game waits
			// for it; only the current one is then used up and loaded anew.
			ad.OnAdClosed += (sender, args) => OnMainThread(() =>
			{
				LogEvent("interstitial closed");
				InterstitialClosed();
				if (ad == interstitial)
					InterstitialReadyChanged(false);
			});
			ad.LoadAd(CreateRequest());
		}

		public override bool ShowInterstitialAd()
		{
			if (!interstitial_ready || interstitial == null || !interstitial.IsLoaded())
				return false;
			LogMessage("ShowInterstitialAd");
			interstitial.Show();
			return true;
		}

		void DestroyInterstitial()
		{
			if (interstitial != null)
			{
				interstitial.Destroy();
				interstitial = null;
			}
		}

		#endregion

		#region Rewarded

		protected override void RequestRewardedAd(string id, bool forse)
		{
			LogMessage("RequestRewardedAd " + id);
			last_rewarded_request = Time.time;
			rewarded_loading = true;

			var ad = new RewardedAd(id);
			rewarded = ad;

			ad.OnAdLoaded += (sender, args) => OnMainThread(() =>
			{
				if (ad != rewarded)
					return;
				LogMessage("rewarded loaded");
				LogEvent("rewarded loaded");
				RewardedReadyChanged(true);
			});
			ad.OnAdFailedToLoad += (sender, args) => OnMainThread(() =>
			{
				if (ad != rewarded)
					return;
				LogMessage("rewarded failed to load: " + args.Message);
				LogEvent("rewarded failed");
				RewardedReadyChanged(false);
			});
			ad.OnAdOpening += (sender, args) => OnMainThread(() =>
			{
				LogEvent("rewarded shown");
				RewardedShown();
			});
			ad.OnUserEarnedReward += (sender, args) => OnMainThread(() =>
			{
				LogEvent("rewarded completed");
				RewardedCompleted();
			});
			ad.OnAdClosed += (sender, args) => OnMainThread(() =>
			{
				LogEvent("rewarded closed");
				RewardedClosed();
				if (ad == rewarded)
					RewardedReadyChanged(false);
			});
			ad.LoadAd(CreateRequest());
		}

		public override bool ShowRewardedAd()
		{
			if (!rewarded_ready || rewarded == null || !rewarded.IsLoaded())
				return false;
			LogMessage("ShowRewardedAd");
			rewarded.Show();
			return true;
		}

		#endregion

		#region Places

		static AdPosition GetPlace(AdsInterop.AdPosition pos)
		{
			switch (pos)
			{
				case AdsInterop.AdPosition.Top_Left:
					return AdPosition.TopLeft;
				case AdsInterop.AdPosition.Top_Centered:
					return AdPosition.Top;
				case AdsInterop.AdPosition.Top_Right:
					return AdPosition.TopRight;
				case AdsInterop.AdPosition.Middle_Centered:
					return AdPosition.Center;
				case AdsInterop.AdPosition.Bottom_Left:
					return AdPosition.BottomLeft;
				case AdsInterop.AdPosition.Bottom_Right:
					return AdPosition.BottomRight;
				default:
					return AdPosition.Bottom;
			}
		}

		/// <summary>
		/// The plug-in has no place for the middle of a side, so those two are given as a point in
		/// dp from the top left corner of the screen.
		/// </summary>
		static bool GetPoint(AdsInterop.AdPosition pos, AdsInterop.AdSize size, out int x, out int y)
		{
			float px_per_dp = Screen.dpi > 0 ? Screen.dpi / 160f : 1f;
			x = pos == AdsInterop.AdPosition.Middle_Right ? (int)(Screen.width / px_per_dp) - size.width : 0;
			y = (int)((Screen.height / px_per_dp - size.height) / 2f);
			return pos == AdsInterop.AdPosition.Middle_Left || pos == AdsInterop.AdPosition.Middle_Right;
		}

		#endregion
	}
}
