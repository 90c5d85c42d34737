using System.Collections.Generic;

/// <summary>
/// The player's statistics that the statistics tabs show: the ranking games won and lost with the biggest damage
/// dealt and taken in one, the results of the last ranking games, and the heroes that the player crafted first
/// (unique heroes, which no one had crafted before). The jobs that end a ranking game or craft a hero record them.
/// </summary>
public class UserStatistics
{
	public int WinsInRankingGame;
	public int LoosesInRankingGame;
	public int BiggestDamageInflictedInRanking;
	public int BiggestDamageRecivedInRanking;

	/// <summary>The results of the last ranking games, oldest first: true for a win.</summary>
	public bool[] LastRankingGameResults = new bool[0];

	/// <summary>The unique ids (CardData.GetUniqueID) of the heroes that the player crafted first.</summary>
	public List<string> FirstCraftedHeroes = new List<string>();

	public int NumberOfRankingGame
	{
		get { return WinsInRankingGame + LoosesInRankingGame; }
	}

	/// <summary>The share of the ranking games won, in percent; 0 before the first.</summary>
	public double WinLoseRatio
	{
		get { return NumberOfRankingGame == 0 ? 0 : 100.0 * WinsInRankingGame / NumberOfRankingGame; }
	}

	/// <summary>The share of the last games lost, in percent (rounded down), of as many as were played when fewer.</summary>
	public int GetLostGamesPercent(int lastGames)
	{
		int count = System.Math.Min(lastGames, LastRankingGameResults.Length);
		int lost = 0;
		for (int i = LastRankingGameResults.Length - count; i < LastRankingGameResults.Length; i++)
		{
			lost += LastRankingGameResults[i] ? 0 : 1;
		}
		return count == 0 ? 0 : 100 * lost / count;
	}

	/// <summary>The distinct crafted heroes of user's album, told apart by their skills.</summary>
	public int GetNumberOfFirstCraftedHeroesByAll(User user)
	{
		return CraftedHeroes(user).Count;
	}

	/// <summary>Those of user's distinct crafted heroes that user crafted first.</summary>
	public int GetNumberOfFirstCraftedHeroesByUser(User user)
	{
		HashSet<string> heroes = CraftedHeroes(user);
		heroes.IntersectWith(FirstCraftedHeroes);
		return heroes.Count;
	}

	private static HashSet<string> CraftedHeroes(User user)
	{
		HashSet<string> heroes = new HashSet<string>();
		foreach (CardData card in user.Heroes)
		{
			if (!card.IsBaseCard)
			{
				heroes.Add(card.GetUniqueID());
			}
		}
		return heroes;
	}
}
