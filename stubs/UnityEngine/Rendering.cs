// A stand-in for the Unity engine's camera, renderers, 2D physics, animator and audio: no pixels are
// drawn and no sound is heard; sizes, colours, overlaps, animation events and clip lengths are real.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Camera : Behaviour
	{
		public float orthographicSize = 5f;
		public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 1);

		public static Camera main
		{
			get
			{
				foreach (var c in allCameras)
					if (c.tag == "MainCamera")
						return c;
				return null;
			}
		}

		public static Camera[] allCameras
		{
			get
			{
				var cameras = new List<Camera>();
				foreach (var go in World.objects)
					foreach (var c in go.components)
						if (c is Camera && ((Camera)c).isActiveAndEnabled)
							cameras.Add((Camera)c);
				return cameras.ToArray();
			}
		}

		public static int allCamerasCount { get { return allCameras.Length; } }

		float HalfWidth { get { return orthographicSize * Screen.width / Screen.height; } }

		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			Vector3 c = transform.position;
			return new Vector3(c.x + (p.x / Screen.width * 2 - 1) * HalfWidth, c.y + (p.y / Screen.height * 2 - 1) * orthographicSize, c.z + p.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 c = transform.position;
			return new Vector3(((p.x - c.x) / HalfWidth + 1) / 2 * Screen.width, ((p.y - c.y) / orthographicSize + 1) / 2 * Screen.height, p.z - c.z);
		}

		public Vector3 WorldToViewportPoint(Vector3 p)
		{
			Vector3 s = WorldToScreenPoint(p);
			return new Vector3(s.x / Screen.width, s.y / Screen.height, s.z);
		}
	}

	public class Texture2D : Object
	{
		public Texture2D(int width, int height) { }
	}

	/// <summary>
	/// Missing art: a blank sprite that keeps its name and size.
	/// </summary>
	public sealed class Sprite : Object
	{
		public Rect rect { get; private set; }
		public float pixelsPerUnit { get; private set; }

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
		{
			return new Sprite { rect = rect, pixelsPerUnit = pixelsPerUnit };
		}

		public Bounds bounds
		{
			get { return new Bounds(Vector3.zero, new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0.2f)); }
		}
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public string sortingLayerName = "Default";
		public int sortingOrder;
		[NonSerialized] bool wasVisible;

		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }

		/// <summary>
		/// OnBecameVisible is sent when a renderer enters the main camera's view.
		/// </summary>
		internal static void CheckVisibility(List<Component> live)
		{
			Camera cam = Camera.main;
			if (cam == null)
				return;
			Vector3 min = cam.ScreenToWorldPoint(Vector3.zero), max = cam.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, 0));
			foreach (var c in live)
			{
				var r = c as Renderer;
				if (r == null || r.destroyed || !r.owner.activeInHierarchy)
					continue;
				Bounds b = r.bounds;
				bool visible = r.enabled && b.max.x >= min.x && b.min.x <= max.x && b.max.y >= min.y && b.min.y <= max.y;
				if (visible && !r.wasVisible)
					r.gameObject.SendMessage("OnBecameVisible");
				r.wasVisible = visible;
			}
		}
	}

	public sealed class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;

		public override Bounds bounds
		{
			get
			{
				if (sprite == null)
					return base.bounds;
				Vector3 size = Vector3.Scale(sprite.bounds.size, transform.lossyScale);
				return new Bounds(transform.position, new Vector3(Math.Abs(size.x), Math.Abs(size.y), Math.Abs(size.z)));
			}
		}
	}

	public sealed class MeshRenderer : Renderer { }

	public sealed class TextMesh : Component
	{
		public string text = string.Empty;
	}

	public class Collider2D : Behaviour
	{
		public Vector2 offset;

		public virtual bool OverlapPoint(Vector2 point) { return false; }
	}

	public sealed class BoxCollider2D : Collider2D
	{
		public Vector2 size = Vector2.one;

		internal override void Added()
		{
			var sr = GetComponent<SpriteRenderer>();
			if (sr != null && sr.sprite != null)
				size = sr.sprite.bounds.size;
		}

		/// <summary>
		/// An axis-aligned box around the offset, scaled with the object; rotation is not taken
		/// into account.
		/// </summary>
		public override bool OverlapPoint(Vector2 point)
		{
			if (!isActiveAndEnabled)
				return false;
			Vector3 centre = transform.TransformPoint(offset);
			Vector3 scale = transform.lossyScale;
			float w = Math.Abs(size.x * scale.x), h = Math.Abs(size.y * scale.y);
			return w > 0 && h > 0 && Math.Abs(point.x - centre.x) <= w / 2 && Math.Abs(point.y - centre.y) <= h / 2;
		}
	}

	public struct RaycastHit2D
	{
		public Collider2D collider { get; internal set; }
		public Vector2 point { get; internal set; }
		public Transform transform { get { return collider == null ? null : collider.transform; } }
	}

	public static class Physics2D
	{
		/// <summary>
		/// With a zero direction this is a point test: every enabled collider on the mask under the
		/// point, nearest the camera (lowest z) first.
		/// </summary>
		public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance, int layerMask)
		{
			var hits = new List<RaycastHit2D>();
			foreach (var go in World.objects.ToArray())
				if (go.activeInHierarchy && (layerMask & (1 << go.layer)) != 0)
					foreach (var c in go.components)
						if (c is Collider2D && ((Collider2D)c).OverlapPoint(origin))
							hits.Add(new RaycastHit2D { collider = (Collider2D)c, point = origin });
			var sorted = new List<RaycastHit2D>(hits);
			sorted.Sort((a, b) => a.transform.position.z.CompareTo(b.transform.position.z) != 0 ? a.transform.position.z.CompareTo(b.transform.position.z) : hits.IndexOf(a).CompareTo(hits.IndexOf(b)));
			return sorted.ToArray();
		}
	}

	public enum AnimatorUpdateMode
	{
		Normal,
		UnscaledTime
	}

	/// <summary>
	/// The clips are missing art, so the scene set-up tells the animator which animation events
	/// its clips would send: AddEvent for a clip entered when a bool turns true, AddIdleEvent for
	/// an idle clip that repeats while the animator is enabled.
	/// </summary>
	public sealed class Animator : Behaviour
	{
		class ClipEvent
		{
			public string parameter;
			public float time;
			public string method;
		}

		class Pending
		{
			public ClipEvent clip;
			public float left;
		}

		public AnimatorUpdateMode updateMode;
		Dictionary<string, bool> bools = new Dictionary<string, bool>();
		List<ClipEvent> events = new List<ClipEvent>();
		List<Pending> pending = new List<Pending>();

		public void AddEvent(string boolName, float time, string method)
		{
			events.Add(new ClipEvent { parameter = boolName, time = time, method = method });
		}

		public void AddIdleEvent(float period, string method)
		{
			var idle = new ClipEvent { time = period, method = method };
			events.Add(idle);
			pending.Add(new Pending { clip = idle, left = period });
		}

		public bool GetBool(string name)
		{
			bool value;
			return bools.TryGetValue(name, out value) && value;
		}

		public void SetBool(string name, bool value)
		{
			bool before = GetBool(name);
			bools[name] = value;
			if (value && !before)
			{
				foreach (var e in events)
					if (e.parameter == name)
						pending.Add(new Pending { clip = e, left = e.time });
			}
			else if (!value)
				pending.RemoveAll(p => p.clip.parameter == name);
		}

		internal void Tick()
		{
			float dt = updateMode == AnimatorUpdateMode.UnscaledTime ? Time.unscaledDeltaTime : Time.deltaTime;
			foreach (var p in pending.ToArray())
			{
				p.left -= dt;
				if (p.left > 0 || !pending.Contains(p))
					continue;
				if (p.clip.parameter == null)
					p.left += p.clip.time;
				else
					pending.Remove(p);
				gameObject.SendMessage(p.clip.method);
			}
		}
	}

	/// <summary>
	/// Missing sound: a silent clip with a name and a length.
	/// </summary>
	public sealed class AudioClip : Object
	{
		public float length { get; private set; }

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			return new AudioClip { name = name, length = (float)lengthSamples / frequency };
		}
	}

	/// <summary>
	/// Plays in real time, whatever the timeScale; each clip it starts is logged as what a person
	/// would hear.
	/// </summary>
	public sealed class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		public float volume = 1f;
		[NonSerialized] bool playing;
		[NonSerialized] float startedAt;

		public void Play()
		{
			if (clip == null)
				return;
			playing = true;
			startedAt = Time.unscaledTime;
			Debug.Log("Audio: " + clip.name);
		}

		public void Stop()
		{
			playing = false;
		}

		public bool isPlaying
		{
			get { return playing && (loop || Time.unscaledTime - startedAt < clip.length); }
		}
	}

	public sealed class CanvasGroup : Behaviour
	{
		public float alpha = 1f;
	}
}
