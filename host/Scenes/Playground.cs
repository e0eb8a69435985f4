/*
 * Builds the Playground scene in code. It creates a PlaygroundController and fills its fields with
 * the objects a round reads, using helpers for shelf prefabs, named sprite objects, animated
 * characters, sprite buttons, George choice buttons and result lists. Shelf and good templates are
 * made under a Prefabs object that is deactivated first, so they stay inactive and out of
 * GameObject.Find. The shopping view hangs under one ShoppingGame root and the money and plate
 * under PayingGame, and both roots go to the controller. The choice panel, final menu and pause
 * panel have no parent.
 */
using System.Collections.Generic;
using FenveFen;
using Spine.Unity;
using UnityEngine;

namespace Host
{
	public static partial class SceneBuilders
	{
		/// <summary>
		/// The whole round: shelf and good prefabs, the scrolling shop with its checkout, the
		/// trolley, task paper and list, characters, George's choice panel, the paying scene with
		/// money, result lists, the buttons and the pause panel. World units; the HUD is a canvas
		/// scaled 0.01, so its pixel-like offsets (GoToCheckOut at -210, pause GUI at 300) land on
		/// screen as the game expects.
		/// </summary>
		public static void Playground()
		{
			// The camera is tagged MainCamera, which the driver's screen conversions need.
			Make.Camera();
			var pc = Make.Object("Playground").AddComponent<PlaygroundController>();
			pc.speach = pc.gameObject.AddComponent<AudioSource>();
			// A mask of -1 has every bit set, so no layer is filtered out.
			Make.Object("InputManager").AddComponent<InputManager>().touchInputMask = -1;
			Make.Object("BackKey").AddComponent<SwitchBackToScene>().target_scene = Scenes.MainMenu;
			Make.Object("BannerCollider").AddComponent<BannerPannelCollider>();

			// Prefabs, kept out of the scene under an inactive holder.
			var prefabs = Make.Object("Prefabs");
			// The holder is inactive before anything is added, so components added to the
			// templates below get no Awake or Start.
			prefabs.SetActive(false);
			var good = Make.Object("Good", prefabs.transform);
			good.AddComponent<SpriteRenderer>();
			good.AddComponent<BoxCollider2D>();
			pc.goodPrefab = good;
			good.AddComponent<GoodController>();
			// One shelf prefab per ShelfGoods entry, in table order: seven shelves, Fruits first.
			foreach (var shelf in ShelfGoods)
				pc.shelvesPrefabs.Add(ShelfPrefab(prefabs.transform, shelf.Key, shelf.Value));

			// The shopping scene: the shop scrolls left under the camera.
			var shopping = Make.Object("ShoppingGame");
			pc.ShoppingGame = shopping;
			var shop = Make.Object("Shop", shopping.transform);
			pc.shop = shop;
			pc.shelvesGroup = Make.Object("Shelves", shop.transform);
			pc.gameBounds = Make.Object("GameBounds", shop.transform).transform;
			// The checkout sits 200 units along the shop, far past the shelves; the price screen,
			// cashier, conveyor lane and bags are placed relative to it.
			var checkout = Sprite("Checkout", shop.transform, 200, 0, 6, 3);
			checkout.AddComponent<CheckoutTableVisibility>();
			pc.checkoutTranasform = checkout.transform;
			var cashier = Character("Cashier", checkout.transform, -3.5f, 0.5f, CharactersAnimatorController.Character.Cashier);
			// Each call names a clip, a time and a message: ButtonPress gets "beep" at 0.3 and
			// "backToIdle" at 0.6, and GetReady gets "plateOut" at 0.5.
			cashier.animator.AddEvent("ButtonPress", 0.3f, "beep");
			cashier.animator.AddEvent("ButtonPress", 0.6f, "backToIdle");
			cashier.animator.AddEvent("GetReady", 0.5f, "plateOut");
			pc.cashierController = cashier;
			var screen = Make.Object("PriceScreen", checkout.transform, -3.5f, 2.5f);
			pc.ScreenPriceMesh = screen.AddComponent<TextMesh>();
			pc.ScreenPriceRenderer = screen.AddComponent<MeshRenderer>();
			// PayingController has its own root object rather than sitting on Playground; its lane
			// and bags still hang under the checkout.
			var paying = Make.Object("Paying").AddComponent<PayingController>();
			paying.ConvayerLane = Sprite("ConveyorLane", checkout.transform, -6, -1.5f, 4, 0.5f).AddComponent<Animator>();
			paying.bagsTransform = Sprite("Bags", checkout.transform, -0.5f, -1.5f, 1.5f, 1.5f).transform;

			// The trolley with George in it, its six places, EXTRA and the overlay. The trolley, Dad
			// and George are tweened back to local y 0, so each stands on a spot.
			var trolley = Sprite("Trolley", Make.Object("TrolleySpot", shopping.transform, -5.5f, -3.2f).transform, 0, 0, 3, 2).AddComponent<TrolleyController>();
			// The collider matches the 3 by 2 trolley sprite.
			Make.Collider(trolley.gameObject, 3, 2);
			trolley.placeholdersGroup = Make.Object("TrolleyPlaces", trolley.transform);
			// Six places in two rows: i % 3 - 1 gives x -1, 0, 1, and i / 3 * 0.5 with integer
			// division lifts the second row by 0.5, so place 4 is at (0, 0.8). A z of -0.5 is
			// nearer the camera at -10, so placed goods draw in front.
			for (int i = 0; i < 6; i++)
				Make.Object("TrolleyPlace " + i, trolley.placeholdersGroup.transform, i % 3 - 1, 0.3f + i / 3 * 0.5f, -0.5f).tag = "placeholder";
			trolley.extraPlaceholder = Make.Object("EXTRA", trolley.transform, 0, 0.5f, -0.5f).transform;
			var george = Character("George", trolley.transform, 0.5f, 1.2f, CharactersAnimatorController.Character.George);
			// Renderers and replacement sprites are in matching order: index 0 is the head and 1
			// the shirt.
			var skinned = george.gameObject.AddComponent<George>();
			skinned.skinsElements = new[] { Sprite("GeorgeHead", george.transform, 0, 0.4f, 0.6f, 0.6f).GetComponent<SpriteRenderer>(), Sprite("GeorgeShirt", george.transform, 0, -0.2f, 0.6f, 0.6f).GetComponent<SpriteRenderer>() };
			skinned.skins = new[] { Make.Sprite("BadGeorgeHead"), Make.Sprite("BadGeorgeShirt") };
			pc.georgeInTrolley = skinned;
			pc.georgeController = george;
			pc.georgeTranasform = george.transform;

			var overlay = Make.Object("TrolleyUI", shopping.transform);
			pc.trolleyUIBackground = Sprite("TrolleyUIBackground", overlay.transform, 0, 0, 11, 7);
			trolley.trolleyUIPlaceholdersGroup = Make.Object("TrolleyUIPlaces", overlay.transform);
			// The overlay places spread wider: x -2.5, 0, 2.5, and y 1 for the top row or -1 for
			// the bottom (1 - i / 3 * 2 with integer division).
			for (int i = 0; i < 6; i++)
				Make.Object("TrolleyUIPlace " + i, trolley.trolleyUIPlaceholdersGroup.transform, (i % 3 - 1) * 2.5f, 1 - i / 3 * 2);
			// The close zone is 10 by 6, just inside the 11 by 7 background.
			trolley.closeUIZone = Make.Collider(Make.Object("CloseZone", overlay.transform), 10, 6);
			// At (4.5, 2.5), size 1, the close button sits at the background's top-right corner,
			// in world units, since the background is unscaled.
			Button("CloseTrolley", pc.trolleyUIBackground.transform, 4.5f, 2.5f, 1, ButtonController.Button.CloseTrolleyUI);
			pc.fullGui = Sprite("TrolleyFull", shopping.transform, -5.5f, -0.5f, 2, 1);

			// Characters; their idle clips roll random actions, jumps and laughs sound.
			pc.dadController = Character("Dad", shopping.transform, -7.8f, -2.5f, CharactersAnimatorController.Character.Dad);
			pc.peppaController = Character("Peppa", shopping.transform, -3.2f, -2.6f, CharactersAnimatorController.Character.Peppa);
			var mom = Character("Mom", shopping.transform, -1.8f, -2.6f, CharactersAnimatorController.Character.Mom);
			pc.dadTranasform = pc.dadController.transform;
			pc.peppaTranasform = pc.peppaController.transform;
			pc.MomTransform = mom.transform;
			// Mom gets none of these events, though her animator still joins playersAnimators
			// below.
			foreach (var c in new[] { pc.dadController, pc.peppaController, george })
			{
				c.animator.AddIdleEvent(3, "randomAction");
				c.animator.AddEvent("isLaughing", 0.2f, "laughter");
				c.animator.AddEvent("isLaughing", 1.5f, "backToIdle");
				c.animator.AddEvent("isJumping", 0.2f, "grunt");
				c.animator.AddEvent("isJumping", 0.8f, "backToIdle");
			}
			pc.playersAnimators.AddRange(new[] { pc.dadController.animator, pc.peppaController.animator, george.animator, mom.animator });

			// The task list at the top of the screen, and the progress scale at the bottom.
			pc.taskGUI = Make.Object("TaskGUI", shopping.transform, 0, 4.2f);
			var align = pc.taskGUI.AddComponent<Alignment>();
			align.offset = 0.8f;
			pc.taskPlaceholderGroup = Make.Object("TaskPlaces", pc.taskGUI.transform);
			// Five places at x -4, -2, 0, 2, 4; each tick sits 0.6 right of and 0.3 below its
			// place, so tick 0 is at (-3.4, -0.3).
			for (int i = 0; i < 5; i++)
			{
				Make.Object("TaskPlace " + i, pc.taskPlaceholderGroup.transform, i * 2 - 4, 0);
				pc.taskDashesList.Add(Sprite("TaskTick " + i, pc.taskGUI.transform, i * 2 - 3.4f, -0.3f, 0.5f, 0.5f));
			}
			pc.scaleUIGameObject = Sprite("ProgressScale", shopping.transform, -6.25f, -4.5f, 12.5f, 0.3f);
			pc.GameScaleAnimator = pc.scaleUIGameObject.AddComponent<Animator>();
			pc.scalePeppa = Sprite("ProgressPeppa", pc.scaleUIGameObject.transform, 0, 0, 0.6f, 0.6f);

			// The task paper: the list Mom gives, later the result with ticks and crosses.
			pc.taskMomGameobject = Sprite("TaskMom", shopping.transform, 20, 0, 3, 5);
			// The paper shares the checkout's x of 200 and sits 12 units below it.
			var paper = Make.Object("TaskPaper", shopping.transform, 200, -12);
			pc.taskPaperListGameobject = paper;
			Sprite("PaperSheet", paper.transform, -5.5f, 0, 4, 9.5f);
			pc.taskPapreListPlaceholderGroup = Make.Object("PaperPlaces", paper.transform);
			pc.resultPapreListPlaceholderGroup = Make.Object("ResultPlaces", paper.transform);
			pc.taskPapreListDashesGroup = Make.Object("PaperTicks", paper.transform);
			pc.taskPapreListCrossesGroup = Make.Object("PaperCrosses", paper.transform);
			pc.taskPapreListQuestionMarkGroup = Make.Object("PaperQuestionMarks", paper.transform);
			// Six rows, 1.4 apart, from y 3.6 down to -3.4. Only the first five get task places,
			// writings and question marks; all six get result places, ticks and crosses. Row 5 at
			// y -3.4 has only the result parts.
			for (int i = 0; i < 6; i++)
			{
				float y = 3.6f - i * 1.4f;
				if (i < 5)
				{
					Make.Object("PaperPlace " + i, pc.taskPapreListPlaceholderGroup.transform, -6.5f, y);
					pc.taskPapreListWritings.Add(Sprite("Writing " + i, paper.transform, -5, y, 1, 0.4f));
					Sprite("QuestionMark " + i, pc.taskPapreListQuestionMarkGroup.transform, -4, y, 0.4f, 0.6f);
				}
				Make.Object("ResultPlace " + i, pc.resultPapreListPlaceholderGroup.transform, -6.5f, y);
				Sprite("PaperTick " + i, pc.taskPapreListDashesGroup.transform, -4, y, 0.5f, 0.5f);
				Sprite("PaperCross " + i, pc.taskPapreListCrossesGroup.transform, -4, y, 0.5f, 0.5f);
			}

			// Hippo's and George's picks, shown after paying.
			pc.hippoList = ResultList("HippoList", shopping.transform, 1.5f, "Untagged");
			pc.georgeList = ResultList("GeorgeList", shopping.transform, -1.5f, "george");

			// The HUD canvas: pause, resume, speed, checkout, sound and music buttons.
			var hud = Make.UI("HUD", shopping.transform, 0, 0, Screen.width, Screen.height);
			// With this scale, the pause button at (800, 420) with size 100 lands at (8, 4.2), one
			// unit square.
			hud.transform.localScale = new Vector3(0.01f, 0.01f, 1);
			pc.pauseGUI = (RectTransform)Make.UI("PauseGUI", hud.transform).transform;
			pc.pausebutton = Button("Pause", pc.pauseGUI, 800, 420, 100, ButtonController.Button.Pause).gameObject;
			pc.resumeButton = Button("Resume", hud.transform, 0, -150, 200, ButtonController.Button.Resume).gameObject;
			pc.speedUpButton = Button("SpeedUp", hud.transform, 800, 310, 100, ButtonController.Button.SpeedUp).gameObject;
			pc.speedDownButton = Button("SpeedDown", hud.transform, 680, 310, 100, ButtonController.Button.SpeedDown).gameObject;
			// The slot at (1050, -200) puts GoToCheckOut at (10.5, -2) in the shopping view; the
			// controller holds the button's own RectTransform, at local zero in the slot.
			var slot = Make.UI("CheckoutButtonSlot", hud.transform, 1050, -200);
			pc.GoToCheckOutbutton = (RectTransform)Button("GoToCheckOut", slot.transform, 0, 0, 150, ButtonController.Button.GoToCheckOut).transform;
			// The true flag gives these two the four-sprite set with off states.
			pc.soundButton = Button("SoundButton", hud.transform, -820, -420, 80, ButtonController.Button.Sounds, true);
			pc.musicButton = Button("MusicButton", hud.transform, -720, -420, 80, ButtonController.Button.Music, true);

			// George's choice panel: good or bad George, each a Spine animation.
			var panel = Make.UI("SwitchPanel", null, 0, 0, Screen.width, Screen.height);
			// The panel starts at zero scale, so nothing of it shows until it is scaled up.
			panel.transform.localScale = Vector3.zero;
			pc.switchPanelGeorge = (RectTransform)panel.transform;
			var switcher = panel.AddComponent<SwitchPersonge>();
			switcher.speach = panel.AddComponent<AudioSource>();
			// GoodGeorge at x -3 uses animation 1, and BadGeorge at x 3 uses animation 2 with the
			// bad flag set.
			switcher.personageButtons = new[] { GeorgeChoice("GoodGeorge", switcher, -3, 1, false), GeorgeChoice("BadGeorge", switcher, 3, 2, true) };
			switcher.blocker = Make.UI("SwitchBlocker", panel.transform);
			switcher.blocker.SetActive(false);
			switcher.buyBtn = Make.Button("BuyButton", panel.transform, switcher.Buy, 0, -3).gameObject;
			switcher.backBtn = Make.UI("BackButton", panel.transform, -3, -3);

			// The paying scene: plate, paid and price texts with their sign, and the money.
			var payingGame = Make.Object("PayingGame");
			pc.PayingGame = payingGame;
			Sprite("PayingBackground", payingGame.transform, 0, 0, 17.8f, 10);
			pc.payingPlate = Sprite("Plate", payingGame.transform, 0, 0, 3, 2);
			Make.Collider(pc.payingPlate, 3, 2);
			// One renderer is shared: the chained assignment gives both controllers the same
			// background.
			pc.payingPayedAndPriceBG = paying.payingPayedAndPriceBG = Sprite("PaidAndPriceBG", payingGame.transform, 0, 3.5f, 5, 1.5f).GetComponent<SpriteRenderer>();
			paying.payingGUIPayedMesh = Make.Object("PaidText", payingGame.transform, -1.5f, 3.5f).AddComponent<TextMesh>();
			paying.payingSignMesh = Make.Object("SignText", payingGame.transform, 0, 3.5f).AddComponent<TextMesh>();
			paying.payingGUIPriceMesh = Make.Object("PriceText", payingGame.transform, 1.5f, 3.5f).AddComponent<TextMesh>();
			paying.MoneyGUI = Make.Object("MoneyGUI", payingGame.transform, 0, -6.5f);
			// Ten pieces worth 61 in all: five 10s, one 5, two 2s and two 1s. Values above 2
			// become bills 1.4 wide; the rest are coins 0.8 wide.
			int[] values = { 10, 10, 10, 10, 10, 5, 2, 2, 1, 1 };
			for (int i = 0; i < values.Length; i++)
			{
				// x runs from -7.2 in steps of 1.6, so the tenth piece lands at 7.2.
				float x = i * 1.6f - 7.2f;
				// The index keeps the names unique despite repeated values, for example Bill10_0
				// or Coin2_6.
				var money = Sprite((values[i] > 2 ? "Bill" : "Coin") + values[i] + "_" + i, paying.MoneyGUI.transform, x, 0, values[i] > 2 ? 1.4f : 0.8f, 0.8f).AddComponent<MoneyController>();
				Make.Collider(money.gameObject, values[i] > 2 ? 1.4f : 0.8f, 0.8f);
				money.value = values[i];
				// Each origin is a sibling of its piece, not a child, so moving the money leaves
				// the origin where the piece started.
				money.origin = Make.Object("MoneyOrigin " + i, paying.MoneyGUI.transform, x, 0).transform;
				paying.allMoney.Add(money);
			}

			// The final menu, shown with the results.
			pc.finalGui = Make.UI("FinalGUI");
			pc.finalMenuBtn = Make.Button("FinalMenuButton", pc.finalGui.transform, null, 0, -3.5f).gameObject;
			pc.finalMenuBtn.AddComponent<GoToSceneButton>().target = Scenes.MainMenu;

			// The pause panel, opened by its pause and toggle buttons; a blocker click resumes.
			var pausePanel = Make.UI("PausePanel").AddComponent<PausePanel>();
			pausePanel.show_on_esc = false;
			pausePanel.pannel = (RectTransform)Make.UI("PausePannel", pausePanel.transform, 0, 0, 600, 400).transform;
			pausePanel.blocker = Make.UI("PauseBlocker", pausePanel.transform, 0, 0, Screen.width, Screen.height);
			pausePanel.blocker.AddComponent<CanvasBlocker>();
			// No click listener is added to either button here; Make.Button skips a null action.
			Make.Button("OpenPausePanel", null, null, -8, -4.5f).gameObject.AddComponent<PauseButton>().pause = true;
			Make.Button("TogglePausePanel", null, null, -7, -4.5f).gameObject.AddComponent<PauseToggleButton>();
		}

