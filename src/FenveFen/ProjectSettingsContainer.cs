using System;

namespace FenveFen {
	/// <summary>
	/// The project's settings: debug logging of the ads and billing managers, ad ids per platform
	/// (AdsSettings holds the ids in use, so these lists are empty) and the order of the ad networks.
	/// </summary>
	[Serializable]
	public class ProjectSettingsContainer {
		[Serializable]
		public class ProviderSettings {
			public ProviderParams param;
			public string value;
		}

		public bool ads_manager_debug = false;
		public bool billing_manager_debug = false;
		public ProviderSettings[] android_provider_settings = new ProviderSettings[0];
		public ProviderSettings[] ios_provider_settings = new ProviderSettings[0];
		public AdNetwork[] providers_order = { AdNetwork.NeatPlug, AdNetwork.HomeAds };
	}
}
