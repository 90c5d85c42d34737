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
}
