using UnityEngine;

/// <summary>
/// The device facts that the card art and the layouts depend on.
/// </summary>
public static class CardDynamicAssets
{
	/// <summary>True on an iPhone (not on an iPad or any other device).</summary>
	public static bool IsThisIPhone()
	{
		return Application.platform == RuntimePlatform.IPhonePlayer && SystemInfo.deviceModel.StartsWith("iPhone");
	}

	/// <summary>True on an iPad given the High quality art.</summary>
	public static bool AreIpadRetinaAssetsLoaded()
	{
		return Application.platform == RuntimePlatform.IPhonePlayer && SystemInfo.deviceModel.StartsWith("iPad")
			&& AssetQualityManager.Instance.Quality == AssetQuality.High;
	}

	/// <summary>How many times larger the loaded art is than the Low quality art: 2 for High, 1 otherwise.</summary>
	public static float GetAssetResolutionFactor()
	{
		return AssetQualityManager.Instance.Quality == AssetQuality.High ? 2f : 1f;
	}

	/// <summary>True when the screen's shape is nearer an iPad's 3:4 than a phone's 9:16.</summary>
	public static bool IsIpadAspect()
	{
		float aspect = (float)Mathf.Min(Screen.width, Screen.height) / Mathf.Max(Screen.width, Screen.height);
		return aspect > 0.5f * (3f / 4f + 9f / 16f);
	}
}
