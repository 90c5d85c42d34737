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

	// Area E (card album):
	/// <summary>How many times larger the loaded art is than the layouts' unit: 2 for the High quality assets, 1 for Low.</summary>
	public static float GetAssetResolutionFactor()
	{
		return AssetQualityManager.Instance.Quality == AssetQuality.High ? 2f : 1f;
	}
}
