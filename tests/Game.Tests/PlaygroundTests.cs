/*
 * Plays a whole Playground round on the host's simulated engine and checks the game's state,
 * transforms and log at each stage. The helpers build on one another: Open starts the world and
 * loads the scene, Shop picks a George and waits for Playing, Good and Take find and tap goods as
 * they scroll by, ToCheckout and ToPaying move the round on, and Unused, Drop and PayAll move
 * money onto the plate. Every helper advances time through Engine.Step or Engine.Run, so each
 * assertion after one reads the world as those frames left it. The singletons are read again on
 * each access, so they follow scene reloads.
 */
using System;
using System.Collections.Generic;
using FenveFen;
using Host;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using States = PlaygroundController.GameStates;

namespace Game.Tests
{
	/// <summary>
	/// The round in the Playground, from the choice of George to the final menu, played with
	/// taps, drags and clicks on the host's scene.
	/// </summary>
	public class PlaygroundTests
	{
		/// <summary>
		/// The getter reads Instance on every call, so after a scene reload it returns the new
		/// controller rather than one kept from an earlier scene.
		/// </summary>
		static PlaygroundController Pc { get { return PlaygroundController.Instance; } }

		static TrolleyController Trolley { get { return TrolleyController.Instance; } }

		static States State { get { return Pc.gameState; } }

		/// <summary>
		/// Tests read this before and after some frames and compare the two; a smaller value means
		/// the shop has scrolled.
		/// </summary>
		static float ShopX { get { return Pc.shop.transform.position.x; } }

		/// <summary>
		/// Frames until done, at most max seconds; the seconds it took (max when never done).
		/// </summary>
		static float Until(Func<bool> done, float max = 30)
		{
			// t is declared outside the loop so it can be returned. If done is already true, no
			// frame runs and 0 is returned. If done never holds, the loop stops once t reaches
			// max, so the result is max or a little more.
			float t = 0;
			// done is checked before each step, so a condition that becomes true after the third
			// step returns 3 * frameStep.
			for (; t < max && !done(); t += Engine.frameStep)
				Engine.Step();
			return t;
		}

		/// <summary>
		/// True only if done held before max seconds of frames had run, because Until returns max
		/// or more when done never holds.
		/// </summary>
		static bool Within(Func<bool> done, float max) { return Until(done, max) < max; }

		/// <summary>
		/// The persistent managers of InitScene, then the Playground with George's choice panel open.
		/// </summary>
		static void Open(bool fresh = true)
		{
			// Passing fresh as false keeps the running engine and its PlayerPrefs, for a test that
			// has already started InitScene itself.
			if (fresh)
				TestWorld.StartGame();
			SceneManager.LoadScene("Playground");
			// The 0.7 seconds let the scene build and George's choice panel open before any click.
			Engine.Run(0.7f);
		}

		/// <summary>
		/// George chosen, the list shown and tapped away: the shop scrolls.
		/// </summary>
		static void Shop(bool bad = false, bool fresh = true)
		{
			Open(fresh);
			Driver.Click(bad ? "BadGeorge" : "GoodGeorge");
			Until(() => State == States.ShowingTask);
			// The 2.2 seconds let the list finish showing; the tap that follows starts shopping
			// without waiting for the list's own timeout.
			Engine.Run(2.2f);
			Driver.Tap(new Vector2(3, -1));
			Until(() => State == States.Playing);
		}

		static bool Listed(GoodController g) { return Pc.taskContainsItem(g); }

		/// <summary>
		/// Matches by name rather than by reference, because a heap puts a new good with the heap's
		/// name into the trolley. Null entries are skipped, since a destroyed Unity object compares
		/// equal to null.
		/// </summary>
		static bool InTrolley(GoodController g) { return Trolley.goodsInTrolley.Exists(t => t != null && t.name == g.name); }

		/// <summary>
		/// Returns -1 when no list good has that name.
		/// </summary>
		static int ListIndex(string name) { return Pc.taskGoodsList.FindIndex(t => t.name == name); }

