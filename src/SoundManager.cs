using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays the game's sounds by name, clips of Resources "Sounds/", each name on an AudioSource of its own on the
/// SoundManager object; nothing plays while sound is off. Music and sound are on until switched off, and the switch is
/// kept in PlayerPrefs.
/// </summary>
public class SoundManager : MonoBehaviour
{
	/// <summary>Unity's AudioSource.Play(delay) counts the delay in samples at this rate.</summary>
	private const int DelaySampleRate = 44100;

	private static SoundManager instance;

	private readonly Dictionary<string, AudioSource> sources = new Dictionary<string, AudioSource>();

	public static SoundManager Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new GameObject("SoundManager").AddComponent<SoundManager>();
				DontDestroyOnLoad(instance.gameObject);
			}
			return instance;
		}
	}

	/// <summary>Switched off, the background music stops.</summary>
	public bool MusicEnabled
	{
		get { return PlayerPrefs.GetInt("music_enabled", 1) != 0; }
		set
		{
			PlayerPrefs.SetInt("music_enabled", value ? 1 : 0);
			if (!value)
			{
				BackgroundMusic.Instance.StopAllPlaylists();
			}
		}
	}

	public bool SoundEnabled
	{
		get { return PlayerPrefs.GetInt("sound_enabled", 1) != 0; }
		set { PlayerPrefs.SetInt("sound_enabled", value ? 1 : 0); }
	}

	/// <summary>A short effect, played over whatever plays.</summary>
	public void PlaySfx(string name, float volume = 1f)
	{
		if (SoundEnabled)
		{
			Source(name).PlayOneShot(Clip(name), volume);
		}
	}

	/// <summary>
	/// Plays the sound on its source, after delay seconds, from time seconds into the clip, looped if asked; gives the
	/// source, or null while sound is off.
	/// </summary>
	public AudioSource PlaySound(string name, float volume = 1f, float delay = 0f, float time = 0f, bool loop = false)
	{
		if (!SoundEnabled)
		{
			return null;
		}
		AudioSource source = Source(name);
		source.clip = Clip(name);
		source.volume = volume;
		source.loop = loop;
		source.time = time;
		source.Play((ulong)(delay * DelaySampleRate));
		return source;
	}

	public void StopSound(string name)
	{
		AudioSource source;
		if (sources.TryGetValue(name, out source) && source != null)
		{
			source.Stop();
		}
	}

	private AudioSource Source(string name)
	{
		AudioSource source;
		if (!sources.TryGetValue(name, out source) || source == null)
		{
			source = gameObject.AddComponent<AudioSource>();
			sources[name] = source;
		}
		return source;
	}

	private static AudioClip Clip(string name)
	{
		return Resources.Load<AudioClip>("Sounds/" + name);
	}
}
