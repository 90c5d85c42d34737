/// <summary>
/// Where a match is played: StartGame leaves the menus that are open and starts the match of the options, which
/// shows itself on the in-match screen.
/// </summary>
public class GameScene
{
	private static GameScene instance;

	public static GameScene Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new GameScene();
			}
			return instance;
		}
	}

	/// <summary>The match being played, or the last one.</summary>
	public GameManager Game { get; private set; }

	/// <summary>True while the match is one against another player through the server.</summary>
	public bool IsOnline { get; private set; }

	/// <summary>
	/// Starts the match; online for one against another player through the server; with closeMenus, the menus
	/// open until now are closed first (the screen that started it goes away).
	/// </summary>
	public void StartGame(GameOptions options, bool online, bool closeMenus)
	{
		IsOnline = online;
		if (closeMenus)
		{
			while (MainMenuManager.Instance.TopMenu != null)
			{
				MainMenuManager.Instance.CloseMenu(MainMenuManager.Instance.TopMenuName);
			}
		}
		Game = new GameManager();
		Game.StartGame(options);
	}
}