		/// <summary>
		/// Each shelf type's goods; the first three types are heaps, whose heap sprites carry the
		/// names of their single goods.
		/// </summary>
		static readonly KeyValuePair<PlaygroundController.ShelveTypes, string[]>[] ShelfGoods =
		{
			Goods(PlaygroundController.ShelveTypes.Fruits, "Apple", "Banana", "Pear", "Orange", "Plum", "Peach", "Lemon", "Cherry"),
			Goods(PlaygroundController.ShelveTypes.Vegetables, "Carrot", "Tomato", "Cucumber", "Potato", "Onion", "Pepper", "Cabbage", "Beet"),
			Goods(PlaygroundController.ShelveTypes.Bottles, "Milk", "Juice", "Water", "Lemonade", "Cola", "Kefir", "Yogurt", "Oil"),
			Goods(PlaygroundController.ShelveTypes.Garden, "Shovel", "Rake", "Bucket", "WateringCan", "Seeds", "FlowerPot", "Gloves", "Hose"),
			Goods(PlaygroundController.ShelveTypes.Toys, "Ball", "Teddy", "ToyCar", "Doll", "Drum", "Kite", "Robot", "Blocks"),
			Goods(PlaygroundController.ShelveTypes.Shoes, "Boots", "Sandals", "Sneakers", "Slippers", "Wellies", "Trainers", "Clogs", "FlipFlops"),
			Goods(PlaygroundController.ShelveTypes.Other, "Soap", "Toothpaste", "Brush", "Sponge", "Towel", "Candle", "Book", "Umbrella"),
		};

