/*
 * Small helpers: parse an enum member by name, tell a mobile player apart, and turn arrays and
 * string-valued dictionaries into readable text.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace FenveFen {
	public static class Utils {
		/// <summary>
		/// Throws when the text is not a member name of T.
		/// </summary>
		public static T ToEnum<T>(string value) where T : struct {
			return (T)Enum.Parse(typeof(T), value);
		}

		/// <summary>
		/// True only on Android and iOS players; the editor reports its own platform, so it counts
		/// as not mobile.
		/// </summary>
		public static bool IsMobilePlatform() {
			return Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer;
		}

		public static string ConvertToString<T>(this T[] array) {
			if (array == null) {
				return "null";
			}
			// For example {1, 2} gives "[1, 2]" and an empty array gives "[]".
			return "[" + string.Join(", ", array) + "]";
		}

		public static string ConvertToString<T>(this Dictionary<T, string> dic) {
			if (dic == null) {
				return "null";
			}
			List<string> pairs = new List<string>();
			foreach (var pair in dic) {
				// Pairs follow the dictionary's enumeration order, e.g. "{A: x, B: y}".
				pairs.Add(pair.Key + ": " + pair.Value);
			}
			return "{" + string.Join(", ", pairs) + "}";
		}
	}
}
