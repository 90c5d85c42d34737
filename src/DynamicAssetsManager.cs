/*
 * AssetGroups gives out one AssetGroup per name, making it on the first lookup and keeping it
 * after that. Each group caches what it loads under the full path, so loading the same path again
 * returns the stored object without calling AssetQualityManager. Instance and Assets exist only
 * once Awake has run.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Named groups of assets loaded on demand through AssetQualityManager: Assets["PlayerBar"].Load&lt;GameObject&gt;()
/// loads "PlayerBar", Assets["Components"].Load&lt;GameObject&gt;("Dialog") loads "Components/Dialog". Loaded assets
/// are kept until unloaded.
/// </summary>
public class DynamicAssetsManager : MonoBehaviour
{
	public class AssetGroup
	{
		private readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

		public string Name { get; private set; }

		public AssetGroup(string name)
		{
			Name = name;
		}

		public T Load<T>() where T : Object
		{
			return LoadPath<T>(Name);
		}

		public T Load<T>(string name) where T : Object
		{
			return LoadPath<T>(Name + "/" + name);
		}

		public void Unload(string name)
		{
			// Drops only the cached reference; the next Load of that name loads it again.
			loaded.Remove(Name + "/" + name);
		}

		private T LoadPath<T>(string path) where T : Object
		{
			Object asset;
			// A cached object that compares equal to null, such as a destroyed Unity object, is
			// loaded again and its entry replaced.
			if (!loaded.TryGetValue(path, out asset) || asset == null)
			{
				asset = AssetQualityManager.Instance.Load<T>(path);
				loaded[path] = asset;
			}
			// Gives null when the cached object is not a T, for example when the path was first
			// loaded as another type.
			return asset as T;
		}
	}

	public class AssetGroups
	{
		private readonly Dictionary<string, AssetGroup> groups = new Dictionary<string, AssetGroup>();

		public AssetGroup this[string name]
		{
			get
			{
				AssetGroup group;
				if (!groups.TryGetValue(name, out group))
				{
					group = new AssetGroup(name);
					groups.Add(name, group);
				}
				return group;
			}
		}
	}

	public static DynamicAssetsManager Instance { get; private set; }

	public AssetGroups Assets { get; private set; }

	void Awake()
	{
		Instance = this;
		Assets = new AssetGroups();
	}
}
