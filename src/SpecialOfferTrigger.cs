/*
 * Holds an offer's trigger as a map from condition type to threshold, and supplies predicate
 * factories that test those thresholds against the current player. Each CheckConditions delegate
 * returns the set of conditions it found met, empty when the condition is absent or unmet;
 * GetAllCheckConditions gathers the standard checks. Values are boxed as long for the experience
 * level, int for streak and percent thresholds, and true for flag conditions, and the predicates
 * unbox them with those exact types. IsUserInLeague searches synchronized league ranking data for
 * a user, and GetRandomTrigger builds a test trigger.
 */
using System.Collections.Generic;

public class SpecialOfferTrigger
{
    #region Static fields
    public static int MASTERS_LEAGUE_INDEX = 0;
    #endregion

    public enum ConditionType
    {
        ExpLevelReached = 0,
        XMultiGamesLosingStreak = 1,
        XPercentMultiGamesConsidered = 2,
        XPercentMultiGamesLost = 3,
        EnteredMastersLeague = 4,
        FinishedAllSPBooks = 5,
        LostGoldDoublerXTimes = 6
    }

    #region Fields
    public Dictionary<ConditionType, object> Conditions = new Dictionary<ConditionType, object>();
    #endregion

    public delegate HashSet<ConditionType> CheckConditions(SpecialOfferTrigger trigger);

    #region Conditions predicates
    /// <summary>
    /// Met when the player's Level is at least the stored level; e.g. a stored 12L with Level 12
    /// returns {ExpLevelReached}.
    /// </summary>
    public static CheckConditions ConditionExpLevelReached()
    {
        return (SpecialOfferTrigger trigger) =>
        {
            return trigger.CheckPredicate(ConditionType.ExpLevelReached, (expLevel) => { return ((long)expLevel) <= UserInterface.CurrentUser.Level; });
        };
    }

    /// <summary>
    /// Ignores the stored value; met when the completed chapters are at least the total number of
    /// chapters.
    /// </summary>
    public static CheckConditions ConditionAllSPBooksFinished()
    {
        return (SpecialOfferTrigger trigger) =>
        {
            return trigger.CheckPredicate(ConditionType.FinishedAllSPBooks, (dictValue) =>
                {
                    return CampaignInterface.GetAllChapters().Count <= CampaignHelper.GetNumberOfCompletedChapters();
                });
        };
    }

    public static CheckConditions ConditionEnteredMastersLeague()
    {
        return (SpecialOfferTrigger trigger) =>
        {
            return trigger.CheckPredicate(ConditionType.EnteredMastersLeague, 
                (dictValue) =>
                {
                    return UserInterface.CurrentUser.IsInMastersLeague;
                });
        };
    }

    /// <summary>
    /// A negative WinningStreak is read as a losing streak of its absolute size. With threshold 3,
    /// a WinningStreak of -4 is met and one of 2 is not.
    /// </summary>
    public static CheckConditions ConditionLosingStreak()
    {
        return (SpecialOfferTrigger trigger) =>
        {
            return trigger.CheckPredicate(ConditionType.XMultiGamesLosingStreak, 
                (losingStreak) =>
                {
                    return RankingInterface.RankingData.WinningStreak < 0 && 
                        UnityEngine.Mathf.Abs(RankingInterface.RankingData.WinningStreak) >= ((int)losingStreak);
                });
        };
    }

    /// <summary>
    /// Returns both percent conditions together, or neither. Met only when at least xLastGames
    /// results are recorded and the player's lost percentage over them reaches the threshold.
    /// Example: threshold 60 over 10 games, with 12 results stored and 70% lost, adds both.
    /// </summary>
    public static CheckConditions ConditionLostGamesPercent()
    {
        return (SpecialOfferTrigger trigger) =>
        {
            HashSet<ConditionType> conditionsToReturn = new HashSet<ConditionType>();

            if (trigger.Conditions.ContainsKey(ConditionType.XPercentMultiGamesConsidered) && trigger.Conditions.ContainsKey(ConditionType.XPercentMultiGamesLost))
            {
                int xLastGames = (int)trigger.Conditions[ConditionType.XPercentMultiGamesConsidered];
                int lostPercent = (int)trigger.Conditions[ConditionType.XPercentMultiGamesLost];
                int userLostPercent = UserInterface.CurrentUser.statistics.GetLostGamesPercent(xLastGames);
                bool sufficentGames = xLastGames <= UserInterface.CurrentUser.statistics.LastRankingGameResults.Length;
                if (sufficentGames && lostPercent <= userLostPercent)
                {
                    conditionsToReturn.Add(ConditionType.XPercentMultiGamesConsidered);
                    conditionsToReturn.Add(ConditionType.XPercentMultiGamesLost);
                }
            }

            return conditionsToReturn;
        };
    }

