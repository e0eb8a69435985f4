/*
 * Checks the start, the main menu and its panels by driving the game through the test host:
 * TestWorld loads scenes and records the log, Engine steps frames or runs seconds, and Driver
 * clicks, picks and presses keys. The asserts look at scene names, UI state and logged lines.
 * ToMenu brings each menu test to a started MainMenu, and Restart begins a new run that keeps
 * PlayerPrefs, for settings that must outlast a run. The last tests call the utility classes
 * directly; GTransitions is advanced by Frames, which calls its Update after each engine step.
 */
using System;
using System.IO;
using FenveFen;
using Host;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The start, the main menu and its panels, the store links, the screenshot and the utilities.
	/// </summary>
	public class MenuTests
	{
		static string Scene { get { return SceneManager.GetActiveScene().name; } }

		static GameObject Find(string name) { return Driver.Find(name); }

		static T Get<T>(string name) { return Find(name).GetComponent<T>(); }

		/// <summary>
		/// InitScene, then frames until MainMenu is active and its scripts have started, and (when
		/// settled) until the fade-in has ended, as the loader drops a switch made before then.
		/// </summary>
		static void ToMenu(bool settled = true)
		{
			TestWorld.Load("InitScene");
			for (int i = 0; i < 300 && Scene != "MainMenu"; i++)
				Engine.Step();
			Engine.Step();
			while (settled && SceneLoader.Instance.IsLoadingLevel())
				Engine.Step();
		}

		/// <summary>
		/// A later run of the program: a fresh world with the PlayerPrefs of the run before.
		/// </summary>
		static void Restart()
		{
			Engine.Quit();
			Engine.Reset();
			SceneBuilders.Register();
			// The log is cleared so counts taken after Restart cover only the new run, which the
			// toggle test's click count of 1 needs.
			TestWorld.Log.Clear();
			ToMenu();
		}

		[Fact]
		public void StartSetsUpThenSplashFadesInAndOutBeforeTheMenu()
		{
			TestWorld.Fresh();
			TestWorld.Load("InitScene");
			// The loader's own default, whose full transition outlasts the splash's two seconds.
			SceneLoader.Instance.transition_duration = 1;
			// This is the loader's fade screen; its alpha is tracked on each frame below.
			var fade = SceneLoader.Instance.fadeScreen.GetComponent<CanvasGroup>();
			// A fresh start is in English, with sounds and vibration on and an AudioSource on
			// Game.
			Assert.Equal(Languages.Language.English, Languages.GetLanguage());
			Assert.NotNull(GameObject.Find("Game").GetComponent<AudioSource>());
			Assert.True(GameSettings.IsSoundsEnabled() && GameSettings.IsVibroEnabled());

			string scenes = Scene;
			float darkest = 0;
			// Over 180 frames, each scene name is appended when it first becomes active, and the
			// darkest fade alpha seen is kept.
			for (int i = 0; i < 180; i++)
			{
				Engine.Step();
				if (!scenes.EndsWith(Scene))
					scenes += " " + Scene;
				darkest = Math.Max(darkest, fade.alpha);
			}
			Assert.Equal("InitScene OBTAVEL_Splash MainMenu", scenes);
			// The fade reached full black at some point and ends clear, with its object turned
			// off.
			Assert.Equal(1, darkest);
			Assert.Equal(0, fade.alpha);
			Assert.False(fade.gameObject.activeSelf);
			Assert.True(TestWorld.Logged("Analytics: StartApplication"));
			Assert.True(TestWorld.Logged("Analytics: LogScreen OBTAVEL_Splash"));
			Assert.True(TestWorld.Logged("Analytics: LogScreen MainMenu"));

			var loader = SceneLoader.Instance;
			// Loading InitScene a second time keeps the same loader instance, logs
			// StartApplication only once and logs no exception.
			TestWorld.Load("InitScene");
			Engine.Run(3);
			Assert.Same(loader, SceneLoader.Instance);
			Assert.Equal(1, TestWorld.Count("Analytics: StartApplication"));
			Assert.False(TestWorld.Logged("Exception"));
		}

		[Fact]
		public void PlayFadesToPlaygroundAndTheIndicatorShowsProgress()
		{
			TestWorld.Fresh();
			ToMenu();
			// Searched with includeInactive true because the indicator may be inactive at this
			// point.
			var indicator = GameObject.Find("Game").GetComponentsInChildren<LoadingIndicator>(true)[0].GetComponent<Image>();
			Driver.Click("Play");
			float fill = 0;
			// Up to 90 frames; fill keeps the highest fillAmount seen while the indicator is
			// active, and it must reach 0.9 before the round starts.
			for (int i = 0; i < 90 && Scene != "Playground"; i++)
			{
				Engine.Step();
				if (indicator.gameObject.activeInHierarchy)
					fill = Math.Max(fill, indicator.fillAmount);
			}
			Engine.Step();
			Assert.Equal("Playground", Scene);
			Assert.True(fill >= 0.9f);
			Assert.True(TestWorld.Logged("Analytics: LogScreen Playground"));
		}

		[Fact]
		public void MenuSlidesTheLogoDownWithMusicAndAPop()
		{
			TestWorld.Fresh();
			// The menu is not settled here, so the logo is caught at the start of its slide, above
			// 8.5; it reaches y 3 after 2.1 seconds, with the menu music and the pop logged.
			ToMenu(false);
			Assert.True(Find("Logo").transform.position.y > 8.5f);
			Engine.Run(2.1f);
			Assert.Equal(3, Find("Logo").transform.position.y, 3);
			Assert.True(TestWorld.Logged("Audio: Loop4song"));
			Assert.True(TestWorld.Logged("Audio: buublePop"));
		}

		[Fact]
		public void SettingsOpenAndCloseByButtonAndBlockerTellingListeners()
		{
			TestWorld.Fresh();
			ToMenu();
			string told = "", locks = "";
			// Each listener appends + on showing or locking and - on hiding or unlocking, so the
			// strings record the order of the calls.
			SettingsPanel.Callback listener = shown => told += shown ? "+" : "-";
			CanvasBlocker.Callback blocker = locked => locks += locked ? "+" : "-";
			SettingsPanel.OnSettingsShown += listener;
			CanvasBlocker.OnCanvasLocked += blocker;
			try
			{
				var pannel = Get<SettingsPanel>("SettingsPanel").pannel;
				Assert.False(pannel.gameObject.activeSelf);
				Driver.Click("Settings");
				// The panel and the blocker appear at once on the click; the panel then scales up
				// to 1 over 0.3 seconds.
				Assert.True(pannel.gameObject.activeSelf && Find("Blocker").activeSelf);
				Engine.Run(0.3f);
				Assert.Equal(1, pannel.localScale.x);
				Driver.Click("Blocker");
				// A blocker click starts closing, but the panel stays active until its 0.3-second
				// scale-down ends; after that the blocker object is gone.
				Assert.True(pannel.gameObject.activeSelf);
				Engine.Run(0.3f);
				Assert.False(pannel.gameObject.activeSelf);
				Assert.Null(GameObject.Find("Blocker"));
				Assert.Equal(0, pannel.localScale.x);
				// Two clicks in a row open and then close the panel, so each listener ends with
				// two + and two -.
				Driver.Click("Settings");
				Driver.Click("Settings");
				Engine.Run(0.3f);
				Assert.False(pannel.gameObject.activeSelf);
				Assert.Equal("+-+-", told);
				Assert.Equal("+-+-", locks);
			}
			finally
			{
				SettingsPanel.OnSettingsShown -= listener;
				CanvasBlocker.OnCanvasLocked -= blocker;
			}
		}

		[Fact]
		public void TogglesSwitchSoundsAndVibrationKeptAcrossRunsAndSetFromCodeSilently()
		{
			TestWorld.Fresh();
			ToMenu();
			Driver.Click("Settings");
			// Only sounds and vibration have toggles; opening the settings logs one click sound
			// and one vibration.
			Assert.Null(GameObject.Find("MusicToggle"));
			Assert.Equal(1, TestWorld.Count("Audio: Button - Click"));
			Assert.Equal(1, TestWorld.Count("Vibrate"));

			Driver.Click("VibroToggle");
			Assert.False(GameSettings.IsVibroEnabled());
			Driver.Click("SoundsToggle");
			Assert.False(GameSettings.IsSoundsEnabled());
			Assert.Equal(3, TestWorld.Count("Audio: Button - Click"));
			Assert.Equal(2, TestWorld.Count("Vibrate"));
			Driver.Click("SoundsToggle");
			Assert.True(GameSettings.IsSoundsEnabled());
			// Turning sounds back on adds no click sound, because sounds were off at that click.
			Assert.Equal(3, TestWorld.Count("Audio: Button - Click"));

			// After a restart the toggles show the saved states, vibration on and sounds off;
			// setting them on opening logs only the Settings click sound and no vibration.
			Restart();
			Driver.Click("Settings");
			Assert.True(Get<Toggle>("VibroToggle").isOn);
			Assert.False(Get<Toggle>("SoundsToggle").isOn);
			Assert.Equal(1, TestWorld.Count("Audio: Button - Click"));
			Assert.False(TestWorld.Logged("Vibrate"));
		}

		[Fact]
		public void LanguageToggleSetsLanguageIconAndLabelsAndThePanelSlidesToIt()
		{
			TestWorld.Fresh();
			ToMenu();
			Driver.Click("Settings");
			// One step after opening lets the language toggles settle; only the languages offered
			// have toggles, and Italian is not one of them.
			Engine.Step();
			Assert.True(Get<Toggle>("English").isOn);
			Assert.Null(GameObject.Find("Italian"));
			Driver.Click("LangButton");
			// Opening the list slides LangPanel to y -300, turns the arrow by 180 degrees and
			// scrolls to the top (1).
			Engine.Run(0.6f);
			Assert.Equal(-300, Find("LangPanel").transform.localPosition.y, 3);
			Assert.Equal(180, Find("LangArrow").transform.localEulerAngles.z, 1);
			Assert.Equal(1, Get<ScrollRect>("LangScroll").verticalNormalizedPosition);

			// Picking German sets the language, saves it under "language", turns English off
			// through the toggle group and swaps the button sprite.
			Driver.Click("German");
			Assert.Equal(Languages.Language.German, Languages.GetLanguage());
			Assert.Equal("German", PlayerPrefs.GetString("language"));
			Assert.False(Get<Toggle>("English").isOn);
			Assert.Equal("German", Get<Image>("LangButton").sprite.name);

			Driver.Click("LangButton");
			Engine.Run(0.6f);
			Assert.Equal(0, Find("LangPanel").transform.localPosition.y, 3);
			Driver.Click("LangButton");
			Engine.Run(0.6f);
			// Reopened with German chosen, the list scrolls to 0.6 instead of the top.
			Assert.Equal(0.6f, Get<ScrollRect>("LangScroll").verticalNormalizedPosition, 3);

			Driver.Click("Blocker");
			Engine.Run(0.3f);
			Driver.Click("Settings");
			// Reopening the settings shows the title in German; an unknown key gives #### and a
			// warning.
			Assert.Equal("Supermarkt", Get<Text>("SettingsTitle").text);
			Assert.Equal("####", LocalizationManager.GetString("no_such_key"));
			Assert.True(TestWorld.Logged("WARNING: Does not exist key 'no_such_key'."));
		}

		[Fact]
		public void QuitMenuSlidesInOnEscapeCancelHidesItAndOkQuits()
		{
			TestWorld.Fresh();
			ToMenu();
			Assert.Null(GameObject.Find("QuitBack"));
			// F12 does not open the quit menu.
			Driver.Key(KeyCode.F12);
			Assert.Null(GameObject.Find("QuitBack"));

			Driver.Key(KeyCode.Escape);
			Engine.Run(0.3f);
			// After Escape and 0.3 seconds, the panel sits at the centre, the backdrop is at 0.8
			// alpha and the menu's raycaster takes input.
			Assert.Equal(Vector3.zero, Find("QuitPanel").transform.localPosition);
			Assert.Equal(0.8f, Get<Image>("QuitBack").color.a, 3);
			Assert.True(Get<GraphicRaycaster>("QuitMenu").enabled);

			Driver.Click("QuitCancel");
			// Cancel keeps the backdrop until its 0.3-second slide-out ends, then removes it and
			// turns the raycaster off.
			Assert.NotNull(GameObject.Find("QuitBack"));
			Engine.Run(0.3f);
			Assert.Null(GameObject.Find("QuitBack"));
			Assert.False(Get<GraphicRaycaster>("QuitMenu").enabled);

			Driver.Key(KeyCode.Escape);
			Driver.Click("QuitOK");
			// OK quits at once: the engine flag is set and Application.Quit is logged.
			Assert.True(Engine.quitRequested);
			Assert.True(TestWorld.Logged("Application.Quit"));
		}

		[Fact]
		public void RateMeOpensTheDialogueWhoseButtonsOpenTheStoreOrClose()
		{
			TestWorld.Fresh();
			ToMenu();
			Assert.Null(GameObject.Find("RateDialog"));
			// AskRate does not enable the dialog before it has been opened.
			RateMeDialog.Instance.AskRate();
			Assert.False(RateMeDialog.Instance.IsEnabled());

			Driver.Click("RateMe");
			Assert.True(RateMeDialog.Instance.IsEnabled());
			Driver.Click("RateLater");
			Assert.Null(GameObject.Find("RateDialog"));
			Assert.False(TestWorld.Logged("OpenURL"));

			Driver.Click("RateMe");
			// GoToRate and RateNow each open the store page, two openings in all, and RateNow
			// closes the dialog.
			Driver.Click("GoToRate");
			Driver.Click("RateMe");
			Driver.Click("RateNow");
			Assert.Null(GameObject.Find("RateDialog"));
			Assert.Equal(2, TestWorld.Count("OpenURL: market://details?id=" + Application.bundleIdentifier));
		}

		[Fact]
		public void LikeAndWebSiteOpenTheirAddresses()
		{
			TestWorld.Fresh();
			ToMenu();
			// Each button opens its own address.
			Driver.Click("Like");
			Driver.Click("WebSite");
			Assert.True(TestWorld.Logged("OpenURL: market://details?id=" + Application.bundleIdentifier));
			Assert.True(TestWorld.Logged("OpenURL: http://www.developer.example/"));
		}

		[Fact]
		public void F12SavesAPngTwiceTheScreenSize()
		{
			TestWorld.Fresh();
			ToMenu();
			// One second of slack lets a file written in the same second as this time stamp count;
			// the newest matching file is taken.
			DateTime before = DateTime.Now.AddSeconds(-1);
			Driver.Key(KeyCode.F12);
			FileInfo png = null;
			foreach (var file in new DirectoryInfo(Application.persistentDataPath).GetFiles("Sccreenshot_*.png"))
				if (file.LastWriteTime >= before && (png == null || file.LastWriteTime > png.LastWriteTime))
					png = file;
			Assert.NotNull(png);
			byte[] bytes = File.ReadAllBytes(png.FullName);
			// A PNG begins with an 8-byte signature and the IHDR length and type, so the width is
			// at byte 16 and the height at byte 20, both big-endian; twice 1280x720 is 2560x1440.
			Assert.Equal(1280 * 2, BigEndian(bytes, 16));
			Assert.Equal(720 * 2, BigEndian(bytes, 20));
			Assert.True(TestWorld.Logged("Screenshot taken"));
		}

		/// <summary>
		/// Reads four bytes as a big-endian integer: 00 00 0A 00 gives 0x0A00, which is 2560.
		/// </summary>
		static int BigEndian(byte[] b, int at)
		{
			return b[at] << 24 | b[at + 1] << 16 | b[at + 2] << 8 | b[at + 3];
		}

		[Fact]
		public void DimensionChangeReLaysOutTheBannerPanel()
		{
			TestWorld.Fresh();
			ToMenu();
			ManagerGoogle.Instance.ShowSmallBanner();
			var panel = (RectTransform)Find("BannerPanel").transform;
			Vector2 laidOut = panel.sizeDelta;
			Assert.NotEqual(Vector2.zero, laidOut);
			// The panel's size is overwritten first, so only a layout run on the canvas size
			// change can bring it back; no frame is stepped in between.
			panel.sizeDelta = Vector2.one;
			((RectTransform)Find("Canvas").transform).sizeDelta = new Vector2(1920, 1080);
			Assert.Equal(laidOut, panel.sizeDelta);
		}

		// Utilities with no caller in the game: what their comments promise.

		[Fact]
		public void TransitionsMoveFadeAndObeyCancelCompleteAndPause()
		{
			TestWorld.Fresh();
			GTransitions.Init();
			var go = new GameObject("Thing");
			go.AddComponent<SpriteRenderer>();
			string events = "";
			// The move to (3, 6) has not begun after 14 frames and is halfway, at x 1.5, after 30
			// frames, by which time start has fired; the fade over 1 runs alongside it.
			GEffects.MoveTo(go, 1, 3, 6, 0.5f, () => events += "start ", () => events += "end");
			GEffects.FadeOut(go, 1);
			Frames(14);
			Assert.Equal(Vector3.zero, go.transform.position);
			Assert.Equal("", events);
			Assert.Equal(0.5f, go.GetComponent<SpriteRenderer>().color.a, 1);
			Frames(16);
			Assert.Equal("start ", events);
			Assert.Equal(1.5f, go.transform.position.x, 1);
			// While the transition is paused, neither frames nor CompleteTransition move the
			// object; the completion lands on the first frame after resuming, and end fires.
			GEffects.PauseTransition(go, true);
			Frames(30);
			Assert.Equal(1.5f, go.transform.position.x, 1);
			Assert.True(GEffects.CompleteTransition(go));
			Frames(1);
			Assert.Equal(1.5f, go.transform.position.x, 1);
			Assert.Equal("start ", events);
			GEffects.PauseTransition(go, false);
			Frames(1);
			Assert.Equal(new Vector3(3, 6, 0), go.transform.position);
			Assert.Equal("start end", events);

			// Cancelled halfway, the rotation stays at 45 degrees, and a second cancel finds
			// nothing to cancel.
			GEffects.Rotate(go, 1, 90);
			Frames(15);
			Assert.True(GEffects.CancelTransition(go));
			Frames(15);
			Assert.Equal(45, go.transform.eulerAngles.z, 0);
			Assert.False(GEffects.CancelTransition(go));

			int shown = 0;
			var parent = new GameObject("Parent");
			parent.AddComponent<SpriteRenderer>();
			go.transform.SetParent(parent.transform);
			// ShowItem with true also brings the child's sprite back to full alpha after the fade
			// above, and it calls back once.
			GEffects.ShowItem(parent, 0.5f, () => shown++, true);
			Frames(20);
			Assert.Equal(1, shown);
			Assert.Equal(1, go.GetComponent<SpriteRenderer>().color.a);
			GTransitions.Release();
		}

		/// <summary>
		/// GTransitions moves only through its Update, so each frame here calls it after the engine
		/// step.
		/// </summary>
		static void Frames(int n)
		{
			for (int i = 0; i < n; i++)
			{
				Engine.Step();
				GTransitions.Update();
			}
		}

		[Fact]
		public void WeightedRandomPicksByWeight()
		{
			TestWorld.Fresh(7);
			// Lookups are running sums divided by the total: weights 1 and 3 give 1/4 = 0.25 and
			// 4/4 = 1.
			Assert.Equal(new[] { 0.25f, 1f }, WeightedRandom.CalcLookups(new[] { 1f, 3f }));
			Assert.Equal(-1, WeightedRandom.RandomW(new float[0]));
			// An empty list gives -1, and a single nonzero weight always wins.
			Assert.Equal(1, WeightedRandom.RandomW(new[] { 0f, 1f, 0f }));
			var counts = new int[3];
			// Weights 1, 2 and 1 give lookups 0.25, 0.75 and 1, so 4000 draws should land about
			// 2000 times on index 1 and about 1000 times on index 0.
			float[] lookups = WeightedRandom.CalcLookups(new[] { 1f, 2f, 1f });
			for (int i = 0; i < 4000; i++)
				counts[WeightedRandom.PrecalculatedRandomW(lookups)]++;
			Assert.InRange(counts[1], 1800, 2200);
			Assert.InRange(counts[0], 850, 1150);
		}

		[Fact]
		public void BufferKeepsTheLastValueOfEachVar()
		{
			BufferManager.SetVar(BufferManager.Vars.Scores, 5);
			BufferManager.SetVar(BufferManager.Vars.Scores, 7);
			Assert.Equal(7, BufferManager.GetVar(BufferManager.Vars.Scores));
		}

		[Fact]
		public void DelayedCallsRunOnUnscaledOrScaledTimeAndCanBeStopped()
		{
			TestWorld.Fresh();
			string ran = "";
			var handler = DelayedCallHandler.Instance;
			handler.DelayedCall(() => ran += "unscaled ", 0.5f);
			handler.DelayedCallScaled(() => ran += "scaled", 0.5f);
			// StopDelayedCall takes the handle that DelayedCall returns, so this call never runs.
			handler.StopDelayedCall(handler.DelayedCall(() => ran += "stopped ", 0.2f));
			// With time stopped, only the unscaled call runs during the second; the scaled one
			// waits until time runs again.
			Time.timeScale = 0;
			Engine.Run(1);
			Assert.Equal("unscaled ", ran);
			Time.timeScale = 1;
			Engine.Run(0.6f);
			Assert.Equal("unscaled scaled", ran);
			Assert.Same(handler, DelayedCallHandler.Instance);
		}

		[Fact]
		public void DispatcherRunsQueuedActionsOnTheMainThread()
		{
			TestWorld.Fresh();
			int main = Environment.CurrentManagedThreadId, ranOn = -1;
			var dispatcher = UnityMainThreadDispatcher.Instance;
			var thread = new System.Threading.Thread(() => dispatcher.Enqueue(() => ranOn = Environment.CurrentManagedThreadId));
			thread.Start();
			thread.Join();
			// Enqueue from the other thread only queues the action: nothing has run after the
			// thread ends, and the next step runs it on the test thread.
			Assert.Equal(-1, ranOn);
			Engine.Step();
			Assert.Equal(main, ranOn);
		}

		[Fact]
		public void ScreenEdgesComeFromTheGuiCameraWhenThereIsOne()
		{
			TestWorld.Fresh();
			Make.Camera();
			// For a 1280x720 screen with a view 10 units high, the top is 5 and the left is -5 *
			// 1280 / 720 = -8.89.
			Assert.Equal(-8.89f, GetScreen.left, 2);
			Assert.Equal(5, GetScreen.top, 2);
			Assert.Equal(10, GetScreen.height, 2);
			// An untagged camera named GUI Camera at x 100 takes over: the left edge becomes 100 -
			// 8.89, and x 100 maps to pixel 640, the middle of the screen.
			var gui = Make.Camera();
			gui.gameObject.name = "GUI Camera";
			gui.gameObject.tag = "Untagged";
			gui.transform.position = new Vector3(100, 0, -10);
			Assert.Equal(100 - 8.89f, GetScreen.left, 2);
			Assert.Equal(640, GetScreen.WorldToScreenPoint(new Vector3(100, 0, 0)).x, 2);
		}

		[Fact]
		public void CenterPivotKeepsTheRectWhereItWas()
		{
			TestWorld.Fresh();
			// A 100x40 box at (10, 10) has pivot (0, 0) and scale 2. Centring moves the pivot by
			// half the scaled size, (100, 40), so the anchored position becomes (110, 50) and the
			// box stays where it was.
			var rt = (RectTransform)Make.UI("Box", null, 10, 10, 100, 40).transform;
			rt.pivot = Vector2.zero;
			rt.localScale = new Vector3(2, 2, 1);
			rt.CenterPivot();
			Assert.Equal(new Vector2(0.5f, 0.5f), rt.pivot);
			Assert.Equal(new Vector2(110, 50), rt.anchoredPosition);
			Assert.Equal(Vector2.one, RectTransformUtils.MultiplyV2(null));
		}
	}
}
