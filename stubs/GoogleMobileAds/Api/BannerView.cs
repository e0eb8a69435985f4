// A stand-in for the Google Mobile Ads plug-in: the banner and the native-style banner, views laid over the game.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
	/// <summary>
	/// A view that is on the screen while it is both loaded and shown: Show before the load lands
	/// shows it when it lands. Each time it appears or goes it is logged.
	/// </summary>
	public abstract class AdView
	{
		public event EventHandler<EventArgs> OnAdLoaded;
		public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

		readonly string kind;
		readonly string ad_unit_id;
		readonly string place;
		bool loaded;
		bool shown;
		bool destroyed;

		protected AdView(string kind, string ad_unit_id, AdSize size, AdPosition position)
			: this(kind, ad_unit_id, size, position.ToString())
		{
		}

		/// <summary>
		/// x and y in dp from the top left corner of the screen.
		/// </summary>
		protected AdView(string kind, string ad_unit_id, AdSize size, int x, int y)
			: this(kind, ad_unit_id, size, "(" + x + ", " + y + ")")
		{
		}

		AdView(string kind, string ad_unit_id, AdSize size, string place)
		{
			this.kind = kind;
			this.ad_unit_id = ad_unit_id;
			this.place = size.Width + "x" + size.Height + " at " + place;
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
					if (shown)
						Debug.Log("Ads: showing " + kind + " " + ad_unit_id + " " + place);
					if (OnAdLoaded != null)
						OnAdLoaded(this, EventArgs.Empty);
				}
				else if (OnAdFailedToLoad != null)
				{
					OnAdFailedToLoad(this, new AdFailedToLoadEventArgs { Message = error });
				}
			});
		}

		public void Show()
		{
			if (destroyed || shown)
				return;
			shown = true;
			if (loaded)
				Debug.Log("Ads: showing " + kind + " " + ad_unit_id + " " + place);
		}

		public void Hide()
		{
			if (shown && loaded)
				Debug.Log("Ads: hiding " + kind + " " + ad_unit_id);
			shown = false;
		}

		public void Destroy()
		{
			Hide();
			destroyed = true;
		}
	}

	public class BannerView : AdView
	{
		public BannerView(string ad_unit_id, AdSize size, AdPosition position)
			: base("banner", ad_unit_id, size, position)
		{
		}

		public BannerView(string ad_unit_id, AdSize size, int x, int y)
			: base("banner", ad_unit_id, size, x, y)
		{
		}
	}

	public class NativeExpressAdView : AdView
	{
		public NativeExpressAdView(string ad_unit_id, AdSize size, AdPosition position)
			: base("native", ad_unit_id, size, position)
		{
		}

		public NativeExpressAdView(string ad_unit_id, AdSize size, int x, int y)
			: base("native", ad_unit_id, size, x, y)
		{
		}
	}
}
