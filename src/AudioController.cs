using System.Collections.Generic;
using DG.Tweening;
using FenveFen;
using UnityEngine;

/// <summary>
/// Sounds and music on audio sources of the persistent object. Clips are loaded from Resources by
/// name. Sounds and music obey GameSettings.
/// </summary>
public static class AudioController
{
	static GameObject owner;
	static AudioSource music;
	static List<AudioSource> sounds = new List<AudioSource>();
	static float music_volume = 1f;
	// The next step of a running PlaySound(names, index).
	static Tween sequence;

	public static void InitStreams(GameObject obj)
	{
		ReleaseStreams();
		if (music != null)
			music.Stop();

		owner = obj;
		music = obj.AddComponent<AudioSource>();
		music.loop = true;
		music.volume = music_volume;
		sounds.Clear();
	}

	/// <summary>
	/// A scene started without InitScene gets its own persistent audio object.
	/// </summary>
	static void CheckStreams()
	{
		if (owner == null)
		{
			GameObject obj = new GameObject("AudioController");
			Object.DontDestroyOnLoad(obj);
			InitStreams(obj);
		}
	}

	/// <summary>
	/// Stops the music when it is switched off and resumes it when it is on again; switching the
	/// sounds off stops those playing.
	/// </summary>
	public static void ApplySettings()
	{
		if (music != null)
		{
			if (!GameSettings.IsMusicEnabled())
				music.Stop();
			else if (music.clip != null && !music.isPlaying)
				music.Play();
		}
		if (!GameSettings.IsSoundsEnabled())
			ReleaseStreams();
	}

	/// <summary>
	/// Returns the clip's length (0 when there is no such clip), whether or not sounds are on, so
	/// callers keep their timing.
	/// </summary>
	public static float PlaySound(string name)
	{
		AudioClip clip = Resources.Load<AudioClip>(name);
		if (clip == null)
			return 0;
		PlayClip(clip);
		return clip.length;
	}

	/// <summary>
	/// Plays names[index], then each following name when the one before has ended. A new call or
	/// ReleaseStreams stops the rest.
	/// </summary>
	public static void PlaySound(string[] names, int index)
	{
		if (sequence != null)
			sequence.Kill();
		sequence = null;
		if (index >= names.Length)
			return;

		float length = PlaySound(names[index]);
		if (index + 1 < names.Length)
		{
			sequence = DOVirtual.DelayedCall(length, () => {
				sequence = null;
				PlaySound(names, index + 1);
			});
		}
	}

	/// <summary>
	/// The game's sounds are not spatial, so the position does not change how it sounds.
	/// </summary>
	public static void PlaySound(AudioClip clip, Vector3 position)
	{
		PlayClip(clip);
	}

	/// <summary>
	/// Plays clip, or the clip called name when clip is null, looped on the music source; the same
	/// music already playing goes on without a restart.
	/// </summary>
	public static void PlayMusic(string name, AudioClip clip)
	{
		CheckStreams();
		if (clip == null)
			clip = Resources.Load<AudioClip>(name);
		if (clip == null)
			return;

		if (music.clip == null || music.clip.name != clip.name)
		{
			music.Stop();
			music.clip = clip;
		}
		if (GameSettings.IsMusicEnabled() && !music.isPlaying)
			music.Play();
	}

	public static void SetMusicVolume(float volume)
	{
		music_volume = volume;
		if (music != null)
			music.volume = volume;
	}

	public static void PlayStream(AudioSource source, AudioClip clip, bool loop)
	{
		if (clip == null || !GameSettings.IsSoundsEnabled())
			return;
		source.clip = clip;
		source.loop = loop;
		source.Play();
	}

	public static void StopStream(AudioSource source)
	{
		source.Stop();
	}

	/// <summary>
	/// Stops the sounds playing and a running name sequence; the music and sources passed to
	/// PlayStream go on.
	/// </summary>
	public static void ReleaseStreams()
	{
		if (sequence != null)
			sequence.Kill();
		sequence = null;
		for (int i = 0; i < sounds.Count; i++)
		{
			if (sounds[i] != null)
				sounds[i].Stop();
		}
	}

	static void PlayClip(AudioClip clip)
	{
		if (clip == null || !GameSettings.IsSoundsEnabled())
			return;
		CheckStreams();
		AudioSource source = FreeSource();
		source.clip = clip;
		source.loop = false;
		source.Play();
	}

	static AudioSource FreeSource()
	{
		for (int i = 0; i < sounds.Count; i++)
		{
			if (sounds[i] != null && !sounds[i].isPlaying)
				return sounds[i];
		}
		AudioSource source = owner.AddComponent<AudioSource>();
		sounds.Add(source);
		return source;
	}
}
