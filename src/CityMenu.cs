/// <summary>
/// The city (CardMenuHelper.MainMenu), the game's first menu after the login: the player's main avatar, whose tap
/// opens the player bar (QuestHelper.OpenPlayerBarTab), and a button for each building, which enters the building's
/// menu as QuestHelper's go-to does (arena, armory, campaign, card album, tavern). Once the daily quests have started,
/// the city shows them in the daily task window the first time it opens in each 24-hour cycle (the cycle's rollover
/// clears HasSeenDailyQuestsToday).
/// </summary>
public class CityMenu : MenuEventCallback
{
	public AvatarPart Avatar;
	public MenuElement AvatarButton;
	public MenuElement ArenaButton;
	public MenuElement ArmoryButton;
	public MenuElement CampaignButton;
	public MenuElement CardAlbumButton;
	public MenuElement TavernButton;

	public override void Initialize()
	{
		AvatarPart.MainAvatar = Avatar;
	}

	public override void FitToResolution(bool firstTime)
	{
		Avatar.FitToResolution(AvatarPart.Mode.MenuBottom);
	}

	public override void OnLoad()
	{
		EmplaceCameraToCurrentMenu();
		Avatar.SetUser(UserInterface.CurrentUser);
		Avatar.SetGoldDoublerStatus();
		if (DailyQuestInterface.IsDailyQuestsStarted && !UserInterface.CurrentUser.HasSeenDailyQuestsToday)
		{
			UserInterface.CurrentUser.HasSeenDailyQuestsToday = true;
			PlayerInfoSynchronizer.Synchronize((ActionDelegate)null);
			DailyTaskWindow.Create().Show();
		}
	}

	public override void OnMenuEvent(MenuElement element, MenuEvent evt)
	{
		if (evt.Type != MenuEventType.Special || evt.SpecialValue != (int)DragonButton.Action.ButtonUp)
		{
			return;
		}
		if (element == AvatarButton)
		{
			QuestHelper.OpenPlayerBarTab();
		}
		else if (element == ArenaButton)
		{
			CardMenuHelper.MultiplayerMenu.Enter();
		}
		else if (element == ArmoryButton)
		{
			CardMenuHelper.MarketplaceMenu.Enter();
		}
		else if (element == CampaignButton)
		{
			CardMenuHelper.SingleplayerMenu.Enter();
		}
		else if (element == CardAlbumButton)
		{
			CardMenuHelper.CardAlbum.Enter();
		}
		else if (element == TavernButton)
		{
			CardMenuHelper.Tavern.GetSubmenu("QuestMenu", true).Enter();
		}
	}
}
