using UnityEngine;

/// <summary>
/// Frees assets that are no longer shown, such as big card images and render textures.
/// </summary>
public static class ResourcesHelper
{
	/// <summary>Unloads the asset; with unloadUnused it then also unloads every asset that nothing refers to.</summary>
	public static void UnloadAsset(Object asset, bool unloadUnused = true)
	{
		Resources.UnloadAsset(asset);
		if (unloadUnused)
		{
			Resources.UnloadUnusedAssets();
		}
	}
}
