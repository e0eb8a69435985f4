using UnityEngine;

public static class LanguageAudio
{
	/// <summary>
	/// The clip "LANGUAGE/name" of the current language; with fallback, the English one when the
	/// current language has none.
	/// </summary>
	public static AudioClip GetSoundByName(string name, bool fallback)
	{
		AudioClip clip = Resources.Load<AudioClip>(Languages.GetLanguageName() + "/" + name);
		if (clip == null && fallback)
			clip = Resources.Load<AudioClip>(Languages.languages[Languages.Language.English] + "/" + name);
		return clip;
	}
}
