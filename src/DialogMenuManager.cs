/// <summary>
/// The shared dialog windows of MainMenuManager.dialogs by their use.
/// </summary>
public static class DialogMenuManager
{
	/// <summary>Each value is the index of the dialog in MainMenuManager.dialogs.</summary>
	public enum Type
	{
		/// <summary>The purchase dialog (third in the list), which the defusion of a card uses.</summary>
		DEFUSION = 2
	}
}
