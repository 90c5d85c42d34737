/// <summary>
/// The card fusion menu, a submenu of the card album (the screen comes with the album). NotificationManager
/// names the fusion reminder after these: the scheduler task it waits for, its own task and the payload of the
/// phone notification.
/// </summary>
public static class AnimatedFusionMenu
{
	/// <summary>The SmartfoxScheduler task that ends the fusion under way.</summary>
	public const string taskName = "fusion";
	/// <summary>The task that shows the fusion notice in the game.</summary>
	public const string notificationTaskID = "fusion_notification";
	/// <summary>The phone notification's payload: the menu it belongs to and the screen in it.</summary>
	public const string pushKey = "cardalbum";
	public const string pushValue = "fusion";
}
