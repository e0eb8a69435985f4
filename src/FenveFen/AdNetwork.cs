namespace FenveFen
{
	/// <summary>
	/// The ad networks AdsManager can take providers for; AdsSettings orders them.
	/// </summary>
	public enum AdNetwork
	{
		NeatPlug,
		GoogleAds,
		HomeAds
	}
}
