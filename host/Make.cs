using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Host
{
	/// <summary>
	/// What a scene file would hold, made by code: objects, blank art and silent sounds.
	/// </summary>
	public static class Make
	{
		public static GameObject Object(string name, Transform parent = null, float x = 0, float y = 0, float z = 0)
		{
			var go = new GameObject(name);
			Place(go, parent, x, y, z);
			return go;
		}

		/// <summary>
		/// A UI element with a RectTransform of the given size.
		/// </summary>
		public static GameObject UI(string name, Transform parent = null, float x = 0, float y = 0, float width = 100, float height = 40)
		{
			var go = new GameObject(name, typeof(RectTransform));
			Place(go, parent, x, y, 0);
			((RectTransform)go.transform).sizeDelta = new Vector2(width, height);
			return go;
		}

		static void Place(GameObject go, Transform parent, float x, float y, float z)
		{
			go.transform.SetParent(parent, false);
			go.transform.localPosition = new Vector3(x, y, z);
		}

		/// <summary>
		/// Missing art: a blank sprite of the given size in world units.
		/// </summary>
		public static Sprite Sprite(string name, float width = 1, float height = 1)
		{
			var sprite = UnityEngine.Sprite.Create(new Texture2D((int)(width * 100), (int)(height * 100)), new Rect(0, 0, width * 100, height * 100), new Vector2(0.5f, 0.5f), 100f);
			sprite.name = name;
			return sprite;
		}

		/// <summary>
		/// Missing sound: a silent clip of the given length.
		/// </summary>
		public static AudioClip Clip(string name, float seconds = 1)
		{
			return AudioClip.Create(name, (int)(seconds * 44100), 1, 44100, false);
		}

		public static SpriteRenderer Renderer(GameObject go, Sprite sprite)
		{
			var sr = go.AddComponent<SpriteRenderer>();
			sr.sprite = sprite;
			return sr;
		}

		public static BoxCollider2D Collider(GameObject go, float width, float height)
		{
			var box = go.AddComponent<BoxCollider2D>();
			box.size = new Vector2(width, height);
			return box;
		}

		public static Camera Camera()
		{
			var go = Object("Main Camera", null, 0, 0, -10);
			go.tag = "MainCamera";
			return go.AddComponent<Camera>();
		}

		public static Button Button(string name, Transform parent, UnityAction onClick, float x = 0, float y = 0)
		{
			var go = UI(name, parent, x, y);
			var button = go.AddComponent<Button>();
			if (onClick != null)
				button.onClick.AddListener(onClick);
			return button;
		}

		public static Text Label(string name, Transform parent, string text = "", float x = 0, float y = 0)
		{
			var label = UI(name, parent, x, y).AddComponent<Text>();
			label.text = text;
			return label;
		}
	}
}
