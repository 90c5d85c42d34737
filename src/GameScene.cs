/// <summary>
/// Where a match is played: StartGame leaves the menus that are open and starts the match of the options, which
/// shows itself on the in-match screen. When the match is left (its result tapped away or shown long enough, see
/// AutoClaimGameOver), the profile with the match's progress is saved and the game returns to where the match was
/// started from: the tutorial book's flow (its next mission, then the city) for a tutorial match, else the menu that
/// was on top at the start.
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

	/// <summary>The menu on top when the match started, which the game returns to after it.</summary>
	public string ReturnMenu { get; private set; }

	private bool left;

	/// <summary>
	/// Starts the match; online for one against another player through the server; with closeMenus, the menus
	/// open until now are closed first (the screen that started it goes away).
	/// </summary>
	public void StartGame(GameOptions options, bool online, bool closeMenus)
	{
		IsOnline = online;
		ReturnMenu = MainMenuManager.Instance.TopMenuName;
		if (closeMenus)
		{
			while (MainMenuManager.Instance.TopMenu != null)
			{
				MainMenuManager.Instance.CloseMenu(MainMenuManager.Instance.TopMenuName);
			}
		}
		if (!options.Components.Exists(component => component is AutoClaimGameOver))
		{
			options.Components.Add(new AutoClaimGameOver());
		}
		options.Components.Add(new ReturnAfterGame());
		left = false;
		Game = new GameManager();
		Game.StartGame(options);
	}

	/// <summary>Leaves the match of this scene once it is over; a second call does nothing.</summary>
	public void LeaveFinishedGame(GameManager game)
	{
		if (game != Game || !game.IsFinished || left)
		{
			return;
		}
		left = true;
		game.LeaveGame();
	}

	/// <summary>Saves the profile and goes back to where the match was started from.</summary>
	private void Return(GameManager game)
	{
		if (game.Options.CurrentGameType == GameType.FUF)
		{
			FUFStatus status = UserInterface.CurrentUser.FUF_Status;
			status.IsFinished = status.NextMission >= BalanceInterface.GetCurrentBalance().FUFMissionCount;
			PlayerInfoSynchronizer.Synchronize(delegate()
			{
			});
			if (!status.IsFinished)
			{
				StartGame(FUF.CreateFUFMission(status.NextMission), false, true);
			}
			else
			{
				CardMenuHelper.MainMenu.Enter();
			}
			return;
		}
		PlayerInfoSynchronizer.Synchronize(delegate()
		{
		});
		MainMenuManager manager = MainMenuManager.Instance;
		TouchMenuManager menu;
		if (ReturnMenu != null && manager.Menus.TryGetValue(ReturnMenu, out menu) && menu.GetComponent<Menu>() != null)
		{
			menu.GetComponent<Menu>().Enter();
		}
		else
		{
			CardMenuHelper.MainMenu.Enter();
		}
	}

	/// <summary>Brings the game back from the match when it is left.</summary>
	private class ReturnAfterGame : GameComponent
	{
		public override void OnLeaveGame(GameManager game)
		{
			Instance.Return(game);
		}
	}
}
