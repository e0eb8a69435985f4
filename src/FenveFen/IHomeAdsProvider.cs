namespace FenveFen
{
	/// <summary>
	/// A provider of house ads, whose ad unit ids HomeAdsSettings hands over per format.
	/// </summary>
	public interface IHomeAdsProvider : IAdProvider
	{
		void SetHomeAdsIDs(ProviderParams param, string[] ids);
	}
}
