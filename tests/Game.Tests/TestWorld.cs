using System.Collections.Generic;
using Host;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
	/// <summary>
	/// The engine is one world: each test starts it afresh, with empty PlayerPrefs, a fixed seed
	/// and the host's scene builders, and reads what the game logged.
	/// </summary>
	public static class TestWorld
	{
		public static readonly List<string> Log = new List<string>();
		static bool listening;

		public static void Fresh(int seed = 1)
		{
			Engine.Reset();
			if (FenveFen.PauseManager.Instance.IsPaused())
				FenveFen.PauseManager.Instance.SetPause(false, false);
			PlayerPrefs.DeleteAll();
			Random.InitState(seed);
			SceneBuilders.Register();
			if (!listening)
			{
				Application.logMessageReceived += (text, stack, type) => Log.Add(type == LogType.Log ? text : type + ": " + text);
				listening = true;
			}
			Log.Clear();
		}

		/// <summary>
		/// Loads a scene as the host does and runs the frame that builds it.
		/// </summary>
		public static void Load(string scene)
		{
			SceneManager.LoadScene(scene);
			Engine.Step();
		}

		/// <summary>
		/// The start as the host makes it: InitScene, the splash, then MainMenu.
		/// </summary>
		public static void StartGame(int seed = 1)
		{
			Fresh(seed);
			Load("InitScene");
			Engine.Run(4);
		}

		public static bool Logged(string text)
		{
			foreach (var line in Log)
				if (line.Contains(text))
					return true;
			return false;
		}

		public static int Count(string text)
		{
			int n = 0;
			foreach (var line in Log)
				if (line.Contains(text))
					n++;
			return n;
		}
	}
}
