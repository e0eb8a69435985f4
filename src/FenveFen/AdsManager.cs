/*
 * Routes ad requests raised through AdsInterop to an ordered list of ad network providers, and
 * relays the providers' results and availability back through AdsInterop. The provider list comes
 * from AdsSettings and is rebuilt each time the component is enabled. Banner and native ads keep a
 * visibility flag and have at most one provider showing at a time; that choice is re-run on show,
 * hide, refresh and provider readiness changes. Interstitial and rewarded requests go to the first
 * provider that accepts them. A counter per ad type decides when the home ads provider is tried
 * first.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

namespace FenveFen
{
	public class AdsManager : MonoBehaviour
	{

		enum AdType
		{
			Banner,
			Interstitial,
			Rewarded,
			Native
		}

		/// <summary>
		/// Passed unchanged to every provider through SetRequestInterval when InitAds runs.
		/// </summary>
		public const float REQUEST_INTERVAL = 10;
		/// <summary>
		/// Receives every message from LogMessage, whether or not debug_mode is on; error messages
		/// arrive with a leading "~".
		/// </summary>
		public static Action<string> OnMessageLogged;
		public static AdsManager Instance;

		/// <summary>
		/// Stays null until Initialize runs in OnEnable, so InitAds and the show methods depend on
		/// OnEnable having run first.
		/// </summary>
		List<IAdProvider> ad_providers = null;

		/// <summary>
		/// Position of the home ads provider in ad_providers, or -1 when the list has none.
		/// </summary>
		int home_ads_index = -1;

		/// <summary>
		/// Pairs a show counter with the HomeAdsSettings parameter that holds its interval;
		/// CanUseHome compares the two.
		/// </summary>
		class HomeAdCounter
		{
			public int counter;
			public HomeAdsSettings.IntervalParams param;

			public HomeAdCounter( int _counter, HomeAdsSettings.IntervalParams _param )
			{
				counter = _counter;
				param = _param;
			}

			/// <summary>
			/// Declared with new rather than override, so it is used only when called through a
			/// HomeAdCounter reference.
			/// </summary>
			new public string ToString()
			{
				return param + " " + counter;
			}

			public void Increment()
			{
				counter++;
			}

			public void Set( int val )
			{
				counter = val;
			}
		}

		/// <summary>
		/// Keeps the first instance across scene loads and makes sure a DelayedCallHandler exists,
		/// adding one to this object if none is found. Any later instance logs a message and
		/// destroys its own GameObject.
		/// </summary>
		void Awake()
		{
			if( Instance == null )
			{
				Instance = this;
				GameObject.DontDestroyOnLoad( gameObject );

				DelayedCallHandler handler = FindObjectOfType<DelayedCallHandler>();

				if( handler == null )
					gameObject.AddComponent<DelayedCallHandler>();
			}
			else
			{
				LogMessage( "Not allowed multiple instances of AdsManager", false );

				Destroy( gameObject );
			}
		}

		public static bool debug_mode = false;

		/// <summary>
		/// Every AdType needs an entry, because CanUseHome and IncrementCounter index this
		/// dictionary directly and would throw on a missing key.
		/// </summary>
		Dictionary<AdType, HomeAdCounter> ad_counters = new Dictionary<AdType, HomeAdCounter>
		{
			{ AdType.Interstitial, new HomeAdCounter( 0, HomeAdsSettings.IntervalParams.HOME_INTERSTITIAL_INTERVAL )},
			{ AdType.Banner, new HomeAdCounter( 0, HomeAdsSettings.IntervalParams.HOME_BANNER_INTERVAL )},
			{ AdType.Native, new HomeAdCounter( 0, HomeAdsSettings.IntervalParams.HOME_NATIVE_INTERVAL )},
			{ AdType.Rewarded, new HomeAdCounter( 0, HomeAdsSettings.IntervalParams.HOME_REWARDED_INTERVAL )},
		};
		/// <summary>
		/// Stores the home ads choice from the last Show call, so later refresh and readiness
		/// updates reuse it.
		/// </summary>
		private bool banner_use_home_ads = false;
		private bool native_use_home_ads = false;

		/// <summary>
		/// Initialize must run before the listeners are attached, so that ad_providers exists when
		/// an AdsInterop event arrives. Enabling the component again rebuilds the providers and
		/// resets the counters.
		/// </summary>
		void OnEnable()
		{
			Initialize();

			SubscribeListeners();
		}

		void OnDisable()
		{
			UnsubscribeListeners();
		}

		/// <summary>
		/// Returns null for a network with no case here, and SetProviders then skips it.
		/// </summary>
		IAdProvider GetProvider( AdNetwork net )
		{
			IAdProvider result = null;

			switch( net )
			{
				case AdNetwork.NeatPlug:
					result = new NeatPlugProvider();
					break;
				case AdNetwork.GoogleAds:
					result = new GoogleAdsProvider();
					break;
				case AdNetwork.HomeAds:
					result = new HomeAdsProvider();
					break;
			}

			return result;
		}

		void Initialize()
		{
			// Set before AdsSettings.Init so that the settings code's own logging already follows
			// the debug flag.
			debug_mode = ProjectSettingsManager.settings.ads_manager_debug;

			AdsSettings.Init();

			// AdsSettings.Init runs HomeAdsSettings.Init first, so the home ads IDs that
			// SetProviders pushes are already loaded.
			SetProviders( AdsSettings.GetProvidersList() );

			foreach( var item in ad_counters )
			{
				var counter = item.Value;
				// Starting at 1 - interval makes the first use of home ads fall on the interval-th
				// show. For an interval of 3, the counter goes -2, -1, 0, so the third show uses
				// home ads, followed by the sixth, the ninth and so on.
				counter.counter = -HomeAdsSettings.GetAdInterval( counter.param ) + 1;
			}
		}

		void SubscribeListeners()
		{
			AdsInterop.OnShowBannerAd += ShowBanner;
			AdsInterop.OnHideBannerAd += HideBanner;
			AdsInterop.OnShowNativeAd += ShowNativeAd;
			AdsInterop.OnHideNativeAd += HideNativeAd;

			AdsInterop.OnInitialiseAds += InitAds;
			AdsInterop.OnShowInterstitialAd += ShowInterstitial;

			AdsInterop.OnShowRewarded += ShowRewarded;

			AdsInterop.OnRefreshBannerAd += RefreshBannerAd;
			AdsInterop.OnRefreshNativeAd += RefreshNativeAd;

			AdsInterop.OnDisableAds += DisableAds;
			AdsInterop.OnEnableAds += EnableAds;

			HomeAdsSettings.OnHomeAdsIDsUpdated += OnHomeAdsIDsUpdated;
		}

		void UnsubscribeListeners()
		{
			AdsInterop.OnShowBannerAd -= ShowBanner;
			AdsInterop.OnHideBannerAd -= HideBanner;
			AdsInterop.OnShowNativeAd -= ShowNativeAd;
			AdsInterop.OnHideNativeAd -= HideNativeAd;

			AdsInterop.OnInitialiseAds -= InitAds;
			AdsInterop.OnShowInterstitialAd -= ShowInterstitial;

			AdsInterop.OnShowRewarded -= ShowRewarded;

			AdsInterop.OnRefreshBannerAd -= RefreshBannerAd;
			AdsInterop.OnRefreshNativeAd -= RefreshNativeAd;

			AdsInterop.OnDisableAds -= DisableAds;
			AdsInterop.OnEnableAds -= EnableAds;

			HomeAdsSettings.OnHomeAdsIDsUpdated -= OnHomeAdsIDsUpdated;
		}

		bool banner_visible = false;
		bool native_visible = false;

		void ShowBanner( bool use_home_ads )
		{
			// Home ads are used when the caller asks for them or when the banner counter falls on
			// its interval.
			use_home_ads = use_home_ads || CanUseHome( AdType.Banner );

			LogMessage( "ShowBanner: use_home_ads " + use_home_ads, false );

			banner_visible = true;
			banner_use_home_ads = use_home_ads;

			UpdateBannerAds();

			// The counter advances on every banner show request, even when no provider has a
			// banner ready.
			IncrementCounter( AdType.Banner );
		}

		void HideBanner()
		{
			banner_visible = false;

			UpdateBannerAds();
		}

		/// <summary>
		/// Chooses a single banner provider. The home ads provider wins when home ads are requested
		/// and it has a banner ready; otherwise the first ready provider in list order is chosen.
		/// Every provider is then told whether to show, so any provider not chosen is hidden, and
		/// every provider is hidden when banner_visible is false.
		/// </summary>
		void UpdateBannerAds()
		{
			LogMessage( "UpdateBannerAds, banner_visible = " + banner_visible + ", banner_use_home_ads = " + banner_use_home_ads, false );

			int available_index = -1;

			if( banner_visible && banner_use_home_ads )
			{
				var home_ads_provider = GetHomeAdsProvider();

				if( home_ads_provider != null && home_ads_provider.IsBannerAdAvailable() )
					available_index = home_ads_index;
			}

			for( int i = 0; i < ad_providers.Count; i++ )
			{
				if( banner_visible && available_index < 0 && ad_providers[i].IsBannerAdAvailable() )
					available_index = i;

				// Called for every provider, not only the chosen one, so a banner that was shown
				// before is switched off.
				ad_providers[i].ShowBannerAd( banner_visible && i == available_index );
			}
		}

		/// <summary>
		/// Every provider receives the new position and size before the choice is run again.
		/// </summary>
		void RefreshBannerAd( AdsInterop.AdPosition ad_pos, AdsInterop.AdSize ad_size )
		{
			for( int i = 0; i < ad_providers.Count; i++ )
				ad_providers[i].RefreshBannerAd( ad_pos, ad_size );

			UpdateBannerAds();
		}

		void ShowNativeAd( bool use_home_ads )
		{
			use_home_ads = use_home_ads || CanUseHome( AdType.Native );

			LogMessage( "ShowNativeAd: use_home_ads " + use_home_ads, false );

			native_visible = true;
			native_use_home_ads = use_home_ads;

			UpdateNativeAds();

			IncrementCounter( AdType.Native );
		}

		void HideNativeAd()
		{
			native_visible = false;

			UpdateNativeAds();
		}

		/// <summary>
		/// Follows the same choice rules as UpdateBannerAds, applied to native ads.
		/// </summary>
		void UpdateNativeAds()
		{
			var started_game = false;

			int available_index = -1;

			if( native_visible && native_use_home_ads )
			{
				var home_ads_provider = GetHomeAdsProvider();

				if( home_ads_provider != null && home_ads_provider.IsNativeAdAvailable() )
					available_index = home_ads_index;
			}

			for( int i = 0; i < ad_providers.Count; i++ )
			{
				if( native_visible && available_index < 0 && ad_providers[i].IsNativeAdAvailable() )
					available_index = i;

				ad_providers[i].ShowNativeAd( !started_game && native_visible && i == available_index );
			}
		}

		void RefreshNativeAd( AdsInterop.AdPosition ad_pos, AdsInterop.AdSize ad_size )
		{
			for( int i = 0; i < ad_providers.Count; i++ )
				ad_providers[i].RefreshNativeAd( ad_pos, ad_size );

			UpdateNativeAds();
		}

		/// <summary>
		/// Tries home ads first when they are selected, then each provider in list order, which may
		/// include the home ads provider again. The first provider that returns true ends the
		/// search.
		/// </summary>
		void ShowInterstitial( bool use_home_ads = false )
		{
			use_home_ads = use_home_ads || CanUseHome( AdType.Interstitial );

			LogMessage( "ShowInterstitial: use_home_ads " + use_home_ads, false );

			if( use_home_ads )
			{
				var home_ads_provider = GetHomeAdsProvider();

				if( home_ads_provider != null )
				{
					if( home_ads_provider.ShowInterstitialAd() )
						return;
				}
			}

			for( int i = 0; i < ad_providers.Count; i++ )
			{
				if( ad_providers[i].ShowInterstitialAd( ) )
					return;
			}

			// When no provider shows an ad, a closed notification is still sent, so listeners get
			// one either way.
			OnInterClosed();
		}

		/// <summary>
		/// Follows the same fallback order as ShowInterstitial and sends a rewarded closed
		/// notification when nothing is shown.
		/// </summary>
		void ShowRewarded( bool use_home_ads = false )
		{
			use_home_ads = use_home_ads || CanUseHome( AdType.Rewarded );

			LogMessage( "ShowRewarded: use_home_ads " + use_home_ads, false );

			if( use_home_ads )
			{
				var home_ads_provider = GetHomeAdsProvider();

				if( home_ads_provider != null )
				{
					if( home_ads_provider.ShowRewardedAd() )
						return;
				}
			}

			for( int i = 0; i < ad_providers.Count; i++ )
			{
				if( ad_providers[i].ShowRewardedAd() )
					return;
			}

			OnRewardedClosed();
		}

		bool CanUseHome( AdType ad_type )
		{
			var counter = ad_counters[ad_type];

			int interval = HomeAdsSettings.GetAdInterval( counter.param );

			// An interval of 1 or less never selects home ads. The C# remainder keeps the sign of
			// the dividend, so the negative starting counters from Initialize never give 0.
			return interval > 1 && counter.counter % interval == 0;
		}

		void IncrementCounter( AdType ad_type )
		{
			ad_counters[ad_type].Increment();
		}

		/// <summary>
		/// Subscribes to, configures and initialises every provider in list order. Calling it again
		/// subscribes the handlers a second time.
		/// </summary>
		public void InitAds( bool ads_enabled, bool children_tagged, bool for_families )
		{
			LogMessage( "Initialising providers count " + ad_providers.Count, false );

			bool home_ads_available = false;

			for( int i = 0; i < ad_providers.Count; i++ )
			{
				InitialiseProvider( ad_providers[i], ads_enabled, children_tagged, for_families );

				if( !home_ads_available && ad_providers[i].GetNetworkType() == AdNetwork.HomeAds )
					home_ads_available = true;
			}
		}

		void InitialiseProvider( IAdProvider provider, bool ads_enabled, bool children_tagged, bool for_families )
		{
			SubscribeProvider( provider );

			provider.SetRequestInterval( REQUEST_INTERVAL );

			// The provider receives only the settings for the parameters it lists through
			// GetNecessaryParams, taken from AdsSettings.
			provider.Init( ads_enabled, children_tagged, for_families, AdsSettings.GetSettings( provider.GetNecessaryParams() ) );
		}

		/// <summary>
		/// Unsubscribes only the providers in the current list.
		/// </summary>
		void OnDestroy()
		{
			if( ad_providers != null )
			{
				for( int i = 0; i < ad_providers.Count; i++ )
					UnsubscribeProvider( ad_providers[i] );
			}
		}

		void SubscribeProvider( IAdProvider provider )
		{
			provider.OnInterstitialClosed += OnInterClosed;
			provider.OnBannerReadyChanged += BannerReadyChanged;
			provider.OnNativeReadyChanged += NativeReadyChanged;

			provider.OnRewardedClosed += OnRewardedClosed;
			provider.OnRewardedCompleted += OnRewardedCompleted;

			provider.OnEventOccured += LogEvent;

			provider.OnInterstitialShown += InterstitialShown;
			provider.OnRewardedShown += RewardedShown;

			provider.OnBannerEvent += SendBannerAvailable;
			provider.OnInterstitialEvent += SendInterstitialAvailable;
			provider.OnNativeEvent += SendNativeAvailable;
			provider.OnRewardedEvent += SendRewardedAvailable;

			provider.OnMessageLogged += LogMessage;
		}

		void UnsubscribeProvider( IAdProvider provider )
		{
			provider.OnInterstitialClosed -= OnInterClosed;
			provider.OnBannerReadyChanged -= BannerReadyChanged;
			provider.OnNativeReadyChanged -= NativeReadyChanged;

			provider.OnRewardedClosed -= OnRewardedClosed;
			provider.OnRewardedCompleted -= OnRewardedCompleted;

			provider.OnEventOccured -= LogEvent;

			provider.OnInterstitialShown -= InterstitialShown;
			provider.OnRewardedShown -= RewardedShown;

			provider.OnBannerEvent -= SendBannerAvailable;
			provider.OnInterstitialEvent -= SendInterstitialAvailable;
			provider.OnNativeEvent -= SendNativeAvailable;
			provider.OnRewardedEvent -= SendRewardedAvailable;

			provider.OnMessageLogged -= LogMessage;
		}

		/// <summary>
		/// Builds the provider list from the network order. A network already in the list, or one
		/// that GetProvider does not know, is skipped. The list and the home index are assigned
		/// only after the loop has finished.
		/// </summary>
		public void SetProviders( AdNetwork[] providers )
		{
			int _home_ads_index = -1;

			List<IAdProvider> _providers = new List<IAdProvider>();

			for( int i = 0; i < providers.Length; i++ )
			{
				var net = providers[i];

				if( _providers.FindIndex( x => x.GetNetworkType() == net ) < 0 )
				{
					var prov = GetProvider( net );

					if( prov != null )
					{
						_providers.Add( prov );

						if( net == AdNetwork.HomeAds )
						{
							var index = _providers.Count - 1;

							// The home index is recorded only when the created provider implements
							// IHomeAdsProvider. That provider then receives all the home ads IDs
							// right away.
							var home_ads_provider = _providers[index] as IHomeAdsProvider;

							if( home_ads_provider != null )
							{
								_home_ads_index = index;

								SetHomeAdsProvider( home_ads_provider );
							}
						}
					}
				}
			}

			home_ads_index = _home_ads_index;

			ad_providers = _providers;
		}

		/// <summary>
		/// Returns null when there is no home ads provider or when the stored index is outside the
		/// list.
		/// </summary>
		IHomeAdsProvider GetHomeAdsProvider()
		{
			IHomeAdsProvider home_ads_provider = null;

			if( home_ads_index >= 0 && home_ads_index < ad_providers.Count )
				home_ads_provider = ad_providers[home_ads_index] as IHomeAdsProvider;

			return home_ads_provider;
		}

		void SetHomeAdsProvider( IHomeAdsProvider home_ads_provider )
		{
			if( home_ads_provider != null )
			{
				for( int i = 0; i < HomeAdsSettings.home_ads_params.Length; i++ )
				{
					UpdateHomeAdsIDs( home_ads_provider, HomeAdsSettings.home_ads_params[i], HomeAdsSettings.GetIDs( HomeAdsSettings.home_ads_params[i] ) );
				}
			}
		}

		void UpdateHomeAdsIDs( IHomeAdsProvider home_ads_provider, ProviderParams param, string[] ids )
		{
			if( home_ads_provider != null )
				home_ads_provider.SetHomeAdsIDs( param, ids );
		}

		/// <summary>
		/// Forwards an ID change from HomeAdsSettings to the current home ads provider, if there is
		/// one.
		/// </summary>
		void OnHomeAdsIDsUpdated( ProviderParams param, string[] ids )
		{
			var home_ads_provider = GetHomeAdsProvider();

			if( home_ads_provider != null )
				UpdateHomeAdsIDs( home_ads_provider, param, ids );
		}

		bool HasProvider( AdNetwork net )
		{
			return ad_providers.FindIndex( x => x.GetNetworkType() == net ) >= 0;
		}

		void DisableAds()
		{
			for( int i = 0; i < ad_providers.Count; i++ )
				ad_providers[i].DisableAds();
		}

		void EnableAds()
		{
			for( int i = 0; i < ad_providers.Count; i++ )
				ad_providers[i].EnableAds();
		}

		/// <summary>
		/// Errors are always written to the Unity log. Other messages are written only when
		/// debug_mode is on.
		/// </summary>
		public static void LogMessage( string message, bool error = false )
		{
			if( error )
				Debug.LogError( "@ AdsError @ " + message );
			else if( debug_mode )
				Debug.Log( "@ Ads @ " + message );

			if( OnMessageLogged != null )
				OnMessageLogged( ( !error ? string.Empty : "~" ) + message );
		}

		public static void LogEvent( string message )
		{
			AnalyticsManager.LogEvent( AnalyticsEvents.Custom, message );
		}

		public delegate void DelayedCallback();

		/// <summary>
		/// WaitForSeconds runs on scaled game time, and the wait runs as a coroutine on this
		/// component.
		/// </summary>
		public void DelayedCall( DelayedCallback callback, float t )
		{
			StartCoroutine( WaitAndExecute( callback, t ) );
		}

		IEnumerator WaitAndExecute( DelayedCallback callback, float t )
		{
			yield return new WaitForSeconds( t );

			callback();
		}

		/// <summary>
		/// Sends the network's enum name to AdsInterop along with its availability flag.
		/// </summary>
		public static void SendBannerAvailable( AdNetwork net, bool is_available )
		{
			AdsInterop.BannerEvent( net.ToString(), is_available );
		}

		void BannerReadyChanged()
		{
			UpdateBannerAds();
		}

		/// <summary>
		/// The interstitial counter advances only when a provider reports an actual show, unlike
		/// banners and native ads, where it advances on every request.
		/// </summary>
		void InterstitialShown()
		{
			IncrementCounter( AdType.Interstitial );

			AdsInterop.InterstitialShown();
		}

		void OnInterClosed()
		{
			AdsInterop.InterstitialClosed();
		}

		public static void SendInterstitialAvailable( AdNetwork net, bool is_available )
		{
			AdsInterop.InterstitialEvent( net.ToString(), is_available );
		}

		/// <summary>
		/// The rewarded counter, like the interstitial one, counts only shows that a provider
		/// reports.
		/// </summary>
		void RewardedShown()
		{
			IncrementCounter( AdType.Rewarded );

			AdsInterop.RewardedShown();
		}

		void OnRewardedCompleted()
		{
			AdsInterop.RewardedCompleted();
		}

		void OnRewardedClosed()
		{
			AdsInterop.RewardedClosed();
		}

		public static void SendRewardedAvailable( AdNetwork net, bool is_available )
		{
			AdsInterop.RewardedEvent( net.ToString(), is_available );
		}

		/// <summary>
		/// A change in a provider's native readiness runs the native choice again with the stored
		/// visibility and home ads flags.
		/// </summary>
		void NativeReadyChanged()
		{
			UpdateNativeAds();
		}

		public static void SendNativeAvailable( AdNetwork net, bool is_available )
		{
			AdsInterop.NativeEvent( net.ToString(), is_available );
		}
	}
}
