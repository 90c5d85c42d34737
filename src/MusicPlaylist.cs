using System.Collections.Generic;

/// <summary>
/// A named list of music tracks that BackgroundMusic plays one after another, from the start again when looped.
/// </summary>
public class MusicPlaylist
{
	public readonly string Name;

	public bool IsLooped;

	private readonly List<string> tracks = new List<string>();

	public MusicPlaylist(string name)
	{
		Name = name;
	}

	public List<string> Tracks
	{
		get { return tracks; }
	}

	public void SetTracklist(string[] tracklist)
	{
		tracks.Clear();
		tracks.AddRange(tracklist);
	}
}
