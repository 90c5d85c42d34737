/*
 * Keeps the tournament state shared across the game in static fields: the loaded Ranking, the
 * player's CurrentUser record and the total PlayersInRankingCount. The server calls SignUp and
 * UpdateDataFromServer replace these wholesale in their callbacks. The prize and tier queries then
 * read them against whatever event GetEventToShow picks, which is the first present event or else
 * the most recently ended one. GetState maps the player's per-event data onto a
 * TourmentEventState, and Init turns event starts and ends into Tavern notifications. The bonus
 * helpers turn a played card or used skill into counts per bonus ID, and GetTourmentEventPoints
 * converts those counts into ranking and participation points.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class EventHelper
{
    /// <summary>
    /// Rebuilt as a new list on each refresh, and each entry's Position is its one-based index in
    /// the order the rows arrive.
    /// </summary>
    public static List<TourmentEventUser> Ranking = new List<TourmentEventUser>();
    /// <summary>
    /// Replaced by a new object on sign-up and on refresh, so a reference kept from before still
    /// shows the older numbers.
    /// </summary>
    public static TourmentEventUser CurrentUser = new TourmentEventUser();

    /// <summary>
    /// Set separately from Ranking, from the "c" value of the event data response, so it need not
    /// equal the number of rows held.
    /// </summary>
    public static int PlayersInRankingCount = 0;

    private static bool isInit = false;
    /// <summary>
    /// Subscribes to EventInterface.OnAction at most once; isInit stops repeat calls from adding a
    /// second handler, which would double every notification.
    /// </summary>
    public static void Init()
    {
        if (isInit) return;
        isInit = true;

        EventInterface.OnAction += delegate(EventInterface.EventManageAction action, int id)
        {
            // Before the player exists, or while FUF_Status is unfinished, event changes raise no
            // notifications at all.
            if (UserInterface.CurrentUser == null || UserInterface.CurrentUser.FUF_Status.IsFinished == false)
            {
                return;
            }

            // The state is taken once per action, before the branches, so both checks below see
            // the same value.
            var state = GetState();

            // The title is looked up before the action is checked, and it fills the [X] marker in
            // either message.
            string eventTitle = LanguageManager.Instance.Text[Sheet.Events, EventInterface.GetEventByID(id).TitleTextID];

            if (action == EventInterface.EventManageAction.EventStarted)
            {
                // Show notification (event!!!)
                CardMenuHelper.Tavern.GetSubmenu("EventsMenu").AddNotification();

                NotificationManager.Instance.HandleNotification(new Notification(NotificationType.Generic,
                    LanguageManager.Instance.Text[Sheet.Interface, 714].Replace("[X]", eventTitle), 2.0f));
            }

            if (action == EventInterface.EventManageAction.EventEnded)
            {
                // An ended event is announced only when GetState falls through to the past-event
                // branch and the player has an entry for the latest ended event; while another
                // event is still present, or with no entry, nothing is shown.
                if (state == TourmentEventState.RewardsClaimed || state == TourmentEventState.RewardsNotClaimed)
                {
                    // Show notification (event-end!!!)
                    CardMenuHelper.Tavern.GetSubmenu("EventsMenu").AddNotification();

                    NotificationManager.Instance.HandleNotification(new Notification(NotificationType.Generic,
                        LanguageManager.Instance.Text[Sheet.Interface, 715].Replace("[X]", eventTitle), 2.0f));
                }
            }
        };
    }

    public static void ClaimRewards()
    {
        // Prizes are worked out again here from CurrentUser, so the award reflects whatever
        // numbers it holds when this runs.
        if (DidUserWinAnyPrices())
        {
            RewardGiver.AddAwardsToPlayerInfo(GetCurrentPrizes(), true, false);
        }
    }

    /// <summary>
    /// True when the participation or champion rules give the player at least one award.
    /// </summary>
    public static bool DidUserWinAnyPrices()
    {
        return GetCurrentPrizes().Awards.Count > 0;
    }

    /// <summary>
    /// Collects every participation tier reached plus at most one champion tier, for the event
    /// GetEventToShow returns.
    /// </summary>
    public static AwardData GetCurrentPrizes()
    {
        var prizes = new AwardData(new Award[0]);

        var data = GetEventToShow();

        // Participation
        List<int> participationKeyList = new List<int>(data.ParticipationRewards.Keys);
        // The participation measure is the bonus-driven ParticipationPoints when
        // UseBonusForParticipation is set, otherwise the number of matches played.
        int userValue = data.UseBonusForParticipation == true ? CurrentUser.ParticipationPoints : CurrentUser.Matches;

        // Tiers are cumulative: every key at or below the measure adds its awards, so with keys 5,
        // 10 and 20 and a measure of 12, both the 5 and the 10 tiers pay out.
        for (int i = 0; i < participationKeyList.Count; ++i)
        {
            if (userValue >= participationKeyList[i])
            {
                prizes.Awards.AddRange(GetAwardListForIDs(data.ParticipationRewards[participationKeyList[i]]));
            }
        }

        // Champion
        List<int> championKeyList = new List<int>(GetEventToShow().ChampionRewards.Keys);
        championKeyList.Sort();
        // Take only one (as items put according to position is exclusive)
        for (int i = 0; i < championKeyList.Count; ++i)
        {
            // The first key in ascending order with Position at or below it
            // wins. With keys 1, 10 and 100 in that order and Position 7, key 1 fails, key 10 pays
            // out and the loop stops.
            if (CurrentUser.Position <= championKeyList[i])
            {
                prizes.Awards.AddRange(GetAwardListForIDs(GetEventToShow().ChampionRewards[championKeyList[i]]));
                break;
            }
        }

        return prizes;
    }

    /// <summary>
    /// Looks up each award ID through AwardsInterface in order, keeping duplicates, so the output
    /// has the same length as the input.
    /// </summary>
    public static List<Award> GetAwardListForIDs(List<int> awardIDs)
    {
        List<Award> output = new List<Award>();
        for (int i = 0; i < awardIDs.Count; ++i)
        {
            output.Add(AwardsInterface.GetAwardById(awardIDs[i]));
        }

        return output;
    }

    /// <summary>
    /// Sends the sign-up for the shown event; the response's "ud" object becomes the new
    /// CurrentUser before onFinish runs.
    /// </summary>
    public static void SignUp(ActionDelegate onFinish)
    {
        var eventData = GetEventToShow();
        
        SFSAPIRequests.SignUpForEvent(eventData.ID, 
            delegate(RequestType type, SFSAPIResponses.SFSAPIResponseErrorCode errorCode, Sfs2X.Entities.Data.SFSObject parameters)
            {
                if (errorCode != SFSAPIResponses.SFSAPIResponseErrorCode.SUCCESSFUL)
                {
                    return;
                }
                ParseCurrentUser(parameters.GetSFSObject("ud"));

                if (onFinish != null)
                {
                    onFinish();
                }
            }
        );
    }

    /// <summary>
    /// Routes to the SmartFox loader; UpdateDataStubImpl takes the same callback.
    /// </summary>
    public static void UpdateDataFromServer(ActionDelegate onFinish)
    {
        UpdateDataSmartfoxImpl(onFinish);
    }

    /// <summary>
    /// Returns the smallest participation key the measure has not reached yet, or the largest key
    /// once all of them are reached.
    /// </summary>
    public static int GetNextParticipationTier()
    {
        var data = GetEventToShow();

        List<int> keyList = new List<int>(data.ParticipationRewards.Keys);
        // Sorted ascending so the scan below stops at the first unreached tier, without relying on
        // the dictionary's key order.
        keyList.Sort();

        int userValue = data.UseBonusForParticipation == true ? CurrentUser.ParticipationPoints : CurrentUser.Matches;

        int index = 0;
        // With keys 5, 10 and 20 and a measure of 12, index passes 5 and 10 and stops at 2, giving
        // 20; a measure of 25 runs past the end.
        while (index < keyList.Count && userValue >= keyList[index])
        {
            index++;
        }

        if (index >= keyList.Count)
        {
            // Once every tier is reached, the top key is reported again instead of an index past
            // the list.
            return keyList[keyList.Count - 1];
        }

        return keyList[index];
    }

    /// <summary>
    /// Champion keys are position limits, so a lower key is a better tier; this returns the highest
    /// limit the player's Position does not yet meet, or the lowest key once all are met.
    /// </summary>
    public static int GetNextChampionRewardTier()
    {
        var data = GetEventToShow();

        List<int> keyList = new List<int>(data.ChampionRewards.Keys);
        // Sorted descending, from the widest position limit down to the narrowest.
        keyList.Sort(delegate(int x, int y) { return -x.CompareTo(y); });

        int index = 0;
        // With keys 100, 10 and 3 and Position 7, the scan passes 100 and 10 and stops at 3, the
        // next tier to climb into.
        while (index < keyList.Count && CurrentUser.Position <= keyList[index])
        {
            index++;
        }

        if (index >= keyList.Count)
        {
            return keyList[keyList.Count - 1];
        }

        return keyList[index];
    }

    /// <summary>
    /// Gathers the cards of every award in every participation and champion tier, whether or not
    /// the player has earned them; a card found in several tiers appears once per tier.
    /// </summary>
    public static CardData[] GetAllRewardsCardData()
    {
        List<CardData> cards = new List<CardData>();

        var participationKeyList = new List<int>(GetEventToShow().ParticipationRewards.Keys);
        for (int i = 0; i < participationKeyList.Count; ++i)
        {
            var awards = GetAwardListForIDs(GetEventToShow().ParticipationRewards[participationKeyList[i]]);
            for (int j = 0; j < awards.Count; ++j)
            {
                cards.AddRange(awards[j].cards);
            }
        }

        List<int> championKeyList = new List<int>(GetEventToShow().ChampionRewards.Keys);
        for (int i = 0; i < championKeyList.Count; ++i)
        {
            var awards = GetAwardListForIDs(GetEventToShow().ChampionRewards[championKeyList[i]]);
            for (int j = 0; j < awards.Count; ++j)
            {
                cards.AddRange(awards[j].cards);
            }
        }

        return cards.ToArray();
    }

    /// <summary>
    /// After a 0.2 second scheduled delay, fills the shared fields with 50 randomly generated
    /// ranking rows at positions 1 to 50 and a fixed CurrentUser record at position 500, then calls
    /// onFinish.
    /// </summary>
    public static void UpdateDataStubImpl(ActionDelegate onFinish)
    {
        Scheduler.Instance.AddTask(0.2f, delegate()
        {
            Ranking = new List<TourmentEventUser>();

            CurrentUser = new TourmentEventUser();

            for (int i = 0; i < 50; ++i)
            {
                var user = new TourmentEventUser();
                user.Data = new User();
                user.Data.UUID = "uuid" + i;
                user.Data.Experience = UnityEngine.Random.Range(5000, 50000);
                user.Data.AvatarID = UnityEngine.Random.Range(3, 15);
                // The int overload of Random.Range excludes its upper bound, so only factions 1
                // and 2 occur, and avatar IDs run from 3 to 14.
                user.Data.Faction = (CardFraction)UnityEngine.Random.Range(1, 3);
                user.Win = UnityEngine.Random.Range(0, 100);
                user.Lost = UnityEngine.Random.Range(0, 100);
                user.Matches = user.Win + user.Lost;
                // Ratio is the win percentage rounded down; for example, 30 wins in 40 matches
                // gives 75.
                user.Ratio = (int)(((float)(100) * user.Win) / (float)(user.Matches));
                user.Data.Nick = "nick" + i;
                user.Position = i + 1;

                Ranking.Add(user);
            }

            // Minor changes, so player is not in Top 25
            CurrentUser.Data = UserInterface.CurrentUser;
            CurrentUser.Win = 10;
            CurrentUser.Lost = 95;
            CurrentUser.Matches = 900;
            CurrentUser.Ratio = 7;
            CurrentUser.Position = 500;

            PlayersInRankingCount = 19874;

            if (onFinish != null)
            {
                onFinish();
            }
        });
    }

    /// <summary>
    /// Asks the server for the shown event's data. The callback rebuilds Ranking from "r", then
    /// CurrentUser from "ud", then the total from "c", and runs onFinish last so that listeners see
    /// all three updated.
    /// </summary>
    public static void UpdateDataSmartfoxImpl(ActionDelegate onFinish)
    {
        var eventData = GetEventToShow();

        SFSAPIRequests.GetEventData(eventData.ID,
            delegate(RequestType type, SFSAPIResponses.SFSAPIResponseErrorCode errorCode, Sfs2X.Entities.Data.SFSObject parameters)
            {
                if (errorCode != SFSAPIResponses.SFSAPIResponseErrorCode.SUCCESSFUL)
                {
                    return;
                }
                Ranking = new List<TourmentEventUser>();

                var eventDataArray = parameters.GetUtfStringArray("r");
                for (int i = 0; i < eventDataArray.Length; ++i)
                {
                    // Each row is pipe-separated, holding UUID, experience, avatar ID, faction,
                    // wins, losses, matches, ratio, ranking points, participation points and nick
                    // at indexes 0 to 10.
                    string[] dataString = eventDataArray[i].Split('|');

                    var user = new TourmentEventUser();

                    // The player's own row reuses the local User object, so the server's profile
                    // fields at indexes 1 to 3 and 10 are ignored for that row.
                    if (dataString[0] == UserInterface.CurrentUser.UUID)
                    {
                        user.Data = UserInterface.CurrentUser;
                    }
                    else
                    {
                        user.Data = new User();
                        user.Data.UUID = dataString[0];
                        user.Data.Experience = long.Parse(dataString[1]);
                        user.Data.AvatarID = int.Parse(dataString[2]);
                        user.Data.Faction = (CardFraction)int.Parse(dataString[3]);
                        user.Data.Nick = dataString[10];
                    }

                    user.Win = int.Parse(dataString[4]);
                    user.Lost = int.Parse(dataString[5]);
                    user.Matches = int.Parse(dataString[6]);
                    user.Ratio = int.Parse(dataString[7]);
                    user.Position = i + 1; // Take index as position
                    user.RankigPoints = int.Parse(dataString[8]);
                    user.ParticipationPoints = int.Parse(dataString[9]);
                    
                    Ranking.Add(user);
                }

                ParseCurrentUser(parameters.GetSFSObject("ud"));
                PlayersInRankingCount = parameters.GetInt("c");

                if (onFinish != null)
                {
                    onFinish();
                }
            }
        );
    }

    /// <summary>
    /// Builds a fresh CurrentUser from the keys w, l, m, r, p, rp and pp; the profile always comes
    /// from the local user rather than from the server.
    /// </summary>
    public static void ParseCurrentUser(Sfs2X.Entities.Data.ISFSObject currentUserSFS)
    {
        CurrentUser = new TourmentEventUser();
        CurrentUser.Data = UserInterface.CurrentUser;
        CurrentUser.Win = currentUserSFS.GetInt("w");
        CurrentUser.Lost = currentUserSFS.GetInt("l");
        CurrentUser.Matches = currentUserSFS.GetInt("m");
        CurrentUser.Ratio = currentUserSFS.GetInt("r");
        CurrentUser.Position = currentUserSFS.GetInt("p");
        CurrentUser.RankigPoints = currentUserSFS.GetInt("rp");
        CurrentUser.ParticipationPoints = currentUserSFS.GetInt("pp");
    }

    /// <summary>
    /// Returns a state for the first present event if there is one, otherwise for the most recently
    /// ended event.
    /// </summary>
    public static TourmentEventState GetState()
    {
        var events = EventInterface.GetEvents(EventStatus.Present);
        if (events.Count > 0)
        {
            // No entry for the present event in EventsData means NoParticipation; an existing
            // entry splits into SignedIn or NotSignedIn by IsParticipate.
            if (UserInterface.CurrentUser.EventsData.ContainsKey(events[0].ID) == false)
            {
                return TourmentEventState.NoParticipation;
            }

            var eventData = UserInterface.CurrentUser.EventsData[events[0].ID];

            if (eventData.IsParticipate)
            {
                return TourmentEventState.SignedIn;
            }
            else
            {
                return TourmentEventState.NotSignedIn;
            }
        }

        var pastEvents = EventInterface.GetEvents(EventStatus.Past);
        if (pastEvents.Count == 0)
        {
            return TourmentEventState.NotActive;
        }

        pastEvents.Sort(delegate (EventData x, EventData y) { return -x.EndTime.CompareTo(y.EndTime); }); // From recent

        int pastEventID = pastEvents[0].ID;

        // An ended event with no entry for the player counts as NotActive, the same as having no
        // events at all.
        if (UserInterface.CurrentUser.EventsData.ContainsKey(pastEventID) == false)
        {
            return TourmentEventState.NotActive;
        }

        var eventData2 = UserInterface.CurrentUser.EventsData[pastEventID];

        // RewardsClaimed also covers an event where nothing was won; DidUserWinAnyPrices reads
        // GetEventToShow, which in this branch resolves to the same latest past event.
        if (eventData2.RewardsClaimed == true || DidUserWinAnyPrices() == false)
        {
            return TourmentEventState.RewardsClaimed;
        }

        return TourmentEventState.RewardsNotClaimed;
    }

    /// <summary>
    /// Present events take priority over past ones: the first present event is taken as listed, and
    /// past ones are ordered by latest EndTime. Returns null when there are no events, or when the
    /// chosen one is not a TourmentEventData.
    /// </summary>
    public static TourmentEventData GetEventToShow()
    {
        var currentEvents = EventInterface.GetEvents(EventStatus.Present);
        if (currentEvents.Count > 0)
        {
            return currentEvents[0] as TourmentEventData;
        }

        var pastEvents = EventInterface.GetEvents(EventStatus.Past);

        pastEvents.Sort(delegate(EventData x, EventData y) { return -x.EndTime.CompareTo(y.EndTime); }); // From recent

        if (pastEvents.Count > 0)
        {
            return pastEvents[0] as TourmentEventData;
        }

        return null;
    }

    /// <summary>
    /// The score is BaseValue plus each bonus's worth times its count for that bonus ID; for
    /// example, BaseValue 10 with a bonus worth 5 counted twice gives 20.
    /// </summary>
    public static int GetTourmentEventPoints(TourmentEventData data, Dictionary<int, int> bonusCounter)
    {
        int points = data.BaseValue;

        for (int i = 0; i < data.Bonus.Count; ++i)
        {
            points += data.Bonus[i].Bonus * bonusCounter.SafeGet(data.Bonus[i].ID);
        }

        return points;
    }

    /// <summary>
    /// A win earns the full score for ranking when UseBonusForRanking is set, otherwise 1, and a
    /// loss earns 0. Participation earns the full score when UseBonusForParticipation is set,
    /// otherwise 1, whether the match was won or lost.
    /// </summary>
    public static void GetTourmentEventPoints(TourmentEventData data, Dictionary<int, int> bonusCounter, bool win, 
        out int rankingPoints, out int participationPoints)
    {
        int pointsSum = GetTourmentEventPoints(data, bonusCounter);

        rankingPoints = 0;
        participationPoints = 1;

        if (data.UseBonusForRanking == true && win == true)
        {
            rankingPoints = pointsSum;
        }
        else if (win == true)
        {
            rankingPoints = 1;
        }

        if (data.UseBonusForParticipation == true)
        {
            participationPoints = pointsSum;
        }
    }

    /// <summary>
    /// Counts at most 1 per bonus, and only for Skill bonuses with the Used condition whose
    /// AllSkills holds skillID. Returns null, not an empty dictionary, when none match.
    /// </summary>
    public static Dictionary<int, int> GetBonusForSkillUsage(List<TourmentEventBonus> bonusList, int skillID)
    {
        Dictionary<int, int> bonusCount = null;

        for (int i = 0; i < bonusList.Count; ++i)
        {
            int count = 0;

            var bonus = bonusList[i];

            if (bonus.Type == TourmentEventBounusType.Skill && bonus.Condition == TourmentEventBonusCondition.Used &&
                bonus.AllSkills.Contains(skillID) == true)
            {
                ++count;
            }

            if (count > 0)
            {
                bonusCount = bonusCount ?? new Dictionary<int, int>();

                bonusCount.SetValue(bonus.ID, count);
            }
        }

        return bonusCount;
    }

    /// <summary>
    /// Scores a card by its type, element, faction, value and skills against every bonus that does
    /// not have the Used condition, returning null when nothing matches.
    /// </summary>
    public static Dictionary<int, int> GetBonusForPutPossesion(List<TourmentEventBonus> bonusList, CardData card)
    {
        Dictionary<int, int> bonusCount = null;

        for (int i = 0; i < bonusList.Count; ++i)
        {
            int count = 0;

            var bonus = bonusList[i];

            if (bonus.Condition == TourmentEventBonusCondition.Used)
            {
                continue;
            }

            if (bonus.Type == TourmentEventBounusType.CardType && bonus.BonusCardType == card.Type)
            {
                ++count;
            }

            if (bonus.Type == TourmentEventBounusType.Element && bonus.Element == card.Element)
            {
                ++count;
            }

            if (bonus.Type == TourmentEventBounusType.Faction && bonus.Faction == card.Fraction)
            {
                ++count;
            }

            // MinRisk matches cards whose Value is at least the bonus Value, and MaxRisk matches
            // cards whose Value is at most it, so an equal value matches both.
            if (bonus.Type == TourmentEventBounusType.MinRisk && bonus.Value <= card.Value)
            {
                ++count;
            }

            if (bonus.Type == TourmentEventBounusType.MaxRisk && bonus.Value >= card.Value)
            {
                ++count;
            }

            // Each of the card's skills found in AllSkills adds one, so a card with two listed
            // skills counts 2 for that bonus.
            if (bonus.Type == TourmentEventBounusType.Skill)
            {
                for (int j = 0; j < card.Skills.Count; ++j)
                {
                    if (bonus.AllSkills.Contains(card.Skills[j].Id) == true)
                    {
                        ++count;
                    }
                }
            }

            if (count > 0)
            {
                bonusCount = bonusCount ?? new Dictionary<int, int>();

                bonusCount.SetValue(bonus.ID, count);
            }
        }

        return bonusCount;
    }

    /// <summary>
    /// Works like GetBonusForPutPossesion, but skips OnTable bonuses instead of Used ones and
    /// judges skills differently.
    /// </summary>
    public static Dictionary<int, int> GetBonusForPutCard(List<TourmentEventBonus> bonusList, CardData card)
    {
        Dictionary<int, int> bonusCount = null;

        for (int i = 0; i < bonusList.Count; ++i)
        {
            int count = 0;

            var bonus = bonusList[i];

            if (bonus.Condition == TourmentEventBonusCondition.OnTable)
            {
                continue;
            }

            if (bonus.Type == TourmentEventBounusType.CardType && bonus.BonusCardType == card.Type)
            {
                ++count;
            }

            if (bonus.Type == TourmentEventBounusType.Element && bonus.Element == card.Element)
            {
                ++count;
            }

            if (bonus.Type == TourmentEventBounusType.Faction && bonus.Faction == card.Fraction)
            {
                ++count;
            }

            if (bonus.Type == TourmentEventBounusType.MinRisk && bonus.Value <= card.Value)
            {
                ++count;
            }

            if (bonus.Type == TourmentEventBounusType.MaxRisk && bonus.Value >= card.Value)
            {
                ++count;
            }

            // Crazy
            if (bonus.Type == TourmentEventBounusType.Skill && bonus.Condition == TourmentEventBonusCondition.Used &&
                bonus.HasSkillWithMechanic(MechanicsId.CRAZY) == true)
            {
                // The card's own skills are not checked here: a Used Skill bonus counts 1 for any
                // card when the bonus has a skill with the CRAZY mechanic.
                ++count;
            }

            if (count > 0)
            {
                bonusCount = bonusCount ?? new Dictionary<int, int>();

                bonusCount.SetValue(bonus.ID, count);
            }
        }

        return bonusCount;
    }
    
    /// <summary>
    /// Uses the same matching as the put-card scoring, but ignores Condition and stops at the first
    /// hit; an empty list gives false.
    /// </summary>
    public static bool IsCardInBonus(List<TourmentEventBonus> bonusList, CardData card)
    {
        for (int i = 0; i < bonusList.Count; ++i)
        {
            var bonus = bonusList[i];

            if (bonus.Type == TourmentEventBounusType.CardType && bonus.BonusCardType == card.Type)
            {
                return true;
            }

            if (bonus.Type == TourmentEventBounusType.Element && bonus.Element == card.Element)
            {
                return true;
            }

            if (bonus.Type == TourmentEventBounusType.Faction && bonus.Faction == card.Fraction)
            {
                return true;
            }

            if (bonus.Type == TourmentEventBounusType.MinRisk && bonus.Value <= card.Value)
            {
                return true;
            }

            if (bonus.Type == TourmentEventBounusType.MaxRisk && bonus.Value >= card.Value)
            {
                return true;
            }

            if (bonus.Type == TourmentEventBounusType.Skill)
            {
                for (int j = 0; j < card.Skills.Count; ++j)
                {
                    if (bonus.AllSkills.Contains(card.Skills[j].Id) == true)
                    {
                        return true;
                    }
                }
            }
        }

        return false;
    }
}
