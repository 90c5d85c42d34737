/*
 * Holds the player's league, division and room and saves them to PlayerPrefs. It also holds
 * per-league leaderboards split into divisions. Score ranges map a rating to a league and
 * division, and ParseLeagueData uses them to place each player from a server league dump. A
 * per-league flag records whether that league's list has been loaded.
 * ForceSynchronizationForCurrentLeague clears that flag for the current league.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class RankingData {

	private int league;
	private int room;
	private int division;
	private int numberOfRooms;
	private int numberOfPlayers;

	private int winningStreak;
	private int winningStreakCasual;
	private int lastMatchmakedPlayerSingleValue;

	public static int DIVISION_COUNT = 5;
	public static int LEAGUE_COUNT = 6;
	public static int USERS_IN_DIVISION = 30;

	private static string KEY_RANKING_DATA_LEAGUE = "ranking_data_league";
	private static string KEY_RANKING_DATA_ROOM = "ranking_data_room";
	private static string KEY_RANKING_DATA_DIVISION = "ranking_data_division";
	
	private MatchmakingHelper matchmakingHelper;

    /// <summary>
    /// Each list falls from a league's top rating to its floor. Adjacent entries bound one
    /// division, upper inclusive and lower exclusive. Together the five lists cover every rating
    /// above 0 with no overlap.
    /// </summary>
    private List<int> scoreRangesLeague5 = new List<int>() {1199, 999, 799, 599, 399, 0 };
	private List<int> scoreRangesLeague4 = new List<int>() {1599, 1532, 1465, 1399, 1332, 1199};
	private List<int> scoreRangesLeague3 = new List<int>() {1999, 1932, 1865, 1799, 1732, 1599};
	private List<int> scoreRangesLeague2 = new List<int>() {2299, 2248, 2199, 2149, 2099, 1999};
	private List<int> scoreRangesLeague1 = new List<int>() {2147483647, 2799, 2699, 2599, 2499, 2299};
		
	private List<bool> leagueDataSynchronizationStatus = new List<bool>();	

	private List<List<int>> leagueScoreRanges = new List<List<int>>();
    private List<List<List<User>>> leagueRankingData = new List<List<List<User>>>();
	
	public static RankingData RankingDataFromPlayerPrefs()
	{
		RankingData rtn = new RankingData();
		rtn.LoadFromPlayerPrefs();
		rtn.MatchmakingHelper = new MatchmakingHelper();
		return rtn;
	}
	
	public void LoadFromPlayerPrefs()
	{
		// Unsaved values load as -1. Setting League also reports the league to the ReachLeagueX
		// quest, so loading reports it too.
		League = PlayerPrefs.GetInt(KEY_RANKING_DATA_LEAGUE, -1);
		Room = PlayerPrefs.GetInt(KEY_RANKING_DATA_ROOM, -1);
		Division = PlayerPrefs.GetInt(KEY_RANKING_DATA_DIVISION, -1);
		UserInterface.CurrentUser.SwrveData.topDivision = MatchmakingHelper.LeagueAndDivisionSingleValue(League, Division);
		// ClearData has to run before the league lists are indexed. The field initialisers leave
		// them empty, so IsLeagueRankingDataSynchronized would throw until then.
		ClearData();
	}
	
	public void ClearData()
	{
		leagueScoreRanges = new List<List<int>>();
        leagueRankingData = new List<List<List<User>>>();
		leagueDataSynchronizationStatus = new List<bool>();
		// Index 0 is league 1, so leagueScoreRanges[i] is league i+1.
		leagueScoreRanges.Add(scoreRangesLeague1);
		leagueScoreRanges.Add(scoreRangesLeague2);
		leagueScoreRanges.Add(scoreRangesLeague3);
		leagueScoreRanges.Add(scoreRangesLeague4);
		leagueScoreRanges.Add(scoreRangesLeague5);

		// Six ranking and status slots are created, while only five score range lists exist.
		for (int i=0; i<LEAGUE_COUNT; i++) {
			leagueRankingData.Add(new List<List<User>>());
		}

		for (int i=0; i<LEAGUE_COUNT; i++) {
			leagueDataSynchronizationStatus.Add(false);
		}
	}
	
	public int League {
		get {
			return league;
		}
		set {
			league = value;
			PlayerPrefs.SetInt(KEY_RANKING_DATA_LEAGUE, value);
            QuestInterface.FinishQuest(QuestType.ReachLeagueX, QuestHelper.CreateQuestParamsDictionary(3, league), true);
		}	
	}
	
	public int Room {
		get {
			// The room is stored 0-based and exposed 1-based. NumberOfRooms does the same.
			return room + 1;
		}
		set {
			room = value;
			PlayerPrefs.SetInt(KEY_RANKING_DATA_ROOM, value);
		}
	}
	
	public int Division {
		get {
			return division;
		}
		set {
			division = value;
			PlayerPrefs.SetInt(KEY_RANKING_DATA_DIVISION, value);
		}
	}
	
	public int NumberOfRooms {
		get {
			return numberOfRooms+1;
		}
		set {
			numberOfRooms = value;
		}
	}
	
	public int NumberOfPlayers {
		get {
			return numberOfPlayers;
		}
		set {
			numberOfPlayers = value;
		}
	}

	public bool IsLeagueRankingDataSynchronized(int leagueNumber)
	{
		return leagueDataSynchronizationStatus[leagueNumber];
	}
	
	public int WinningStreak {
		get {
			return winningStreak;
		}
		set {
			winningStreak = value;
		}
	}

	public int WinningStreakCasual {
		get {
			return winningStreakCasual;
		}
		set {
			winningStreakCasual = value;
		}
	}
	
	public int LastMatchmakedPlayerSingleValue {
		get {
			return lastMatchmakedPlayerSingleValue;
		}
		set {
			lastMatchmakedPlayerSingleValue = value;
		}
	}

    public List<List<User>> ParseLeagueData(int league, string[] data)
	{
        List<List<User>> users = new List<List<User>>();

		for (int i=0; i<DIVISION_COUNT; i++) {
			users.Add(new List<User>());
		}

		foreach (string userFromData in data) {
			// The split is limited to six fields, so a nickname that contains ';' stays whole in
			// the last field.
			string[] userFromDataValues = userFromData.Split(new char[] {';'}, 6);
				
			if(userFromDataValues.Length < 6)
			{
				TDebug.LogError("Error in league data");
			}
			else
			{
				User user = new User();
				user.UUID = userFromDataValues[0];
				user.MMRPoints = int.Parse(userFromDataValues[1]);
				user.Experience = int.Parse(userFromDataValues[2]);
				user.AvatarID = int.Parse(userFromDataValues[3]);
				int factionInt = int.Parse(userFromDataValues[4]);
				if (factionInt == -1)
					user.Faction = CardFraction.None;
				else
					user.Faction = (CardFraction) factionInt;
				user.Nick = userFromDataValues[5];

				// League 0 puts everyone in division 0. Other leagues drop players rated 0 or
				// below, because only ratings above 0 map to a division. This keeps
				// GetDivisionByMMR from returning -1 as an index.
				if (league == 0) {
					users[0].Add(user);
				} else {
					if (user.MMRPoints > 0) {
						int divisionForUser = GetDivisionByMMR(user.MMRPoints);
						users[divisionForUser].Add(user);
					}
				}
			}
		}

		// Replaces the stored list and marks the league as loaded. A league outside 0–5 throws
		// here.
		leagueRankingData[league] = users;
		leagueDataSynchronizationStatus[league] = true;        

		return users;
	}

	public List<List<List<User>>> LeagueRankingData
	{
		get {
			return leagueRankingData;
		}
	}

	public List<bool> LeagueDataSynchronizationStatus
	{
		get {
			return leagueDataSynchronizationStatus;
		}
	}

	public void ForceSynchronizationForCurrentLeague()
	{
		if (RankingInterface.CurrentLeagueNumber < 0)
			return;

		if (leagueDataSynchronizationStatus.Count > RankingInterface.CurrentLeagueNumber)
			leagueDataSynchronizationStatus[RankingInterface.CurrentLeagueNumber] = false;
	}

	/// <summary>
	/// Every league's ranges are checked, and at most one of them matches. For example, 1500 falls
	/// between 1532 and 1465 in the league 4 list, which gives division 2. A rating of 0 or below
	/// returns -1.
	/// </summary>
	public int GetDivisionByMMR(int mmr)
	{
		int division = -1;
	
		for (int i=0; i<leagueScoreRanges.Count; i++) {
			for (int j=0; j<leagueScoreRanges[i].Count-1; j++) {
				if (mmr <= leagueScoreRanges[i][j] && mmr > leagueScoreRanges[i][j+1]) {
					division = j;
				}
			}
		}
	
		return division;
	}
	
	/// <summary>
	/// Uses the same scan as GetDivisionByMMR but returns the list index. For example, 1500 gives
	/// 3, which is league 4.
	/// </summary>
	public int GetLeagueByMMR(int mmr)
	{
		int league = -1;
	
		for (int i=0; i<leagueScoreRanges.Count; i++) {
			for (int j=0; j<leagueScoreRanges[i].Count-1; j++) {
				if (mmr <= leagueScoreRanges[i][j] && mmr > leagueScoreRanges[i][j+1]) {
					league = i;
				}
			}
		}

		return league;
	}
	
	/// <summary>
	/// Both arguments are 1-based. The division's lower bound, the list entry at division, is
	/// exclusive, so the minimum is one above it, for example 1466 for division 2 in league 4.
	/// </summary>
	public int MinimumPointsForDivisionInLeague(int division, int league)
	{
		return leagueScoreRanges[league-1][division] + 1;
	}
	
	public MatchmakingHelper MatchmakingHelper
	{
		get {
			return matchmakingHelper;
		}
		set {
			matchmakingHelper = value;
		}
	}
}
