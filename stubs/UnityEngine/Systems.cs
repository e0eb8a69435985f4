// A stand-in for the Unity engine's services: Time (fixed frame step, timeScale), Random (seedable),
// Debug (standard output and error), Screen, PlayerPrefs (a file under persistentDataPath),
// Application, Handheld, Resources (files under src/Resources), SceneManager and Input (fed by the host).
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
	public static class Time
	{
		public static float deltaTime { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		public static float time { get; private set; }
		public static float unscaledTime { get; private set; }
		public static float timeScale = 1f;

		internal static void Advance(float step)
		{
			unscaledDeltaTime = step;
			deltaTime = step * timeScale;
			time += deltaTime;
			unscaledTime += step;
		}

		internal static void ResetClock()
		{
			deltaTime = unscaledDeltaTime = time = unscaledTime = 0;
			timeScale = 1f;
		}
	}

	public static class Random
	{
		static System.Random random = new System.Random();

		public static void InitState(int seed) { random = new System.Random(seed); }

		public static int Range(int min, int max) { return max <= min ? min : random.Next(min, max); }

		/// <summary>
		/// NextDouble never returns 1, so this value is always below 1, unlike Unity, whose
		/// Random.value can also return 1.
		/// </summary>
		public static float value { get { return (float)random.NextDouble(); } }
	}

	/// <summary>
	/// Unity numbers these Error 0, Log 3 and Exception 4 and also has Assert and Warning; here Log
	/// is 1 and Exception 2.
	/// </summary>
	public enum LogType
	{
		Error,
		Log,
		Exception
	}

	public static class Debug
	{
		public static void Log(object message) { Write(LogType.Log, message); }

		public static void LogError(object message) { Write(LogType.Error, message); }

		public static void LogException(Exception exception) { Write(LogType.Exception, exception); }

		static void Write(LogType type, object message)
		{
			string text = message == null ? "Null" : message.ToString();
			if (type == LogType.Log)
				Console.Out.WriteLine(text);
			else
				Console.Error.WriteLine(type + ": " + text);
			// The stack-trace argument is always empty here, unlike Unity, which passes the trace
			// of the logging call.
			if (Application.logMessageReceived != null)
				Application.logMessageReceived(text, string.Empty, type);
		}
	}

	public static class Screen
	{
		/// <summary>
		/// The size and dpi are fixed, whatever machine runs the program, unlike Unity, which
		/// reports the real screen.
		/// </summary>
		public static int width { get { return 1280; } }
		public static int height { get { return 720; } }
		public static float dpi { get { return 320; } }
		public static int sleepTimeout = SleepTimeout.SystemSetting;
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public enum RuntimePlatform
	{
		OSXPlayer = 1,
		IPhonePlayer = 8,
		Android = 11
	}

	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);

		public static LogCallback logMessageReceived;

		/// <summary>
		/// Fixed at Android, unlike Unity, which reports the platform actually running.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }

		public static string bundleIdentifier { get { return "com.example.shoppinggame"; } }

		public static string persistentDataPath
		{
			get
			{
				string path = Path.Combine(AppContext.BaseDirectory, "persistent");
				Directory.CreateDirectory(path);
				return path;
			}
		}

		public static void OpenURL(string url)
		{
			// Only logs the address and opens nothing, unlike Unity.
			Debug.Log("OpenURL: " + url);
		}

		public static void Quit()
		{
			Debug.Log("Application.Quit");
			Engine.Quit();
		}

		/// <summary>
		/// Nothing is rendered, so the picture is blank: a black PNG of the screen's size times
		/// superSize, written under persistentDataPath as on a phone.
		/// </summary>
		public static void CaptureScreenshot(string filename, int superSize)
		{
			int w = Screen.width * Math.Max(1, superSize), h = Screen.height * Math.Max(1, superSize);
			string path = Path.Combine(persistentDataPath, filename);
			var raw = new MemoryStream();
			using (var z = new ZLibStream(raw, CompressionLevel.Fastest, true))
			{
				var row = new byte[w + 1];
				for (int y = 0; y < h; y++)
					z.Write(row, 0, row.Length);
			}
			var png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
			var header = new byte[13];
			BigEndian(header, 0, w);
			BigEndian(header, 4, h);
			header[8] = 8;
			Chunk(png, "IHDR", header);
			Chunk(png, "IDAT", raw.ToArray());
			Chunk(png, "IEND", new byte[0]);
			File.WriteAllBytes(path, png.ToArray());
			Debug.Log("CaptureScreenshot: " + path + " " + w + "x" + h);
		}

		static void BigEndian(byte[] b, int at, int v)
		{
			b[at] = (byte)(v >> 24);
			b[at + 1] = (byte)(v >> 16);
			b[at + 2] = (byte)(v >> 8);
			b[at + 3] = (byte)v;
		}

		static void Chunk(Stream s, string type, byte[] data)
		{
			var len = new byte[4];
			BigEndian(len, 0, data.Length);
			s.Write(len, 0, 4);
			byte[] body = new byte[4 + data.Length];
			Encoding.ASCII.GetBytes(type, 0, 4, body, 0);
			Array.Copy(data, 0, body, 4, data.Length);
			s.Write(body, 0, body.Length);
			uint crc = 0xffffffff;
			foreach (byte b in body)
			{
				crc ^= b;
				for (int k = 0; k < 8; k++)
					crc = (crc & 1) != 0 ? 0xedb88320 ^ (crc >> 1) : crc >> 1;
			}
			var c = new byte[4];
			BigEndian(c, 0, (int)~crc);
			s.Write(c, 0, 4);
		}
	}

	public static class Handheld
	{
		public static void Vibrate()
		{
			// Only logs, unlike Unity, which vibrates the device.
			Debug.Log("Vibrate");
		}
	}

	/// <summary>
	/// Kept in a file under Application.persistentDataPath, read on first use and written on Save.
	/// </summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, string> values;

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

		static Dictionary<string, string> Values
		{
			get
			{
				if (values == null)
				{
					values = new Dictionary<string, string>();
					if (File.Exists(FilePath))
						foreach (var line in File.ReadAllLines(FilePath))
						{
							int tab = line.IndexOf('\t');
							if (tab > 0)
								values[Uri.UnescapeDataString(line.Substring(0, tab))] = Uri.UnescapeDataString(line.Substring(tab + 1));
						}
				}
				return values;
			}
		}

		public static bool HasKey(string key) { return Values.ContainsKey(key); }

		public static int GetInt(string key, int defaultValue = 0)
		{
			string s;
			int v;
			return Values.TryGetValue(key, out s) && int.TryParse(s, out v) ? v : defaultValue;
		}

		public static void SetInt(string key, int value) { Values[key] = value.ToString(); }

		public static string GetString(string key, string defaultValue = "")
		{
			string s;
			return Values.TryGetValue(key, out s) ? s : defaultValue;
		}

		public static void SetString(string key, string value) { Values[key] = value ?? string.Empty; }

		public static void DeleteAll() { Values.Clear(); }

		public static void Save()
		{
			var lines = new List<string>();
			foreach (var pair in Values)
				lines.Add(Uri.EscapeDataString(pair.Key) + "\t" + Uri.EscapeDataString(pair.Value));
			File.WriteAllLines(FilePath, lines);
		}
	}

	public class TextAsset : Object
	{
		public string text { get; private set; }

		public TextAsset(string text) { this.text = text; }
	}

	/// <summary>
	/// Text files come from the Resources folder beside the program (src/Resources, copied by the
	/// build); a sound is missing art, so it is a silent clip of one second.
	/// </summary>
	public static class Resources
	{
		public static Object Load(string path)
		{
			string dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path) ?? string.Empty);
			string file = Path.GetFileName(path);
			if (Directory.Exists(dir))
				foreach (var candidate in Directory.GetFiles(dir, file + ".*"))
				{
					var asset = new TextAsset(File.ReadAllText(candidate));
					asset.name = file;
					return asset;
				}
			return null;
		}

		public static T Load<T>(string path) where T : Object
		{
			// An AudioClip is returned for any path, even one with no file, unlike Unity, which
			// returns null for a missing asset.
			if (typeof(T) == typeof(AudioClip))
				return (T)(Object)AudioClip.Create(Path.GetFileName(path), 44100, 1, 44100, false);
			return Load(path) as T;
		}
	}

	public enum TouchPhase
	{
		Began,
		Moved,
		Stationary,
		Ended,
		Canceled
	}

	public struct Touch
	{
		public TouchPhase phase { get; set; }
		public Vector2 position { get; set; }
	}

	public enum KeyCode
	{
		Escape = 27,
		F12 = 293
	}

	public struct LayerMask
	{
		public int value;

		public static implicit operator int(LayerMask mask) { return mask.value; }
		public static implicit operator LayerMask(int value) { return new LayerMask { value = value }; }
	}

	/// <summary>
	/// Fed by the host: a touch also presses the left mouse button, as Unity does on a phone. A
	/// touch that began or moved is stationary the next frame unless it is fed again; an ended one
	/// is gone the frame after.
	/// </summary>
	public static class Input
	{
		static Touch? pendingTouch;
		static Touch? current;
		static List<KeyCode> pendingKeys = new List<KeyCode>();
		static List<KeyCode> keysDown = new List<KeyCode>();
		static Vector3 mouse;

		public static void SetTouch(Vector2 screenPosition, TouchPhase phase)
		{
			pendingTouch = new Touch { position = screenPosition, phase = phase };
		}

		public static void PressKey(KeyCode key)
		{
			pendingKeys.Add(key);
		}

		internal static void BeginFrame()
		{
			if (pendingTouch.HasValue)
			{
				current = pendingTouch;
				pendingTouch = null;
			}
			else if (current.HasValue)
			{
				TouchPhase phase = current.Value.phase;
				if (phase == TouchPhase.Ended || phase == TouchPhase.Canceled)
					current = null;
				else
					current = new Touch { position = current.Value.position, phase = TouchPhase.Stationary };
			}
			if (current.HasValue)
				mouse = current.Value.position;
			keysDown = pendingKeys;
			pendingKeys = new List<KeyCode>();
		}

		internal static void ResetInput()
		{
			pendingTouch = current = null;
			pendingKeys.Clear();
			keysDown.Clear();
		}

		public static int touchCount { get { return current.HasValue ? 1 : 0; } }

		/// <summary>
		/// The index is ignored, unlike Unity, which rejects an index not below touchCount; with no
		/// touch, reading Value throws InvalidOperationException.
		/// </summary>
		public static Touch GetTouch(int index) { return current.Value; }

		public static Vector3 mousePosition { get { return mouse; } }

		public static bool GetMouseButtonDown(int button)
		{
			return button == 0 && current.HasValue && current.Value.phase == TouchPhase.Began;
		}

		public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
	}
}

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode
	{
		Single
	}

	public struct Scene
	{
		public string name { get; internal set; }
		public bool isLoaded { get; internal set; }
	}

	/// <summary>
	/// Scenes are built by the host's builders from their names. A load happens at the end of the
	/// frame; a Single load destroys all but the DontDestroyOnLoad objects first.
	/// </summary>
	public static class SceneManager
	{
		public static int sceneCount { get { return World.activeScene.Length > 0 ? 1 : 0; } }

		/// <summary>
		/// The index is ignored, and the active scene is returned.
		/// </summary>
		public static Scene GetSceneAt(int index) { return GetActiveScene(); }

		public static Scene GetActiveScene()
		{
			return new Scene { name = World.activeScene, isLoaded = World.activeScene.Length > 0 };
		}

		public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
		{
			World.RequestScene(sceneName, null);
		}

		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
		{
			var operation = new AsyncOperation();
			World.RequestScene(sceneName, operation);
			return operation;
		}
	}
}
