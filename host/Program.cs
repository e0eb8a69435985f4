using System;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Host
{
	/// <summary>
	/// The start: plays the engine's part. It registers the scene builders, loads InitScene (or the
	/// scene named on the command line) and reads commands from standard input.
	/// </summary>
	public static class Program
	{
		public static void Main(string[] args)
		{
			SceneBuilders.Register();
			SceneManager.LoadScene(args.Length > 0 ? args[0] : "InitScene");
			Engine.Step();

			string line;
			while (!Engine.quitRequested && (line = Console.ReadLine()) != null)
			{
				if (line.Trim() == "quit")
					break;
				try
				{
					Driver.Execute(line);
				}
				catch (Exception e)
				{
					Console.Error.WriteLine(e.Message);
				}
			}
			if (!Engine.quitRequested)
				Engine.Quit();
		}
	}
}
