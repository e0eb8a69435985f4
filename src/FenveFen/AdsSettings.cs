using System;
using System.Collections.Generic;
using UnityEngine;

namespace FenveFen
{
	public static class AdsSettings
	{
		const string providers_order_param = "PROVIDERS_ORDER";

		static AdNetwork[] providers_order = new AdNetwork[1];

		static Dictionary<ProviderParams, string> InitialParams = new Dictionary<ProviderParams, string>()
		{
            //AdMob test banner Ids
            { ProviderParams.NEATPLUG_BANNER_ID, "ca-app-pub-3940256099942544/6300978111"       },
            { ProviderParams.NEATPLUG_INTERSTITIAL_ID, "ca-app-pub-3940256099942544/4411468910" },

            //Admob Home Ads Ids
            { ProviderParams.HOMEADS_BANNER_ID, "ca-app-pub-0000000000000000/0000000000"       },
			{ ProviderParams.HOMEADS_INTERSTITIAL_ID, "ca-app-pub-0000000000000000/0000000001" },
		};

		public static void Init()
		{
			LogMessage( "AdsSettings initialize" );

			LoadSavedParams();

			FirebaseManager.FetchData();

			HomeAdsSettings.Init();
		}

		public static void LoadSavedParams()
		{
			LoadInitialParams();

			LoadProvidersOrder();
		}

		static void LoadInitialParams()
		{
			{
				ProjectSettingsContainer.ProviderSettings[] list = null;

#if UNITY_ANDROID
				list = ProjectSettingsManager.settings.android_provider_settings;
#else
			list = ProjectSettingsManager.settings.ios_provider_settings;	
#endif

				if( list != null )
				{
					for( int i = 0; i < list.Length; i++ )
						SetInitialParam( list[i].param, list[i].value );
				}
			}

			var params_list = Enum.GetValues( typeof( ProviderParams ) );

			for( int i = 0; i < params_list.Length; i++ )
			{
				ProviderParams param = ( ProviderParams )params_list.GetValue( i );

				var val = FirebaseManager.GetRemoteParam( param.ToString() );

				SetInitialParam( param, val );
			}
		}

		static void SetInitialParam( ProviderParams key, string val )
		{
			if( string.IsNullOrEmpty( val ) == false )
			{
				if( InitialParams.ContainsKey( key ) )
					InitialParams[key] = val;
				else
					InitialParams.Add( key, val );
			}
		}

		static void LoadProvidersOrder()
		{
			var val = FirebaseManager.GetRemoteParam( providers_order_param );

			List<AdNetwork> new_providers_order = new List<AdNetwork>();

			if( !string.IsNullOrEmpty( val ) )
			{
				var str_list = val.Split( ',' );

				for( int i = 0; i < str_list.Length; i++ )
				{
					AdNetwork network;

					if( Enum.TryParse( str_list[i], out network ) )
						new_providers_order.Add( network );
				}
			}
			else
			{
				new_providers_order.AddRange( ProjectSettingsManager.settings.providers_order );
			}

			if( new_providers_order != null )
			{
				if( new_providers_order.Count > 0 )
					providers_order = new_providers_order.ToArray();
			}
		}

		static void LogMessage( string message, bool error = false )
		{
			AdsManager.LogMessage( "AdsSettings: " + message, error );
		}

		#region Getters

		public static AdNetwork[] GetProvidersList()
	    {
			return providers_order;
		}

		static string GetLocalParam( string key )
		{
			return PlayerPrefs.GetString( key, string.Empty );
		}

		static Dictionary<ProviderParams, string> GetParamsContainer()
		{
			return InitialParams;
		}

		public static Dictionary<ProviderParams, string> GetSettings( ProviderParams[] _params )
		{
			Dictionary<ProviderParams, string> dict = new Dictionary<ProviderParams, string>();

			for( int i = 0; i < _params.Length; i++ )
			{
				string value = null;

				if( GetParamsContainer().TryGetValue( _params[i], out value ) )
					dict.Add( _params[i], value );
			}

			return dict;
		}

		#endregion

		#region Setters

		static void SetLocalParam( string key, string value )
		{
			LogMessage( "Setting param " + key + " = " + value );

			PlayerPrefs.SetString( key, value );

			PlayerPrefs.Save();
		}

		public static void ReadFromString( this ref float target, string val )
		{
			float f_val;

			if( float.TryParse( val, out f_val ) )
				target = f_val;
		}

		public static void ReadFromString( this ref bool target, string val )
		{
			bool b_val;

			if( !string.IsNullOrEmpty( val ) && bool.TryParse( val, out b_val ) )
				target = b_val;

		}

		public static void ReadFromString( this ref int target, string val )
		{
			int i_val;

			if( !string.IsNullOrEmpty( val ) && int.TryParse( val, out i_val ) )
				target = i_val;
		}

		#endregion
	}
}
