using System.Collections.Generic;
using UnityEngine;

namespace FenveFen
{
	/// <summary>
	/// House ads: AdMob units that promote the maker's other apps. Each load of a format takes one of
	/// the ids HomeAdsSettings handed over for it, at random; a format with none uses its HOMEADS_ id
	/// from AdsSettings.
	/// </summary>
	public class HomeAdsProvider : GoogleAdsProvider, IHomeAdsProvider
	{
		Dictionary<ProviderParams, string[]> home_ids = new Dictionary<ProviderParams, string[]>();

		public override AdNetwork GetNetworkType()
		{
			return AdNetwork.HomeAds;
		}

		protected override ProviderParams GetBannerParam()
		{
			return ProviderParams.HOMEADS_BANNER_ID;
		}

		protected override ProviderParams GetInterstitialParam()
		{
			return ProviderParams.HOMEADS_INTERSTITIAL_ID;
		}

		protected override ProviderParams GetRewardedParam()
		{
			return ProviderParams.HOMEADS_REWARDED_ID;
		}

		protected override ProviderParams GetNativeParam()
		{
			return ProviderParams.HOMEADS_NATIVE_ID;
		}

		public void SetHomeAdsIDs(ProviderParams param, string[] ids)
		{
			LogMessage("SetHomeAdsIDs " + param + " " + ids.ConvertToString());
			home_ids[param] = ids;
		}

		bool HasHomeIDs(ProviderParams param)
		{
			string[] ids;
			return home_ids.TryGetValue(param, out ids) && ids != null && ids.Length > 0;
		}

		string GetHomeID(ProviderParams param, string fallback)
		{
			if (!HasHomeIDs(param))
				return fallback;
			var ids = home_ids[param];
			return ids[Random.Range(0, ids.Length)];
		}

		protected override string GetBannerID()
		{
			return GetHomeID(GetBannerParam(), base.GetBannerID());
		}

		protected override string GetInterstitialID()
		{
			return GetHomeID(GetInterstitialParam(), base.GetInterstitialID());
		}

		protected override string GetRewardedID()
		{
			return GetHomeID(GetRewardedParam(), base.GetRewardedID());
		}

		protected override string GetNativeID()
		{
			return GetHomeID(GetNativeParam(), base.GetNativeID());
		}

		/// <summary>
		/// The base loads the formats AdsSettings has an id for; a format that has only house ids
		/// is loaded here.
		/// </summary>
		protected override void ProcessParams(object settings)
		{
			base.ProcessParams(settings);

			if (string.IsNullOrEmpty(banner_id) && HasHomeIDs(GetBannerParam()))
				LoadBanner(true);
			if (string.IsNullOrEmpty(interstitial_id) && HasHomeIDs(GetInterstitialParam()))
				LoadInterstitial(true);
			if (string.IsNullOrEmpty(rewarded_id) && HasHomeIDs(GetRewardedParam()))
				LoadRewardedVideoAd(true);
			if (string.IsNullOrEmpty(native_id) && HasHomeIDs(GetNativeParam()))
				LoadNativeAd(true);
		}
	}
}
