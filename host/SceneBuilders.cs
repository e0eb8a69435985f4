using FenveFen;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
	/// <summary>
	/// The only stand-in for the unwritten scene files: each builder makes the objects and
	/// references that the scene's components read, and wires each UI event to the public method
	/// the scene would call.
	/// </summary>
	public static partial class SceneBuilders
	{
		public static void Register()
		{
			Engine.RegisterScene(Scenes.InitScene.ToString(), InitScene);
			Engine.RegisterScene(Scenes.OBTAVEL_Splash.ToString(), Splash);
			Engine.RegisterScene(Scenes.MainMenu.ToString(), MainMenu);
			Engine.RegisterScene(Scenes.Playground.ToString(), Playground);
			Engine.RegisterScene(Scenes.NewAdsDemo.ToString(), NewAdsDemo);
		}

		/// <summary>
		/// One persistent object with the loader (fade screen, splash, first scene), settings,
		/// counters, ads, keys and the screenshot taker.
		/// </summary>
		public static void InitScene()
		{
			Make.Camera();
			var game = Make.Object("Game");
			var fade = Make.UI("FadeScreen", game.transform, 0, 0, Screen.width, Screen.height);
			fade.AddComponent<Image>().color = new Color(0, 0, 0, 1);
			fade.AddComponent<CanvasGroup>().alpha = 0;
			Make.UI("LoadingIndicator", fade.transform, 0, -300, 400, 20).AddComponent<LoadingIndicator>();

			game.AddComponent<Initialiser>();
			var loader = game.AddComponent<SceneLoader>();
			loader.fadeScreen = fade;
			loader.async_load = true;
			loader.splash_scenes.Add(Scenes.OBTAVEL_Splash);
			loader.first_scene = Scenes.MainMenu;
			loader.transition_duration = 0.5f;
			game.AddComponent<ProjectInformation>();
			game.AddComponent<AdsManager>();
			game.AddComponent<ManagerGoogle>();
			game.AddComponent<KeyListener>();
			game.AddComponent<ScreenShotTaker>();
		}

		public static void Splash()
		{
			Make.Camera();
			Make.Renderer(Make.Object("SplashLogo"), Make.Sprite("OBTAVEL_Splash", 6, 3));
		}
	}
}
