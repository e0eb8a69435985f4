namespace FenveFen
{
	/// <summary>
	/// AdMob as the NeatPlug plug-in served it. That plug-in can't be had, so its ids are served
	/// through the same Google Mobile Ads calls; only the network and its params are its own.
	/// </summary>
	public class NeatPlugProvider : GoogleAdsProvider
	{
		public override AdNetwork GetNetworkType()
		{
			return AdNetwork.NeatPlug;
		}

		protected override ProviderParams GetBannerParam()
		{
			return ProviderParams.NEATPLUG_BANNER_ID;
		}

		protected override ProviderParams GetInterstitialParam()
		{
			return ProviderParams.NEATPLUG_INTERSTITIAL_ID;
		}

		protected override ProviderParams GetRewardedParam()
		{
			return ProviderParams.NEATPLUG_REWARDED_ID;
		}

		protected override ProviderParams GetNativeParam()
		{
			return ProviderParams.NEATPLUG_NATIVE_ID;
		}
	}
}