		/// <summary>
		/// The first tappable shelf good on screen that is wanted, waiting for one to scroll in.
		/// </summary>
		static GoodController Good(Func<GoodController, bool> wanted)
		{
			// 300 passes of 0.1 seconds give a good up to 30 seconds to scroll in before the
			// exception.
			for (int i = 0; i < 300; i++)
			{
				// An enabled collider marks a good as tappable. The x range from -4 to 7 limits
				// the search to goods on screen.
				foreach (var g in Pc.allGoodsList)
					if (g != null && g.boxCollder2d.enabled && g.transform.position.x > -4 && g.transform.position.x < 7 && wanted(g))
						return g;
				Engine.Run(0.1f);
			}
			throw new Exception("no such good scrolled by");
		}

		/// <summary>
		/// Taps the good and lets it land; the good that entered the trolley (a heap's is a new one).
		/// </summary>
		static string Take(Func<GoodController, bool> wanted)
		{
			var g = Good(wanted);
			Driver.Tap(g.transform.position);
			Engine.Run(1.2f);
			// Returns the name rather than g, because a heap's good in the trolley is a different
			// object that carries the same name.
			return g.name;
		}

		static string TakeNew() { return Take(g => !InTrolley(g)); }

		static void ToCheckout()
		{
			// Taps SpeedUp up to seven times, stopping early once the state leaves Playing, then
			// waits up to 40 seconds for the checkout.
			for (int i = 0; i < 7 && State == States.Playing; i++)
				Driver.Tap("SpeedUp");
			Until(() => State != States.Playing, 40);
		}

		/// <summary>
		/// To the checkout, past the ride and on to the paying scene, its money in place.
		/// </summary>
		static void ToPaying()
		{
			ToCheckout();
			Until(() => State == States.Paying);
			// The 0.6 seconds let the paying scene and its money settle before anything is
			// dragged.
			Engine.Run(0.6f);
		}

		static void ShopTwoAndPay()
		{
			Shop();
			TakeNew();
			TakeNew();
			ToPaying();
		}

		/// <summary>
		/// The money not on the plate, largest first.
		/// </summary>
		static List<MoneyController> Unused()
		{
			// FindAll returns a new list, so the sort below does not reorder allMoney.
			var money = PayingController.Instance.allMoney.FindAll(m => !Pc.moneyOnThePlate.Contains(m));
			// b.value - a.value sorts largest first: values 1, 5, 2 come out as 5, 2, 1.
			money.Sort((a, b) => b.value - a.value);
			return money;
		}

		static MoneyController Drop(MoneyController money, float x = 0, float y = 0)
		{
			Driver.Drag(money.transform.position, new Vector2(x, y));
			Engine.Run(0.3f);
			return money;
		}

		/// <summary>
		/// The exact price, largest money first, each to its own spot on the plate.
		/// </summary>
		static void PayAll()
		{
			// Greedy: a money is dropped only if it keeps payed at or below the price, and each
			// Drop raises payed before the next check. For a price of 7 with 5, 2, 1: the 5 goes
			// on (5), then the 2 (7), and the 1 is skipped.
			int k = 0;
			foreach (var m in Unused())
				if (Pc.payed + m.value <= Pc.price)
					Drop(m, k++ * 0.3f - 1.2f, k % 2 * 0.5f);
		}

		/// <summary>
		/// With a null choice nothing is clicked, and the round is expected to start with bad
		/// George after a longer wait.
		/// </summary>
		[Theory]
		[InlineData("GoodGeorge", false)]
		[InlineData("BadGeorge", true)]
		[InlineData(null, true)]
		public void RoundSetsUpShelvesAndListThenTheChosenGeorgeStarts(string choice, bool bad)
		{
			Open();
			Assert.Equal(14, Pc.shelves.Count);
			Assert.All(Pc.shelves, s => Assert.Equal(6, s.goodsOnShelve.Count));
			// Five distinct names on the task list.
			Assert.Equal(5, new HashSet<string>(Pc.taskGoodsList.ConvertAll(g => g.name)).Count);
			Assert.Equal(Vector3.one, Pc.switchPanelGeorge.localScale);
			if (choice != null)
			{
				Driver.Click(choice);
				Engine.Run(0.6f);
				Assert.Equal(0, Driver.Find(choice).transform.position.x, 2);
				Assert.Null(GameObject.Find(bad ? "GoodGeorge" : "BadGeorge"));
			}
			// Three seconds are allowed after a click and 18 without one.
			Assert.True(Within(() => State == States.ShowingTask, choice == null ? 18 : 3));
			Assert.Equal(bad, Pc.georgeIsBadBoy);
			Assert.Equal(Vector3.zero, Pc.switchPanelGeorge.localScale);
		}

