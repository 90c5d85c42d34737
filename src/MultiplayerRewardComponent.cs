using Sfs2X.Entities.Data;

/// <summary>
/// The rewards of a match against another player (GameOptions.Components): at its end the device player gets the
/// balance's multiplayer gold and experience for a win or a loss of its kind (ranked, casual, friend), and the MMR
/// that the server reports with the result ("mmr" in the game over's reply) is kept with its league and division
/// (RankingData). GameScene saves the profile after the match; the server reports the MMR once both players have
/// reported the result, so a ranked match left before that keeps listening, and saves the profile when the MMR comes.
/// </summary>
public class MultiplayerRewardComponent : GameComponent
{
	/// <summary>The result and rewards of the last match, until the arena shows them.</summary>
	public static string LastResult;

	private bool waitingForMmr, left;

	public override void OnGameStarted(GameManager game, int startingPlayer, bool specifiedInitialState)
	{
		waitingForMmr = game.Options.CurrentGameType == GameType.Ranking;
		SFSAPIResponses.onRequestResponse += OnRequestResponse;
	}

	public override void OnGameFinished(GameManager game, GameMessage msg, GameResult result)
	{
		Balance balance = BalanceInterface.GetCurrentBalance();
		bool won = result == (GameResult)game.Options.DevicePlayer;
		int gold, experience;
		if (game.Options.CurrentGameType == GameType.Ranking)
		{
			gold = won ? balance.GOLD_MULTIPLAYER_RANKED_WIN : balance.GOLD_MULTIPLAYER_RANKED_LOSE;
			experience = won ? balance.EXPERIENCE_MULTIPLAYER_RANKED_WIN : balance.EXPERIENCE_MULTIPLAYER_RANKED_LOSE;
		}
		else if (game.Options.CurrentGameType == GameType.Friend)
		{
			gold = won ? balance.GOLD_MULTIPLAYER_FRIEND_WIN : balance.GOLD_MULTIPLAYER_FRIEND_LOSE;
			experience = won ? balance.EXPERIENCE_MULTIPLAYER_FRIEND_WIN : balance.EXPERIENCE_MULTIPLAYER_FRIEND_LOSE;
		}
		else
		{
			gold = won ? balance.GOLD_MULTIPLAYER_CASUAL_WIN : balance.GOLD_MULTIPLAYER_CASUAL_LOSE;
			experience = won ? balance.EXPERIENCE_MULTIPLAYER_CASUAL_WIN : balance.EXPERIENCE_MULTIPLAYER_CASUAL_LOSE;
		}
		// Gold counts against the gold cap's window; once its cap is reached the match gives none.
		if (!UserInterface.CurrentUser.goldCap.AddEarnedGold(gold))
		{
			gold = 0;
		}
		PurchaseFlow.AddGold(gold, true);
		UserInterface.CurrentUser.Experience += experience;
		int opponent = 1 - game.Options.DevicePlayer;
		QuestInterface.AddQuestProgress(QuestType.EarnXGold, gold);
		QuestInterface.AddQuestProgress(QuestType.DealXDamageTotal, UnityEngine.Mathf.Max(game.Options.HP[opponent] - game.Data.Players[opponent].HP, 0));
		LastResult = (won ? "Victory" : result == GameResult.Draw ? "Draw" : "Defeat") + ": +" + gold + " gold, +" + experience + " experience";
	}

	public override void OnLeaveGame(GameManager game)
	{
		left = true;
		if (!waitingForMmr)
		{
			SFSAPIResponses.onRequestResponse -= OnRequestResponse;
		}
	}

	private void OnRequestResponse(RequestType type, SFSAPIResponses.SFSAPIResponseErrorCode errorCode, SFSObject parameters)
	{
		if (type == RequestType.REQUEST_GAMEPLAY_GAME_OVER && parameters.ContainsKey("mmr"))
		{
			int mmr = parameters.GetInt("mmr");
			RankingData ranking = RankingInterface.RankingData;
			UserInterface.CurrentUser.MMRPoints = mmr;
			ranking.League = ranking.GetLeagueByMMR(mmr) + 1;
			ranking.Division = ranking.GetDivisionByMMR(mmr) + 1;
			waitingForMmr = false;
			if (left)
			{
				SFSAPIResponses.onRequestResponse -= OnRequestResponse;
				PlayerInfoSynchronizer.Synchronize(delegate()
				{
				});
			}
		}
	}
}
