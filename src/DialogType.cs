/// <summary>The dialogs of MainMenuManager.dialogs, by their index (ApplicationInitializer adds them in this order).</summary>
public enum DialogType
{
	Dialog,
	Notification,
	Purchase,
	Invite
}