    /// <summary>
    /// Runs the same test as ConditionExpLevelReached, on the ExpLevelReached entry.
    /// </summary>
    public static CheckConditions ConditionGoldDoubler4Life()
    {
        return (SpecialOfferTrigger trigger) =>
        {
            return trigger.CheckPredicate(ConditionType.ExpLevelReached,
                (expLevel) => {
                    return ((long)expLevel) <= UserInterface.CurrentUser.Level;
                });
        };
    }

    /// <summary>
    /// Builds new delegates on every call.
    /// </summary>
    public static List<CheckConditions> GetAllCheckConditions()
    {
        return new List<CheckConditions>()
        {
            ConditionExpLevelReached(),
            ConditionAllSPBooksFinished(),
            ConditionEnteredMastersLeague(),
            ConditionLosingStreak(),
            ConditionLostGamesPercent()
        };
    }
    #endregion 

    /// <summary>
    /// Each entry prints as [key:value,type], e.g. [ExpLevelReached:12,System.Int64].
    /// </summary>
    public override string ToString()
    {
        string conditionToReturn = string.Empty;
        foreach (ConditionType key in this.Conditions.Keys)
        {
            conditionToReturn += "[" + key + ":" + this.Conditions[key] + "," + Conditions[key].GetType().ToString() + "]";
        }

        return string.Format("[SpecialOfferTrigger]Conditions:" + conditionToReturn);
    }
    #region Predictates Handling
    /// <summary>
    /// The predicate runs only when the condition is present, so predicates can unbox the value
    /// without a null check.
    /// </summary>
    private HashSet<ConditionType> CheckPredicate(ConditionType condition, System.Func<object, bool> predicate)
    {
        HashSet<ConditionType> conditionsToReturn = new HashSet<ConditionType>();

        if (Conditions.ContainsKey(condition) && predicate(Conditions[condition]))
        {
            conditionsToReturn.Add(condition);
        }

        return conditionsToReturn;
    }
    #endregion

    #region RankingDataUtil
    /// <summary>
    /// Returns false when that league's ranking data is not synchronized. Once the uuid is found,
    /// the remaining groups are still visited but not searched.
    /// </summary>
    public static bool IsUserInLeague(string uuid, int league)
    {
        bool isInLeague = false;

        if (RankingInterface.RankingData.IsLeagueRankingDataSynchronized(league))
        {
            List<List<User>> leagueRankingData = RankingInterface.GetLeagueRankingData(league);

            for (int i = 0; i < leagueRankingData.Count; i++)
            {
                List<User> rankingDataGroup = leagueRankingData[i];
                if (!isInLeague)
                {
                    for (int j = 0; j < rankingDataGroup.Count; j++)
                    {
                        if (rankingDataGroup[j].UUID == uuid)
                        {
                            isInLeague = true;
                            break;
                        }
                    }
                }
            }
        }

        return isInLeague;
    }
    #endregion

    #region Test code
    /// <summary>
    /// NOTE: FOR TESTING PURPOSES ONLY
    /// </summary>
    /// <returns>The random trigger.</returns>
    public static SpecialOfferTrigger GetRandomTrigger()
    {
        SpecialOfferTrigger offerTrigger = new SpecialOfferTrigger();
        // The type is fixed, so the returned trigger holds only EnteredMastersLeague set to true.
        ConditionType conditionType = ConditionType.EnteredMastersLeague;

        if (conditionType == ConditionType.EnteredMastersLeague)
        {
            offerTrigger.Conditions.Add(conditionType, true);
        }

        if (conditionType == ConditionType.ExpLevelReached)
        {
            offerTrigger.Conditions.Add(conditionType, TequilaRandom.Main.Range(2, 10));
        }

        if (conditionType == ConditionType.FinishedAllSPBooks)
        {
            offerTrigger.Conditions.Add(conditionType, true);
        }

        if (conditionType == ConditionType.XMultiGamesLosingStreak)
        {
            offerTrigger.Conditions.Add(conditionType, TequilaRandom.Main.Range(1, 10));
        }

        if (conditionType == ConditionType.XPercentMultiGamesLost)
        {
            offerTrigger.Conditions.Add(conditionType, TequilaRandom.Main.Range(1, 100));
            offerTrigger.Conditions.Add(ConditionType.XMultiGamesLosingStreak, TequilaRandom.Main.Range(1, 10));
        }

        return offerTrigger;
    }
    #endregion
}
