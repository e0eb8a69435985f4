/*
 * Drives the game's ads through the test host: each test starts a fresh world, reaches the menu or
 * the mediation test scene, and steps time with Engine. It then checks both the host log
 * (TestWorld.Logged and Count) and the messages AdsManager raises, which the constructor collects
 * in order so Message can compare their positions. The ad settings are static, so the field
 * initializers and the constructor snapshot them, partly through reflection on private fields, and
 * Dispose writes them back. Tests that change such a setting do it before TestWorld.Fresh, so the
 * start that follows runs with the new value.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using FenveFen;
using Host;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The remove-ads purchase, the ads through the start, the house ad ids and the mediation test
	/// scene, then the rules they rest on. The ad settings are global: each test's changes are undone.
	/// </summary>
	public class AdsTests : IDisposable
	{
		const string NeatInter = "ca-app-pub-3940256099942544/4411468910";
		const string NeatBanner = "ca-app-pub-3940256099942544/6300978111";
		const string HomeInter = "ca-app-pub-0000000000000000/0000000001";
		/// <summary>
		/// These fields belong to the types HomeAdsSettings and BillingManager, not to an instance,
		/// and are private, so reflection needs both flags to find them.
		/// </summary>
		const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Static;

		/// <summary>
		/// Index i here matches homeIds[i], which is how Dispose pairs each live dictionary with
		/// its saved copy.
		/// </summary>
		static readonly string[] homeIdFields = { "home_ads_banners", "home_ads_interstitials", "home_ads_natives", "home_ads_rewarded" };

		/// <summary>
		/// Filled in arrival order, so two indexes from Message tell which message was logged
		/// first.
		/// </summary>
		readonly List<string> messages = new List<string>();
		/// <summary>
		/// These initializers run when xUnit builds the class for a test, before the test body, so
		/// they hold the values Dispose puts back.
		/// </summary>
		readonly bool afterAd = SceneLoaderSettings.transition_after_ad;
		readonly AdNetwork[] order = ProjectSettingsManager.settings.providers_order;
		/// <summary>
		/// A copy: tests write the live dictionary through Intervals, and without the copy the
		/// snapshot would change with it.
		/// </summary>
		readonly Dictionary<HomeAdsSettings.IntervalParams, int> intervals = new Dictionary<HomeAdsSettings.IntervalParams, int>(Intervals);
		readonly List<Dictionary<string, string>> homeIds = new List<Dictionary<string, string>>();
		/// <summary>
		/// Held as an object and written back whole, since the purchase test clears this field to
		/// null.
		/// </summary>
		readonly object store = StoreField.GetValue(null);

		/// <summary>
		/// Returns the live private dictionary, not a copy, so writing through it changes the
		/// interval the game reads; the interval test relies on this.
		/// </summary>
		static Dictionary<HomeAdsSettings.IntervalParams, int> Intervals { get { return (Dictionary<HomeAdsSettings.IntervalParams, int>)typeof(HomeAdsSettings).GetField("ad_interval", Private).GetValue(null); } }

		static Dictionary<string, string> HomeIds(string field) { return (Dictionary<string, string>)typeof(HomeAdsSettings).GetField(field, Private).GetValue(null); }

		/// <summary>
		/// Clearing this field leaves billing to be set up again on the next purchase button click,
		/// which the purchase test expects.
		/// </summary>
		static FieldInfo StoreField { get { return typeof(BillingManager).GetField("m_StoreController", Private); } }

		static string Scene { get { return SceneManager.GetActiveScene().name; } }

		public AdsTests()
		{
			// Each dictionary is copied because Dispose clears the live one before refilling it
			// from this copy.
			foreach (var field in homeIdFields)
				homeIds.Add(new Dictionary<string, string>(HomeIds(field)));
			// Subscribed as the method group messages.Add; Dispose unsubscribes a delegate made
			// from the same method and target, which compares equal, so the removal works.
			AdsManager.OnMessageLogged += messages.Add;
		}

		/// <summary>
		/// xUnit calls this after each test of the class, whether the test passed or failed, so the
		/// next test starts with the restored values.
		/// </summary>
		public void Dispose()
		{
			AdsManager.OnMessageLogged -= messages.Add;
			SceneLoaderSettings.transition_after_ad = afterAd;
			ProjectSettingsManager.settings.providers_order = order;
			foreach (var pair in intervals)
				Intervals[pair.Key] = pair.Value;
			for (int i = 0; i < homeIdFields.Length; i++)
			{
				// Cleared and refilled in place rather than replaced, because HomeIds hands back
				// the dictionary stored in the private field itself.
				HomeIds(homeIdFields[i]).Clear();
				foreach (var pair in homeIds[i])
					HomeIds(homeIdFields[i]).Add(pair.Key, pair.Value);
			}
			StoreField.SetValue(null, store);
			// With TestPays false a purchase fails, as the first purchase in the purchase test
			// shows.
			UnityPurchasing.TestPays = false;
		}

		/// <summary>
		/// Gives the index of the first collected message containing text, or -1 when none does.
		/// For example, 0 &lt;= Message(a) &lt; Message(b) means a was logged, and logged before b.
		/// </summary>
		int Message(string text)
		{
			return messages.FindIndex(m => m.Contains(text));
		}

		/// <summary>
		/// InitScene, the splash, then frames until MainMenu has started and its fade-in has ended.
		/// </summary>
		static void ToMenu()
		{
			TestWorld.Load("InitScene");
			// Stops on the first frame that is in MainMenu with no loading in progress, or after
			// 300 frames; if the menu never came, the test fails on its later asserts.
			for (int i = 0; i < 300 && (Scene != "MainMenu" || SceneLoader.Instance.IsLoadingLevel()); i++)
				Engine.Step();
		}

		/// <summary>
		/// Each round asks for one fullscreen ad and then runs 0.3 seconds of game time, so n
		/// rounds make n requests.
		/// </summary>
		static void Fullscreen(int times)
		{
			for (int i = 0; i < times; i++)
			{
				ManagerGoogle.Instance.ShowFullscreenBanner(false, false);
				Engine.Run(0.3f);
			}
		}

		[Fact]
		public void RemoveAdsButtonHidesItselfAndOnlyAPaidPurchaseDisablesAds()
		{
			TestWorld.Fresh();
			ToMenu();
			// Searched with includeInactive true because the button starts hidden, as the next
			// assert checks.
			var button = GameObject.Find("Canvas").GetComponentsInChildren<PurchaseButton>(true)[0];
			Assert.False(button.gameObject.activeSelf);

			// With no store controller, the click must set billing up again: afterwards
			// BillingManager is initialized and no failure was raised.
			StoreField.SetValue(null, null);
			int failures = 0;
			var enabled = new List<bool>();
			// Kept in locals so the finally can unsubscribe the very delegates that were
			// subscribed.
			Action failed = () => failures++;
			Action<bool> adsEnabled = enabled.Add;
			BillingManager.OnPurchaseFailure += failed;
			ManagerGoogle.OnAdsEnabled += adsEnabled;
			try
			{
				button.GetComponent<Button>().onClick.Invoke();
				Assert.True(BillingManager.Instance.IsInitialized);
				Assert.Equal(0, failures);

				// TestPays is still false, so this purchase fails once, OnAdsEnabled is not raised
				// and the product flag stays 0.
				BillingManager.Instance.Purchase(BillingManager.Products.SKU_ADMOB);
				Assert.Equal(1, failures);
				Assert.Empty(enabled);
				Assert.Equal(0, PlayerPrefs.GetInt("BillingManager:Product:SKU_ADMOB"));

				// Now the purchase succeeds: there is no new failure, one OnAdsEnabled call with
				// false, both flags are saved as 1, and a later fullscreen request shows no
				// interstitial.
				UnityPurchasing.TestPays = true;
				BillingManager.Instance.Purchase(BillingManager.Products.SKU_ADMOB);
				Assert.Equal(1, failures);
				Assert.Equal(new[] { false }, enabled);
				Assert.Equal(1, PlayerPrefs.GetInt("BillingManager:Product:SKU_ADMOB"));
				Assert.Equal(1, PlayerPrefs.GetInt("ManagerGoogle:DisableAdmob"));
				Fullscreen(1);
				Assert.False(TestWorld.Logged("Ads: showing interstitial"));
			}
			finally
			{
				BillingManager.OnPurchaseFailure -= failed;
				ManagerGoogle.OnAdsEnabled -= adsEnabled;
			}
		}

		[Fact]
		public void AdsStartInOrderShowAFullScreenAdAtSwitchesAndTheBannerInTheRoundOnly()
		{
			TestWorld.Fresh();
			ToMenu();
			// InRange(x, 0, home - 1) holds only if the NeatPlug message was logged (x >= 0) and
			// came before the HomeAds one.
			Assert.InRange(Message("NeatPlugProvider Initialising"), 0, Message("HomeAdsProvider Initialising") - 1);
			Assert.False(TestWorld.Logged("Ads: showing banner"));
			// In the menu no banner shows, and both the reported banner size and the banner panel
			// are zero.
			Assert.Equal(Vector2.zero, ManagerGoogle.Instance.GetBannerSizeInPX());
			Assert.Equal(Vector2.zero, ((RectTransform)GameObject.Find("BannerPanel").transform).sizeDelta);

			Driver.Click("Play");
			Engine.Run(3);
			Assert.Equal("Playground", Scene);
			// The switch from the menu to the round shows an interstitial with the NeatInter id.
			Assert.True(TestWorld.Logged("Ads: showing interstitial " + NeatInter));
			var collider = Driver.Find("BannerCollider").GetComponent<BoxCollider2D>();

			Driver.Click("GoodGeorge");
			Engine.Run(12);
			// By now there are two NeatInter interstitials in all: one more after GoodGeorge and
			// 12 seconds, and the banner is showing in the round.
			Assert.Equal(2, TestWorld.Count("Ads: showing interstitial " + NeatInter));
			Assert.True(TestWorld.Logged("Ads: showing banner " + NeatBanner + " 320x50 at BottomRight"));
			// The size in pixels is twice the logged 320x50.
			Assert.Equal(new Vector2(640, 100), ManagerGoogle.Instance.GetBannerSizeInPX());
			// 100 px of the 720 px screen are 1.39 world units; the banner sits at the bottom right corner.
			Assert.Equal(1.39f * 1.2f, collider.size.y, 2);
			// 8.89 = 5 * 1280 / 720 is the right edge of a view 10 units high on a 1280x720
			// screen, and -5 is its bottom; VectorNear allows an error of 0.01.
			Assert.Equal(new Vector2(8.89f, -5), (Vector2)collider.transform.position, new VectorNear());

			PlaygroundController.Instance.GoToCheckOut();
			// Up to 900 frames are allowed for the banner to be hidden after GoToCheckOut; the
			// game state then reads Playing and the collider has no size.
			for (int i = 0; i < 900 && !TestWorld.Logged("Ads: hiding banner " + NeatBanner); i++)
				Engine.Step();
			Assert.Equal(PlaygroundController.GameStates.Playing, PlaygroundController.Instance.GetGameState);
			Assert.Equal(Vector2.zero, collider.size);
		}

		[Fact]
		public void SavedHouseAdIdsAreFilteredAndHandedToTheHouseAdsProvider()
		{
			TestWorld.Fresh();
			// Three saved entries: one for this app's own bundle, one for another bundle and one
			// with no bundle. Only the other bundle's id survives, and the house provider requests
			// it.
			PlayerPrefs.SetString("HOMEADS_INTERSTITIAL_ID", "[{\"bundle\":\"" + Application.bundleIdentifier + "\",\"value\":\"ca-app-pub-1/1\"},{\"bundle\":\"com.other.app\",\"value\":\"ca-app-pub-2/2\"},{\"value\":\"ca-app-pub-3/3\"}]");
			ToMenu();
			Assert.Equal(new[] { "ca-app-pub-2/2" }, HomeAdsSettings.GetIDs(ProviderParams.HOMEADS_INTERSTITIAL_ID));
			Assert.True(Message("HomeAdsProvider RequestInterstitial ca-app-pub-2/2") >= 0);

			Fullscreen(7);
			// Seven requests give six NeatInter interstitials and one house interstitial with the
			// saved id, while the HomeInter id is not used at all.
			Assert.Equal(6, TestWorld.Count("Ads: showing interstitial " + NeatInter));
			Assert.True(TestWorld.Logged("Ads: showing interstitial ca-app-pub-2/2"));
			Assert.False(TestWorld.Logged(HomeInter));
		}

		[Fact]
		public void MediationTestShowsEachFormatMovesTheBannerAndGoesToTheGame()
		{
			TestWorld.Fresh();
			TestWorld.Load("NewAdsDemo");
			// One step after loading starts the scene's scripts; at that point the interstitial is
			// still loading.
			Engine.Step();
			var inter = GameObject.Find("InterLabel").GetComponent<Text>();
			Assert.Equal("Inter is loading", inter.text);

			// Picking option 1 of the Network dropdown loads that network's ads; half a second
			// later both show buttons are ready.
			Driver.Pick("Network", 1);
			Engine.Run(0.5f);
			Assert.Equal("Show inter", inter.text);
			Assert.Equal("Show rewarded", GameObject.Find("RewardedLabel").GetComponent<Text>().text);

			Driver.Click("ShowInter");
			Driver.Click("ShowRewarded");
			Driver.Click("ShowBanner");
			Engine.Run(0.5f);
			Assert.True(TestWorld.Logged("Ads: showing interstitial " + NeatInter));
			// Within the same half second the rewarded ad is logged as closed by the user and the
			// banner appears at the bottom right.
			Assert.True(TestWorld.Logged("Ads: rewarded ca-app-pub-3940256099942544/5224354917 closed by the user"));
			Assert.True(TestWorld.Logged("Ads: showing banner " + NeatBanner + " 320x50 at BottomRight"));
			Assert.Equal("Hide banner", GameObject.Find("BannerLabel").GetComponent<Text>().text);

			Driver.Click("TopLeft");
			Engine.Run(0.5f);
			Assert.True(TestWorld.Logged("Ads: showing banner " + NeatBanner + " 320x50 at TopLeft"));
			Driver.Click("HideBanner");
			// The count takes in every hiding since the scene started; two are expected once
			// HideBanner is clicked.
			Assert.Equal(2, TestWorld.Count("Ads: hiding banner"));
			Assert.Contains("RefreshBannerAd Top_Left", GameObject.Find("Log").GetComponent<Text>().text);

			Driver.Click("GoToGame");
			// Five seconds take the game to MainMenu, and the MediationTest object is gone.
			Engine.Run(5);
			Assert.Equal("MainMenu", Scene);
			Assert.Null(GameObject.Find("MediationTest"));
		}

		[Theory]
		[InlineData(1, "")]
		[InlineData(3, "3 6")]
		public void EveryIntervalthFullScreenAdIsAHouseAdAndIntervalsBelowTwoTurnThemOff(int interval, string house)
		{
			// Written before TestWorld.Fresh so that the start runs with it; Dispose restores it.
			Intervals[HomeAdsSettings.IntervalParams.HOME_INTERSTITIAL_INTERVAL] = interval;
			TestWorld.Fresh();
			ToMenu();
			string shown = "";
			// For each of seven requests, the house-ad count is compared before and after, so
			// shown lists the 1-based rounds that showed a house ad. Interval 3 gives "3 6";
			// interval 1 gives none.
			for (int i = 1; i <= 7; i++)
			{
				int before = TestWorld.Count("Ads: showing interstitial " + HomeInter);
				Fullscreen(1);
				if (TestWorld.Count("Ads: showing interstitial " + HomeInter) > before)
					shown += (shown.Length > 0 ? " " : "") + i;
			}
			Assert.Equal(house, shown);
			// Every round still shows some interstitial, seven lines in all.
			Assert.Equal(7, TestWorld.Count("Ads: showing interstitial"));
		}

		[Fact]
		public void ProviderOrderDropsRepeatedAndUnknownNetworks()
		{
			// HomeAds is repeated and 9 names no listed network; the start keeps three providers
			// in first-seen order (HomeAds, GoogleAds, NeatPlug), and the first fullscreen ad
			// comes from HomeAds.
			ProjectSettingsManager.settings.providers_order = new[] { AdNetwork.HomeAds, AdNetwork.GoogleAds, AdNetwork.HomeAds, (AdNetwork)9, AdNetwork.NeatPlug };
			TestWorld.Fresh();
			ToMenu();
			Assert.True(Message("Initialising providers count 3") >= 0);
			int home = Message("HomeAdsProvider Initialising"), google = Message("GoogleAdsProvider Initialising"), neat = Message("NeatPlugProvider Initialising");
			Assert.True(0 <= home && home < google && google < neat);
			Fullscreen(1);
			Assert.True(TestWorld.Logged("Ads: showing interstitial " + HomeInter));
		}

		[Fact]
		public void ReadFromStringTakesValidTextAndKeepsTheValueOtherwise()
		{
			float f = 1;
			bool b = false;
			int n = 1;
			f.ReadFromString("3");
			b.ReadFromString("true");
			n.ReadFromString("7");
			Assert.Equal((3f, true, 7), (f, b, n));
			// Text that does not parse as the variable's type ("x" as a float, "" as a bool, "1.5"
			// as an int) leaves the values at 3, true and 7.
			f.ReadFromString("x");
			b.ReadFromString("");
			n.ReadFromString("1.5");
			Assert.Equal((3f, true, 7), (f, b, n));
		}

		[Fact]
		public void EmptyIdsAreRefusedAndOnlyRewardedAdsLoadWhileAdsAreOff()
		{
			TestWorld.Fresh();
			var provider = new GoogleAdsProvider();
			var log = new List<string>();
			// Errors get a "~" prefix, so one list keeps both kinds and EndsWith can check the
			// error flag along with the text.
			provider.OnMessageLogged += (m, error) => log.Add((error ? "~" : "") + m);
			var empty = new Dictionary<ProviderParams, string>();
			// Every parameter the provider asks for is given as an empty string.
			foreach (var param in provider.GetNecessaryParams())
				empty[param] = "";
			provider.Init(true, true, false, empty);
			// Each of the four formats logs its empty id as an error, and no request is made.
			foreach (var format in new[] { "Banner", "Interstitial", "Rewarded", "Native" })
				Assert.Contains(log, m => m.EndsWith("~FenveFen.GoogleAdsProvider " + format + "RequestError empty id"));
			Assert.DoesNotContain(log, m => m.Contains(" Request"));

			log.Clear();
			// With false as the first argument and three ids given, the rewarded ad is the only
			// one requested.
			provider.Init(false, true, false, new Dictionary<ProviderParams, string> { { ProviderParams.GOOGLEADS_BANNER_ID, NeatBanner }, { ProviderParams.GOOGLEADS_INTERSTITIAL_ID, NeatInter }, { ProviderParams.GOOGLEADS_REWARDED_ID, "ca-app-pub-1/2" } });
			Assert.Equal(new[] { "FenveFen.GoogleAdsProvider RequestRewardedAd ca-app-pub-1/2" }, log.FindAll(m => m.Contains(" Request")));
		}

		[Fact]
		public void FailedLoadIsRetriedAfterTheRequestInterval()
		{
			TestWorld.Fresh();
			TestWorld.Load("NewAdsDemo");
			Engine.Step();
			// With option 2 of the Network dropdown, loads fail: the banner fails and the
			// interstitial stays loading.
			Driver.Pick("Network", 2);
			Engine.Run(1);
			Assert.True(TestWorld.Logged("banner failed to load"));
			Assert.Equal("Inter is loading", GameObject.Find("InterLabel").GetComponent<Text>().text);
			Assert.Equal(1, TestWorld.Count("RequestBanner YOUR_AD_UNIT_ID_01"));
			// After 9.5 seconds in all there is still one banner request, and after 10.5 seconds
			// there are two, so the retry falls in that last second; the interstitial is retried
			// as well.
			Engine.Run(8.5f);
			Assert.Equal(1, TestWorld.Count("RequestBanner YOUR_AD_UNIT_ID_01"));
			Engine.Run(1);
			Assert.Equal(2, TestWorld.Count("RequestBanner YOUR_AD_UNIT_ID_01"));
			Assert.Equal(2, TestWorld.Count("RequestInterstitial YOUR_AD_UNIT_ID_02"));
		}

		[Theory]
		[InlineData(AdsInterop.AdPosition.Top_Left, "TopLeft", 0, 1)]
		[InlineData(AdsInterop.AdPosition.Bottom_Centered, "Bottom", 0.5f, 0)]
		[InlineData(AdsInterop.AdPosition.Middle_Right, "(172, 150)", 1, 0.5f)]
		public void RefreshedBannerMovesAndThePanelFollowsItsSizeAndAnchor(AdsInterop.AdPosition pos, string place, float x, float y)
		{
			TestWorld.Fresh();
			ToMenu();
			// The panel follows this 468x60 size: it is twice the size plus 24 on each axis, 936 +
			// 24 by 120 + 24.
			ManagerGoogle.Instance.RefreshSmallBanner(pos, new AdsInterop.AdSize(468, 60));
			ManagerGoogle.Instance.ShowSmallBanner();
			Engine.Run(0.3f);
			Assert.True(TestWorld.Logged("Ads: showing banner " + NeatBanner + " 468x60 at " + place));
			Assert.Equal(1, TestWorld.Count("Ads: showing banner"));
			var panel = (RectTransform)GameObject.Find("BannerPanel").transform;
			Assert.Equal(new Vector2(936 + 24, 120 + 24), panel.sizeDelta);
			// Anchor and pivot take the same corner or edge: Top_Left gives (0, 1),
			// Bottom_Centered gives (0.5, 0) and Middle_Right gives (1, 0.5).
			Assert.Equal(new Vector2(x, y), panel.anchorMin);
			Assert.Equal(new Vector2(x, y), panel.pivot);
		}

		[Theory]
		[InlineData("", "ca-app-pub-1/1")]
		[InlineData("[]", "ca-app-pub-1/1")]
		[InlineData("[{\"bundle\":\"com.a\",\"value\":\"ca-app-pub-1/1\"}]", "ca-app-pub-1/1")]
		[InlineData("[{\"bundle\":\"com.b\",\"value\":\"ca-app-pub-2/2\"}]", "ca-app-pub-2/2")]
		public void HouseAdIdsKeepAnEmptyOrEqualSaveAndTakeANewOne(string saved, string ids)
		{
			TestWorld.Fresh();
			// A first save and Init set the baseline id 1/1; the second save and Init then show
			// which saved values replace it.
			PlayerPrefs.SetString("HOMEADS_BANNER_ID", "[{\"bundle\":\"com.a\",\"value\":\"ca-app-pub-1/1\"}]");
			HomeAdsSettings.Init();
			PlayerPrefs.SetString("HOMEADS_BANNER_ID", saved);
			HomeAdsSettings.Init();
			// An empty string, an empty list or the same entry keep 1/1; only an entry with a new
			// bundle and id gives 2/2.
			Assert.Equal(new[] { ids }, HomeAdsSettings.GetIDs(ProviderParams.HOMEADS_BANNER_ID));
		}

		[Fact]
		public void TransitionsWaitForTheFullScreenAdAndGoOnAtOnceWhenNoneIsReady()
		{
			SceneLoaderSettings.transition_after_ad = true;
			TestWorld.Fresh();
			ToMenu();
			bool closedFirst = false, passed = false;
			// The callback records whether an ad had been closed by the time the transition went
			// on, which is true only if the transition waited for the ad.
			SceneLoader.Instance.SimulateTransition(() => closedFirst = TestWorld.Logged("closed by the user"));
			Engine.Run(1.5f);
			Assert.True(closedFirst);

			// With ads disabled, the transition still goes on within 1.5 seconds, and Play reaches
			// the round without any interstitial.
			ManagerGoogle.Instance.DisableAdmob();
			// Cleared so that the Logged check below sees only lines written after DisableAdmob.
			TestWorld.Log.Clear();
			SceneLoader.Instance.SimulateTransition(() => passed = true);
			Engine.Run(1.5f);
			Assert.True(passed);
			Driver.Click("Play");
			Engine.Run(3);
			Assert.Equal("Playground", Scene);
			Assert.False(TestWorld.Logged("Ads: showing interstitial"));
		}

		class VectorNear : IEqualityComparer<Vector2>
		{
			/// <summary>
			/// Vectors within 0.01 of each other count as equal.
			/// </summary>
			public bool Equals(Vector2 a, Vector2 b) { return (a - b).magnitude < 0.01f; }
			/// <summary>
			/// One hash for every vector keeps near vectors from being told apart by hash, so
			/// Equals alone decides.
			/// </summary>
			public int GetHashCode(Vector2 v) { return 0; }
		}
	}
}
