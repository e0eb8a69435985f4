namespace FenveFen
{
	/// <summary>
	/// The ad unit ids of each network, named NETWORK_FORMAT_ID (MediationTest matches on the endings).
	/// </summary>
	public enum ProviderParams
	{
		NEATPLUG_BANNER_ID,
		NEATPLUG_INTERSTITIAL_ID,
		NEATPLUG_REWARDED_ID,
		NEATPLUG_NATIVE_ID,

		GOOGLEADS_BANNER_ID,
		GOOGLEADS_INTERSTITIAL_ID,
		GOOGLEADS_REWARDED_ID,
		GOOGLEADS_NATIVE_ID,

		HOMEADS_BANNER_ID,
		HOMEADS_INTERSTITIAL_ID,
		HOMEADS_REWARDED_ID,
		HOMEADS_NATIVE_ID
	}
}
