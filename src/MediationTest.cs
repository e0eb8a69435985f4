using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using UnityEngine.SceneManagement;
#if (UNITY_PURCHASING && !UNITY_WEBGL)
using UnityEngine.Purchasing;
#endif
using FenveFen;

public class MediationTest : MonoBehaviour {

	const string admob_test_banner = "ca-app-pub-3940256099942544/6300978111";
	const string admob_test_interstitial = "ca-app-pub-3940256099942544/4411468910";
	const string admob_test_rewarded = "ca-app-pub-3940256099942544/5224354917";

	const string leadbolt_interstitial = "YOUR_LEADBOLT_INTERSTITIAL_ID";
	const string leadbolt_rewarded = "YOUR_LEADBOLT_REWARDED_ID";
	public class AdID
	{
		public AdID(string banner, string inter, string rewarded = "")
		{
			banner_id = banner;
			inter_id = inter;
			rewarded_id = rewarded;
		}
		public string banner_id;
		public string inter_id;
		public string rewarded_id;

	}

	public static string[] vungle_placements = new string[] { "TESTPLA32646" , "DEFAULT06047" , "DEFAULT44421" };
	Dropdown dropdown;
	void Awake()
	{
		dropdown = GetComponentInChildren<Dropdown>();
		if (navi_buttons != null)
		{
			for (int i = 0; i < navi_buttons.Length; i++)
			{
				Button b = navi_buttons[i];
				switch (b.name)
				{					
					case "TopLeft":
						b.onClick.AddListener(ToTopLeft);
						break;
					case "TopCenter":
						b.onClick.AddListener(ToTopCenter);
						break;
					case "TopRight":
						b.onClick.AddListener(ToTopRoght);
						break;
					case "BottomLeft":
						b.onClick.AddListener(ToBottomLeft);
						break;
					case "BottomCenter":
						b.onClick.AddListener(ToBottomCenter);
						break;
					case "BottomRight":
						b.onClick.AddListener(ToBottomRoght);
						break;
					default:
						break;
				}
			}
		}
	}

	private void OnEnable()
	{
		if (DelayedCallHandler.Instance == null)
		{
			this.gameObject.AddComponent<DelayedCallHandler>();
		}
	}

	void InitProvider()
	{
		if (ad_provider != null)
		{
			ad_provider.OnInterstitialEvent += OnInterstitialEvent;
			ad_provider.OnRewardedEvent += OnRewardedEvent;
			ad_provider.OnMessageLogged += OnMessageLogged;
			ad_provider.OnBannerEvent += Ad_provider_OnBannerEvent;
		}
	}

	private void Ad_provider_OnBannerEvent(AdNetwork net, bool is_available)
	{
		if (is_available)
		{
			if (ad_provider != null) ad_provider.ShowBannerAd(banner_visible);
		}
	}

	private void OnInterstitialEvent(AdNetwork net, bool is_available)
	{
		EnableInterButton(is_available);
	}

	private void OnRewardedEvent(AdNetwork net, bool is_available)
	{
		EnableRewardedButton(is_available);
	}

	void SetOptions()
	{
		if (dropdown != null)
		{
			var options = new List<Dropdown.OptionData>() { new Dropdown.OptionData("None") };
			foreach (var ad_net_pair in AdNetworkParams)
			{
				if (string.IsNullOrEmpty(ad_net_pair.Value.banner_id)) ad_net_pair.Value.banner_id = admob_test_banner;
				if (string.IsNullOrEmpty(ad_net_pair.Value.inter_id)) ad_net_pair.Value.inter_id = admob_test_interstitial;

				options.Add(new Dropdown.OptionData(ad_net_pair.Key));
			}
			dropdown.ClearOptions();
			dropdown.AddOptions(options);
		}
	}

	IAdProvider ad_provider = new GoogleAdsProvider();
	bool banner_visible = false;

