using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// One kind of downloaded image (small avatars, big card images, ...). Its files lie in persistent data, named
/// "&lt;prefix&gt;&lt;kind&gt;...", where each prefix is a bundle or configuration version ("1025-").
/// </summary>
public class ImageManager
{
	private readonly List<string> prefixes = new List<string>();

	public string Kind { get; private set; }

	/// <summary>
	/// The image files found by the last UpdateImageList.
	/// </summary>
	public List<string> Images { get; private set; }

	public ImageManager(string kind)
	{
		Kind = kind;
		Images = new List<string>();
	}

	public void AddPrefix(string prefix)
	{
		if (!prefixes.Contains(prefix))
		{
			prefixes.Add(prefix);
		}
	}

	public void UpdateImageList(ActionDelegate onFinish)
	{
		Images = new List<string>();
		foreach (string file in Directory.GetFiles(Application.persistentDataPath))
		{
			string name = Path.GetFileName(file);
			foreach (string prefix in prefixes)
			{
				if (name.StartsWith(prefix + Kind))
				{
					Images.Add(file);
					break;
				}
			}
		}

		if (onFinish != null)
		{
			onFinish();
		}
	}
}
