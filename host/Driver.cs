/*
 * Turns one text command per line into simulated player input. Execute splits the line, picks the
 * verb and passes parsed arguments to Tap, Drag, Click, Pick, Key or Look, or to Engine.Run for a
 * wait. Each input method sets touch or key state through Input and then advances the engine with
 * Engine.Step, so the scene sees the input on that frame; a press and release therefore take
 * separate steps. Objects are reached by name through Find, which throws when none is active, and
 * Look returns a text listing of transforms for the caller to print.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Host
{
	/// <summary>
	/// The host's commands: what a player's finger, keys and eyes would do.
	/// </summary>
	public static class Driver
	{
		public static void Execute(string line)
		{
			// RemoveEmptyEntries lets repeated spaces pass, so "tap  Play" still gives two words;
			// a blank line gives none and returns.
			string[] w = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			if (w.Length == 0)
				return;
			switch (w[0])
			{
				case "wait":
					// The wait argument goes through the invariant-culture parser, so "0.5" reads
					// the same on any machine.
					Engine.Run(Number(w[1]));
					break;
				case "tap":
					// Exactly two numeric words mean a world point, as in "tap 3 4". Otherwise the
					// remaining words form a name, so "tap TrolleyPlace 3" finds the object named
					// "TrolleyPlace 3".
					if (w.Length == 3 && IsNumber(w[1]))
						Tap(new Vector2(Number(w[1]), Number(w[2])));
					else
						Tap(Rest(w, 1));
					break;
				case "drag":
					Drag(new Vector2(Number(w[1]), Number(w[2])), new Vector2(Number(w[3]), Number(w[4])));
					break;
				case "click":
					Click(Rest(w, 1));
					break;
				case "pick":
					// The last word is the option index and the words before it are the dropdown
					// name: "pick Network 2" sets option 2 of Network.
					Pick(Rest(w, 1, w.Length - 1), int.Parse(w[w.Length - 1]));
					break;
				case "key":
					// Enum.Parse takes the KeyCode member name exactly as written, as in "key
					// Escape"; an unknown name throws.
					Key((KeyCode)Enum.Parse(typeof(KeyCode), w[1]));
					break;
				case "look":
					Console.Write(Look(w.Length > 1 ? Rest(w, 1) : null));
					break;
				default:
					// Program's read loop catches this, prints the message and goes on to the next
					// line.
					throw new ArgumentException("unknown command: " + w[0]);
			}
		}

		static string Rest(string[] w, int from, int to = -1)
		{
			// Joins words from index from up to but not including to; a negative to means the end.
			// For {pick, Lang, Menu, 2}, from 1 to 3 gives "Lang Menu".
			return string.Join(" ", w, from, (to < 0 ? w.Length : to) - from);
		}

		static bool IsNumber(string s)
		{
			float f;
			// The invariant culture makes '.' the decimal separator whatever the machine's locale
			// is.
			return float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out f);
		}

		static float Number(string s)
		{
			return float.Parse(s, NumberStyles.Float, CultureInfo.InvariantCulture);
		}

		public static GameObject Find(string name)
		{
			// GameObject.Find skips inactive objects, so anything under an inactive holder can't
			// be targeted by name.
			GameObject go = GameObject.Find(name);
			if (go == null)
				throw new ArgumentException("no active object named " + name);
			return go;
		}

		static Vector2 ScreenPoint(Vector2 world)
		{
			// Camera.main needs an object tagged MainCamera, as Make.Camera creates. The Vector3
			// result carries depth in z, and the conversion to Vector2 drops it.
			return Camera.main.WorldToScreenPoint(world);
		}

		/// <summary>
		/// A touch at a world point: down one frame, up the next.
		/// </summary>
		public static void Tap(Vector2 world)
		{
			// Both phases use the same screen point, so a tap never reports movement.
			Input.SetTouch(ScreenPoint(world), TouchPhase.Began);
			Engine.Step();
			Input.SetTouch(ScreenPoint(world), TouchPhase.Ended);
			Engine.Step();
		}

		public static void Tap(string name)
		{
			GameObject go = Find(name);
			var box = go.GetComponent<BoxCollider2D>();
			// With a BoxCollider2D, the tap aims at the collider's centre moved into world space,
			// so a collider offset from the pivot is still hit. Otherwise the tap uses the
			// transform's position.
			Tap(box != null ? (Vector2)go.transform.TransformPoint(box.offset) : (Vector2)go.transform.position);
		}

		public static void Drag(Vector2 from, Vector2 to)
		{
			// Ten moved frames: from (0,0) to (5,0) the touch passes x 0.5, 1.0 … 5.0, so the last
			// move is already at the end point.
			const int steps = 10;
			Input.SetTouch(ScreenPoint(from), TouchPhase.Began);
			Engine.Step();
			for (int i = 1; i <= steps; i++)
			{
				Input.SetTouch(ScreenPoint(Vector2.Lerp(from, to, (float)i / steps)), TouchPhase.Moved);
				Engine.Step();
			}
			Input.SetTouch(ScreenPoint(to), TouchPhase.Ended);
			Engine.Step();
			// Two steps follow the release, one more than Tap gives, before the next command runs.
			Engine.Step();
		}

		/// <summary>
		/// Presses the UI element on the named object: a button, a toggle or a pointer click.
		/// </summary>
		public static void Click(string name)
		{
			GameObject go = Find(name);
			// Every click handler on the object gets the click, not just the first, and each
			// receives a fresh PointerEventData.
			IPointerClickHandler[] handlers = go.GetComponents<IPointerClickHandler>();
			if (handlers.Length == 0)
				throw new ArgumentException(name + " takes no clicks");
			foreach (var handler in handlers)
				handler.OnPointerClick(new PointerEventData(EventSystem.current));
			Engine.Step();
		}

		public static void Pick(string name, int option)
		{
			// Setting Dropdown.value fires onValueChanged when the value differs, which is how the
			// Network dropdown reaches MediationTest.OnDropdownChange.
			Find(name).GetComponent<Dropdown>().value = option;
			Engine.Step();
		}

		public static void Key(KeyCode key)
		{
			Input.PressKey(key);
			Engine.Step();
		}

		/// <summary>
		/// The stand-in renderer's view: each active object (or those with that name) with its
		/// world position and, where present, its sprite, text, alpha and a scale other than 1.
		/// </summary>
		public static string Look(string name = null)
		{
			var text = new StringBuilder();
			// FindObjectsOfType returns only active objects, so the listing covers what Find can
			// reach.
			foreach (var t in UnityEngine.Object.FindObjectsOfType<Transform>())
			{
				if (name != null && t.name != name)
					continue;
				text.Append(t.name).Append(string.Format(CultureInfo.InvariantCulture, " at {0:F2} {1:F2}", t.position.x, t.position.y));
				var sr = t.GetComponent<SpriteRenderer>();
				var image = t.GetComponent<Image>();
				// A SpriteRenderer's sprite wins over an Image's when both are present.
				Sprite sprite = sr != null ? sr.sprite : image != null ? image.sprite : null;
				if (sprite != null)
					text.Append(" sprite ").Append(sprite.name);
				var label = t.GetComponent<Text>();
				var mesh = t.GetComponent<TextMesh>();
				if (label != null || mesh != null)
					text.Append(" text \"").Append(label != null ? label.text : mesh.text).Append('"');
				var group = t.GetComponent<CanvasGroup>();
				var graphic = t.GetComponent<Graphic>();
				// Alpha comes from the first found, in order: a CanvasGroup, then the
				// SpriteRenderer colour, then a UI Graphic colour.
				if (group != null)
					text.Append(string.Format(CultureInfo.InvariantCulture, " alpha {0:F2}", group.alpha));
				else if (sr != null)
					text.Append(string.Format(CultureInfo.InvariantCulture, " alpha {0:F2}", sr.color.a));
				else if (graphic != null)
					text.Append(string.Format(CultureInfo.InvariantCulture, " alpha {0:F2}", graphic.color.a));
				// Only the x part of the world scale is checked and printed; within 0.001 of 1 it
				// is left out.
				if (Math.Abs(t.lossyScale.x - 1) > 0.001f)
					text.Append(string.Format(CultureInfo.InvariantCulture, " scale {0:F2}", t.lossyScale.x));
				text.Append('\n');
			}
			return text.ToString();
		}
	}
}