		[Theory]
		[InlineData(true)]
		[InlineData(false)]
		public void TaskListShowsFiveGoodsOneByOneThenATapOrTwoSecondsStartShopping(bool tap)
		{
			Open();
			Driver.Click("GoodGeorge");
			Until(() => State == States.ShowingTask);
			Engine.Run(0.45f);
			// After 0.45 seconds the first list good has grown while the fifth is still at zero,
			// so the goods appear one at a time.
			Assert.True(Pc.taskGoodsList[0].transform.localScale.x > 1.7f && Pc.taskGoodsList[4].transform.localScale.x == 0);
			Engine.Run(1.8f);
			Assert.All(Pc.taskGoodsList, g => Assert.Equal(1.8f, g.transform.localScale.x, 2));
			Assert.All(Pc.taskPapreListWritings, w => Assert.Equal(1.6f, w.transform.localScale.x, 2));
			if (tap)
				Driver.Tap(new Vector2(3, -1));
			// The seconds until Playing must lie between 0 and 1.6 after a tap, or between 2 and 4
			// without one.
			Assert.InRange(Until(() => State == States.Playing, 5), tap ? 0 : 2, tap ? 1.6f : 4);
			Assert.Equal(1, TestWorld.Count("ClikListTask"));
			Assert.Equal(20, Pc.shelves.Count);
			Assert.All(Pc.taskGoodsList, g => Assert.Equal(Vector3.one, g.transform.localScale));
		}

		[Fact]
		public void TappedGoodsFlyIntoTheTrolleyTickTheListAndGeorgeGrabsWhileTheShopScrolls()
		{
			Shop(bad: true);
			// progress is Peppa's marker position, which should move forward as the shop scrolls.
			float x = ShopX, progress = Pc.scalePeppa.transform.localPosition.x;
			string name = Take(Listed);
			var good = Trolley.goodsInTrolley.Find(g => g.name == name);
			Assert.Equal("placeholder", good.transform.parent.tag);
			Assert.Equal(good.transform.parent.position.y, good.transform.position.y, 2);
			Assert.True(TestWorld.Logged("Audio: " + name));
			Assert.Equal(Vector3.one, Pc.taskDashesList[ListIndex(name)].transform.localScale);
			Assert.Equal(1, Pc.taskGoodsInTrolleyCount);
			Assert.True(ShopX < x && Pc.scalePeppa.transform.localPosition.x > progress);

			Driver.Tap("SpeedUp");
			Assert.Equal(3, Pc.gameSpeed);
			for (int i = 0; i < 3; i++)
				Driver.Tap("SpeedDown");
			Assert.Equal(1, Pc.gameSpeed);
			Driver.Tap("SpeedUp");
			// Up to 20 seconds for George to put a good in the trolley, which GetOwners records
			// under "George".
			Assert.True(Within(() => Trolley.GetOwners.ContainsValue("George"), 20));
			Engine.Run(0.3f);
			Assert.True(TestWorld.Logged("GeorgeGrunting"));
		}

		[Fact]
		public void FiveListGoodsShowTheCheckoutButtonWhichJumpsToTheCheckout()
		{
			Shop();
			Driver.Tap("SpeedUp");
			for (int i = 0; i < 4; i++)
				Take(g => Listed(g) && !InTrolley(g));
			Assert.Equal(0, Pc.GoToCheckOutbutton.localPosition.x);
			Take(g => Listed(g) && !InTrolley(g));
			Assert.Equal(-210, Pc.GoToCheckOutbutton.localPosition.x, 1);
			Driver.Tap("GoToCheckOut");
			Assert.Equal(20, Pc.checkoutTranasform.position.x, 1);
			Assert.False(Pc.scaleUIGameObject.activeSelf);
			Assert.True(Within(() => State == States.CheckOutAnimatoin, 10));
			ToPaying();
			PayAll();
			Assert.True(Within(() => State == States.GameOver, 40));
			Engine.Run(0.4f);
			Assert.All(Pc.taskPapreListDashes.GetRange(0, 5), d => Assert.Equal(2, d.transform.localScale.x, 2));
			Assert.Equal(2, TestWorld.Count("applause"));
		}

