// Stand-in for the SponsorPay (Fyber) video-ad plug-in's SponsorPayInitializer: no ad network is reached from here,
// so no video is ever loaded unless a test sets isLoaded; a started video ends at once.
using System;

public static class SponsorPayInitializer
{
	/// <summary>Whether a rewarded video is ready to play.</summary>
	public static bool isLoaded;

	/// <summary>Plays the loaded video and calls onFinish when it ends.</summary>
	public static void StartVideo(Action onFinish)
	{
		isLoaded = false;
		if (onFinish != null) onFinish();
	}
}
