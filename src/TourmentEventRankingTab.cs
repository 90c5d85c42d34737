using UnityEngine;

/// <summary>
/// The tavern's tab of the tournament event's ranking: on loading it asks the server for the event's ranking
/// (EventHelper.UpdateDataFromServer) and lists it (TourmentEventRankingList); while the event runs and the player
/// is not in it, its button signs the player up (EventHelper.SignUp), after which the ranking is asked again. A
/// signed-up player's PlayButton searches a game of the event, which starts with the event's bonus counted
/// (TourmentEventGameComponent); back from that game, the tab shows what the bonus counted (TourmentEventBonusList).
/// </summary>
public class TourmentEventRankingTab : TavernSubmenuTab
{
	public TourmentEventRankingList RankingList;
	public MenuElement SignUpButton;
	public MenuElement PlayButton;

	/// <summary>The bonus of the event game started from this tab, until the tab shows it.</summary>
	private static TourmentEventGameComponent playedGame;

	public override string GetName()
	{
		return LanguageManager.Instance.Text[Sheet.Interface, 694];
	}

	public override void OnLoad()
	{
		SignUpButton.gameObject.SetActive(false);
		PlayButton.gameObject.SetActive(false);
		if (playedGame != null)
		{
			TourmentEventBonusList.Show(playedGame.CurrentEvent, playedGame.BonusCounter);
			playedGame = null;
		}
		if (EventHelper.GetEventToShow() != null)
		{
			EventHelper.UpdateDataFromServer(ShowRanking);
		}
	}

	public override void OnMenuEvent(MenuElement element, MenuEvent evt)
	{
		if (element == SignUpButton && evt.Type == MenuEventType.Special && evt.SpecialValue == 2)
		{
			SignUpButton.gameObject.SetActive(false);
			EventHelper.SignUp(delegate()
			{
				EventHelper.UpdateDataFromServer(ShowRanking);
			});
		}
		if (element == PlayButton && evt.Type == MenuEventType.Special && evt.SpecialValue == 2 && CardMenuHelper.HasCorrectDeck())
		{
			PlayButton.gameObject.SetActive(false);
			int eventId = EventHelper.GetEventToShow().ID;
			SFSAPIRequests.StartEventMatchmaking(delegate(SFSMatchmakingResponseData data)
			{
				if (data.ErrorCode == SFSAPIResponses.SFSAPIResponseErrorCode.OK && data.UUID != null)
				{
					playedGame = new TourmentEventGameComponent(eventId);
					MultiplayerMenu.StartOnlineGame(data, GameType.Casual, playedGame);
				}
			});
		}
	}

	/// <summary>Lists the ranking; the sign-up shows for a running event that the player is not in (no place).</summary>
	private void ShowRanking()
	{
		TourmentEventData eventData = EventHelper.GetEventToShow();
		SignUpButton.gameObject.SetActive(eventData.Status == EventStatus.Present && EventHelper.CurrentUser.Position == 0);
		PlayButton.gameObject.SetActive(eventData.Status == EventStatus.Present && EventHelper.CurrentUser.Position != 0);
		RankingList.SetContent(EventHelper.Ranking, true, eventData.IsSpecial);
	}
}