		[Fact]
		public void TrolleyOverlayLaysGoodsOutATappedOneLeavesTrolleyAndListATapOutsideCloses()
		{
			Shop();
			Take(g => !Listed(g));
			string listed = Take(Listed);
			Take(g => !Listed(g) && !InTrolley(g));
			// The placeholders are recorded before the overlay opens, so after one good is removed
			// the rest can be checked to be back in their own places.
			var places = Trolley.goodsInTrolley.ConvertAll(g => g.transform.parent);
			Driver.Tap("Trolley");
			Engine.Run(0.5f);
			Assert.True(Trolley.isUiOpened);
			Assert.Equal(States.PlayingOpenUi, State);
			int i = Trolley.goodsInTrolley.FindIndex(g => g.name == listed);
			var good = Trolley.goodsInTrolley[i];
			Assert.Equal(Trolley.trolleyUIPlaceholders[i].transform.position.x, good.transform.position.x, 2);

			Driver.Tap(good.transform.position);
			Engine.Run(0.3f);
			Assert.Equal(2, Trolley.goodsInTrolley.Count);
			// Unity's overloaded == makes the destroyed good compare equal to null.
			Assert.True(good == null);
			Assert.Equal(0, Pc.taskGoodsInTrolleyCount);
			Assert.Equal(Vector3.zero, Pc.taskDashesList[ListIndex(listed)].transform.localScale);
			Assert.True(Trolley.isUiOpened);

			// (7, -4) is a tap outside the overlay, which closes it.
			Driver.Tap(new Vector2(7, -4));
			Engine.Run(0.5f);
			Assert.False(Trolley.isUiOpened);
			Assert.Equal(States.Playing, State);
			places.RemoveAt(i);
			Assert.Equal(places, Trolley.goodsInTrolley.ConvertAll(g => g.transform.parent));
			Assert.Equal(Trolley.goodsInTrolley, Pc.animatedObjects);
		}

		[Fact]
		public void PauseFreezesTheWorldAndResumeGoesOn()
		{
			Shop();
			var good = Good(g => true);
			Driver.Tap("Pause");
			Assert.Equal(States.Paused, State);
			float x = ShopX;
			// Taps while paused must be ignored: the trolley stays empty and the shop does not
			// move.
			Driver.Tap(good.transform.position);
			Engine.Run(1);
			Assert.Equal(x, ShopX);
			Assert.Empty(Trolley.goodsInTrolley);
			Assert.All(Pc.playersAnimators, a => Assert.False(a.enabled));
			Assert.Equal(Vector3.one, Pc.resumeButton.transform.localScale);

			Driver.Tap("Resume");
			Engine.Run(0.5f);
			Assert.Equal(States.Playing, State);
			Assert.True(ShopX < x);
			Assert.All(Pc.playersAnimators, a => Assert.True(a.enabled));
		}

		[Fact]
		public void AtTheCheckoutGoodsRideIntoTheBagsAndEachBeepAddsToThePrice()
		{
			Shop();
			TakeNew();
			TakeNew();
			ToCheckout();
			Assert.True(TestWorld.Logged("hiding banner"));
			int price = 0, goods = Trolley.goodsInTrolley.Count;
			for (int beep = 1; beep <= goods; beep++)
			{
				Assert.True(Within(() => TestWorld.Count("CheckoutBeep") == beep, 5));
				// Each beep must add between 3 and 9 to the price.
				Assert.InRange(Pc.price - price, 3, 9);
				price = Pc.price;
				Assert.Equal(price.ToString(), Pc.ScreenPriceMesh.text);
			}
			Assert.True(Within(() => State == States.Paying, 8));
			Engine.Run(0.6f);
			Assert.All(Trolley.goodsInTrolley, g => Assert.Equal(PayingController.Instance.bagsTransform.position.x, g.transform.position.x, 1));
			Assert.Equal(price.ToString(), PayingController.Instance.payingGUIPriceMesh.text);
			Assert.True(TestWorld.Logged("Please pay the money"));
		}

