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
}
