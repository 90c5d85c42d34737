/// <summary>
/// The menu that is on top now.
/// </summary>
public static class MenuManager
{
	/// <summary>Blocks or frees the input of the top menu.</summary>
	public static bool BlockInput
	{
		get { return MainMenuManager.Instance.TopMenu.BlockInput; }
		set { MainMenuManager.Instance.TopMenu.BlockInput = value; }
	}
}