	void Start()
	{
		EnableInterButton(false);
		EnableRewardedButton(false);
		InitProvider();        
		SetOptions();        
	}

	void OnMessageLogged(string message, bool error = false)
	{
		if (logger != null)
		{
			CheckLoggerLength();
			logger.text += DateTime.Now.ToLongTimeString() + " " + message + '\n';
		}
		Debug.Log(message);
	}

	void CheckLoggerLength()
	{
		if (logger.text.Length > 16000)
		{
			logger.text = logger.text.Remove(0, 6000);
		}
	}

	public void ShowInter()
	{
		if (ad_provider != null)
			ad_provider.ShowInterstitialAd();
		
	}

	public void ShowRewarded()
	{
		if (ad_provider != null) ad_provider.ShowRewardedAd();
			
	}


	Dictionary<string, AdID> AdNetworkParams = new Dictionary<string, AdID>()
	{
		{"AdMob", new AdID(string.Empty, string.Empty, admob_test_rewarded) },

        {"MobFoxSDK", new AdID("YOUR_AD_UNIT_ID_01","YOUR_AD_UNIT_ID_02" ) },
		{"MobFox_c", new AdID("YOUR_AD_UNIT_ID_03","YOUR_AD_UNIT_ID_04" ) },

		{"InMobi_p", new AdID("YOUR_AD_UNIT_ID_05","YOUR_AD_UNIT_ID_06" ) },
		{"InMobi_c", new AdID("YOUR_AD_UNIT_ID_07", "YOUR_AD_UNIT_ID_07") },
		{"InMobi_c_test", new AdID("YOUR_AD_UNIT_ID_07", "YOUR_AD_UNIT_ID_08", "YOUR_AD_UNIT_ID_09") },
		{"InMobi_c_live", new AdID("YOUR_AD_UNIT_ID_10", "YOUR_AD_UNIT_ID_11", "YOUR_AD_UNIT_ID_12")},
		{"InMobi_git", new AdID("YOUR_AD_UNIT_ID_13", "YOUR_AD_UNIT_ID_14") },

        {"ChartBoost", new AdID("", "YOUR_AD_UNIT_ID_15") },
        {"ChartBoost_Live", new AdID(string.Empty, "YOUR_AD_UNIT_ID_16") },
        {"ChartBoost_p", new AdID("", "YOUR_AD_UNIT_ID_17" ) },

		{"UnityAds_c", new AdID(string.Empty, "YOUR_AD_UNIT_ID_18")},
		

		{"Vungle_p", new AdID("", "YOUR_AD_UNIT_ID_19") },
		{"Vungle_c", new AdID(string.Empty, "YOUR_AD_UNIT_ID_20","YOUR_AD_UNIT_ID_21") },
		{"Vungle_p2", new AdID(string.Empty, "YOUR_AD_UNIT_ID_22") },
		{"Vungle_c2", new AdID(string.Empty, "YOUR_AD_UNIT_ID_23") },

		{"AdColonySDK", new AdID(string.Empty,"YOUR_AD_UNIT_ID_24") },
		{"FB_c", new AdID("YOUR_AD_UNIT_ID_25", "YOUR_AD_UNIT_ID_26", "YOUR_AD_UNIT_ID_27") },
		{"FB_Test", new AdID("YOUR_AD_UNIT_ID_28", "YOUR_AD_UNIT_ID_29", "YOUR_AD_UNIT_ID_30") },

		{"Kidoz", new AdID("YOUR_AD_UNIT_ID_31","YOUR_AD_UNIT_ID_32","YOUR_AD_UNIT_ID_33") },
        {"Kidoz Fishing", new AdID("YOUR_AD_UNIT_ID_34","YOUR_AD_UNIT_ID_35") },
	};

	public void ShowBanner()
	{
		if (ad_provider != null)
		{
            banner_visible = !banner_visible;
            ad_provider.ShowBannerAd(banner_visible);
            UpdateBannerLabel(banner_visible);
        }
	}