		[Fact]
		public void AnEmptyTrolleyGoesStraightToTheResult()
		{
			Shop(bad: true);
			Driver.Tap("SpeedUp");
			// Bad George has put goods in the trolley by now; the overlay is then opened to tap
			// them all out.
			Until(() => Pc.shelves[10].transform.position.x < -6);
			Driver.Tap("Trolley");
			Engine.Run(0.5f);
			// ToArray copies the list, because each tap removes a good from goodsInTrolley during
			// the loop.
			foreach (var g in Trolley.goodsInTrolley.ToArray())
				Driver.Tap(g.transform.position);
			Engine.Run(0.5f);
			Assert.Empty(Trolley.goodsInTrolley);
			ToCheckout();
			// One frame after leaving Playing, an empty trolley already shows the result, skipping
			// the checkout and paying.
			Engine.Step();
			Assert.Equal(States.ShowingResult, State);
			Assert.True(Within(() => State == States.GameOver, 6));
			Engine.Run(0.4f);
			Assert.All(Pc.taskPapreListCrosses.GetRange(0, 5), c => Assert.Equal(2, c.transform.localScale.x, 2));
			Assert.True(Pc.finalMenuBtn.activeInHierarchy);
			Assert.False(TestWorld.Logged("CheckoutBeep") || TestWorld.Logged("Please pay"));
		}

		[Fact]
		public void PayingShowsThePaidSumAndSignSendsBackTooMuchAndTheExactSumEnds()
		{
			ShopTwoAndPay();
			var paying = PayingController.Instance;
			Assert.Equal("0", paying.payingGUIPayedMesh.text);
			int k = 0;
			foreach (var m in Unused())
				if (Pc.payed + m.value < Pc.price)
				{
					Drop(m, k++ * 0.3f - 1.2f);
					Assert.Equal(Pc.payed.ToString(), paying.payingGUIPayedMesh.text);
					Assert.Equal("<", paying.payingSignMesh.text);
					Assert.Equal(Color.yellow, paying.payingPayedAndPriceBG.color);
				}
			Assert.True(k > 0);
			int paid = Pc.payed;
			// Unused is sorted largest first, so Find returns the largest money that would
			// overshoot the price; it must fly back to its origin with the sum unchanged.
			var over = Drop(Unused().Find(m => m.value > Pc.price - paid), 1, -0.5f);
			Assert.Equal(paid.ToString(), paying.payingGUIPayedMesh.text);
			Assert.Equal(over.origin.position, over.transform.position);
			Assert.True(TestWorld.Logged("Audio: hp"));
			Assert.Equal(States.Paying, State);
			// PayAll then tops the sum up to the exact price, which turns the sign to "=" on green
			// and moves the state to Idle.
			PayAll();
			Assert.Equal("=", paying.payingSignMesh.text);
			Assert.Equal(Color.green, paying.payingPayedAndPriceBG.color);
			Assert.Equal(States.Idle, State);
			Assert.True(TestWorld.Logged("applause"));
		}

		[Fact]
		public void MoneyDroppedOffThePlateGoesBackAndIsTakenOffThePaidSum()
		{
			ShopTwoAndPay();
			var coin = Unused().Find(m => m.value == 1);
			// (5, 2) is off the plate, so the coin returns and nothing is counted. Dropping it at
			// (0, 0) puts it on the plate, and dragging it off again subtracts it.
			Drop(coin, 5, 2);
			Assert.Equal(coin.origin.position, coin.transform.position);
			Assert.Empty(Pc.moneyOnThePlate);
			Drop(coin);
			Assert.Equal(1, Pc.payed);
			Drop(coin, 5, 2);
			Assert.Equal(0, Pc.payed);
			Assert.Equal("0", PayingController.Instance.payingGUIPayedMesh.text);
			Assert.Equal(coin.origin.position, coin.transform.position);
		}

