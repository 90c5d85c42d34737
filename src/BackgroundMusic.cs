using UnityEngine;

/// <summary>
/// The music behind the menus: plays one playlist at a time through the SoundManager.
/// </summary>
public class BackgroundMusic : MonoBehaviour
{
	private static BackgroundMusic instance;

	private MusicPlaylist playing;
	private AudioSource source;
	private int track;

	/// <summary>The object "BackgroundMusic" of the scene, made on first use.</summary>
	public static BackgroundMusic Instance
	{
		get
		{
			if (instance == null)
			{
				GameObject music = GameObject.Find("BackgroundMusic") ?? new GameObject("BackgroundMusic");
				instance = music.GetComponent<BackgroundMusic>() ?? music.AddComponent<BackgroundMusic>();
			}
			return instance;
		}
	}

	public bool IsPlayingFromList(string playlistName)
	{
		return playing != null && playing.Name == playlistName;
	}

	/// <summary>Plays the playlist from its first track at that volume.</summary>
	public void PlayFromList(MusicPlaylist playlist, float volume)
	{
		playing = playlist;
		track = 0;
		source = playlist.Tracks.Count > 0 && SoundManager.Instance.MusicEnabled ? SoundManager.Instance.PlaySound(playlist.Tracks[0], volume, 0f, 0f, playlist.IsLooped && playlist.Tracks.Count == 1) : null;
	}

	public void StopAllPlaylists()
	{
		if (playing != null && playing.Tracks.Count > 0)
		{
			SoundManager.Instance.StopSound(playing.Tracks[track]);
		}
		playing = null;
		source = null;
	}

	void Update()
	{
		// The next track starts when one ends; a looped list starts over.
		if (playing == null || source == null || source.isPlaying)
		{
			return;
		}
		track++;
		if (track >= playing.Tracks.Count)
		{
			if (!playing.IsLooped)
			{
				playing = null;
				return;
			}
			track = 0;
		}
		source = SoundManager.Instance.PlaySound(playing.Tracks[track], source.volume);
	}
}