		/// <summary>
		/// params lets each shelf's goods be listed inline in the table.
		/// </summary>
		static KeyValuePair<PlaygroundController.ShelveTypes, string[]> Goods(PlaygroundController.ShelveTypes type, params string[] names)
		{
			return new KeyValuePair<PlaygroundController.ShelveTypes, string[]>(type, names);
		}

		/// <summary>
		/// A 9-unit shelf with six places in two rows: shelf → Places → place → good.
		/// </summary>
		static GameObject ShelfPrefab(Transform parent, PlaygroundController.ShelveTypes type, string[] names)
		{
			var go = Sprite("Shelf_" + type, parent, 0, 0, 9, 5);
			var shelf = go.AddComponent<ShelveController>();
			shelf.type = type;
			shelf.placeholderGroup = Make.Object("Places", go.transform);
			// Places at x -3, 0, 3, with y 1.2 for the top row and -0.8 for the bottom: place 4 is
			// at (0, -0.8).
			for (int i = 0; i < 6; i++)
				Make.Object("Place " + i, shelf.placeholderGroup.transform, (i % 3 - 1) * 3, i < 3 ? 1.2f : -0.8f);
			bool heaps = type == PlaygroundController.ShelveTypes.Fruits || type == PlaygroundController.ShelveTypes.Vegetables || type == PlaygroundController.ShelveTypes.Bottles;
			foreach (var name in names)
			{
				// Each good gets a 1 by 1 sprite. Heap types add a 1.6 by 1.2 sprite with the same
				// name at the same index, so the two lists line up.
				shelf.goodsSpritesList.Add(Make.Sprite(name));
				if (heaps)
					shelf.goodsHeapsSpritesList.Add(Make.Sprite(name, 1.6f, 1.2f));
			}
			return go;
		}