		[Fact]
		public void ResultsTickListGoodsCrossTheRestShowThePicksAndEndWithTheMenu()
		{
			Shop();
			// PutBack is set before taking anything, so neither pick is pushed out of the trolley.
			Pc.TrolleyControl = PlaygroundController.fullTrolleyAction.PutBack;
			string listed = Take(Listed);
			string other = Take(g => !Listed(g) && !InTrolley(g));
			ToPaying();
			PayAll();
			Assert.True(Within(() => State == States.GameOver, 30));
			Engine.Run(0.4f);
			Assert.Equal(Vector3.zero, Pc.taskPaperListGameobject.transform.localPosition);
			for (int k = 0; k < 5; k++)
				Assert.Equal(2, (InTrolley(Pc.taskGoodsList[k]) ? Pc.taskPapreListDashes : Pc.taskPapreListCrosses)[k].transform.localScale.x, 2);
			Assert.Equal(2, Pc.taskPapreListDashes[ListIndex(listed)].transform.localScale.x, 2);
			// The good not on the list is added to the task list after the five, at index 5, and
			// is crossed.
			Assert.Equal(other, Pc.taskGoodsList[5].name);
			Assert.Equal(2, Pc.taskPapreListCrosses[5].transform.localScale.x, 2);
			var picks = Pc.hippoList.setPointsOb;
			var marks = Pc.hippoList.setPointsVal;
			Assert.Equal(listed, picks.GetChild(0).GetComponent<SpriteRenderer>().sprite.name);
			Assert.Equal("ResultTick", marks.GetChild(0).GetComponent<SpriteRenderer>().sprite.name);
			Assert.Equal(other, picks.GetChild(1).GetComponent<SpriteRenderer>().sprite.name);
			Assert.Equal("ResultCross", marks.GetChild(1).GetComponent<SpriteRenderer>().sprite.name);
			Assert.True(TestWorld.Logged("mp_add_9") && TestWorld.Logged("mp_add_11"));
			Assert.Equal(1, TestWorld.Count("applause"));
			// Clicked once the last pick is marked, while the picks still show: their last call comes after
			// the Playground is gone.
			Until(() => marks.GetChild(1).localScale.x > 0.99f, 4);
			Driver.Click("FinalMenuButton");
			Assert.True(Within(() => SceneManager.GetActiveScene().name == "MainMenu", 4));
			Assert.True(Within(() => GameObject.Find("Logo") != null && Math.Abs(GameObject.Find("Logo").transform.position.y - 3) < 0.01f, 6));
		}

		[Fact]
		public void CharactersGruntLaughStandAndTheCashierBeepsThroughAnimationEvents()
		{
			Open();
			// These calls set animation parameters directly and check that the animation events
			// log the sounds and reset the flags.
			Pc.georgeController.jump();
			Engine.Run(0.3f);
			Assert.True(TestWorld.Logged("GeorgeGrunting"));
			Engine.Run(0.6f);
			Assert.False(Pc.georgeController.animator.GetBool("isJumping"));
			Pc.dadController.animator.SetBool("isLaughing", true);
			Engine.Run(0.3f);
			Assert.True(TestWorld.Logged("DadLaughing"));
			Pc.peppaController.stand();
			Assert.True(Pc.peppaController.animator.GetBool("isStand"));

			var cashier = Pc.cashierController.animator;
			cashier.SetBool("ButtonPress", true);
			Engine.Run(0.4f);
			Assert.InRange(Pc.price, 3, 9);
			Assert.Equal(Pc.price.ToString(), Pc.ScreenPriceMesh.text);
			Engine.Run(0.3f);
			Assert.False(cashier.GetBool("ButtonPress"));
			cashier.SetBool("GetReady", true);
			Engine.Run(0.6f);
			Assert.True(cashier.GetBool("PlateOut") && !cashier.GetBool("GetReady"));
		}

		[Fact]
		public void LaunchesAreCountedAcrossRunsAndRoundsWithTheFirstGameEvent()
		{
			TestWorld.StartGame();
			Assert.Equal(1, ProjectInformation.Instance.GetCountOfOpenGame());
			// Quit, Reset and Register run without Fresh, so PlayerPrefs are not cleared and the
			// launch count rises to 2.
			Engine.Quit();
			Engine.Reset();
			SceneBuilders.Register();
			TestWorld.Load("InitScene");
			Engine.Run(4);
			Assert.Equal(2, ProjectInformation.Instance.GetCountOfOpenGame());
			Shop(fresh: false);
			Assert.Equal(1, ProjectInformation.Instance.GetCountOfGameProcesses());
			// With the process count set to 2, reaching the checkout raises it to 3 and writes
			// firstFreeMode as 1.
			ProjectInformation.Instance.SetCountOfGameProcesses(2);
			Assert.False(PlayerPrefs.HasKey("firstFreeMode"));
			ToCheckout();
			Assert.Equal(3, ProjectInformation.Instance.GetCountOfGameProcesses());
			Assert.Equal(1, PlayerPrefs.GetInt("firstFreeMode"));
		}