	void ToTopLeft()
	{
		RepositionBanner(AdsInterop.AdPosition.Top_Left);
	}

	void ToTopCenter()
	{
		RepositionBanner(AdsInterop.AdPosition.Top_Centered);
	}

	void ToTopRoght()
	{
		RepositionBanner(AdsInterop.AdPosition.Top_Right);
	}

	void ToBottomLeft()
	{
		RepositionBanner(AdsInterop.AdPosition.Bottom_Left);
	}

	void ToBottomCenter()
	{
		RepositionBanner(AdsInterop.AdPosition.Bottom_Centered);
	}

	void ToBottomRoght()
	{
		RepositionBanner(AdsInterop.AdPosition.Bottom_Right);
	}

	void RepositionBanner(AdsInterop.AdPosition pos)
	{
		if (ad_provider != null)
		{
			ad_provider.RefreshBannerAd(pos, AdsInterop.AdSize.Standard_banner_320x50);
		}
	}

    void UpdateBannerLabel(bool ad_visible)
    {
        if (banner_lbl != null)
        {
            banner_lbl.text = (ad_visible ? "Hide" : "Show") + " banner";
        }
    }

    public void HideBanner()
    {
        if (ad_provider != null)
            ad_provider.ShowBannerAd(false);
    }

    public Button[] navi_buttons;

    public Text inter_btn_lbl;
    public Text rewarded_btn_lbl;

    public Text banner_lbl;

    public Text logger;

    void EnableInterButton(bool param)
    {
        if (inter_btn_lbl)
        {
            inter_btn_lbl.text = param ? "Show inter" : "Inter is loading";
        }
    }

    void EnableRewardedButton(bool param)
    {
        if (rewarded_btn_lbl)
        {
            rewarded_btn_lbl.text = param ? "Show rewarded" : "Rewarded is loading";
        }
    }

    public void OnDropdownChange(int val)
    {
        if (dropdown != null)
        {
            if (val > 0 && val < dropdown.options.Count)
                SetProviderParams(dropdown.options[val].text);
        }
    }

    

    void SetProviderParams(string net)
    {
        Debug.Log("SetAdmobParams for " + net);
        if (ad_provider != null)
        {
            if (AdNetworkParams.ContainsKey(net))
            {
                EnableInterButton(false);
                EnableRewardedButton(false);


                ProviderParams[] pars = ad_provider.GetNecessaryParams();
                var ad_network = AdNetworkParams[net];                
                Dictionary<ProviderParams, string> par_dict = new Dictionary<ProviderParams, string>();
                bool inter = false;
                bool banner = false;
                bool rewarded = false;
                for (int i = 0; i < pars.Length; i++)
                {
                    var temp_par = pars[i];
                    var par_name = temp_par.ToString();
                    var bann_id = ad_network.banner_id;
                    if (!banner && par_name.Contains("BANNER_ID") && !string.IsNullOrEmpty(bann_id))
                    {
                        par_dict.Add(temp_par, bann_id);
                        banner = true;
                    }
                    var inter_id = ad_network.inter_id;
                    if (!inter && par_name.Contains("INTERSTITIAL_ID") && !string.IsNullOrEmpty(inter_id))
                    {
                        par_dict.Add(temp_par, inter_id);
                        inter = true;
                    }
                    var rew_id = ad_network.rewarded_id;
                    if (!rewarded && par_name.Contains("REWARDED_ID") && !string.IsNullOrEmpty(rew_id))
                    {
                        par_dict.Add(temp_par, rew_id);
                        rewarded = true;
                    }
                }
                ad_provider.Init(true, true, false, par_dict);
            }
        }
    }

    public void GoToGame()
    {
        HideBanner();
        Destroy(gameObject);
        SceneManager.LoadScene(Scenes.InitScene.ToString());
    }
}
