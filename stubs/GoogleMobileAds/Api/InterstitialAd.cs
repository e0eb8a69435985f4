// A stand-in for the Google Mobile Ads plug-in: the full-screen ads, interstitial and rewarded.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
	/// <summary>
	/// Loaded once, shown once: after Show it is no longer loaded. A shown ad opens and is closed by
	/// the user on the next frame; a rewarded one earns its reward in between.
	/// </summary>
	public abstract class FullScreenAd
	{
		public event EventHandler<EventArgs> OnAdLoaded;
		public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
		public event EventHandler<EventArgs> OnAdOpening;
		public event EventHandler<EventArgs> OnAdClosed;

		readonly string kind;
		readonly string ad_unit_id;
		bool loaded;
		protected bool destroyed;

		protected FullScreenAd(string kind, string ad_unit_id)
		{
			this.kind = kind;
			this.ad_unit_id = ad_unit_id;
		}

		public void LoadAd(AdRequest request)
		{
			AdService.AnswerNextFrame(() =>
			{
				if (destroyed)
					return;
				string error = AdService.GetLoadError(ad_unit_id);
				if (error == null)
				{
					loaded = true;
					if (OnAdLoaded != null)
						OnAdLoaded(this, EventArgs.Empty);
				}
				else if (OnAdFailedToLoad != null)
				{
					OnAdFailedToLoad(this, new AdFailedToLoadEventArgs { Message = error });
				}
			});
		}

		public bool IsLoaded()
		{
			return loaded && !destroyed;
		}

		/// <summary>
		/// Once shown, the ad is seen through to its close even if it is destroyed meanwhile.
		/// </summary>
		public void Show()
		{
			if (!IsLoaded())
				return;
			loaded = false;
			Debug.Log("Ads: showing " + kind + " " + ad_unit_id);
			AdService.AnswerNextFrame(() =>
			{
				if (OnAdOpening != null)
					OnAdOpening(this, EventArgs.Empty);
				Watched();
				Debug.Log("Ads: " + kind + " " + ad_unit_id + " closed by the user");
				if (OnAdClosed != null)
					OnAdClosed(this, EventArgs.Empty);
			});
		}

		protected virtual void Watched()
		{
		}
	}

	public class InterstitialAd : FullScreenAd
	{
		public InterstitialAd(string ad_unit_id)
			: base("interstitial", ad_unit_id)
		{
		}

		public void Destroy()
		{
			destroyed = true;
		}
	}

	public class RewardedAd : FullScreenAd
	{
		public event EventHandler<EventArgs> OnUserEarnedReward;

		public RewardedAd(string ad_unit_id)
			: base("rewarded", ad_unit_id)
		{
		}

		protected override void Watched()
		{
			if (OnUserEarnedReward != null)
				OnUserEarnedReward(this, EventArgs.Empty);
		}
	}
}