		[Fact]
		public void PausePanelStopsGameTimeAndABlockerClickResumes()
		{
			Shop();
			Driver.Click("OpenPausePanel");
			Engine.Run(0.3f);
			// The pause panel stops game time by setting timeScale to 0, so the shop must not move
			// during the next second.
			Assert.Equal(0, Time.timeScale);
			Assert.True(Driver.Find("PausePannel").activeSelf);
			float x = ShopX;
			Engine.Run(1);
			Assert.Equal(x, ShopX);
			Driver.Click("PauseBlocker");
			Engine.Run(0.3f);
			Assert.Equal(1, Time.timeScale);
			Assert.Null(GameObject.Find("PausePannel"));
			Driver.Click("TogglePausePanel");
			Assert.Equal(0, Time.timeScale);
			Driver.Click("TogglePausePanel");
			Assert.Equal(1, Time.timeScale);
		}

		[Fact]
		public void EscapeGoesBackToTheMainMenu()
		{
			Open();
			Driver.Key(KeyCode.Escape);
			Assert.True(Within(() => SceneManager.GetActiveScene().name == "MainMenu", 4));
			// Leaving by Escape must leave timeScale at 1.
			Assert.Equal(1, Time.timeScale);
		}

		[Theory]
		[InlineData(PlaygroundController.fullTrolleyAction.PopOutFirst)]
		[InlineData(PlaygroundController.fullTrolleyAction.PutBack)]
		public void AFullTrolleyPopsOutItsFirstGoodOrPutsTheNewOneBack(PlaygroundController.fullTrolleyAction action)
		{
			Shop();
			Pc.TrolleyControl = action;
			Driver.Tap("SpeedUp");
			// Six goods fill the trolley, so the next tap takes the full-trolley path and enlarges
			// fullGui.
			for (int i = 0; i < 6; i++)
				TakeNew();
			var first = Trolley.goodsInTrolley[0];
			var extra = Good(g => !InTrolley(g));
			Driver.Tap(extra.transform.position);
			Engine.Run(0.3f);
			Assert.True(Pc.fullGui.transform.localScale.x > 1);
			Engine.Run(2);
			Assert.Equal(6, Trolley.goodsInTrolley.Count);
			bool popped = action == PlaygroundController.fullTrolleyAction.PopOutFirst;
			// PopOutFirst destroys the first good and keeps the extra; PutBack keeps the first and
			// leaves the extra out. Either way the count stays at six.
			Assert.Equal(popped, first == null);
			Assert.Equal(popped, InTrolley(extra));
		}

		[Fact]
		public void AHeapGivesItsSingleGoodAndAGoodAlreadyInTheTrolleyFliesBack()
		{
			Shop();
			for (int i = 0; i < 3; i++)
				Driver.Tap("SpeedUp");
			var heap = Good(g => g.isHeap);
			Driver.Tap(heap.transform.position);
			Engine.Run(1.2f);
			var single = Trolley.goodsInTrolley[0];
			Assert.Equal(heap.name, single.name);
			Assert.Equal("heap", single.tag);
			// The single good's sprite is 1 unit wide while the heap's is 1.6, and the heap stays
			// tappable after giving it.
			Assert.Equal(1, single.spriteRenderer.sprite.bounds.size.x, 2);
			Assert.Equal(1.6f, heap.spriteRenderer.sprite.bounds.size.x, 2);
			Assert.True(heap.boxCollder2d.enabled);
			int count = Pc.taskGoodsInTrolleyCount;
			Driver.Tap(heap.transform.position);
			Engine.Run(0.3f);
			Assert.Single(Trolley.goodsInTrolley);
			Assert.Equal(count, Pc.taskGoodsInTrolleyCount);
			Engine.Run(2);
			// GetComponentsInChildren includes the heap's own GoodController, so Single means the
			// second good flew back and is gone.
			Assert.Single(heap.transform.GetComponentsInChildren<GoodController>());

			// Picks a good that has a same-named good further right on its shelf, so a twin will
			// scroll in to be tapped next.
			var good = Good(g => !g.isHeap && g.parentShelve.goodsOnShelve.Exists(o => o.name == g.name && o.transform.position.x > g.transform.position.x));
			Driver.Tap(good.transform.position);
			var twin = Good(g => g != good && g.name == good.name);
			Driver.Tap(twin.transform.position);
			Engine.Run(0.3f);
			// The twin, already in the trolley by name, first moves under "EXTRA" and then returns
			// to its origin placeholder, tappable again.
			Assert.Equal("EXTRA", twin.transform.parent.name);
			Engine.Run(2);
			Assert.Single(Trolley.goodsInTrolley.FindAll(g => g.name == good.name));
			Assert.True(twin.boxCollder2d.enabled && twin.transform.parent == twin.originPlaceHolder);
		}
	}
}
