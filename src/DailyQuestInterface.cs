/*
 * Static controller for the daily quest system. It runs a fixed 24-hour quest cycle and a separate
 * rewards cycle whose tiers pay out as the player's claimed quest points rise. Both cycles are
 * anchored to begin times stored on UserInterface.CurrentUser and measured on SmartfoxScheduler's
 * synchronized clock. Reward cycle templates are registered through AddRewardCycle, and the active
 * one is held as a clone whose tier flags UpdateRewardsCycle recomputes after every claim or pick.
 * Scheduler tasks fire OnTimerEnd, which resets the expired cycle, re-arms the timers and raises
 * OnDailyQuestEvent. Most state-changing calls wait for time synchronization, change the user,
 * then push it to the server through PlayerInfoSynchronizer.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Manages the process of making daily quests. You can use the OnDailyQuestEvent to get notified when the time is up.
/// 
/// The implementation details of the flow :
/// 
/// Quests :
/// The quests have 3 progress bars, with various rewards. Daily quests start when the FTL is complete and reset every day at server's time.
/// 
/// When the quest timer expires, the player can claim the progress bar rewards and select new quests.
/// 
/// Rewards :
/// The rewards cycle is started when the FTL is complete. When the rewards cycle expires, a new one is automatically selected.
/// 
/// Daily Quests no longer claimable at the reset and must be claimed at the rewards claim. if autoClaimDailyQuestsAtRewardsClaim=true
/// </summary>
/// 
public class DailyQuestInterface 
{
    /// <summary>
    /// Signature of OnDailyQuestEvent handlers; they receive which cycle ended: quests, rewards or
    /// both.
    /// </summary>
    public delegate void DailyQuestEventDelegate(DailyQuestCycleEvent dailyQuestEvent);
    /// <summary>
    /// Determines how long a daily quests cycle lasts.
    /// </summary>
    public static double DailyQuestCycleDurationMs = 8.64E+07; // Every 24 hours

    
    /// <summary>
    /// Reward cycle templates keyed by Id, filled by AddRewardCycle. The active cycle is a Clone of
    /// one of these, so tier state written during play normally lands on the clone.
    /// </summary>
    private static Dictionary<int, DailyQuestRewardsCycle> rewardCycles = new Dictionary<int, DailyQuestRewardsCycle>(); // id-> data
    /// <summary>
    /// The same cycles as rewardCycles, in the order AddRewardCycle first saw each Id.
    /// GetNextRewardCycleId takes non-rotatable cycles in this order.
    /// </summary>
    private static List<DailyQuestRewardsCycle> rewardCyclesInEditorOrder = new List<DailyQuestRewardsCycle>();
    /// <summary>
    /// Str type of method called by the timer when the quests are done.
    /// </summary>
    public const string QUEST_CYCLE_END_TASK_ID = "quest_cycle_end";
    /// <summary>
    /// Str type of method called by the timer when the rewards cycle end, but the quest cycle is still valid.
    /// </summary>
    public const string REWARDS_CYCLE_END_TASK_ID = "rewards_cycle_end";
    /// <summary>
    /// Str type of method called by the timer when the rewards cycle end and also the quest cycle.
    /// </summary>
    public const string QUEST_AND_REWARDS_CYCLE_END_TASK_ID = "quest_and_rewards_cycle_end";

    /// <summary>
    /// Payload key/value pairs that mark each local reminder. A later CancelScheduledNotification
    /// with the same payload targets that reminder before it is booked again.
    /// </summary>
    private const string DAILY_QUEST_REWARD_CYCLE_END_PUSH_KEY = "daily_push_key";
    private const string DAILY_QUEST_REWARD_CYCLE_END_PUSH_VALUE = "daily_push_value";

    private const string DAILY_QUEST_24H_CYCLE_END_PUSH_KEY = "daily_24h_cycle_end_push_key";
    private const string DAILY_QUEST_24H_CYCLE_END_PUSH_VALUE = "daily_24h_cycle_end_push_value";

    private const string DAILY_QUEST_24H_CYCLE_END_EXTRA_PUSH_KEY = "daily_24h_cycle_end_extra_push_key";
    private const string DAILY_QUEST_24H_CYCLE_END_EXTRA_PUSH_VALUE = "daily_24h_cycle_end_extra_push_value";
    /// <summary>
    /// Number of follow-up reminders ScheduleExtraLocalNotificationsQuestCycleEnd books, one per
    /// extra 24-hour cycle after the current quest cycle ends.
    /// </summary>
    private const int DAILY_QUEST_CYCLE_END_EXTRA_LOCAL_NOTIF_COUNT = 2;
    
    /// <summary>
    /// Ids used with NotificationCenter for the in-game notices. The quest-end one is cancelled
    /// when a combined quest-and-rewards end is scheduled.
    /// </summary>
    public const string DAILY_QUEST_END_TASK_ID = "daily_quest_end_notif_task_id";
    public const string DAILY_QUEST_REWARD_CYCLE_END_TASK_ID = "daily_quest_reward_cycle_notif_id";

    /// <summary>
    /// Sentinel for "no reward cycle". GetNextRewardCycleId returns it, and ClaimRewardCycleId is
    /// set to it once pending rewards are paid.
    /// </summary>
    public const int UNDEFINED_INT = -1;
    /// <summary>
    /// Raised by OnTimerEnd after the expired cycle has been reset and the timers re-armed, so
    /// handlers already see the new cycle state.
    /// </summary>
    public static DailyQuestEventDelegate OnDailyQuestEvent;

    /// <summary>
    /// Clone of the active cycle's template. GetCurrentRewardsCycle loads it lazily, and
    /// SetNextRewardsCycle or AddRewardCycle replace it.
    /// </summary>
    private static DailyQuestRewardsCycle currentRewardsCycle = null;  

    /// <summary>
    /// Gets the number of claimed points for the daily quests in the current user.
    /// </summary>
    public static int PointsClaimed
    {
        get
        {
            // Running points total for the current rewards cycle. ClaimDailyQuest adds to it, and
            // the rewards reset zeroes it, possibly deferred until pending rewards are claimed.
            return UserInterface.CurrentUser.PointsClaimedForDailyQuests;
        }        
    }

     /// <summary>
    /// Determines whether the system quest is started.
    /// </summary>
    /// <value><c>true</c> if the system quest is started; otherwise, <c>false</c>.</value>
    public static bool IsDailyQuestsStarted {
		get {
			return UserInterface.CurrentUser.IsDailyQuestsStarted;
		}
	}
   
    /// <summary>
    /// Resets all the daily quest and reward cycle timers
    /// </summary>
    public static void Reset()
    {
        // Re-arms the scheduler tasks and notifications from the stored begin times; does nothing
        // before the quests have been started.
        InitTimers();
    }

    /// <summary>
    /// When true, pending rewards from an ended cycle also cause every completed, unclaimed daily
    /// quest to be claimed in ClaimPreviousCurrencyAndRewards, even when no currency flag is set.
    /// </summary>
    private static bool autoClaimDailyQuestsAtRewardsClaim = true;
    /// <summary>
    /// Initiates the daily quests, at the FTL moment.
    /// </summary>
    public static void InitDailyQuestsFirstTime(ActionDelegate onFinish=null,bool synchronize=true)
    {
        // Runs once per user. Later calls see IsDailyQuestsStarted and return without calling
        // onFinish.
        if (!IsDailyQuestsStarted)
        {
            CallWithSynchronizedTime(()=>{ 
                CallWithPlayerInfoSynch(()=>{                    
                    // Both cycles begin at the same synchronized instant. If the first reward
                    // cycle also lasts 24 hours, the two end times match and InitTimers arms a
                    // single combined timer.
                    UserInterface.CurrentUser.DailyQuestsBeginTime = SmartfoxScheduler.Instance.GetSynchronizedTime();                    
                    UserInterface.CurrentUser.RewardCycleBeginTime = SmartfoxScheduler.Instance.GetSynchronizedTime();                    
                    UserInterface.CurrentUser.IsDailyQuestsStarted = true;
                    // The reward cycle must be picked before InitTimers, because the rewards end
                    // time comes from the current cycle's DurationInMs.
                    SetNextRewardsCycle();                    
                    InitTimers();                    
                },onFinish,synchronize);
                
            });
         
        }

    }
    /// <summary>
    /// Gets the current daily quests.
    /// </summary>
    /// <returns>The current daily quest.</returns>
    public static List<DailyQuestData> GetCurrentDailyQuests()
    {
        // Always in Easy, Normal, Hard order. A type whose collection is missing or has no current
        // quest is left out, so the list holds zero to three entries.
        List<DailyQuestData> quests = new List<DailyQuestData>();
        
        DailyQuestData easyQuest = GetCurrentDailyQuest(DailyQuestType.Easy);
        if (easyQuest != null)
        {
            quests.Add(easyQuest);
        }

        DailyQuestData normalQuest = GetCurrentDailyQuest(DailyQuestType.Normal);
        if (normalQuest != null)
        {
            quests.Add(normalQuest);
        }

        DailyQuestData hardQuest = GetCurrentDailyQuest(DailyQuestType.Hard);
        if (hardQuest != null)
        {
            quests.Add(hardQuest);
        }

        return quests;

    }

    /// <summary>
    /// Gets the current daily quest for quest type specified. 
    /// </summary>
    /// <returns>The current daily quest for the quest type.</returns>
    /// <param name="dailyQuestType">Daily quest type.</param>
    public static DailyQuestData GetCurrentDailyQuest(DailyQuestType dailyQuestType)
    {
        // Looks up the quest group's collection through QuestInterface; the cast yields null when
        // that collection is not a DailyQuestCollection.
        DailyQuestCollection collection = GetDailyQuestCollection(dailyQuestType);
        if (collection != null)
        {
            return collection.GetCurrentQuest();
        }
        return null;
    }

    /// <summary>
    /// Registeres the reward cycle. Called at loading by the daily quest tank.
    /// </summary>
    /// <param name="rewardCycle">Reward cycle.</param>
    public static void AddRewardCycle(DailyQuestRewardsCycle rewardCycle)
    {
        // Re-registering an Id replaces the template in place. That keeps its position in editor
        // order, and thus its place in the non-rotatable sequence.
        if (rewardCycles.ContainsKey(rewardCycle.Id))
        {
            for(int i=0;i<rewardCyclesInEditorOrder.Count; i++)
            {
                if (rewardCyclesInEditorOrder[i].Id == rewardCycle.Id)
                {
                    rewardCyclesInEditorOrder[i] = rewardCycle;
                    break;
                }
            }
            // If the replaced template is the active one, the active clone is rebuilt from the new
            // data and its tier flags are recomputed right away.
            if (currentRewardsCycle != null && currentRewardsCycle.Id == rewardCycle.Id)
            {
                currentRewardsCycle = rewardCycle.Clone();
                UpdateRewardsCycle();
            }
            
           
        }
        else
            rewardCyclesInEditorOrder.Add(rewardCycle);
        // Stored in both cases, for a new Id and for a replacement.
        rewardCycles[rewardCycle.Id] = rewardCycle;
    }

    /// <summary>
    /// Gets the current reward cycle.
    /// </summary>
    /// <returns>The current reward cycle.</returns>
    public static DailyQuestRewardsCycle GetCurrentRewardsCycle()
    {
        // Lazy load: the first call after the user loads clones the template whose Id the user has
        // saved. It stays null if that Id is UNDEFINED_INT or not registered.
        if(currentRewardsCycle==null && UserInterface.CurrentUser!=null && UserInterface.CurrentUser.CurrentRewardCycleId!=-1 && rewardCycles.ContainsKey(UserInterface.CurrentUser.CurrentRewardCycleId))            
        {
            currentRewardsCycle = rewardCycles[UserInterface.CurrentUser.CurrentRewardCycleId].Clone();            
        }

        return currentRewardsCycle;
    }

    
    /// <summary>
    /// Gets the daily quests reward cycle by identifier.
    /// </summary>
    /// <returns>The daily quest rewards cycle by identifier.</returns>
    /// <param name="id">Identifier.</param>
    public static DailyQuestRewardsCycle GetDailyQuestRewardsCycleById(int id)
    {
        // Returns the registered template itself rather than a clone; null for unknown Ids.
        if (rewardCycles.ContainsKey(id))
        {
            return rewardCycles[id];
        }
        return null;

    }

    /// <summary>
    /// Determines whether is there any reward to be claimed.
    /// </summary>
    /// <returns><c>true</c> if is award data for claim; otherwise, <c>false</c>.</returns>
    public static bool IsAwardDataForClaim()
    {
        // Set by ResetRewardsCycle when a cycle ended with unclaimed tier awards; cleared by
        // ClaimCurrencyAndRewards.
        return UserInterface.CurrentUser.IsRewardsToClaim;
    }



    /// <summary>
    /// Determines whether is claim needed, by cehecking different progress bars.
    /// </summary>
    /// <returns><c>true</c> if is claim needed; otherwise, <c>false</c>.</returns>
    public static bool IsClaimNeeded()
    {
        // Reads the flags stored at cycle end, not the live quest state, so completed quests in a
        // running cycle don't make this true.
        return UserInterface.CurrentUser.IsCurrencyToClaim || UserInterface.CurrentUser.IsRewardsToClaim;
    }

    /// <summary>
    /// Determines whether there currency to be claimed.
    /// </summary>
    /// <returns><c>true</c> if is currency waiting for claim; otherwise, <c>false</c>.</returns>
    public static bool IsCurrencyWaitingForClaim()
    {
        int gold, diamonds;
        // A live check: sums the currency of quests that are completed and not yet claimed.
        GetCurrencyToClaim(out gold, out diamonds);
        return (gold > 0 || diamonds > 0);
    }
    /// <summary>
    /// Gets the currency that must be claimed.
    /// </summary>
    /// <param name="gold">Gold.</param>
    /// <param name="diamonds">Diamonds.</param>
    public static void GetCurrencyToClaim(out int gold, out int diamonds)
    {
        // Example: Easy pays 5 gold and is completed but unclaimed; Normal pays 2 diamonds and is
        // already claimed; Hard pays 10 gold and is not completed. The result is gold 5, diamonds
        // 0. Quests paying any other currency type add nothing.
        gold = diamonds = 0;
        List<DailyQuestData> quests = GetCurrentDailyQuests();
        for(int i=0;i<quests.Count;i++)
        {
            DailyQuestData q = quests[i];
            if(q.IsCompleted() && !q.IsClaimed())
            {
                gold += q.CurrencyType == PurchaseCurrency.Gold ? q.CurrencyValue : 0;
                diamonds += q.CurrencyType == PurchaseCurrency.Diamonds ? q.CurrencyValue : 0;
            }
        }
    }

    /// <summary>
    /// Gets the points to claim, ie the points completed.
    /// </summary>
    /// <returns>The points to claim.</returns>
    public static int GetPointsToClaim()
    {
        // Uses the same selection as GetCurrencyToClaim. Example: quests worth 1, 2 and 3 points,
        // with only the first two completed and unclaimed, give 3.
        int points = 0;
        List<DailyQuestData> quests = GetCurrentDailyQuests();
        for (int i = 0; i < quests.Count; i++)
        {
            DailyQuestData q = quests[i];
            if (q.IsCompleted() && !q.IsClaimed())
            {
                points += q.Points;
            }
        }
        return points;
    }

    /// <summary>
    /// Gets the awards you will get by claiming based on the completed points.
    /// </summary>
    /// <returns>The award that must be claimed.</returns>
    /// <param name="pointsClaimed">Points claimed.</param>
    public static AwardData GetAwardDataForClaim(int pointsClaimed)
    {
        // Uses the active cycle and the user's claimed tier indices; GetRewardsToClaim decides
        // which tiers qualify.
        return GetAwardDataForClaim(GetCurrentRewardsCycle(), pointsClaimed, UserInterface.CurrentUser.RewardTiersClaimed);
    }

    /// <summary>
    /// Claims the awards and currency that must be claimed.
    /// </summary>
    public static void ClaimCurrencyAndRewards(ActionDelegate onFinish = null, bool synchronize = true)
    {
        // Order matters. Old quest currency and ended-cycle awards are paid first, from the
        // current quests and the stored ClaimRewardCycleId, before the quests are replaced and the
        // flags cleared.
        CallWithPlayerInfoSynch(() =>
        {
            ClaimPreviousCurrencyAndRewards();            
            if (UserInterface.CurrentUser.IsCurrencyToClaim)
            {
                // Quests kept across the reset because they still held currency are only swapped
                // for new ones here, after payment.
                SetNextQuestsCycle();
                UserInterface.CurrentUser.IsCurrencyToClaim = false;
            }
            if (UserInterface.CurrentUser.IsRewardsToClaim)
            {                
                // Recomputes tier flags now that ClaimPreviousCurrencyAndRewards has cleared the
                // claimed tiers and, if the reset was deferred, zeroed the points.
                UpdateRewardsCycle();
                UserInterface.CurrentUser.IsRewardsToClaim = false;
            }
            // Reminder texts depend on the new quest state, so they are rebuilt last.
            ScheduleLocalNotifications();
           
        }, onFinish, synchronize);
    }

    /// <summary>
    /// Claims a daily quest 
    /// </summary>
    /// <param name="dailyQuestData">Daily quest data.</param>
    /// <param name="updateLocalNotifications">If set to <c>true</c> update local notifications.</param>
    /// <param name="onFinish">On finish.</param>
    /// <param name="synchronize">If set to <c>true</c> synchronize.</param>
    public static void ClaimDailyQuest(DailyQuestData dailyQuestData, bool updateLocalNotifications=false, ActionDelegate onFinish = null, bool synchronize = true)
    {
        // Guard: a quest that is already claimed or not yet completed is ignored, and onFinish is
        // not called.
        if (!dailyQuestData.IsClaimed() && dailyQuestData.IsCompleted())
        {
            // The claim runs only once server time is synchronized; until then nothing changes.
            CallWithSynchronizedTime(() =>
            {
                CallWithPlayerInfoSynch(() => {
                    

                    // Marks the underlying quest claimed first, so a second call stops at the
                    // guard.
                    dailyQuestData.GetQuestData().IsClaimed = true;

                    if (dailyQuestData.CurrencyType == PurchaseCurrency.Gold)
                    {
                        PurchaseFlow.AddGold(dailyQuestData.CurrencyValue, true);
                    }
                    else if (dailyQuestData.CurrencyType == PurchaseCurrency.Diamonds)
                    {
                        PurchaseFlow.AddDiamonds(dailyQuestData.CurrencyValue, true);
                    }
                    int tierIndexBeforeClaim = -1;
                    if(GetCurrentRewardsTier()!=null)
                    {
                        tierIndexBeforeClaim = GetCurrentRewardsTier().Index;
                    }
                    // Points feed the rewards cycle; UpdateRewardsCycle below re-evaluates which
                    // tiers the new total reaches.
                    UserInterface.CurrentUser.PointsClaimedForDailyQuests += dailyQuestData.Points;
                    
                    if(GetCurrentRewardsTier()!=null && tierIndexBeforeClaim!=GetCurrentRewardsTier().Index)
                    {
                        SwrveEventsDictionary.TAVERN_DAILY_QUESTS_MILESTONE_REACHED.post(
                            new Tuple<string, string>("tier", GetCurrentRewardsTier().Index.ToString()),
                            new Tuple<string, string>("cycle", GetCurrentRewardsCycle().Id.ToString())
                        );
                    }
                    UpdateRewardsCycle();

                    // Bulk claims pass false here and reschedule reminders once at the end
                    // instead.
                    if (updateLocalNotifications)
                        ScheduleLocalNotifications();
                }, onFinish, synchronize);
            });
            
          
                        
        }
    }

    /// <summary>
    /// Pick cards and Claims the rewards tier.
    /// </summary>
    /// <param name="rewardsTier">Rewards tier.</param>
    /// <param name="onFinish">On finish.</param>
    /// <param name="synchronize">If set to <c>true</c> synchronize.</param>
    public static void ClaimRewardsTier(DailyQuestRewardsTier rewardsTier, ActionDelegate onFinish = null, bool synchronize = true, bool showPickCardsWindow = false, ActionDelegate afterWindows = null)
    {
        // Guard on the tier's flags, which UpdateRewardsCycle keeps current. A claimed tier, or
        // one not yet claimable, is ignored.
        if (!rewardsTier.IsClaimed && rewardsTier.CanBeClaimed)
        {
            CallWithSynchronizedTime(() =>
            {
                {
                    CallWithPlayerInfoSynch(() => {
                        // A fresh AwardData built from the tier's AwardsList; card picks are
                        // written into these awards before they are granted.
                        AwardData awardData = new AwardData(rewardsTier.AwardsList.ToArray());
                        if (showPickCardsWindow)
                        {
                            // The card pick window walks the awards from index 0. Awards are
                            // granted and tier flags refreshed only when the walk passes the last
                            // award, and afterWindows runs after that.
                            ShouldOpenCardPickWindow(awardData, 0, rewardsTier, () =>
                            {
                                ClaimRewardsTierAwards(rewardsTier, awardData);
                                UpdateRewardsCycle();
                                // Granted after the windows, so the profile is stored again.
                                if (synchronize)
                                {
                                    PlayerInfoSynchronizer.Synchronize((ActionDelegate)null);
                                }
                                if(afterWindows!=null)
                                {
                                    afterWindows.Invoke();
                                }
                            });
                        }
                        else
                        {
                            // Without the window, CardPick awards are granted with their
                            // parameters as they stand.
                            ClaimRewardsTierAwards(rewardsTier, awardData);
                            UpdateRewardsCycle();
                        }
                      
                    }, onFinish, synchronize);
                }
            });
         
        }
    }

    /// <summary>
    /// Gets the reward cycle end time.
    /// </summary>
    /// <returns>The reward cycle end time.= reward cycle begin time + duration in ms</returns>
    public static DateTime GetRewardCycleEndTime()
    {
        // Without an active cycle this stays DateTime's default value.
        DateTime rewardCycleEndTime = new DateTime();
        DailyQuestRewardsCycle cycle = GetCurrentRewardsCycle();
        if (cycle!=null)
        {            
            // Example: a begin of 10:00 and a DurationInMs of 1.728E+08 give an end 48 hours
            // later, at 10:00 two days on.
            rewardCycleEndTime = UserInterface.CurrentUser.RewardCycleBeginTime.AddMilliseconds(cycle.DurationInMs);
        }
        return rewardCycleEndTime;
    }

    /// <summary>
    /// Gets the quests cycle end time. = quest cycle begin time + duration in ms.
    /// </summary>
    /// <returns>The quests cycle end time.</returns>
    public static DateTime GetQuestsCycleEndTime()
    {
        // Always exactly DailyQuestCycleDurationMs after the stored begin time.
        DateTime questsCycleEndTime = UserInterface.CurrentUser.DailyQuestsBeginTime.AddMilliseconds(DailyQuestInterface.DailyQuestCycleDurationMs);
        return questsCycleEndTime;
    }

    /// <summary>
    /// Resets the daily quests cycle, and depending on the state of the progress bars, if there is currency to be clamed, the current quests remain the same.
    /// Called at the end of the quests cycle.
    /// </summary>
    public static void ResetDailyQuestsCycle(ActionDelegate onFinish = null, bool synchronize = true)
    {
        CallWithSynchronizedTime(() => {
            CallWithPlayerInfoSynch(() => {

                // Quests whose currency is still unpaid are kept, and the flag makes
                // ClaimCurrencyAndRewards pay and replace them later. Otherwise new quests are
                // chosen now.
                UserInterface.CurrentUser.IsCurrencyToClaim = IsCurrencyWaitingForClaim();
                int gold, diamonds;
                GetCurrencyToClaim(out gold, out diamonds);
                if (!UserInterface.CurrentUser.IsCurrencyToClaim)
                {
                    SetNextQuestsCycle();
                    
                }

                DateTime questsCycleEndTime = GetQuestsCycleEndTime();
                DateTime now = SmartfoxScheduler.Instance.GetSynchronizedTime();
                // When the cycle ended in the past, for example while the app was closed, the
                // begin time moves to the start of the cycle containing now. This keeps cycle
                // boundaries on the original 24-hour grid. If the end is still ahead, the begin
                // time is left unchanged.
                if (questsCycleEndTime < SmartfoxScheduler.Instance.GetSynchronizedTime())
                {
                    DateTime newBeginTime = GetBeginTimeForCycle(questsCycleEndTime, SmartfoxScheduler.Instance.GetSynchronizedTime(), DailyQuestCycleDurationMs);
                    UserInterface.CurrentUser.DailyQuestsBeginTime =  newBeginTime;
                }

            }, onFinish, synchronize);

        });

    }
    /// <summary>
    /// Resets the reward cycle, and depending on the state of the progress bars, if there is awards to be clamed, the beginning of the cylce remains the same, and awards remain the same.
    /// Called at the end of the rewards cycle.
    /// </summary>
    public static void ResetRewardsCycle(ActionDelegate onFinish = null, bool synchronize = true)
    {
        CallWithSynchronizedTime(() => {
            CallWithPlayerInfoSynch(() => {
                
                // Taken before SetNextRewardsCycle replaces the active cycle, so it is the end of
                // the cycle that just ran.
                DateTime rewardsEndTime = GetRewardCycleEndTime();
                if (GetCurrentRewardsCycle() != null)
                {
                    // Also counts points of completed but unclaimed quests, so tiers those quests
                    // would reach count as pending too.
                    int pointsClaimed = PointsClaimed + GetPointsToClaim();
                    AwardData awards = GetAwardDataForClaim(pointsClaimed);

                    // Only the first time: if rewards are already pending from an earlier cycle,
                    // ClaimRewardCycleId keeps that cycle's Id.
                    if (awards.Awards.Count > 0 && !UserInterface.CurrentUser.IsRewardsToClaim)
                    {
                        UserInterface.CurrentUser.IsRewardsToClaim = true;
                        UserInterface.CurrentUser.ClaimRewardCycleId = UserInterface.CurrentUser.CurrentRewardCycleId;
                    }

                    // While rewards are pending, their points are still needed to claim them, so
                    // zeroing is deferred to ClaimPreviousCurrencyAndRewards.
                    if (UserInterface.CurrentUser.IsRewardsToClaim)
                    {
                        UserInterface.CurrentUser.ShouldResetPointsClaimed = true;
                    }
                    else
                    {
                        // With no rewards pending, the finished cycle is reported through
                        // KinesisWrapper. Points and claimed tiers are then cleared for the next
                        // cycle.
                        KinesisWrapper.post(DailyTaskMessageHelperForKinesis.prepareMessage(UserInterface.CurrentUser.CurrentRewardCycleId, pointsClaimed));
                        UserInterface.CurrentUser.PointsClaimedForDailyQuests = 0;
                        UserInterface.CurrentUser.ShouldResetPointsClaimed = false;
                        ClearRewardsCycleAfterReset();
                    }                    
                }
                else
                {
                    // With no active cycle, the stored begin time serves as the previous end for
                    // the realignment below.
                    rewardsEndTime = UserInterface.CurrentUser.RewardCycleBeginTime;
                }

                // The next cycle is picked whether or not rewards are pending; pending ones are
                // paid later through ClaimRewardCycleId.
                SetNextRewardsCycle();
                // Realigns using the new cycle's duration. Example: old end 10:00, now 13:30 the
                // same day, new duration 1 hour. That is 3.5 hours passed and a 0.5-hour
                // remainder, so the new begin is 13:00 and the cycle ends at 14:00.
                if (GetCurrentRewardsCycle() != null && rewardsEndTime < SmartfoxScheduler.Instance.GetSynchronizedTime())
                {
                    double cycleDurationMs = GetCurrentRewardsCycle().DurationInMs;
                    DateTime newBeginTime = GetBeginTimeForCycle(rewardsEndTime, SmartfoxScheduler.Instance.GetSynchronizedTime(), cycleDurationMs);
                    UserInterface.CurrentUser.RewardCycleBeginTime = newBeginTime;
                }
            },onFinish,synchronize);
        });
    }

    /// <summary>
    /// Gets the begin time for a cycle, considering the fact that +several cycles have already passed, considering that they are looped.
    /// </summary>
    /// <returns>The begin time for cycle.</returns>
    /// <param name="previousCycleEndTime">Previous cycle end time.</param>
    /// <param name="now">Now.</param>
    /// <param name="cycleDurationMs">Cycle duration ms.</param>
    private static DateTime GetBeginTimeForCycle(DateTime previousCycleEndTime, DateTime now, double cycleDurationMs)
    {
        // Treats cycles as running back to back and subtracts the time already spent in the
        // current one from now. Example: previous end 10:00, now 13:30, duration 24 hours gives a
        // 3.5-hour remainder and a begin of 10:00, the previous end itself. Callers call this only
        // when the previous end is before now, so msPassed is positive.
        double msPassed = (now - previousCycleEndTime).TotalMilliseconds;
        double remainingTime = msPassed % cycleDurationMs;
        DateTime begin = now.Subtract(TimeSpan.FromMilliseconds(remainingTime));

        return begin;
    }

    /// <summary>
    /// Inits the timers. If both timers are batched, it sets a QuestAndRewardsCycleEnd timer, otherwise it separates the timers.
    /// </summary>
    public static void InitTimers()
    {
        if (IsDailyQuestsStarted)
        {
            // If the two ends fall within 2 seconds of each other, they share one combined task
            // and one reset pass.
            bool batched = CheckEndTimesAreTheSame(GetQuestsCycleEndTime(), GetRewardCycleEndTime());
            if (batched)
            {
                ResetQuestAndRewardsCycleTimer();
            }
            else
            {
                ResetQuestCycleTimer();
                ResetRewardsCycleTimer();
            }
            // Tier flags depend on the user's saved points and claims, so they are refreshed along
            // with the timers.
            UpdateRewardsCycle();
        }     

    }

    /// <summary>
    /// Remainings the quests to complete.
    /// </summary>
    /// <returns>The quests to complete.</returns>
    public static int RemainingQuestsToComplete()
    {
        // Counts quests not yet completed; gives 0 when there are no quests.
        int remaining = 0;
        List<DailyQuestData> quests = GetCurrentDailyQuests();
        for (int i = 0; i < quests.Count; i++)
        {
            if (!quests[i].IsCompleted())
            {
                remaining++;
            }
        }
        return remaining;
    }

    public static void SetPickedCardId(DailyQuestRewardsTier rewardsTier, int slotIndex, int cardId, ActionDelegate onFinish=null, bool synchronize=true)
    {
        // A null tier, or a slot without a pickable card, is ignored without calling onFinish.
        if (rewardsTier != null)
        {
            List<Tuple<int, int>> thresholdSlotList;
            // Each tier has a list of three slots, each holding an (award id, picked card id) pair
            // or null. A tier never touched starts with three empty slots.
            if (UserInterface.CurrentUser.TierPickedCardIds.ContainsKey(rewardsTier.Id))
                thresholdSlotList = UserInterface.CurrentUser.TierPickedCardIds[rewardsTier.Id];
            else
                thresholdSlotList = new List<Tuple<int, int>>(new Tuple<int, int>[3]);
            if (rewardsTier.HasPickableCardOnSlot(slotIndex))
            {


                CallWithPlayerInfoSynch(() => {
             
                    // The slot records which award the card belongs to, so tier.Update can pair
                    // the card with the right award.
                    int thresholdAwardId = rewardsTier.AwardIds[slotIndex];
                    Tuple<int, int> thresholdAwrdIdCardId = new Tuple<int, int>(thresholdAwardId, cardId);

                    thresholdSlotList[slotIndex]  = thresholdAwrdIdCardId;
                    UserInterface.CurrentUser.TierPickedCardIds[rewardsTier.Id] = thresholdSlotList;
                    // Pushes the new pick into the active cycle's tier through UpdateRewardsTier.
                    UpdateRewardsCycle();
                 

                }, onFinish, synchronize);
            }
        }
    }

    /// <summary>
    /// Prints the all available Daily Quests and Rewards info.
    /// </summary>
    public static void PrintAll()
    {
        // Debug dump of the flags, the active cycle, every registered template and the current
        // quests.
        Debug.Log("--- Daily Quests info specialRewardClaimed:" + UserInterface.CurrentUser.HasClaimedSpecialDailyQuestReward + " claimNeeded:" + IsClaimNeeded() + " PointsClaimed:" + DailyQuestInterface.PointsClaimed);
        Debug.Log("--- Rewards ---");
        Debug.Log("Current cycle id:" + UserInterface.CurrentUser.CurrentRewardCycleId + " cycle:" + DailyQuestInterface.GetCurrentRewardsCycle());
        foreach (int key in rewardCycles.Keys)
        {
            Debug.Log("Cycle:" + rewardCycles[key]);
        }
        Debug.Log("--- Daily Quests ---");
        List<DailyQuestData> quests = GetCurrentDailyQuests();
        foreach (DailyQuestData q in quests)
        {
            Debug.Log(q.ToString());
        }
    }

    /// <summary>
    /// Gets the list of cards that must be pre-loaded when the dailyquests-tank is loaded. 
    /// </summary>
    /// <returns>The cards to cache.</returns>
    public static List<CardData> GetCardsToCache()
    {
        List<CardData> cachedCards = new List<CardData>();
        // Walks every tier of the active cycle and collects the cards of awards whose type is
        // Card. CardPick awards contribute none, and the list is empty when no cycle is active.
        if (DailyQuestInterface.GetCurrentRewardsCycle() != null)
        {
            for (int tierCnt = 0; tierCnt < DailyQuestInterface.GetCurrentRewardsCycle().OrderedTiers.Count; tierCnt++)
            {
                for (int awardCnt = 0; awardCnt < DailyQuestInterface.GetCurrentRewardsCycle().OrderedTiers[tierCnt].AwardsList.Count; awardCnt++)
                {
                    // Works on a clone of each award.
                    Award awrd = DailyQuestInterface.GetCurrentRewardsCycle().OrderedTiers[tierCnt].AwardsList[awardCnt].Clone();
                    if (awrd.Type == AwardType.Card)
                    {
                        cachedCards.AddRange(awrd.GetCardFromReward());
                    }
                }
            }
        }
        return cachedCards;
    }

    /// <summary>
    /// Schedules the local notifications.
    /// </summary>
    public static void ScheduleLocalNotifications()
    {
        // Everything below waits for synchronized time, since reminder times are measured on the
        // server clock.
        CallWithSynchronizedTime(() => {

            List<DailyQuestData> quests = GetCurrentDailyQuests();
            int remaining = 0;
            int claimAvailable = 0;
            foreach (DailyQuestData q in quests)
            {
                if (!q.IsCompleted())
                {
                    remaining++;
                }
                else
                {
                    if (!q.IsClaimed())
                        claimAvailable++;
                }
            }

            // True only when there is at least one quest, and every quest is completed and
            // claimed.
            bool allQuestsComp = quests.Count > 0 && claimAvailable == 0 && remaining == 0;

            // The reminder fires DailyQuestLocalNotifOffsetS seconds before the quest cycle ends.
            DateTime questsEndTime = GetQuestsCycleEndTime().Subtract(TimeSpan.FromSeconds(BalanceInterface.GetCurrentBalance().DailyQuestLocalNotifOffsetS));

            // Unclaimed rewards take priority over incomplete quests. With no quests at all, no
            // branch runs and the existing cycle-end reminder is left as it was.
            if (claimAvailable > 0)
            {
                ScheduleLocalNotificationsQuestCycleEnd(questsEndTime, LanguageManager.Instance.Text[Sheet.Notifications, 6], LanguageManager.Instance.Text[Sheet.Notifications, 14]);
            }
            else if (remaining > 0)
            {
                // [X] is replaced by the offset in hours; for example, an offset of 7200 seconds
                // reads 2.
                string questsRemMsg = LanguageManager.Instance.Text[Sheet.Notifications, 12].Replace("[X]", (BalanceInterface.GetCurrentBalance().DailyQuestLocalNotifOffsetS / 3600).ToString());
                ScheduleLocalNotificationsQuestCycleEnd(questsEndTime, LanguageManager.Instance.Text[Sheet.Notifications, 6], questsRemMsg);
            }
            else if (allQuestsComp)
            {
                // When everything is done and the rewards cycle ends at the same moment, the quest
                // reminder is only cancelled and the rewards reminder covers that moment.
                // Otherwise the reminder fires at the cycle end itself, with no offset.
                if (CheckEndTimesAreTheSame(GetQuestsCycleEndTime(), GetRewardCycleEndTime()))
                {
                    ScheduleLocalNotificationsQuestCycleEnd(GetQuestsCycleEndTime(),string.Empty,string.Empty,true);
                }
                else
                    ScheduleLocalNotificationsQuestCycleEnd(GetQuestsCycleEndTime(), LanguageManager.Instance.Text[Sheet.Notifications, 6], LanguageManager.Instance.Text[Sheet.Notifications, 13]);
            }

            // These two are rebuilt on every call, whatever the quest state.
            ScheduleRewardEndLocalNotification(GetRewardCycleEndTime());
            ScheduleExtraLocalNotificationsQuestCycleEnd(GetQuestsCycleEndTime());
        });
    }
    /// <summary>
    /// Forgets which tiers were claimed and which cards were picked; called once a cycle's rewards
    /// are finished with.
    /// </summary>
    private static void ClearRewardsCycleAfterReset()
    {
        UserInterface.CurrentUser.RewardTiersClaimed.Clear();
        UserInterface.CurrentUser.TierPickedCardIds.Clear();
    }

    private static void ClaimRewardsTierAwards(DailyQuestRewardsTier rewardsTier, AwardData awrds)
    {
        // Awards are added first. The tier index is recorded only once, so repeated claims add no
        // duplicates to RewardTiersClaimed.
        RewardGiver.AddAwardsToPlayerInfo(awrds,true,false);
        if (!UserInterface.CurrentUser.RewardTiersClaimed.Contains(rewardsTier.Index))
        {
            UserInterface.CurrentUser.RewardTiersClaimed.Add(rewardsTier.Index);

        }
        // Once the special tier is claimed the flag stays true, so UpdateRewardsTier stops turning
        // last tiers into special ones.
        if (rewardsTier.IsSpecial)
        {
            UserInterface.CurrentUser.HasClaimedSpecialDailyQuestReward = rewardsTier.IsSpecial;
        }
        // Sets the flag on the object passed in. That may be the active clone or, when called from
        // ClaimPreviousCurrencyAndRewards, a registered template.
        rewardsTier.IsClaimed = true;

    }

    /// <summary>
    /// Recursive walk over awards from awardId upward, opening one window per CardPick award and
    /// moving on after each pick. onFinish runs once awardId passes the last award. If the window
    /// reports no card, the walk stops and onFinish is not called.
    /// </summary>
    private static void ShouldOpenCardPickWindow(AwardData awards, int awardId, DailyQuestRewardsTier rewardsTier, ActionDelegate onFinish )
    {
        if (awards.Awards.Count > awardId && awards.Awards[awardId].Type == AwardType.CardPick)
        {
            Award award = awards.Awards[awardId];
            // parameters[1] holds the card list id, and an optional parameters[2] holds a card to
            // highlight. The highlight falls back to the first card when that card is not in the
            // sorted list.
            int cardListId = award.parameters[1];
            CardsListData cardsListData = CardsListsInterface.GetCardListByID(cardListId);
            cardsListData.SortByRarityAndRisk();
            int highlightIndex = 0;
            if (award.parameters.Count > 2)
            {
                highlightIndex = cardsListData.cardsIds.IndexOf(award.parameters[2]);
                highlightIndex = (highlightIndex == -1) ? 0 : highlightIndex;
            }
            CardChooseWindow.ShowForDailyTask(new List<CardData>(cardsListData.GetCardsData(false)), CardChooseWindow.ButtonMode.Claim, highlightIndex, rewardsTier.Points, (choosenCard) =>
            {
                if (choosenCard != null)
                {
                    // The picked card id goes into parameters[2], replacing or appending, so the
                    // granted award carries the chosen card.
                    if (award.parameters.Count > 2)
                    {
                        awards.Awards[awardId].parameters[2] = choosenCard.Id;
                    }
                    else
                    {
                        awards.Awards[awardId].parameters.Add(choosenCard.Id);
                    }
               
                    KinesisWrapper.post(CardPickerMessageHelperForKinesis.prepareMessage(choosenCard, awardId));
                    // The award index doubles as the slot index passed to SetPickedCardId.
                    SetPickedCardId(rewardsTier, awardId, choosenCard.Id);
                    ShouldOpenCardPickWindow(awards, ++awardId, rewardsTier, onFinish);
                }

            });

        }
        else
        {
            // Non-CardPick awards are skipped; once awardId reaches the award count, the chain
            // ends.
            if (awards.Awards.Count <= awardId)
            {
                onFinish();
            }
            else
            {
                ShouldOpenCardPickWindow(awards, ++awardId, rewardsTier, onFinish);
            }
        }

    }
    /// <summary>
    /// Schedules the local notifications for the quests cycle end.
    /// </summary>
    /// <param name="notificationTime">Notification time.</param>
    private static void ScheduleLocalNotificationsQuestCycleEnd(DateTime notificationTime, string pushTitle, string pushMessage, bool cancelOnly=false)
    {
        // The same payload is used to cancel the previous reminder and to schedule the new one;
        // with cancelOnly, only the cancel happens.
        Hashtable payload = GetLocalNotificationPayload();
        payload[DAILY_QUEST_24H_CYCLE_END_PUSH_KEY] = DAILY_QUEST_24H_CYCLE_END_PUSH_VALUE;


        PushNotificationManager.Instance.CancelScheduledNotification(payload, PushNotificationManager.LocalNotifGroup.DontGroup);
        if(!cancelOnly)
            PushNotificationManager.Instance.ScheduleLocalNotificationWithSyncTime(notificationTime, pushTitle, pushMessage, payload, PushNotificationManager.LocalNotifGroup.DailyQuests);
    }

    private static void ScheduleExtraLocalNotificationsQuestCycleEnd(DateTime notificationTime)
    {
        // Each extra reminder carries a key suffixed with its index, so each one can be cancelled
        // and rebooked on its own.
        for (int i = 0; i < DAILY_QUEST_CYCLE_END_EXTRA_LOCAL_NOTIF_COUNT; i++)
        {
            Hashtable payload = GetLocalNotificationPayload();
            var sufix = "_" + i;
            payload[DAILY_QUEST_24H_CYCLE_END_EXTRA_PUSH_KEY + sufix] = DAILY_QUEST_24H_CYCLE_END_EXTRA_PUSH_VALUE + sufix;

            string pushTitle = LanguageManager.Instance.Text[Sheet.Notifications, 6];
            string pushMessage = LanguageManager.Instance.Text[Sheet.Notifications, 13];

            PushNotificationManager.Instance.CancelScheduledNotification(payload, PushNotificationManager.LocalNotifGroup.DontGroup);

            // Adds one cycle per iteration before scheduling, so with a count of 2 the reminders
            // land 24 and 48 hours after the time passed in.
            notificationTime = notificationTime.AddMilliseconds(DailyQuestCycleDurationMs);

            PushNotificationManager.Instance.ScheduleLocalNotificationWithSyncTime(notificationTime, pushTitle, pushMessage, payload, PushNotificationManager.LocalNotifGroup.DailyQuests);
        }
    }

    private static Hashtable GetLocalNotificationPayload()
    {
        // Every reminder payload carries the screen route to open on tap; callers add their own
        // identifying key.
        Hashtable payload = new Hashtable();
        var screenKey = "screen";
        var screenValue = "tavern" + '/' + "dailytasks";

        payload[screenKey] = screenValue;

        return payload;
    }
    /// <summary>
    /// Schedules the local notifications for the rewards cycle end.
    /// </summary>
    /// <param name="notificationTime">Notification time.</param>
    private static void ScheduleRewardEndLocalNotification(DateTime notificationTime)
    {
        Hashtable payload = GetLocalNotificationPayload();
        payload[DAILY_QUEST_REWARD_CYCLE_END_PUSH_KEY] = DAILY_QUEST_REWARD_CYCLE_END_PUSH_KEY;

        string pushTitle = LanguageManager.Instance.Text[Sheet.Notifications, 6];
        string pushMessage = LanguageManager.Instance.Text[Sheet.Notifications, 5];
        PushNotificationManager.Instance.CancelScheduledNotification(payload, PushNotificationManager.LocalNotifGroup.DontGroup);
        // Scheduled at the rewards cycle end itself, with no offset and outside the DailyQuests
        // group.
        PushNotificationManager.Instance.ScheduleLocalNotificationWithSyncTime(notificationTime, pushTitle, pushMessage, payload, PushNotificationManager.LocalNotifGroup.DontGroup);
    }
    private static AwardData GetAwardDataForClaim(DailyQuestRewardsCycle rewardsCycle, int pointsClaimed, List<int> claimedRewardTierIndices)
    {
        // Wraps the list from GetRewardsToClaim in an AwardData.
        return new AwardData(GetRewardsToClaim(rewardsCycle, pointsClaimed, claimedRewardTierIndices).ToArray());
    }

    private static void ResetQuestCycleTimer()
    {        
        // Each timer reset passes ResetTimer the task id, the event to raise and the matching end
        // time.
        ResetTimer(QUEST_CYCLE_END_TASK_ID, DailyQuestCycleEvent.QuestCycleEnd, GetQuestsCycleEndTime());
    }


    private static void ResetRewardsCycleTimer()
    {     
        ResetTimer(REWARDS_CYCLE_END_TASK_ID, DailyQuestCycleEvent.RewardsCycleEnd, GetRewardCycleEndTime());

    }

    private static void ResetQuestAndRewardsCycleTimer()
    {
        // The combined task replaces both single ones, so all three ids are cleared first.
        CancelTimerTasks();        
        ResetTimer(QUEST_AND_REWARDS_CYCLE_END_TASK_ID, DailyQuestCycleEvent.QuestAndRewardsCycleEnd, GetQuestsCycleEndTime());
    }

    private static void ResetTimer(string taskId, DailyQuestCycleEvent eventOnEnd, DateTime endTime)
    {
        // Cancelling by id first keeps one pending task per id when timers are re-armed.
        SmartfoxScheduler.Instance.Cancel(taskId);

        // The task is added once time is synchronized; the in-game and local notifications below
        // are scheduled at once.
        CallWithSynchronizedTime(() => {
            SmartfoxScheduler.Instance.AddTask(taskId, endTime, () => {
                OnTimerEnd(eventOnEnd);
            });
        });

        ScheduleNotifications(eventOnEnd, endTime);
        ScheduleLocalNotifications();
    }

    private static void ScheduleNotifications(DailyQuestCycleEvent dailyQuestEvent, DateTime endTime)
    {
        // Rewards-end and combined events show the rewards notice; the combined case also drops
        // the separate quest-end notice.
        if (dailyQuestEvent == DailyQuestCycleEvent.RewardsCycleEnd || dailyQuestEvent == DailyQuestCycleEvent.QuestAndRewardsCycleEnd)
        {
            string description = LanguageManager.Instance.Text[Sheet.Notifications, 5];
            if (dailyQuestEvent == DailyQuestCycleEvent.QuestAndRewardsCycleEnd)
            {
                NotificationCenter.Instance.CancelNotification(DAILY_QUEST_END_TASK_ID);
            }

            NotificationCenter.Instance.ParseNotification(NotificationType.DailyQuestRewardCycleEnd, description, 4.5f, 0, endTime);
        }
        else if (dailyQuestEvent == DailyQuestCycleEvent.QuestCycleEnd)
        {
            // Shown for a quest-only cycle end.
            string description = LanguageManager.Instance.Text[Sheet.Notifications, 4];
            NotificationCenter.Instance.ParseNotification(NotificationType.DailyQuestCycleEnd, description, 4.5f, 0, endTime);
        }
    }

    /// <summary>
    /// Handles a fired timer. It resets the ended cycles without their own sync, re-arms timers
    /// from the new end times, notifies listeners, then synchronizes once.
    /// </summary>
    private static void OnTimerEnd(DailyQuestCycleEvent cycleEvent)
    {
        CallWithSynchronizedTime(() => {
            bool playerInfoNeedsUpdate = false;
            if (cycleEvent == DailyQuestCycleEvent.QuestCycleEnd || cycleEvent == DailyQuestCycleEvent.QuestAndRewardsCycleEnd)
            {
                ResetDailyQuestsCycle(null,false);                
                playerInfoNeedsUpdate = true;
                // Also clears the seen flag, so the daily tasks screen counts as unseen for the
                // new day.
                UserInterface.CurrentUser.HasSeenDailyQuestsToday = false;

            }
            if (cycleEvent == DailyQuestCycleEvent.RewardsCycleEnd || cycleEvent == DailyQuestCycleEvent.QuestAndRewardsCycleEnd)
            {
                ResetRewardsCycle(null,false);
                playerInfoNeedsUpdate = true;
            }
            // Decided from the end times after the reset, so cycles that now line up get one
            // combined timer even if they fired separately.
            bool batched = CheckEndTimesAreTheSame(GetQuestsCycleEndTime(), GetRewardCycleEndTime());
            if (batched)
            {
                ResetQuestAndRewardsCycleTimer();
                
            }
            else if (!batched && cycleEvent == DailyQuestCycleEvent.QuestAndRewardsCycleEnd)
            {
                // A combined end whose new cycles no longer line up is split into two timers.
                ResetQuestCycleTimer();
                ResetRewardsCycleTimer();
            }
            else if (cycleEvent == DailyQuestCycleEvent.QuestCycleEnd)
            {
                ResetQuestCycleTimer();
            }
            else if (cycleEvent == DailyQuestCycleEvent.RewardsCycleEnd && GetCurrentRewardsCycle() != null)
            {
                // With no reward cycle left to run, no rewards timer is armed.
                ResetRewardsCycleTimer();
            }
            if (OnDailyQuestEvent != null)
            {
                OnDailyQuestEvent(cycleEvent);
            }
            if (playerInfoNeedsUpdate)
            {
                PlayerInfoSynchronizer.Synchronize(() => {
                });
            }

        });
    }

    private static bool CheckEndTimesAreTheSame(DateTime endTime1,DateTime endTime2)
    {
        // Compares the current quest and reward cycle end times; a difference of up to 2 seconds
        // counts as the same moment.
        float abs = Mathf.Abs((float)(GetQuestsCycleEndTime() - GetRewardCycleEndTime()).TotalSeconds);
        return abs <= 2f;
    }
    private static void CancelTimerTasks()
    {
        // Removes every daily quest scheduler task, whatever kind is pending.
        SmartfoxScheduler.Instance.Cancel(QUEST_CYCLE_END_TASK_ID);
        SmartfoxScheduler.Instance.Cancel(REWARDS_CYCLE_END_TASK_ID);
        SmartfoxScheduler.Instance.Cancel(QUEST_AND_REWARDS_CYCLE_END_TASK_ID);
    }

    private static List<int> GetRewardIdsToClaim(DailyQuestRewardsCycle rewardsCycle, int points, List<int> claimedRewardTierIndices)
    {
        List<int> rewardIds = new List<int>();
        if (rewardsCycle != null)
        {
            UpdateRewardsCycle(rewardsCycle, claimedRewardTierIndices, true, points);
            foreach (DailyQuestRewardsTier tier in rewardsCycle.RewardTiers.Values)
            {
                if (!UserInterface.CurrentUser.RewardTiersClaimed.Contains(tier.Index) && tier.Points <= points)
                {
                    rewardIds.AddRange(tier.AwardIds);
                }
            }
        }
        return rewardIds;
    }

    /// <summary>
    /// Tier flags are refreshed first with the special reward treated as already claimed, so no
    /// last tier is swapped for special awards. A tier qualifies when its Points are at most points
    /// and its Index is not in the user's RewardTiersClaimed. Example: tiers at 5, 10 and 20
    /// points, tier 0 claimed and 12 points yields only the 10-point tier's awards.
    /// </summary>
    private static List<Award> GetRewardsToClaim(DailyQuestRewardsCycle rewardsCycle, int points, List<int> claimedRewardTierIndices)
    {
        List<Award> awards = new List<Award>();
        if (rewardsCycle != null)
        {
            UpdateRewardsCycle(rewardsCycle, claimedRewardTierIndices, true, points);
            foreach (DailyQuestRewardsTier tier in rewardsCycle.RewardTiers.Values)
            {
                if (!UserInterface.CurrentUser.RewardTiersClaimed.Contains(tier.Index) && tier.Points <= points)
                {
                    awards.AddRange(tier.AwardsList);
                }
            }
        }
        return awards;
    }

    /// <summary>
    /// Runs the action at once when time is synchronized, otherwise queues it for the scheduler's
    /// synchronization; a null action is ignored.
    /// </summary>
    private static void CallWithSynchronizedTime(ActionDelegate onSynchronized)
    {
        if (onSynchronized != null)
        {
            if (SmartfoxScheduler.Instance.IsTimeSynchronized())
            {
                onSynchronized();
            }
            else
            {
                SmartfoxScheduler.Instance.OnSynchronize(onSynchronized);
            }
        }
    }


    /// <summary>
    /// Sends a synch request to server. This function should only be called for interval of time smaller than PlayerInfoSynchronizer.PLAYER_INFO_SYNCH_TIMEOUT_SECONDS.
    /// </summary>
    /// <param name="beforeSynch">Before synch.</param>
    /// <param name="onFinish">On finish.</param>
    private static void CallWithPlayerInfoSynch(ActionDelegate beforeSynch, ActionDelegate onFinish = null, bool synchronize = true)
    {
        // beforeSynch always runs first and synchronously. onFinish then runs after the server
        // sync or, with synchronize false, right away. Bulk paths pass false and synchronize once
        // at the end.
        if (beforeSynch != null)
        {
            beforeSynch();
        }
        if (synchronize)
        {
            PlayerInfoSynchronizer.Synchronize(() =>
            {
                if (onFinish != null)
                {
                    onFinish();
                }
            });
        }
        else
        {
            if (onFinish != null)
            {
                onFinish();
            }
        }
    }
    private static DailyQuestRewardsTier GetCurrentRewardsTier()
    {        
        return null;
    }

    private static void ClaimPreviousCurrencyAndRewards()
    {
        // Goes through each current quest; ClaimDailyQuest skips incomplete or already claimed
        // ones, and claims waiting for time sync run later.
        if (UserInterface.CurrentUser.IsCurrencyToClaim || (autoClaimDailyQuestsAtRewardsClaim && UserInterface.CurrentUser.IsRewardsToClaim))
        {
            List<DailyQuestData> quests = GetCurrentDailyQuests();
            for (int i = 0; i < quests.Count; i++)
            {
                ClaimDailyQuest(quests[i], false, null, false);
            }            
        }
        
        // Pays out the cycle that ended with rewards pending, not the active one. Its tiers are
        // refreshed with the points still held, then each tier is claimed without card pick
        // windows or individual syncs.
        if (UserInterface.CurrentUser.IsRewardsToClaim && rewardCycles.ContainsKey(UserInterface.CurrentUser.ClaimRewardCycleId))
        {
            // A clone, so the template's tiers keep their flags and award ids.
            DailyQuestRewardsCycle currentRewardCycle = rewardCycles[UserInterface.CurrentUser.ClaimRewardCycleId].Clone();
            UpdateRewardsCycle(currentRewardCycle, UserInterface.CurrentUser.RewardTiersClaimed, UserInterface.CurrentUser.HasClaimedSpecialDailyQuestReward, PointsClaimed);
            
            foreach (DailyQuestRewardsTier tier in currentRewardCycle.RewardTiers.Values)
            {
                ClaimRewardsTier(tier, null, false, false, null);
            }
                      
            // The finished cycle is reported, then the pending Id and the claimed tiers are
            // cleared.
            KinesisWrapper.post(DailyTaskMessageHelperForKinesis.prepareMessage(UserInterface.CurrentUser.ClaimRewardCycleId, PointsClaimed));
            UserInterface.CurrentUser.ClaimRewardCycleId = UNDEFINED_INT;
            ClearRewardsCycleAfterReset();
        }
        // Completes the points reset that ResetRewardsCycle deferred.
        if (UserInterface.CurrentUser.ShouldResetPointsClaimed)
        {
            UserInterface.CurrentUser.PointsClaimedForDailyQuests = 0;
            UserInterface.CurrentUser.ShouldResetPointsClaimed = false;
        }
    }

    private static AwardData GetAwardDataForAwardIDs(List<int> awardIDs)
    {
        AwardData awrds = new AwardData(new Award[0]);
        awrds.Awards.AddRange(GetAwardListForIDs(awardIDs));
        return awrds;
    }

    private static List<Award> GetAwardListForIDs(List<int> awardIDs)
    {
        List<Award> awardsForID = new List<Award>();
        for (int i = 0; i < awardIDs.Count; i++)
        {
            awardsForID.Add(AwardsInterface.GetAwardById(awardIDs[i]));
        }
        return awardsForID;
    }

    private static List<int> GetRewardIdsForPointsRange(int fromPoints, int toPoints)
    {
        List<int> rewardIds = new List<int>();
        DailyQuestRewardsCycle rewardsCycle = GetCurrentRewardsCycle();
        if (rewardsCycle != null)
        {
            foreach (int key in rewardsCycle.RewardTiers.Keys)
            {
                if (key >= fromPoints && key <= toPoints)
                {
                    DailyQuestRewardsTier tier = rewardsCycle.RewardTiers[key];
                    rewardIds.AddRange(tier.AwardIds);
                }
            }
        }
        return rewardIds;
    }

    /// <summary>
    /// Maps the type to its quest group and returns that group's collection, or null.
    /// </summary>
    private static DailyQuestCollection GetDailyQuestCollection(DailyQuestType dailyQuestType)
    {
        return QuestInterface.GetQuestCollectionForQuestGroup(GetQuestGroupForDailyQuestType(dailyQuestType)) as DailyQuestCollection;
    }

    /// <summary>
    /// No templates gives UNDEFINED_INT, and a single template is always reused. Otherwise used Ids
    /// are removed, and the first remaining non-rotatable cycle in editor order wins, else a random
    /// rotatable one. Example with A and B non-rotatable and C and D rotatable: A, then B, then C
    /// or D, and after that it alternates between C and D.
    /// </summary>
    private static int GetNextRewardCycleId(int currentId, List<int> usedRewardCycleIds)
    {
        int nextId = currentId;
        if (rewardCycles.Count == 0)
        {
            return UNDEFINED_INT;
        }
        else if (rewardCycles.Count == 1)
        {
            // The single template is returned even if it is non-rotatable and already used.
            List<int> keys = new List<int>(rewardCycles.Keys);
            return rewardCycles[keys[0]].Id;
        }
        List<int> rewardCyclesIds = new List<int>();
        for (int i = 0; i < rewardCyclesInEditorOrder.Count; i++)
        {
            rewardCyclesIds.Add(rewardCyclesInEditorOrder[i].Id);
        }

        // Filters rewardCyclesIds itself rather than a copy.
        List<int> remainingRewardCycles = rewardCyclesIds;
        remainingRewardCycles.RemoveAll(usedRewardCycleIds.Contains);

        List<int> nonRotableCycles;
        List<int> rotableCycles;

        GetRewardCycleCollectionsSplit(remainingRewardCycles, out rotableCycles, out nonRotableCycles);

        if (currentId != UNDEFINED_INT && rewardCycles.ContainsKey(currentId))
        {
            // The current rotatable cycle is skipped only while another rotatable one remains, so
            // a lone rotatable cycle repeats.
            if (rewardCycles[currentId].IsRotable && rotableCycles.Count > 1)
            {
                rotableCycles.Remove(currentId);
            }
            else if (!rewardCycles[currentId].IsRotable)
            {
                nonRotableCycles.Remove(currentId);
            }
        }
        if (nonRotableCycles.Count > 0)
        {
            nextId = nonRotableCycles[0];
        }
        else if (rotableCycles.Count > 0)
        {
            // Unity's integer Random.Range excludes the max, so any index of the list can be
            // drawn.
            nextId = rotableCycles[UnityEngine.Random.Range(0, rotableCycles.Count)];
        }
        else
        {
            nextId = UNDEFINED_INT;
        }


        return nextId;
    }


    /// <summary>
    /// Ids that are not registered are left out of both lists.
    /// </summary>
    private static void GetRewardCycleCollectionsSplit(List<int> rewardCycleIds, out List<int> rotableCycleIds, out List<int> nonRotableCycleIds)
    {
        rotableCycleIds = new List<int>();
        nonRotableCycleIds = new List<int>();
        for (int i = 0; i < rewardCycleIds.Count; i++)
        {
            int cycleId = rewardCycleIds[i];
            if (rewardCycles.ContainsKey(cycleId))
            {
                if (rewardCycles[cycleId].IsRotable)
                {
                    rotableCycleIds.Add(cycleId);
                }
                else
                {
                    nonRotableCycleIds.Add(cycleId);
                }
            }
        }
    }

    private static void SetNextRewardsCycle()
    {

        // Non-rotatable cycles are added to UsedRewardCycleIds once picked, so each runs once;
        // rotatable ones stay available.
        UserInterface.CurrentUser.CurrentRewardCycleId = GetNextRewardCycleId(UserInterface.CurrentUser.CurrentRewardCycleId, UserInterface.CurrentUser.UsedRewardCycleIds);

        int currentRewardCycleId = UserInterface.CurrentUser.CurrentRewardCycleId;
        currentRewardsCycle = null;
        if (currentRewardCycleId != UNDEFINED_INT && rewardCycles.ContainsKey(currentRewardCycleId))
        {

            // A fresh clone, so the previous cycle's tier state doesn't carry over.
            currentRewardsCycle = rewardCycles[currentRewardCycleId].Clone();
            if (!UserInterface.CurrentUser.UsedRewardCycleIds.Contains(currentRewardCycleId))
            {
                bool isRotable = rewardCycles[currentRewardCycleId].IsRotable;
                if (!isRotable)
                {
                    UserInterface.CurrentUser.UsedRewardCycleIds.Add(currentRewardCycleId);
                }
            }
      
        }
        // Applies claimed tiers, special status and picked cards to the new clone.
        UpdateRewardsCycle();

    }

    private static void UpdateRewardsCycle()
    {        
        UpdateRewardsCycle(GetCurrentRewardsCycle(), UserInterface.CurrentUser.RewardTiersClaimed, UserInterface.CurrentUser.HasClaimedSpecialDailyQuestReward, UserInterface.CurrentUser.PointsClaimedForDailyQuests);
    }

    /// <summary>
    /// Recomputes per-tier flags from claims and points. Among tiers not yet reached, only the
    /// first with a card pick award gets CanCardBePicked; reached tiers with card picks get it too.
    /// Example: tiers at 5, 10 and 20 points, card picks on 10 and 20, and 7 points means 10 can
    /// pick and 20 is left as it was.
    /// </summary>
    private static void UpdateRewardsCycle(DailyQuestRewardsCycle rewardsCycle, List<int> claimedRewardTiers, bool hasSpecialRewardBeenClaimed, int points)
    {
        if (rewardsCycle != null)
        {
            DailyQuestRewardsTier tierThatShouldUpdateCards = null;
            for (int i = 0; i < rewardsCycle.OrderedTiers.Count; i++)
            {
                DailyQuestRewardsTier tier = rewardsCycle.OrderedTiers[i];
                // The tier whose Index equals the tier count minus one is treated as the last.
                bool isLast = (tier.Index == rewardsCycle.RewardTiers.Count - 1);
                UpdateRewardsTier(tier, isLast, claimedRewardTiers, hasSpecialRewardBeenClaimed, points);
                bool tierIsClaimed = tier.Points <= points;
                if (!tierIsClaimed && tier.HasCardPickAward() && tierThatShouldUpdateCards == null)
                {
                    tierThatShouldUpdateCards = tier;
                    tier.CanCardBePicked = true;
                }
                else if (tierIsClaimed && tier.HasCardPickAward())
                {
                    tier.CanCardBePicked = true;
                }
            }

        }
    }

    private static void UpdateRewardsTier(DailyQuestRewardsTier rewardsTier, bool isLastTier, List<int> claimedRewardTiers, bool hasSpecialRewardBeenClaimed, int points)
    {
        // A tier counts as claimed only if its index is recorded and the points still reach it, so
        // zeroed points clear the flag.
        rewardsTier.IsClaimed = claimedRewardTiers.Contains(rewardsTier.Index) && !(rewardsTier.Points > points);
        // The last tier is special until the special reward is claimed; its award ids are then
        // copied from the tier GetSpecialRewardTier returns.
        rewardsTier.IsSpecial = !hasSpecialRewardBeenClaimed && isLastTier;
        if (rewardsTier.IsSpecial)
        {
            DailyQuestRewardsTier specialTier = GetSpecialRewardTier();
            rewardsTier.AwardIds = new List<int>(specialTier.AwardIds);
        }

        // Saved card picks are applied by tier Id; tiers without picks get three empty slots.
        if (UserInterface.CurrentUser.TierPickedCardIds.ContainsKey(rewardsTier.Id))
        {
            rewardsTier.Update(UserInterface.CurrentUser.TierPickedCardIds[rewardsTier.Id]);
        }
        else 
        {
            List<Tuple<int, int>> defaultList = new List<Tuple<int, int>>(new Tuple<int, int>[3]);
            rewardsTier.Update(defaultList);
        }
    }
    /// <summary>
    /// The special tier is the last ordered tier of the template whose Index is 0; null when there
    /// is no such template or it has no tiers.
    /// </summary>
    private static DailyQuestRewardsTier GetSpecialRewardTier()
    {
        DailyQuestRewardsTier specialTier = null;
        foreach (DailyQuestRewardsCycle cycle in rewardCycles.Values)
        {
            if (cycle.Index == 0)
            {
                if (cycle.OrderedTiers.Count > 0)
                {
                    specialTier = cycle.OrderedTiers[cycle.OrderedTiers.Count - 1];
                }
                break;
            }
        }
        return specialTier;
    }

    /// <summary>
    /// Asks each daily quest type's collection to move to its next quest; missing collections are
    /// skipped.
    /// </summary>
    private static void SetNextQuestsCycle()
    {
        foreach (DailyQuestType type in Enum.GetValues(typeof(DailyQuestType)))
        {            
            DailyQuestCollection collection = GetDailyQuestCollection(type);
            if (collection != null)
            {
                collection.ChangeQuest();                
            }
        }
    }


    private static Dictionary<int, DailyQuestRewardsCycle> CreateRandomRewardCycles(int collectionsCount, int tiersPerCollection = 5, int rotableCount = 0)
    {
        Dictionary<int, DailyQuestRewardsCycle> rewardCycles = new Dictionary<int, DailyQuestRewardsCycle>();

        for (int i = 0; i < collectionsCount; i++)
        {
            bool isRotable = (--rotableCount) > 0;
            DailyQuestRewardsCycle cycle = DailyQuestRewardsCycle.CreateRandomRewardCycle(tiersPerCollection, isRotable);
            rewardCycles.Add(i, cycle);
        }

        return rewardCycles;
    }


    /// <summary>
    /// Any type other than Easy or Normal maps to DailyQuestHard.
    /// </summary>
    public static QuestGroup GetQuestGroupForDailyQuestType(DailyQuestType dailyQuestType)
    {
        if (dailyQuestType == DailyQuestType.Easy)
        {
            return QuestGroup.DailyQuestEasy;
        }
        else if (dailyQuestType == DailyQuestType.Normal)
        {
            return QuestGroup.DailyQuestNormal;
        }
        else
        {
            return QuestGroup.DailyQuestHard;
        }

    }

    /// <summary>
    /// Any group other than the easy or normal daily group yields Hard, including non-daily groups.
    /// </summary>
    public static DailyQuestType GetDailyQuestTypeForQuestGroup(QuestGroup questGroup)
    {
        if (questGroup == QuestGroup.DailyQuestEasy)
        {
            return DailyQuestType.Easy;
        }
        else if (questGroup == QuestGroup.DailyQuestNormal)
        {
            return DailyQuestType.Normal;
        }
        else
        {
            return DailyQuestType.Hard;
        }

    }

    /// <summary>
    /// Builds random collections, one per DailyQuestType, each with minQuests to maxQuests minus
    /// one quests.
    /// </summary>
    public static List<DailyQuestCollection> GetRandomDailyQuestCollections(int minQuests=0,int maxQuests=10)
    {
        List<DailyQuestCollection> collections = new List<DailyQuestCollection>();
        foreach (DailyQuestType type in Enum.GetValues(typeof(DailyQuestType)))
        {
            DailyQuestCollection c = GetRandomDailyQuestCollection(UnityEngine.Random.Range(minQuests,maxQuests));
            c.Type = type;
            collections.Add(c);
        }
        return collections;
    }

    public static DailyQuestCollection GetRandomDailyQuestCollection(int questsNum, bool randomizeQuestsNum = false)
    {
        // Each generated quest gets a random type from GetDailyQuestTypes; the collection pays 1
        // to 3 points and 1 to 9 gold.
        QuestCollection collection = QuestInterface.CreateRandomCollection(questsNum, randomizeQuestsNum);
        List<QuestType> dailyQuests = GetDailyQuestTypes();

        foreach (QuestData data in collection.GetQuestsList())
        {
            QuestType randomType = dailyQuests[UnityEngine.Random.Range(0, dailyQuests.Count)];
            data.Type = randomType;
        }

        DailyQuestCollection dailyQuests2 = new DailyQuestCollection();
        dailyQuests2.AddQuests(collection);
        dailyQuests2.Points = UnityEngine.Random.Range(1, 4);
        dailyQuests2.CurrencyValue = UnityEngine.Random.Range(1, 10);
        dailyQuests2.CurrencyType = PurchaseCurrency.Gold;
        return dailyQuests2;
    }

    /// <summary>
    /// The quest types drawn from when random daily quests are generated.
    /// </summary>
    public static List<QuestType> GetDailyQuestTypes()
    {
        return new List<QuestType>(
                new QuestType[]{
            QuestType.EnterDailyTaskFirstTime,
            QuestType.WatchAdInDiamondsShop,
            QuestType.OpenRulebook,
            QuestType.EnterMenuTab,
            QuestType.EarnXGold,
            QuestType.UseXCardsOfColor,
            QuestType.UseSkillXTimes,
            QuestType.KillXOpponentCardsOfColor});

    }

}
