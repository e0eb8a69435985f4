using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's language, kept in PlayerPrefs. languages holds the supported ones with their column
/// names in strings.csv; the other members of Language are not offered.
/// </summary>
public static class Languages
{
	public enum Language
	{
		English,
		Russian,
		German,
		French,
		Spanish,
		Italian
	}

	public delegate void LangChangeDelegate(Language lang);
	public static event LangChangeDelegate OnLangChange;

	public static Dictionary<Language, string> languages = new Dictionary<Language, string>
	{
		{ Language.English, "English" },
		{ Language.Russian, "Russian" },
		{ Language.German, "German" },
		{ Language.French, "French" },
		{ Language.Spanish, "Spanish" }
	};

	const string lang_key = "language";
	static Language current = Language.English;

	/// <summary>
	/// Reads the saved language; with none saved, or one no longer supported, English.
	/// </summary>
	public static void Init()
	{
		Language lang;
		if (Enum.TryParse(PlayerPrefs.GetString(lang_key, string.Empty), out lang) && languages.ContainsKey(lang))
			current = lang;
		else
			current = Language.English;
	}

	public static Language GetLanguage()
	{
		return current;
	}

	/// <summary>
	/// Unsupported languages are ignored.
	/// </summary>
	public static void SetLanguage(Language lang)
	{
		if (!languages.ContainsKey(lang))
			return;
		current = lang;
		PlayerPrefs.SetString(lang_key, lang.ToString());
		PlayerPrefs.Save();
		if (OnLangChange != null)
			OnLangChange(lang);
	}

	public static string GetLanguageName()
	{
		return languages[current];
	}
}