		static GameObject Sprite(string name, Transform parent, float x, float y, float width, float height)
		{
			var go = Make.Object(name, parent, x, y);
			// The sprite carries the object's name, which is what Look prints after "sprite".
			Make.Renderer(go, Make.Sprite(name, width, height));
			return go;
		}

		static CharactersAnimatorController Character(string name, Transform parent, float x, float y, CharactersAnimatorController.Character type)
		{
			// Character("Dad", …) makes DadSpot at (-7.8, -2.5) with a 1.2 by 1.8 Dad sprite at
			// its origin.
			var go = Sprite(name, Make.Object(name + "Spot", parent, x, y).transform, 0, 0, 1.2f, 1.8f);
			go.AddComponent<Animator>();
			var c = go.AddComponent<CharactersAnimatorController>();
			c.characterType = type;
			// The controller gets the Animator added two lines above.
			c.animator = go.GetComponent<Animator>();
			return c;
		}

		/// <summary>
		/// A sprite button taking touches through the InputManager; size in its parent's units.
		/// </summary>
		static ButtonController Button(string name, Transform parent, float x, float y, float size, ButtonController.Button type, bool radio = false)
		{
			// Size sets the rect, the sprites and the collider alike, so under the HUD's 0.01
			// scale a size-100 button is one unit square.
			var go = Make.UI(name, parent, x, y, size, size);
			var up = Make.Sprite(name + "Up", size, size);
			Make.Renderer(go, up);
			Make.Collider(go, size, size);
			var b = go.AddComponent<ButtonController>();
			b.type = type;
			b.radio = radio;
			// Order is up, down, then off-up and off-down for radio buttons, as in SoundButtonUp,
			// SoundButtonDown, SoundButtonOffUp, SoundButtonOffDown.
			b.sprites = radio ? new[] { up, Make.Sprite(name + "Down", size, size), Make.Sprite(name + "OffUp", size, size), Make.Sprite(name + "OffDown", size, size) } : new[] { up, Make.Sprite(name + "Down", size, size) };
			// Each button gets its own silent 0.2-second clip of 8820 samples at 44100 Hz.
			b.click_sound = Make.Clip("Click", 0.2f);
			return b;
		}

