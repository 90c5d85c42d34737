/*
 * Runs the daily quest and reward-cycle system: the Easy, Normal and Hard daily quest slots on a
 * fixed 24-hour cycle, and a reward cycle whose point tiers unlock awards as quest points are
 * claimed. Persistent progress lives on UserInterface.CurrentUser, while reward-cycle definitions
 * are registered statically through AddRewardCycle and the active one is held as a clone in
 * currentRewardsCycle. Public operations wait for the scheduler's synchronized time, change the
 * user data, and then optionally synchronize player info before calling onFinish. Cycle ends are
 * driven by scheduler tasks: InitTimers schedules them, and OnTimerEnd resets the expired cycles,
 * realigns their begin times, reschedules and raises OnDailyQuestEvent. Currency or rewards still
 * unclaimed at a cycle end are flagged and handed out later by ClaimCurrencyAndRewards.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using SimpleJSON;
using System.Linq;

public class DailyQuestInterface {
    /// <summary>
    /// Sentinel for "no reward cycle", stored in CurrentRewardCycleId and ClaimRewardCycleId and
    /// returned by GetNextRewardCycleId when nothing can be picked.
    /// </summary>
    public const int UNDEFINED_INT = -1;

    /// <summary>
    /// Scheduler task ids; ResetTimer cancels a task by the same id before adding it again, so
    /// rescheduling replaces an earlier task instead of stacking a second one.
    /// </summary>
    public const string QUEST_CYCLE_END_TASK_ID = "quest_cycle_end";
    public const string REWARDS_CYCLE_END_TASK_ID = "rewards_cycle_end";
    public const string QUEST_AND_REWARDS_CYCLE_END_TASK_ID = "quest_and_rewards_cycle_end";

    /// <summary>
    /// 1000 * 60 * 60 * 24 = 86,400,000 ms, one day; the quest cycle always uses this length, while
    /// reward cycles take theirs from DurationInMs.
    /// </summary>
    private const double DAILY_QUEST_CYCLE_DURATION_MS = 1000 * 60 * 60 * 24;

    /// <summary>
    /// Key and value added to the local push notification's property table so the same table can be
    /// rebuilt and passed to the cancel call on each reschedule.
    /// </summary>
    private const string PUSH_KEY = "daily_push_key";
    private const string PUSH_VALUE = "daily_push_value";
    /// <summary>
    /// Id of the separate quest-cycle notification, cancelled when both cycles end together so only
    /// the combined notification stays.
    /// </summary>
    public const string DAILY_QUEST_END_TASK_ID = "daily_quest_end_notif_task_id";
    //Daily quests finishes at same time as the rewards: only show one notification
    public const string DAILY_QUEST_REWARD_CYCLE_END_TASK_ID = "daily_quest_reward_cycle_notif_id"; 

    /// <summary>
    /// Raised by OnTimerEnd after the expired cycles are reset and the timers rescheduled, and
    /// before player info is synchronized.
    /// </summary>
    public static DailyQuestInterface.DailyQuestEventDelegate OnDailyQuestEvent;

    /// <summary>
    /// Clone of the active definition in rewardCycles; UpdateRewardsCycle writes per-user tier
    /// state (IsClaimed, IsSpecial, AwardIds, picked cards) into it, leaving the shared definition
    /// untouched. Null until GetCurrentRewardsCycle or SetNextRewardsCycle fills it.
    /// </summary>
    static DailyQuestRewardsCycle currentRewardsCycle;
    static ActionDelegate ccs;
    
    //need to be saved in database
    static Dictionary<int, DailyQuestRewardsCycle> rewardCycles = new Dictionary<int, DailyQuestRewardsCycle>();

    //needed to keep editor order of collections
    static List<DailyQuestRewardsCycle> rewardCyclesInEditorOrder = new List<DailyQuestRewardsCycle>();

    //For debuging purposes only
    static bool autoClaimDailyQuestsAtRewardsClaim = true;

    public delegate void DailyQuestEventDelegate(DailyQuestCycleEvent dailyQuestEvent);

    public static int PointsClaimed {
        get {
            return UserInterface.CurrentUser.PointsClaimedForDailyQuests;
        }
    }

    public static bool IsDailyQuestsStarted {
        get {
            return UserInterface.CurrentUser.IsDailyQuestsStarted;
        }
    }

    #region public methods

    /// <summary>
    /// Re-runs InitTimers, which does nothing until daily quests have been started for the current
    /// user.
    /// </summary>
    public static void Reset() {
        InitTimers();
        
    }
    
    /// <summary>
    /// Runs only once per user: when IsDailyQuestsStarted is already true nothing happens and
    /// onFinish is never invoked. Both begin times are set to the same synchronized instant so the
    /// two cycles start aligned, and the started flag is set before InitTimers because InitTimers
    /// checks it.
    /// </summary>
    public static void InitDailyQuestsFirstTime(ActionDelegate onFinish = null, bool synchronize = true) {
        if (!IsDailyQuestsStarted) {
            CallWithSynchronizedTime(() => {
                CallWithPlayerInfoSynch(() => {
                    UserInterface.CurrentUser.DailyQuestsBeginTime = SmartfoxScheduler.Instance.GetSynchronizedTime();
                    UserInterface.CurrentUser.RewardCycleBeginTime = SmartfoxScheduler.Instance.GetSynchronizedTime();
                    UserInterface.CurrentUser.IsDailyQuestsStarted = true;
                    SetNextRewardsCycle();
                    InitTimers();

                } ,onFinish,synchronize);
            });
        }
    }

    /// <summary>
    /// Collects the current quest of each of the three slots in Easy, Normal, Hard order, skipping
    /// slots whose collection is missing or has no current quest, so the list can hold zero to
    /// three items.
    /// </summary>
    public static List<DailyQuestData> GetCurrentDailyQuests() {
        List<DailyQuestData> result = new List<DailyQuestData>();

        DailyQuestData currentQuest = GetCurrentDailyQuest(DailyQuestType.Easy);
        if (currentQuest != null) {
            result.Add(currentQuest);
        }
        currentQuest = GetCurrentDailyQuest(DailyQuestType.Normal);
        if (currentQuest != null) {
            result.Add(currentQuest);
        }
        currentQuest = GetCurrentDailyQuest(DailyQuestType.Hard);
        if (currentQuest != null) {
            result.Add(currentQuest);
        }
        return result;
    }

    /// <summary>
    /// Returns null when no DailyQuestCollection exists for the type; otherwise the collection
    /// decides which quest is current.
    /// </summary>
    public static DailyQuestData GetCurrentDailyQuest(DailyQuestType dailyQuestType) {
        DailyQuestCollection coll = GetDailyQuestCollection(dailyQuestType);
        if (coll != null) {
            return coll.GetCurrentQuest();
        }
        return null;
    }

    /// <summary>
    /// Registers or replaces a cycle definition by Id. A replacement keeps its original slot in
    /// rewardCyclesInEditorOrder, which GetNextRewardCycleId walks to pick never-used cycles in
    /// order; a new Id is appended at the end.
    /// </summary>
    public static void AddRewardCycle(DailyQuestRewardsCycle rewardCycle) {

        if (rewardCycles.ContainsKey(rewardCycle.Id)) {
            //already in dictionary
            //fix edited in editor not to change order
            for (int i = 0; i < rewardCyclesInEditorOrder.Count; i++) {
                if (rewardCyclesInEditorOrder[i].Id == rewardCycle.Id) {
                    rewardCyclesInEditorOrder[i] = rewardCycle;
                    break;
                }
            }

            //if is current rewards cycle
            if ((currentRewardsCycle != null) && currentRewardsCycle.Id == rewardCycle.Id) {
                // The active cycle is a clone, so when its definition is replaced it is re-cloned
                // and its tier state recomputed, otherwise edits would not appear until the next
                // cycle change.
                currentRewardsCycle = rewardCycle.Clone();
                UpdateRewardsCycle();
            }

        }
        else {
            rewardCyclesInEditorOrder.Add(rewardCycle);
        }
        rewardCycles[rewardCycle.Id] = rewardCycle;
    }

    /// <summary>
    /// Lazily rebuilds the cached clone from the user's CurrentRewardCycleId; returns null when
    /// there is no user, the id is UNDEFINED_INT, or no definition is registered under that id.
    /// Once set, the cache is reused until AddRewardCycle or SetNextRewardsCycle replaces it.
    /// </summary>
    public static DailyQuestRewardsCycle GetCurrentRewardsCycle() {
        if (currentRewardsCycle == null && UserInterface.CurrentUser != null) {
            if (UserInterface.CurrentUser.CurrentRewardCycleId != UNDEFINED_INT && rewardCycles.ContainsKey(UserInterface.CurrentUser.CurrentRewardCycleId)) {
                currentRewardsCycle = rewardCycles[UserInterface.CurrentUser.CurrentRewardCycleId].Clone();
            }
        }
        return currentRewardsCycle;
    }

    /// <summary>
    /// Returns the shared definition, not a clone, so changes to it affect every later clone.
    /// </summary>
    public static DailyQuestRewardsCycle GetDailyQuestRewardsCycleById(int id) {
        if (rewardCycles.ContainsKey(id)) {
            return rewardCycles[id];
        }
        return null;
    }

    public static bool IsAwardDataForClaim() {
        return UserInterface.CurrentUser.IsRewardsToClaim;
    }

    public static bool IsClaimNeeded() {
        //claim is needed if there is currency or rewards waiting for claim
        return UserInterface.CurrentUser.IsCurrencyToClaim || UserInterface.CurrentUser.IsRewardsToClaim;
    }

    /// <summary>
    /// Sums CurrencyValue over current quests that are completed but not yet claimed, split by
    /// currency type: Gold goes to gold, Shards to diamonds, any other type is ignored. For example
    /// a completed 5-gold quest and a completed 2-shard quest give gold 5, diamonds 2.
    /// </summary>
    public static void GetCurrencyToClaim(out int gold, out int diamonds) {
        gold = diamonds = 0;
        List<DailyQuestData> dailyQuests = GetCurrentDailyQuests();
        for (int i = 0; i < dailyQuests.Count; i++) {
            DailyQuestData dailyQuest = dailyQuests[i];
            if (dailyQuest.IsCompleted() && !dailyQuest.IsClaimed()) {
                gold += dailyQuest.CurrencyType == BoosterData.CurrencyType.Gold ? dailyQuest.CurrencyValue : 0;
                diamonds += dailyQuest.CurrencyType == BoosterData.CurrencyType.Shards ? dailyQuest.CurrencyValue : 0;
            }
        }
    }

    /// <summary>
    /// Points the user would gain by claiming every completed, unclaimed current quest;
    /// ResetRewardsCycle adds this to PointsClaimed to judge which tiers were reached.
    /// </summary>
    public static int GetPointsToClaim() {
        int result = 0;
        List<DailyQuestData> dailyQuests = GetCurrentDailyQuests();
        for (int i = 0; i < dailyQuests.Count; i++) {
            DailyQuestData dailyQuest = dailyQuests[i];
            if (dailyQuest.IsCompleted() && !dailyQuest.IsClaimed()) {
                result += dailyQuest.Points;
            }
        }
        return result;
    }    

    /// <summary>
    /// Evaluates the current cycle against the given points and the user's claimed tiers; see the
    /// private overload for how tiers are chosen.
    /// </summary>
    public static AwardData GetAwardDataForClaim(int pointsClaimed) {
        return GetAwardDataForClaim(GetCurrentRewardsCycle(), pointsClaimed, UserInterface.CurrentUser.RewardTiersClaimed );
    }

    /// <summary>
    /// Hands out what was left at earlier cycle ends. The previous quests and rewards are claimed
    /// first, and only then are new quests or a refreshed reward cycle set up, because setting new
    /// quests earlier would replace the quests being claimed.
    /// </summary>
    public static void ClaimCurrencyAndRewards(ActionDelegate onFinish = null, bool synchronize = true) {
        CallWithPlayerInfoSynch(() => {
            ClaimPreviousCurrencyAndRewards();
            if (UserInterface.CurrentUser.IsCurrencyToClaim) {
                //set new quests
                SetNextQuestsCycle();
                UserInterface.CurrentUser.IsCurrencyToClaim = false;
            }
            if (UserInterface.CurrentUser.IsRewardsToClaim) {
                //set new rewards cycle
                UpdateRewardsCycle();
                UserInterface.CurrentUser.IsRewardsToClaim = false;
                                
            }
        } ,onFinish,synchronize);

        
    }

    /// <summary>
    /// Only completed, unclaimed quests pass; for anything else nothing runs and onFinish is not
    /// invoked. The claim marks the quest data, pays its currency and adds its points to
    /// PointsClaimedForDailyQuests.
    /// </summary>
    public static void ClaimDailyQuest(DailyQuestData dailyQuestData, ActionDelegate onFinish = null, bool synchronize = true) {
        if (!dailyQuestData.IsClaimed() && dailyQuestData.IsCompleted()) {

            CallWithSynchronizedTime(() => {
                CallWithPlayerInfoSynch(() => {
                    //actual claim of quest
                    dailyQuestData.GetQuestData().IsClaimed = true;

                    if (dailyQuestData.CurrencyType == BoosterData.CurrencyType.Gold) {
                        PurchaseFlow.AddGold(dailyQuestData.CurrencyValue);
                    }
                    else if (dailyQuestData.CurrencyType == BoosterData.CurrencyType.Shards) {
                        PurchaseFlow.AddDiamonds(dailyQuestData.CurrencyValue);
                    }
                
                    // The tier index is read before and after the points are added so the
                    // milestone analytics event is posted only when the claim moves the user into
                    // a different tier.
                    int previousTier = -1;
                    if (GetCurrentRewardsTier() != null) {
                        previousTier = GetCurrentRewardsTier().Index;
                    }
                
                    UserInterface.CurrentUser.PointsClaimedForDailyQuests += dailyQuestData.Points;
                    if (GetCurrentRewardsTier() != null && previousTier != GetCurrentRewardsTier().Index) {
                        SwrveEventsDictionary.TAVERN_DAILY_QUESTS_MILESTONE_REACHED.post(new Tuple<string, string>("tier", GetCurrentRewardsTier().Index.ToString()),
                            new Tuple<string, string>("cycle", GetCurrentRewardsCycle().Id.ToString()));
                    }

                    //refresh rewards for current mode - maybe new rewads are unlocked 
                    UpdateRewardsCycle();
                } ,onFinish,synchronize); 
            });
        }
    }

    /// <summary>
    /// Claims a tier only when it is not claimed yet and CanBeClaimed is true. With
    /// showPickCardsWindow the awards are granted after every card-pick window closes, and
    /// afterWindows runs after that; onFinish follows CallWithPlayerInfoSynch and does not wait for
    /// the windows.
    /// </summary>
    public static void ClaimRewardsTier(DailyQuestRewardsTier rewardsTier, ActionDelegate onFinish = null, bool synchronize = true,
        bool showPickCardsWindow = false, ActionDelegate afterWindows = null) {
        if (!rewardsTier.IsClaimed && rewardsTier.CanBeClaimed) {
            CallWithSynchronizedTime(() => {
                CallWithPlayerInfoSynch(() => {
                    //award chosen clip
                    AwardData awardData = new AwardData(rewardsTier.AwardsList.ToArray());
                    if (showPickCardsWindow) {
                        //show card picker
                        ShouldOpenCardPickWindow(awardData, 0, rewardsTier, () => {
                            //claim awards only after card tier pick window is over
                            ClaimRewardsTierAwards(rewardsTier, awardData);
                            //refresh rewards for current mode 
                            UpdateRewardsCycle();
                            if (afterWindows != null) {
                                afterWindows();
                            }
                        });
                    }
                    else {
                        //no pick cards window - claim awards right away
                        ClaimRewardsTierAwards(rewardsTier, awardData);
                        //refresh rewards for current mode 
                        UpdateRewardsCycle();
                     
                    }
                } ,onFinish,synchronize);
            });
        }
    }

    /// <summary>
    /// Begin time plus the current cycle's DurationInMs; with no current cycle it returns
    /// default(DateTime), which callers must not treat as a real end time.
    /// </summary>
    public static DateTime GetRewardCycleEndTime() {
        DateTime endTime = new DateTime();
        DailyQuestRewardsCycle rewardsCycle = GetCurrentRewardsCycle();
        if (rewardsCycle != null) {
            endTime = UserInterface.CurrentUser.RewardCycleBeginTime.AddMilliseconds(rewardsCycle.DurationInMs);
        }
        return endTime;
    }

    /// <summary>
    /// Always begin time plus one day, with no dependency on the reward cycle.
    /// </summary>
    public static DateTime GetQuestsCycleEndTime() {
        DateTime endTime = new DateTime();
        endTime = UserInterface.CurrentUser.DailyQuestsBeginTime.AddMilliseconds(DAILY_QUEST_CYCLE_DURATION_MS);
        return endTime;
    }

    /// <summary>
    /// Called when the quest cycle ends. If completed currency is still unclaimed,
    /// IsCurrencyToClaim is set and the quest change is deferred to ClaimCurrencyAndRewards;
    /// otherwise new quests are assigned now.
    /// </summary>
    public static void ResetDailyQuestsCycle(ActionDelegate onFinish = null, bool synchronize = true) {
        CallWithSynchronizedTime(() => {
            CallWithPlayerInfoSynch(() => {
                UserInterface.CurrentUser.IsCurrencyToClaim = IsCurrencyWaitingForClaim();
                
                int claimGold, claimDiamonds;
                GetCurrencyToClaim(out claimGold, out claimDiamonds);
                if (!UserInterface.CurrentUser.IsCurrencyToClaim) {
                    //set new quests
                    SetNextQuestsCycle();
                }

                // If one or more whole cycles were missed (for example the app was closed), the
                // begin time is moved to the start of the cycle that contains now, keeping the
                // cycle grid anchored to the old end time.
                DateTime questsCycleEndTime = GetQuestsCycleEndTime();
                if ( questsCycleEndTime < SmartfoxScheduler.Instance.GetSynchronizedTime() ) {
                    DateTime beginTimeForCycle = GetBeginTimeForCycle(questsCycleEndTime, SmartfoxScheduler.Instance.GetSynchronizedTime(), DAILY_QUEST_CYCLE_DURATION_MS);
                    UserInterface.CurrentUser.DailyQuestsBeginTime = beginTimeForCycle;
                }

            } ,onFinish,synchronize);
            
        }) ;
    }

    /// <summary>
    /// Called when the reward cycle ends. Tiers reached with the points already claimed plus the
    /// points still claimable are flagged for later claim together with the cycle id; in that case
    /// the points reset is postponed so ClaimPreviousCurrencyAndRewards can still evaluate them.
    /// </summary>
    public static void ResetRewardsCycle(ActionDelegate onFinish = null, bool synchronize = true) {
        CallWithSynchronizedTime(() => {
            CallWithPlayerInfoSynch(() => {
                DateTime rewardCycleEndTime = GetRewardCycleEndTime();
                if (GetCurrentRewardsCycle() != null) {
                    int pointsToClaim = PointsClaimed + GetPointsToClaim();
                    // The IsRewardsToClaim check keeps an earlier pending cycle's
                    // ClaimRewardCycleId from being overwritten by this one.
                    if (GetAwardDataForClaim(pointsToClaim).Awards.Count > 0 && !UserInterface.CurrentUser.IsRewardsToClaim) {
                        //award for claim needed 
                        UserInterface.CurrentUser.IsRewardsToClaim = true;
                        UserInterface.CurrentUser.ClaimRewardCycleId = UserInterface.CurrentUser.CurrentRewardCycleId;
                    }

                    if (UserInterface.CurrentUser.IsRewardsToClaim) {
                        //postpone points claimed reset
                        UserInterface.CurrentUser.ShouldResetPointsClaimed = true;
                    }
                    else {
                        // Nothing is pending, so the ended cycle is reported to analytics with its
                        // final points and the per-cycle claim state is cleared straight away.
                        KinesisWrapper.post(
                            DailyTaskMessageHelperForKinesis.prepareMessage(UserInterface.CurrentUser.CurrentRewardCycleId, pointsToClaim));
                        
                        UserInterface.CurrentUser.PointsClaimedForDailyQuests = 0;
                        UserInterface.CurrentUser.ShouldResetPointsClaimed = false;
                        ClearRewardsCycleAfterReset();
                    }
                    
                } else {
                    //if no rewards cycle previous end time should be moved to current time
                    rewardCycleEndTime = UserInterface.CurrentUser.RewardCycleBeginTime;
                }

                //set new rewards cycle
                SetNextRewardsCycle();

                // The realignment uses the duration of the newly chosen cycle, since that cycle is
                // the one whose begin time is being set.
                if ((GetCurrentRewardsCycle() != null) && (rewardCycleEndTime < SmartfoxScheduler.Instance.GetSynchronizedTime())) {

                    double durationInMs = GetCurrentRewardsCycle().DurationInMs;
                    DateTime beginTimeForCycle = GetBeginTimeForCycle(rewardCycleEndTime, SmartfoxScheduler.Instance.GetSynchronizedTime(), durationInMs);
                    UserInterface.CurrentUser.RewardCycleBeginTime = beginTimeForCycle;
                }

            } ,onFinish,synchronize);
        });
    }

    /// <summary>
    /// Finds the start of the cycle containing now on a grid of cycleDurationMs steps from
    /// previousCycleEndTime. For example with a 24 h cycle, previous end day 1 08:00 and now day 3
    /// 14:00, the gap is 54 h, 54 mod 24 = 6 h, and the new begin is day 3 08:00.
    /// </summary>
    private static DateTime GetBeginTimeForCycle(DateTime previousCycleEndTime, DateTime now, double cycleDurationMs) {
        double moduloMs = (now - previousCycleEndTime).TotalMilliseconds % cycleDurationMs;
        DateTime beginTimeForCycle = now.Subtract(TimeSpan.FromMilliseconds(moduloMs));
        return beginTimeForCycle;
    }

    /// <summary>
    /// When both cycles end within two seconds of each other a single combined task is scheduled,
    /// so the quest and reward resets run together in one OnTimerEnd; otherwise each cycle gets its
    /// own task.
    /// </summary>
    public static void InitTimers() {
        if (IsDailyQuestsStarted) {
            bool areEndTimesTheSame = CheckEndTimesAreTheSame(GetQuestsCycleEndTime(), GetRewardCycleEndTime());

            if (areEndTimesTheSame) {
                ResetQuestAndRewardsCycleTimer();
            }
            else {
                //timers cycle end moments are not the same
                //init quest cycle timer
                ResetQuestCycleTimer();
                //init reward cycle timer
                ResetRewardsCycleTimer();
            }

            //check if rewards for claim (after synch can be rewards waiting for claim - because of claim over synch calls change)
            UpdateRewardsCycle();
        }
    }

    /// <summary>
    /// Counts current quests not yet completed; slots without a quest are not counted.
    /// </summary>
    public static int RemainingQuestsToComplete() {
        int result = 0;
        List<DailyQuestData> dailyQuests = GetCurrentDailyQuests();
        for (int i = 0; i < dailyQuests.Count; i++) {
            if (!dailyQuests[i].IsCompleted()) {
                result += 1;
            }
        }
        return result;
    }

    /// <summary>
    /// Stores the card chosen for a pickable slot of a tier in the user's TierPickedCardIds as an
    /// (award id, card id) pair. A tier with no saved picks starts from three empty slots, so
    /// slotIndex must be 0 to 2 there; slots without a pickable card are ignored and onFinish is
    /// not invoked.
    /// </summary>
    public static void SetPickedCardId(DailyQuestRewardsTier rewardsTier, int slotIndex, int cardId, ActionDelegate onFinish = null, bool synchronize = true) {
        if (rewardsTier != null) {
            List<Tuple<int, int>> tierPickedSlotCardList = null;
            if (UserInterface.CurrentUser.TierPickedCardIds.ContainsKey(rewardsTier.Id)) {
                tierPickedSlotCardList = UserInterface.CurrentUser.TierPickedCardIds[rewardsTier.Id];
            } else {
                tierPickedSlotCardList = new List<Tuple<int, int>>( new Tuple<int, int>[3]);
            }

            if (rewardsTier.HasPickableCardOnSlot(slotIndex)) {
                CallWithPlayerInfoSynch(() => {
                    int awardId = rewardsTier.AwardIds[slotIndex];

                    Tuple<int, int> slotCardTuple = new Tuple<int, int>(awardId, cardId);
                    tierPickedSlotCardList[slotIndex] = slotCardTuple;

                    // The list is written back to the dictionary so a newly created list becomes
                    // the tier's saved picks; UpdateRewardsCycle then feeds it to the tier through
                    // Update.
                    UserInterface.CurrentUser.TierPickedCardIds[rewardsTier.Id] = tierPickedSlotCardList;
                    //refresh rewards for current mode 
                    UpdateRewardsCycle();
                }, onFinish, synchronize);
            }
        }
    }


    #endregion

    #region Helper methods

    /// <summary>
    /// Writes the claim flags, all registered cycles and the current quests to the Unity log.
    /// </summary>
    public static void PrintAll() {
        Debug.Log("--- Daily Quests info specialRewardClaimed:" + (UserInterface.CurrentUser.HasClaimedSpecialDailyQuestReward) +
            " claimNeeded:" + IsClaimNeeded() + " PointsClaimed:" + PointsClaimed); ;
        Debug.Log("--- Rewards ---");
        Debug.Log("Current cycle id:" + UserInterface.CurrentUser.CurrentRewardCycleId + " cycle:" + GetCurrentRewardsCycle());
        foreach (int i in rewardCycles.Keys) {
            Debug.Log("Cycle:" + rewardCycles[i]);
        }
        Debug.Log("--- Daily Quests ---");
        List<DailyQuestData> currentDailyQuests = GetCurrentDailyQuests();
        foreach (DailyQuestData questData in currentDailyQuests) {
            Debug.Log(questData.ToString());
        }
    }

    #endregion

    #region Rewards and rewardcycle methods

    /// <summary>
    /// Clears per-cycle claim state: claimed tier indices and saved card picks. Both are keyed to
    /// tiers of one cycle and would mark tiers of the next cycle wrongly if kept.
    /// </summary>
    private static void ClearRewardsCycleAfterReset() {
        UserInterface.CurrentUser.RewardTiersClaimed.Clear();
        UserInterface.CurrentUser.TierPickedCardIds.Clear();
    }

    /// <summary>
    /// Grants the awards and records the tier index at most once in RewardTiersClaimed. Claiming
    /// the special tier sets HasClaimedSpecialDailyQuestReward, after which UpdateRewardsTier no
    /// longer marks any last tier as special.
    /// </summary>
    private static void ClaimRewardsTierAwards(DailyQuestRewardsTier rewardsTier, AwardData awardData) {
        RewardGiver.AddAwardsToPlayerInfo(awardData, true);
        if (!UserInterface.CurrentUser.RewardTiersClaimed.Contains(rewardsTier.Index)) {
            UserInterface.CurrentUser.RewardTiersClaimed.Add(rewardsTier.Index);
        }

        if (rewardsTier.IsSpecial) {
            UserInterface.CurrentUser.HasClaimedSpecialDailyQuestReward = rewardsTier.IsSpecial;
        }

        rewardsTier.IsClaimed = true;
    }

    /// <summary>
    /// Walks the awards from index awardId upward, showing a card chooser for each CardPick award
    /// and skipping the others; onFinish runs once the index passes the last award. For example
    /// with awards [gold, card pick, card pick] it skips index 0, shows windows for 1 and 2, then
    /// calls onFinish at 3.
    /// </summary>
    private static void ShouldOpenCardPickWindow(AwardData awards, int awardId,
        DailyQuestRewardsTier rewardsTier, ActionDelegate onFinish) {
        if (awards.Awards.Count > awardId && awards.Awards[awardId].Type == AwardType.CardPick) {
            Award award = awards.Awards[awardId];
            // For a CardPick award, parameters[1] holds the card list id and an optional
            // parameters[2] holds the card already chosen.
            int cardClipId = award.parameters[1];
            CardsListData cardList = CardsListsInterface.GetCardListByID(cardClipId);
            cardList.SortByRarityAndRisk();
            int selected = 0;
            if (award.parameters.Count > 2) {
                //award is chosen - close window
                selected = cardList.cardsIds.IndexOf(award.parameters[2]);
                // If the saved card is not in the list, the window opens on the first card.
                selected = selected == -1 ? 0 : selected;
            }

            CardChooseWindow.ShowForDailyTask(new List<CardData>(cardList.GetCardsData()), CardChooseWindow.ButtonMode.Claim, selected, rewardsTier.Points, (CardData choosenCard) => {
                    //card is chosen and should be saved to award
                    if (choosenCard != null) {
                        if (award.parameters.Count > 2) {
                            awards.Awards[awardId].parameters[2] = choosenCard.Id;
                        }
                        else {
                            awards.Awards[awardId].parameters.Add(choosenCard.Id);
                        }

                        KinesisWrapper.post(CardPickerMessageHelperForKinesis.prepareMessage(choosenCard, awardId));

                        //save to player info as well
                        SetPickedCardId(rewardsTier, awardId, choosenCard.Id);

                        //open next window if there is another award in the pack
                        ShouldOpenCardPickWindow(awards, ++awardId, rewardsTier, onFinish);

                    }
                }
            );
        }
        else {
            //if card clip is over run on finish after last picked card
            if (awards.Awards.Count <= awardId) {
                onFinish();
                return;
            }
            //if current award is not for card pick ask other awards
            ShouldOpenCardPickWindow(awards, ++awardId, rewardsTier, onFinish);
        }
    }

    #endregion

    #region Push notifications

    /// <summary>
    /// Builds the same property table on every call, cancels with it and then schedules a push at
    /// notificationTime, so a reschedule is meant to replace the earlier push with the new time.
    /// </summary>
    private static void ScheduleRewardEndLocalNotification(DateTime notificationTime) {
        Hashtable messageProperties = new Hashtable();

        string property1 = "screen";
        string property2 = "tavern" + '/' + "dailytasks";
        messageProperties[property1] = property2;
        messageProperties[PUSH_KEY] = PUSH_VALUE;

        string title = LanguageManager.Instance.Text[Sheet.Notifications, 6];
        string message = LanguageManager.Instance.Text[Sheet.Notifications, 5];
        PushNotificationManager.Instance.CancelScheduledNotification(messageProperties);
        PushNotificationManager.Instance.ScheduleLocalNotification(notificationTime, title, message, messageProperties);
    }

    #endregion

    #region Helper

    /// <summary>
    /// True when GetCurrencyToClaim finds any gold or diamonds on completed, unclaimed quests.
    /// </summary>
    private static bool IsCurrencyWaitingForClaim() {
        int gold, diamonds;
        GetCurrencyToClaim(out gold, out diamonds);
        return gold > 0 || diamonds > 0;
    }

    /// <summary>
    /// Wraps the awards of every reached, not yet claimed tier into one AwardData; an empty Awards
    /// list means nothing is due.
    /// </summary>
    private static AwardData GetAwardDataForClaim(DailyQuestRewardsCycle rewardsCycle, int pointsClaimed, List<int> usedRewardTierIds) {
        AwardData result = new AwardData(GetRewardsToClaim(rewardsCycle, pointsClaimed, usedRewardTierIds).ToArray());
        return result;
    }

    #endregion

    #region Local scheduling 
    /// <summary>
    /// Schedules only the quest-cycle task; used when the two end times differ.
    /// </summary>
    private static void ResetQuestCycleTimer() {
        ResetTimer(QUEST_CYCLE_END_TASK_ID, DailyQuestCycleEvent.QuestCycleEnd, GetQuestsCycleEndTime());
    }

    private static void ResetRewardsCycleTimer() {
        ResetTimer(REWARDS_CYCLE_END_TASK_ID, DailyQuestCycleEvent.RewardsCycleEnd, GetRewardCycleEndTime());
    }

    /// <summary>
    /// Cancels all three tasks before scheduling the combined one, so no separate quest or reward
    /// task can fire as well. The quest end time is used, which is within two seconds of the reward
    /// end time when this path is taken.
    /// </summary>
    private static void ResetQuestAndRewardsCycleTimer() {
        CancelTimerTasks();
        ResetTimer(QUEST_AND_REWARDS_CYCLE_END_TASK_ID, DailyQuestCycleEvent.QuestAndRewardsCycleEnd, GetQuestsCycleEndTime());
    }

    /// <summary>
    /// The cancel runs at once, but the new task is added only when time is synchronized, which may
    /// be later. Notifications are scheduled right away in either case.
    /// </summary>
    private static void ResetTimer(string taskId, DailyQuestCycleEvent eventOnEnd, DateTime endTime) {
        SmartfoxScheduler.Instance.Cancel(taskId);
        CallWithSynchronizedTime(() => {
            SmartfoxScheduler.Instance.AddTask(taskId, endTime, () => {
                //on timer expired
                OnTimerEnd(eventOnEnd);
            });
        });
        //should schedule notifications every time rewards cycle timer is reseted   
        ScheduleNotifications(eventOnEnd, endTime);

        //schedule push notification for rewards cycle expire
        if (eventOnEnd == DailyQuestCycleEvent.QuestAndRewardsCycleEnd || eventOnEnd == DailyQuestCycleEvent.RewardsCycleEnd) {
            ScheduleRewardEndLocalNotification(endTime);
        }
    }

    /// <summary>
    /// Reward or combined ends use one message and the combined case cancels the quest-only
    /// notification, so a single notification covers both cycles; a quest-only end uses its own
    /// message.
    /// </summary>
    private static void ScheduleNotifications(DailyQuestCycleEvent dailyQuestEvent, DateTime endTime) {
        //Notification for Daily Quests
        if (dailyQuestEvent == DailyQuestCycleEvent.RewardsCycleEnd || dailyQuestEvent == DailyQuestCycleEvent.QuestAndRewardsCycleEnd) {
            //Reward cycle and/or Daily Quests finishes at same time
            string messageText = LanguageManager.Instance.Text[Sheet.Notifications, 5];
            if (dailyQuestEvent == DailyQuestCycleEvent.QuestAndRewardsCycleEnd) {
                //Cancel previous daily quests notification
                NotificationCenter.Instance.CancelNotification(DAILY_QUEST_END_TASK_ID);
            }

            NotificationCenter.Instance.ParseNotification(NotificationType.DailyQuestRewardCycleEnd, messageText, 3f,
                0, endTime);
        }
        else if (dailyQuestEvent == DailyQuestCycleEvent.QuestCycleEnd) {
            //Reward cycle and Daily Quests times are NOT same
            string messageText = LanguageManager.Instance.Text[Sheet.Notifications, 4];
            NotificationCenter.Instance.ParseNotification(NotificationType.DailyQuestCycleEnd, messageText, 3f,
                0, endTime);
        }
    }

    /// <summary>
    /// All resets pass synchronize false so nothing is synchronized mid-way; game data is
    /// synchronized once at the end, after the timers are rescheduled and listeners notified.
    /// HasSeenDailyQuestsToday is cleared only when the quest cycle ended.
    /// </summary>
    private static void OnTimerEnd(DailyQuestCycleEvent cycleEvent) { 
        CallWithSynchronizedTime(() => {
            bool shouldSynchGameData = false;
            if (cycleEvent == DailyQuestCycleEvent.QuestCycleEnd || cycleEvent == DailyQuestCycleEvent.QuestAndRewardsCycleEnd) {
                ResetDailyQuestsCycle(null, false);
                shouldSynchGameData = true;
                UserInterface.CurrentUser.HasSeenDailyQuestsToday = false;
            }
            if (cycleEvent == DailyQuestCycleEvent.RewardsCycleEnd || cycleEvent == DailyQuestCycleEvent.QuestAndRewardsCycleEnd) {
                ResetRewardsCycle(null, false);
                shouldSynchGameData = true;
            }

            // End times are compared again after the resets, because realigning either begin time
            // can make cycles that ran apart end together or split cycles that ended together.
            bool areEndTimesTheSame = CheckEndTimesAreTheSame(GetQuestsCycleEndTime(), GetRewardCycleEndTime());
            if (areEndTimesTheSame) {
                ResetQuestAndRewardsCycleTimer();
            }
            else if (!areEndTimesTheSame && cycleEvent == DailyQuestCycleEvent.QuestAndRewardsCycleEnd) {
                ResetQuestCycleTimer();
                ResetRewardsCycleTimer();
            }
            else if (cycleEvent == DailyQuestCycleEvent.QuestCycleEnd) {
                ResetQuestCycleTimer();
            }
            else if (cycleEvent == DailyQuestCycleEvent.RewardsCycleEnd) {
                // With no reward cycle the end time would be default(DateTime), so no reward task
                // is scheduled.
                if (GetCurrentRewardsCycle() != null) {
                    ResetRewardsCycleTimer();
                }
            }

            //call callback for events
            if (OnDailyQuestEvent != null) {
                OnDailyQuestEvent(cycleEvent);
            }
            
            //synchronize all data after all resets
            if (shouldSynchGameData) {
                PlayerInfoSynchronizer.Synchronize(() => {
                });
            }
        });
       
    }

    /// <summary>
    /// Subtracts the reward cycle end time from the quest cycle end time and treats gaps up to two
    /// seconds either way as equal; for example 1.5 s apart counts as the same, 3 s apart does not.
    /// </summary>
    private static bool CheckEndTimesAreTheSame(DateTime endTime1, DateTime endTime2) {
        double _tmpSecDelta;
        TimeSpan _tmpTimespan2;
        _tmpTimespan2 = GetQuestsCycleEndTime() - GetRewardCycleEndTime();
        _tmpSecDelta = _tmpTimespan2.TotalSeconds;
        
        return Mathf.Abs((float)_tmpSecDelta) <= 2;
    }

    /// <summary>
    /// Cancels all three task ids, whichever of them is currently scheduled.
    /// </summary>
    private static void CancelTimerTasks() {
        SmartfoxScheduler.Instance.Cancel(QUEST_CYCLE_END_TASK_ID);
        SmartfoxScheduler.Instance.Cancel(REWARDS_CYCLE_END_TASK_ID);
        SmartfoxScheduler.Instance.Cancel(QUEST_AND_REWARDS_CYCLE_END_TASK_ID);
    }

    /// <summary>
    /// Like GetRewardsToClaim but collects award ids instead of Award objects; it also recomputes
    /// the tier state of the passed cycle.
    /// </summary>
    private static List<int> GetRewardIdsToClaim(DailyQuestRewardsCycle rewardsCycle, int points, List<int> claimedRewardTierIndices) {
        List<int> result = new List<int>();
        if (rewardsCycle != null) {
            UpdateRewardsCycle(rewardsCycle, claimedRewardTierIndices, true, points);

            foreach (DailyQuestRewardsTier rewardTier in rewardsCycle.RewardTiers.Values) {
                if (!UserInterface.CurrentUser.RewardTiersClaimed.Contains(rewardTier.Index) && rewardTier.Points <= points) {
                    result.AddRange(rewardTier.AwardIds);
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Recomputes the passed cycle's tier state for the given points, passing true as the special
    /// flag so no tier is marked special here. A tier is included when its index is not in the
    /// user's RewardTiersClaimed and its Points threshold is reached; for example with 25 points,
    /// unclaimed tiers at 10 and 20 are included and one at 30 is not.
    /// </summary>
    private static List<Award> GetRewardsToClaim(DailyQuestRewardsCycle rewardsCycle, int points, List<int> claimedRewardTierIndices) {
        List<Award> result = new List<Award>();
        if (rewardsCycle != null) {
            UpdateRewardsCycle(rewardsCycle, claimedRewardTierIndices, true, points);


            foreach (DailyQuestRewardsTier rewardTier in rewardsCycle.RewardTiers.Values) {
                if (!UserInterface.CurrentUser.RewardTiersClaimed.Contains(rewardTier.Index) && rewardTier.Points <= points) {
                    result.AddRange(rewardTier.AwardsList);
                }
            }
        }
        return result;
    }
    #endregion

    #region Helper methods

    /// <summary>
    /// Runs the action at once if the scheduler time is synchronized, otherwise hands it to
    /// OnSynchronize; a null action is ignored.
    /// </summary>
    private static void CallWithSynchronizedTime(ActionDelegate onSynchronized) {
        if (onSynchronized != null) {
            if (SmartfoxScheduler.Instance.IsTimeSynchronized()) {
                onSynchronized();
            }
            else {
                SmartfoxScheduler.Instance.OnSynchronize(onSynchronized);
            }
        }
    }
    /// <summary>
    /// The changes in beforeSynch always run synchronously first; onFinish then runs either after
    /// the player-info sync completes or immediately when synchronize is false, which callers use
    /// to batch several changes into one later sync.
    /// </summary>
    private static void CallWithPlayerInfoSynch(ActionDelegate beforeSynch,ActionDelegate onFinish = null,bool synchronize = true) {
        beforeSynch?.Invoke();
        
        //synchronize all data after all resets
            if (synchronize) {
                PlayerInfoSynchronizer.Synchronize(() => {
                    onFinish?.Invoke();//synch over only after sync!
                });
            } else {
                onFinish?.Invoke();//no synch required, onFinish over already
            }
    }

    private static DailyQuestRewardsTier GetCurrentRewardsTier() {
        return null;
    }

    /// <summary>
    /// Pays out state left from ended cycles. Because &amp;&amp; binds tighter than ||, quests are
    /// claimed when currency is pending, or when rewards are pending and auto-claim is on. When
    /// time is already synchronized these claims run immediately, so their points reach
    /// PointsClaimed before the previous reward cycle is evaluated.
    /// </summary>
    static void ClaimPreviousCurrencyAndRewards() {
        if (UserInterface.CurrentUser.IsCurrencyToClaim || autoClaimDailyQuestsAtRewardsClaim && UserInterface.CurrentUser.IsRewardsToClaim) {
            //get previous quests for claim
            List<DailyQuestData> prevDailyQuests = GetCurrentDailyQuests();
            for (int i = 0; i < prevDailyQuests.Count; i++) {
                ClaimDailyQuest(prevDailyQuests[i], null, false);
            }
        }
        if (UserInterface.CurrentUser.IsRewardsToClaim && rewardCycles.ContainsKey(UserInterface.CurrentUser.ClaimRewardCycleId)) {
            //get previous rewards for claim
            DailyQuestRewardsCycle previousRewardCycle = rewardCycles[UserInterface.CurrentUser.ClaimRewardCycleId].Clone();
            // This updates a clone, so the shared definition in rewardCycles keeps its tier
            // state after this call.
            UpdateRewardsCycle(previousRewardCycle, UserInterface.CurrentUser.RewardTiersClaimed, UserInterface.CurrentUser.HasClaimedSpecialDailyQuestReward, PointsClaimed);

            // Each tier of the previous cycle is claimed without a pick window; ClaimRewardsTier
            // itself skips tiers already claimed or not claimable.
            foreach (DailyQuestRewardsTier rewardTier in previousRewardCycle.RewardTiers.Values) {
                ClaimRewardsTier(rewardTier, null, false);
            }
            KinesisWrapper.post(
                DailyTaskMessageHelperForKinesis.prepareMessage(UserInterface.CurrentUser.ClaimRewardCycleId, PointsClaimed)); 
            // Clearing the id and the per-cycle claim state ends the pending claim, so the next
            // ResetRewardsCycle can record a new one.
            UserInterface.CurrentUser.ClaimRewardCycleId = UNDEFINED_INT;

            ClearRewardsCycleAfterReset();
        }
        // The points reset postponed by ResetRewardsCycle happens only here, after the previous
        // cycle's tiers have been judged on those points.
        if (UserInterface.CurrentUser.ShouldResetPointsClaimed) {
            UserInterface.CurrentUser.PointsClaimedForDailyQuests = 0;
            UserInterface.CurrentUser.ShouldResetPointsClaimed = false;
        }
    }

    //returns list of Awards from award data
    private static AwardData GetAwardDataForAwardIDs(List<int> awardIDs) {
        AwardData result = new AwardData(new Award[0]);
        result.Awards.AddRange(GetAwardListForIDs(awardIDs));
        return result;
    }

    /// <summary>
    /// One lookup per id, so repeated ids give repeated entries in the result.
    /// </summary>
    private static List<Award> GetAwardListForIDs(List<int> awardIDs) {
        List<Award> result = new List<Award>();
        for (int i = 0; i < awardIDs.Count; i++) {
            result.Add(AwardsInterface.GetAwardById(awardIDs[i]));
        }
        return result;
    }


    /// <summary>
    /// Treats the RewardTiers keys as point thresholds and collects the award ids of every tier
    /// whose key lies in the inclusive range fromPoints to toPoints.
    /// </summary>
    private static List<int> GetRewardIdsForPointsRange(int fromPoints, int toPoints) {
        List<int> result = new List<int>();
        DailyQuestRewardsCycle rewardsCycle = GetCurrentRewardsCycle();
        if (rewardsCycle != null) {
            foreach (int point in rewardsCycle.RewardTiers.Keys) {
                if (point >= fromPoints && point <= toPoints) {
                    DailyQuestRewardsTier tier = rewardsCycle.RewardTiers[point];
                    result.AddRange(tier.AwardIds);
                }
            }
        }
        return result;
    }

    #region Logic for daily quests and rewards

    //get collection for some daily quest type
    private static DailyQuestCollection GetDailyQuestCollection(DailyQuestType dailyQuestType) {
        // The cast is an as-cast, so a quest group whose collection is not a DailyQuestCollection
        // yields null, which callers treat as an empty slot.
        return QuestInterface.GetQuestCollectionForQuestGroup(GetQuestGroupForDailyQuestType(dailyQuestType)) as DailyQuestCollection;
    }

    //used id Daily quests
    private static int GetNextRewardCycleId(int currentId, List<int> usedRewardCycleIds) {
        // Non-rotable cycles are used once each, in editor order; rotable ones repeat at random.
        // For example, editor order [1,2,3,4], used [1], cycle 2 non-rotable, 3 and 4 rotable,
        // current 3: the unused ids are [2,3,4], rotable [3,4] loses 3 leaving [4], non-rotable
        // [2] is not empty, so 2 is returned.
        int nextId = currentId;

        if (rewardCycles.Count == 0) {
            nextId = -1;
            return nextId;
        }
        //if there is only one collection return it as next
        if (rewardCycles.Count == 1) {
            // With a single registered cycle it is returned every time, whether rotable or used
            // before.
            return rewardCycles[new List<int>(rewardCycles.Keys)[0]].Id;
        }

        List<int> rewardCycleIdsList = new List<int>();
        //first find all not used collections
        for (int i = 0; i < rewardCyclesInEditorOrder.Count; i++) {
            rewardCycleIdsList.Add(rewardCyclesInEditorOrder[i].Id);
        }
        rewardCycleIdsList.RemoveAll(usedRewardCycleIds.Contains);

        List<int> rotableCyclesList;
        //join not used collection of rotable and non-rotable quests with no repeat list
        List<int> notUsedCycles;
        GetRewardCycleCollectionsSplit(rewardCycleIdsList, out rotableCyclesList, out notUsedCycles);
        //from rotable get collection that is not current quest to be sure they are not the same
        if (currentId != UNDEFINED_INT && rewardCycles.ContainsKey(currentId)) {
            // The current rotable cycle is removed only when another rotable one remains, so a
            // lone rotable cycle can follow itself.
            if (rewardCycles[currentId].IsRotable && rotableCyclesList.Count > 1) {
                rotableCyclesList.Remove(currentId);
            }
            else if (!rewardCycles[currentId].IsRotable) {
                notUsedCycles.Remove(currentId);
            }
        }

        if (notUsedCycles.Count > 0) {
            //take first of never before used collections
            nextId = notUsedCycles[0];
        }
        else if (rotableCyclesList.Count > 0) {
            //pick collection from already used
            nextId = rotableCyclesList[UnityEngine.Random.Range(0, rotableCyclesList.Count)];
        }
        else {
            nextId = UNDEFINED_INT;
        }
        return nextId;
    }

    /// <summary>
    /// Splits ids into rotable and non-rotable lists by their registered definitions, keeping input
    /// order and dropping ids that are not registered.
    /// </summary>
    private static void GetRewardCycleCollectionsSplit(List<int> rewardCycleIds, out List<int> rotableCycleIds, out List<int> nonRotableCycleIds) {
        rotableCycleIds = new List<int>();
        nonRotableCycleIds = new List<int>();
        for (int i = 0; i < rewardCycleIds.Count; i++) {
            int id = rewardCycleIds[i];
            if (rewardCycles.ContainsKey(id)) {
                if (rewardCycles[id].IsRotable) {
                    rotableCycleIds.Add(id);
                }
                else {
                    nonRotableCycleIds.Add(id);
                }
            }
        }
    }

    /// <summary>
    /// Picks the next cycle id, caches a clone of it and records non-rotable ids as used so they
    /// are not picked again. When no cycle can be chosen, the user's id becomes UNDEFINED_INT while
    /// the cached clone keeps its earlier value.
    /// </summary>
    private static void SetNextRewardsCycle() {
        UserInterface.CurrentUser.CurrentRewardCycleId = GetNextRewardCycleId(UserInterface.CurrentUser.CurrentRewardCycleId, UserInterface.CurrentUser.UsedRewardCycleIds);
        int nextRewardCycleId = UserInterface.CurrentUser.CurrentRewardCycleId;

        //update currentRewardsCycle variable if next quest collection id is defined 
        if ((nextRewardCycleId != UNDEFINED_INT) && rewardCycles.ContainsKey(nextRewardCycleId)) {
            currentRewardsCycle = rewardCycles[nextRewardCycleId].Clone();
            if (!UserInterface.CurrentUser.UsedRewardCycleIds.Contains(nextRewardCycleId)) {
                bool shouldBeAddedToUsedList = !rewardCycles[nextRewardCycleId].IsRotable;
                if (shouldBeAddedToUsedList) {
                    //only non-rotable will be added to currently used list
                    UserInterface.CurrentUser.UsedRewardCycleIds.Add(nextRewardCycleId);
                }
            }
        }
        UpdateRewardsCycle();                    
    }

    private static void UpdateRewardsCycle() {
        UpdateRewardsCycle(GetCurrentRewardsCycle(), UserInterface.CurrentUser.RewardTiersClaimed, UserInterface.CurrentUser.HasClaimedSpecialDailyQuestReward, UserInterface.CurrentUser.PointsClaimedForDailyQuests);
    }

    /// <summary>
    /// Recomputes claim, special and card-pick state of every tier in OrderedTiers order. All
    /// reached tiers with a card-pick award can pick cards, plus only the first unreached one. For
    /// example with card-pick tiers at 20 and 30 points: at 15 points only tier 20 can pick, at 25
    /// both can.
    /// </summary>
    private static void UpdateRewardsCycle(DailyQuestRewardsCycle rewardsCycle, List<int> claimedRewardTiers, bool hasSpecialRewardBeenClaimed, int points) {
        //update rewards cycle
        if (rewardsCycle != null) {
            DailyQuestRewardsTier pendingPickCardTier = null;
            for (int i = 0; i < rewardsCycle.OrderedTiers.Count; i++) {
                DailyQuestRewardsTier rewardsTier = rewardsCycle.OrderedTiers[i];
                // The last tier is found by its Index being one less than the tier count, not by
                // its position in OrderedTiers.
                bool isLastTier = rewardsTier.Index == rewardsCycle.RewardTiers.Count - 1;
                UpdateRewardsTier(rewardsTier, isLastTier, claimedRewardTiers, hasSpecialRewardBeenClaimed, points);

                //set which tiers awards can be claimeds
                bool notReached = rewardsTier.Points > points;
                if (notReached && rewardsTier.HasCardPickAward() && pendingPickCardTier == null) {
                    //it is pending tier that is the first tier in ordered tiers list with picadble cards
                    pendingPickCardTier = rewardsTier;
                    rewardsTier.CanCardBePicked = true;
                }
                else if (!notReached && rewardsTier.HasCardPickAward()) {
                    //pickable card from not claimed tiers
                    rewardsTier.CanCardBePicked = true;
                }
            }
        }
    }

    /// <summary>
    /// A tier counts as claimed only when its index is recorded and its threshold is reached with
    /// the given points, so a lower points value can show a recorded tier as unclaimed.
    /// </summary>
    private static void UpdateRewardsTier(DailyQuestRewardsTier rewardsTier, bool isLastTier, List<int> claimedRewardTiers, bool hasSpecialRewardBeenClaimed, int points) {
        rewardsTier.IsClaimed = claimedRewardTiers.Contains(rewardsTier.Index) && rewardsTier.Points <= points;
            
        rewardsTier.IsSpecial = !hasSpecialRewardBeenClaimed && isLastTier;

        // While the special reward is unclaimed, the last tier's awards are replaced with a copy
        // of the special tier's ids; this needs a registered cycle with Index 0 and at least one
        // tier, otherwise GetSpecialRewardTier returns null.
        if (rewardsTier.IsSpecial) {
            DailyQuestRewardsTier specialRewardTier = GetSpecialRewardTier();
            rewardsTier.AwardIds = new List<int>(specialRewardTier.AwardIds);
        }

        if (UserInterface.CurrentUser.TierPickedCardIds.ContainsKey(rewardsTier.Id)) {
            rewardsTier.Update(UserInterface.CurrentUser.TierPickedCardIds[rewardsTier.Id]);
        } else {
            // A tier without saved picks is updated with three empty slots, matching the size
            // SetPickedCardId uses.
            List<Tuple<int, int>> tierPickedSlotCardList = new List<Tuple<int, int>>(new Tuple<int, int>[3]);
            rewardsTier.Update(tierPickedSlotCardList);
        }

    }
    
    /// <summary>
    /// Returns the last ordered tier of the first cycle found with Index 0, or null when none
    /// exists or it has no tiers.
    /// </summary>
    private static DailyQuestRewardsTier GetSpecialRewardTier() {
        DailyQuestRewardsTier specialRewardTier = null;
        foreach (DailyQuestRewardsCycle rewardsCycle in rewardCycles.Values) {
            if (rewardsCycle.Index == 0) {
                //special award is in last reward tier of first reward cycle
                if (rewardsCycle.OrderedTiers.Count > 0) {
                    specialRewardTier = rewardsCycle.OrderedTiers[rewardsCycle.OrderedTiers.Count - 1];
                }
                break;
            }
        }
        return specialRewardTier;
    }
    /// <summary>
    /// Asks every collection for its next quest, one per DailyQuestType value, skipping types
    /// without a collection.
    /// </summary>
    private static void SetNextQuestsCycle() {
        //for each daily quest type ask for next collection to play as daily quest
        foreach (DailyQuestType dailyQuestType in Enum.GetValues(typeof(DailyQuestType))) {
            DailyQuestCollection coll = GetDailyQuestCollection(dailyQuestType);
            if (coll != null) {
                coll.ChangeQuest();
            }
        }
    }
    #endregion

    #region Creating random collection

    /// <summary>
    /// Builds cycles keyed 0 to collectionsCount-1, each 30 days long (1000*60*60*24*30 ms). The
    /// counter is decremented before the test, so rotableCount 3 gives two rotable cycles followed
    /// by non-rotable ones.
    /// </summary>
    private static Dictionary<int, DailyQuestRewardsCycle> CreateRandomRewardCycles(int collectionsCount, int tiersPerCollection = 5, int rotableCount = 0) {
        Dictionary<int, DailyQuestRewardsCycle> result = new Dictionary<int, DailyQuestRewardsCycle>();
        for (int i = 0; i < collectionsCount; i++) {
            bool isRotable = (--rotableCount) > 0;
            DailyQuestRewardsCycle rewardsCycle = DailyQuestRewardsCycle.CreateRandomRewardCycle(tiersPerCollection, isRotable, 1000.0 * 60 * 60 * 24 * 30);
            result.Add(i, rewardsCycle);
        }
        return result;
    }

    /// <summary>
    /// Easy and Normal have their own groups; every other type maps to the hard group.
    /// </summary>
    public static QuestGroup GetQuestGroupForDailyQuestType(DailyQuestType dailyQuestType) {
        if (dailyQuestType == DailyQuestType.Easy) {
            return QuestGroup.DailyQuestEasy;
        }
        else if (dailyQuestType == DailyQuestType.Normal) {
            return QuestGroup.DailyQuestNormal;
        }
        return QuestGroup.DailyQuestHard;
    }

    /// <summary>
    /// Inverse mapping: any group other than easy or normal maps to Hard.
    /// </summary>
    public static DailyQuestType GetDailyQuestTypeForQuestGroup(QuestGroup questGroup) {
        if (questGroup == QuestGroup.DailyQuestEasy) {
            return DailyQuestType.Easy;
        }
        else if (questGroup == QuestGroup.DailyQuestNormal) {
            return DailyQuestType.Normal;
        }
        else {
            return DailyQuestType.Hard;
        }
    }

    /// <summary>
    /// Creates one random collection for each DailyQuestType value; the int overload of
    /// Random.Range excludes its maximum, so the default gives 0 to 9 quests.
    /// </summary>
    public static List<DailyQuestCollection> GetRandomDailyQuestCollections(int minQuests = 0, int maxQuests = 10) {
        List<DailyQuestCollection> dailyQuestCollections = new List<DailyQuestCollection>();
        foreach (DailyQuestType dailyQuestType in Enum.GetValues(typeof(DailyQuestType))) {
            DailyQuestCollection dailyQuestCollection = GetRandomDailyQuestCollection((int)UnityEngine.Random.Range(minQuests, maxQuests), false);
            dailyQuestCollection.Type = dailyQuestType;
            dailyQuestCollections.Add(dailyQuestCollection);
        }
        return dailyQuestCollections;
    }

    /// <summary>
    /// Retypes each generated quest with a random daily quest type, then sets 1 to 3 points and 1
    /// to 9 gold, since Random.Range with ints excludes the upper bound.
    /// </summary>
    public static DailyQuestCollection GetRandomDailyQuestCollection(int questsNum, bool randomizeQuestsNum = false) {

        QuestCollection questCollection = QuestInterface.CreateRandomCollection(questsNum, randomizeQuestsNum);
        List<QuestType> dailyQuestTypes = GetDailyQuestTypes();
        foreach (QuestData questData in questCollection.GetQuestsList()) {
            //give it daily quest type
            questData.Type = dailyQuestTypes[UnityEngine.Random.Range(0, dailyQuestTypes.Count)];
        }
        DailyQuestCollection dailyQuestCollection = new DailyQuestCollection();
        dailyQuestCollection.AddQuests(questCollection, false);

        dailyQuestCollection.Points = UnityEngine.Random.Range(1, 4);
        dailyQuestCollection.CurrencyValue = UnityEngine.Random.Range(1, 10);
        dailyQuestCollection.CurrencyType = BoosterData.CurrencyType.Gold;
        return dailyQuestCollection;
    }

    /// <summary>
    /// Fixed list of the eight quest types used for randomly generated daily quests; a new list is
    /// built on every call.
    /// </summary>
    public static List<QuestType> GetDailyQuestTypes() {
        return new List<QuestType>(new QuestType[]{
            QuestType.EnterDailyTaskFirstTime,
            QuestType.WatchAdInDiamondsShop,
            QuestType.OpenRulebook,
            QuestType.EnterMenuTab,
            QuestType.EarnXGold,
            QuestType.UseXCardsOfColor,
            QuestType.UseSkillXTimes,
            QuestType.KillXOpponentCardsOfColor,
        });
    }
    #endregion
    
    #endregion
    
}