		static GeorgeButton GeorgeChoice(string name, SwitchPersonge controller, float x, int animation, bool bad)
		{
			var go = Make.UI(name, controller.transform, x, 0, 300, 400);
			var b = go.AddComponent<GeorgeButton>();
			b.controller = controller;
			b.numAnimation = animation;
			b.badGeorge = bad;
			b.george = go.AddComponent<SkeletonAnimation>();
			// Clicks reach BtnClick through a UI Button on the same object.
			go.AddComponent<UnityEngine.UI.Button>().onClick.AddListener(b.BtnClick);
			return b;
		}

		static ResulttList ResultList(string name, Transform parent, float y, string tag)
		{
			var go = Make.Object(name, parent, 20, y);
			go.tag = tag;
			var list = go.AddComponent<ResulttList>();
			list.setPointsOb = Make.Object(name + "Picks", go.transform).transform;
			list.setPointsVal = Make.Object(name + "Marks", go.transform).transform;
			// Six picks 1.3 apart, each with a mark 0.7 below it; every renderer starts with no
			// sprite.
			for (int i = 0; i < 6; i++)
			{
				Make.Renderer(Make.Object(name + "Pick " + i, list.setPointsOb, i * 1.3f, 0), null);
				Make.Renderer(Make.Object(name + "Mark " + i, list.setPointsVal, i * 1.3f, -0.7f), null);
			}
			// Index 0 is the cross and 1 the tick.
			list.spritesVal.Add(Make.Sprite("ResultCross", 0.5f, 0.5f));
			list.spritesVal.Add(Make.Sprite("ResultTick", 0.5f, 0.5f));
			var personage = Sprite(name + "Personage", go.transform, -1.5f, 0, 1.2f, 1.8f);
			list.skinsElements = new[] { Sprite(name + "Head", personage.transform, 0, 0.4f, 0.6f, 0.6f).GetComponent<SpriteRenderer>(), Sprite(name + "Shirt", personage.transform, 0, -0.2f, 0.6f, 0.6f).GetComponent<SpriteRenderer>() };
			// The same head-then-shirt order as the trolley George, with new sprites made for this
			// list.
			list.skins = new[] { Make.Sprite("BadGeorgeHead"), Make.Sprite("BadGeorgeShirt") };
			return list;
		}
	}
}
