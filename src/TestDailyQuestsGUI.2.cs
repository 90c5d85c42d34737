/*
 * Draws a debug IMGUI panel over the game screen for inspecting and driving the current user's
 * daily quests and reward cycles. OnGUI redraws it on every GUI event: a top-centre button flips a
 * static visibility flag, and while it is on, rows of buttons call DailyQuestInterface and
 * QuestInterface actions, labels print claim and timing state, and the lower half of the screen
 * shows the three current daily quests above the reward tiers. Rows are stacked by advancing
 * offsetY by buttonH. Between events, tierShownIndex is the only state for the rewards area:
 * clicking a tier swaps the tier grid for that tier's award list, and "<- back" returns it to -1.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


public class TestDailyQuestsGUI : MonoBehaviour
{

    /// <summary>
    /// Static, so the on/off state is shared by every instance of this component rather than held
    /// per object.
    /// </summary>
    public static bool isGUIVisible = false;

    /// <summary>
    /// Twenty percent of the screen width, taken once when the component is created, so five
    /// buttons exactly fill a row; e.g. 1920 px gives 1920*20/100 = 384. Multiplying before
    /// dividing keeps integer precision (1919 gives 383).
    /// </summary>
    private int buttonW = Screen.width * 20 / 100;

    /// <summary>
    /// One twelfth of the screen height, e.g. 1080/12 = 90 px, also fixed at creation; every row
    /// and label uses it.
    /// </summary>
    private int buttonH = Screen.height / 12;

    /// <summary>
    /// Bound to the "synch" toggle; when true, the two time-shift buttons also push player info
    /// through PlayerInfoSynchronizer.
    /// </summary>
    private bool synchronizeEndTime = false;

    /// <summary>
    /// -1 shows the grid of reward tiers; any other value is passed to GetRewardTierAtIndex to show
    /// that one tier's awards.
    /// </summary>
    private int tierShownIndex = -1;
   
    
    private void Start()
    {
    }

   
    /// <summary>
    /// Fills the easy, normal and hard quest groups with random collections of 10 quests each and
    /// registers a random reward cycle. The duration 30.0 * 24 * 3600 * 1000 is 2,592,000,000 ms
    /// (30 days); the 30.0 makes it double arithmetic, since in int it would exceed int.MaxValue
    /// (2,147,483,647).
    /// </summary>
    private void AddRandomData()
    {
        //Add random daily quests
        QuestInterface.Init(UserInterface.CurrentUser);
        DailyQuestCollection queCollection0 = DailyQuestInterface.GetRandomDailyQuestCollection(10, false);
        DailyQuestCollection queCollection1 = DailyQuestInterface.GetRandomDailyQuestCollection(10, false);
        DailyQuestCollection queCollection2 = DailyQuestInterface.GetRandomDailyQuestCollection(10, false);

        QuestInterface.SetQuestCollection(queCollection0, QuestGroup.DailyQuestEasy, UserInterface.CurrentUser, false);
        QuestInterface.SetQuestCollection(queCollection1, QuestGroup.DailyQuestNormal, UserInterface.CurrentUser, false);
        QuestInterface.SetQuestCollection(queCollection2, QuestGroup.DailyQuestHard, UserInterface.CurrentUser, false);
       
        //Add random rewards

        DailyQuestRewardsCycle rewardsCycle = DailyQuestRewardsCycle.CreateRandomRewardCycle(3, false, 30.0 * 24 * 3600 * 1000);
        // The generated cycle is forced to id 0 before it is registered.
        rewardsCycle.Id = 0;
        DailyQuestInterface.AddRewardCycle(rewardsCycle);
       
        
    }

    private void Update()
    {
       
    }

    public void OnDailyQuestEvent(DailyQuestCycleEvent dailyQuestEvent)
    {
        Debug.LogError("-=- OnDailyQuestEvent dailyQuestEvent:" + dailyQuestEvent);
    }

    /// <summary>
    /// Unity may call OnGUI several times per frame for different events; GUI.Button returns true
    /// only during the event of the click, so each action runs once per click.
    /// </summary>
    public void OnGUI()
    {

        // Centred horizontally: for 1920 px, x = (1920 - 384) / 2 = 768.
        if (GUI.Button(new Rect((Screen.width - buttonW) / 2, 0, buttonW, buttonH), "Quests:" + (isGUIVisible ? "ON" : "OFF")))
        {
            isGUIVisible = !isGUIVisible;
        }
        // Panel rows begin directly under the toggle button.
        int offsetY = buttonH;
        int offsetX = 0;
        if (isGUIVisible)
        {
            string dsplYesNo = string.Empty;

            // The first row holds five actions at x = 0, buttonW, 2*buttonW, 3*buttonW and
            // 4*buttonW.
            if (GUI.Button(new Rect(offsetX, offsetY, (int)(buttonW), (int)(buttonH)), "PrintQs"))
            {
                QuestInterface.PrintAllQuests();
            }
            if (GUI.Button(new Rect(offsetX + buttonW, offsetY, (int)(buttonW), (int)(buttonH)), "Rst qsts"))
            {
                DailyQuestInterface.ResetDailyQuestsCycle(null, true);
            }
            if (GUI.Button(new Rect(offsetX + buttonW * 2, offsetY, (int)(buttonW), (int)(buttonH)), "Rst rwr"))
            {
                DailyQuestInterface.ResetRewardsCycle(null, true);
            }

            if (GUI.Button(new Rect(offsetX + buttonW * 3, offsetY, (int)(buttonW), (int)(buttonH)), "Init DQsts"))
            {
                DailyQuestInterface.InitDailyQuestsFirstTime(null, true);
            }
            if (GUI.Button(new Rect(offsetX + buttonW * 4, offsetY, (int)(buttonW), (int)(buttonH)), "GetAwrds"))
            {
                DailyQuestInterface.GetAwardDataForClaim(DailyQuestInterface.PointsClaimed);
            }

            offsetY += buttonH;
            if (GUI.Button(new Rect(offsetX, offsetY, (int)(buttonW), (int)(buttonH)), "Quest-10s"))
            {
                // The span is the time from the stored begin time to the cycle end minus 10 s;
                // setting the begin time to now minus that span leaves only 10 s of it ahead. For
                // a 24 h cycle the span is 23:59:50 and the begin time moves to now - 23:59:50.
                TimeSpan timeSpanForNewQuests = (DailyQuestInterface.GetQuestsCycleEndTime() - UserInterface.CurrentUser.DailyQuestsBeginTime)
                    .Subtract(TimeSpan.FromSeconds(10));
                UserInterface.CurrentUser.DailyQuestsBeginTime = SmartfoxScheduler.Instance.GetSynchronizedTime() - timeSpanForNewQuests;
                if (synchronizeEndTime)
                {
                    // The callback discards the returned error code.
                    PlayerInfoSynchronizer.Synchronize(delegate(SFSAPIResponses.SFSAPIResponseErrorCode errorCode){ });
                }

                DailyQuestInterface.Reset();
            }
            if (GUI.Button(new Rect(offsetX + buttonW, offsetY, (int)(buttonW), (int)(buttonH)), "Cykl-10s"))
            {
                // Same 10-second shift, measured from the reward cycle's begin time; both the
                // quest and reward begin times below receive the same shifted value.
                TimeSpan timeSpanForNewRewards = (DailyQuestInterface.GetRewardCycleEndTime() - UserInterface.CurrentUser.RewardCycleBeginTime)
                    .Subtract(TimeSpan.FromSeconds(10));

                UserInterface.CurrentUser.DailyQuestsBeginTime = SmartfoxScheduler.Instance.GetSynchronizedTime() - timeSpanForNewRewards;
                UserInterface.CurrentUser.RewardCycleBeginTime = SmartfoxScheduler.Instance.GetSynchronizedTime() - timeSpanForNewRewards;
                if (synchronizeEndTime)
                {
                    PlayerInfoSynchronizer.Synchronize(delegate(SFSAPIResponses.SFSAPIResponseErrorCode errorCode) { });
                }
                DailyQuestInterface.Reset();
            }

            if (GUI.Button(new Rect(offsetX + buttonW * 2, offsetY, (int)(buttonW), (int)(buttonH)), "SkonczQuesty"))
            {
                // Completes every current daily quest that is not yet completed, then synchronizes
                // once after the loop instead of once per quest.
                List<DailyQuestData> currentDailyQuests = DailyQuestInterface.GetCurrentDailyQuests();
                foreach (DailyQuestData currentDailyQuest in currentDailyQuests)
                {
                    if (!currentDailyQuest.IsCompleted())
                    {
                        QuestInterface.FinishQuest(currentDailyQuest.GetQuestData().Type,
                            currentDailyQuest.GetQuestData().Parameters, false);
                    }
                }
                QuestInterface.Synchronize(null);
            }

            if (GUI.Button(new Rect(offsetX + buttonW * 3, offsetY, (int)(buttonW), (int)(buttonH)), "PrintDaily"))
            {

                DailyQuestInterface.PrintAll();
            }

            // GUI.Toggle returns the new state on each call; assigning it back to the field is how
            // IMGUI keeps the value between events.
            synchronizeEndTime = GUI.Toggle(new Rect(offsetX + buttonW * 4, offsetY, (int)(buttonW), (int)(buttonH)), synchronizeEndTime, "synch");


            offsetY += buttonH;
            int outGold;
            int outDiamonds;
            // Both out values are filled by the call and printed in the status line below.
            DailyQuestInterface.GetCurrencyToClaim(out outGold, out outDiamonds);
            GUI.Label(new Rect(offsetX, offsetY, Screen.width, buttonH),
                "Strtd:" + DailyQuestInterface.IsDailyQuestsStarted +
                " Pts:" + DailyQuestInterface.PointsClaimed +
                " Pts2Claim:" + DailyQuestInterface.GetPointsToClaim() +
                " Gld:" + outGold +
                " Dmnds:" + outDiamonds +
                " SpclClmd:" + UserInterface.CurrentUser.HasClaimedSpecialDailyQuestReward +
                " Rwd2Clm:" + UserInterface.CurrentUser.IsRewardsToClaim +
                " Cur2Clm:" + UserInterface.CurrentUser.IsCurrencyToClaim +
                " Cycl:" + UserInterface.CurrentUser.CurrentRewardCycleId +
                " ClmCy:" + UserInterface.CurrentUser.ClaimRewardCycleId +
                " AnyQ2Fin:" + (DailyQuestInterface.RemainingQuestsToComplete() > 0)
                );

            offsetY += buttonH;

            // Both countdowns are measured against the synchronized scheduler time, not the local
            // clock.
            string strTimeLeftDailyQuests = GetTimeLeftString(DailyQuestInterface.GetQuestsCycleEndTime());
            string strTimeLeftRewards = GetTimeLeftString(DailyQuestInterface.GetRewardCycleEndTime());
            GUI.Label(new Rect(offsetX, offsetY, Screen.width, buttonH),
                "New quests in " +
                strTimeLeftDailyQuests +
                ", new rewards in " + strTimeLeftRewards);

            offsetY += buttonH;

            string usedRewardsIds = "usedRwrd:";
            // Appends each id followed by "|", e.g. ids 1 and 4 give "usedRwrd:1|4|"; an empty
            // list leaves just the prefix.
            UserInterface.CurrentUser.UsedRewardCycleIds.ForEach(delegate(int id) { usedRewardsIds += id+"|"; });
            GUI.Label(new Rect(offsetX, offsetY, Screen.width, buttonH), usedRewardsIds);
            offsetY += buttonH;

            string strPicked = "pickd:" + PlayerInfoParser.DailyQuestPlayerInfoParser.SerializeTierPickedCardIds(UserInterface.CurrentUser.TierPickedCardIds);
            GUI.Label(new Rect(offsetX, offsetY, Screen.width, buttonH), strPicked);
            offsetY += buttonH;
            string rewardIdsClaimed = string.Empty;
            UserInterface.CurrentUser.RewardTiersClaimed.ForEach(delegate(int id) { rewardIdsClaimed += id + "|"; });
            GUI.Label(new Rect(offsetX, offsetY, Screen.width, buttonH), "tiersClaimd:" + rewardIdsClaimed);
            // offsetY is not advanced here, so the claim button occupies the same row as the
            // tiersClaimd label.
            if (DailyQuestInterface.IsClaimNeeded())
            {
                 if (GUI.Button(new Rect(offsetX, offsetY, Screen.width, buttonH), "Claim needed!"))
                {
    
                    DailyQuestInterface.ClaimCurrencyAndRewards(null, true);
                }
            }

            // The bottom 30% of the screen holds the reward tiers and the 20% above it the quest
            // buttons; at 1080 px the rewards start at y = 756 and the quests at y = 540, each
            // quest button 72 px high.
            float rewardsListHeight = 0.3f * Screen.height;
            if (DailyQuestInterface.GetCurrentRewardsCycle() != null)
            {
                DrawRewards(DailyQuestInterface.GetCurrentRewardsCycle(), 0, (int)(Screen.height - rewardsListHeight), Screen.width, (int)rewardsListHeight);

            }
            float dailyButtonListHeight = 0.2f * Screen.height;
            DrawDailyQuestButtons(offsetX, Screen.height - rewardsListHeight - dailyButtonListHeight, (int)(Screen.width), (int)dailyButtonListHeight);
        }

    }

    /// <summary>
    /// TimeSpan.ToString prints [-][d.]hh:mm:ss[.fffffff]; once the end time has passed the value
    /// is negative and starts with '-'.
    /// </summary>
    private string GetTimeLeftString(DateTime endTime)
    {
        DateTime thisDate1 = SmartfoxScheduler.Instance.GetSynchronizedTime();

        TimeSpan interval = endTime - thisDate1;

        return interval.ToString();
    }
    /// <summary>
    /// Loads a JSON TextAsset from Resources, deserializes it with MiniJSON and feeds the
    /// "daily_task" object and "daily_task_cycle" array to DailyQuestsParser. A missing asset
    /// throws NullReferenceException, a missing key KeyNotFoundException, and a value of another
    /// JSON type InvalidCastException.
    /// </summary>
    void TestJsonParser()
    {
        TextAsset txt = Resources.Load("Cards/test-daily-quests2") as TextAsset;
        string contents = txt.text;
        Dictionary<string, object> dataReceived = (Dictionary<string, object>)MiniJSON.Json.Deserialize(contents);
        DailyQuestsParser dailyQuestParser = new DailyQuestsParser();
        dailyQuestParser.ParseDailyQuests((Dictionary<string, object>)dataReceived["daily_task"]);
        dailyQuestParser.ParseDailyQuestRewards((List<object>)dataReceived["daily_task_cycle"]);
    }

    /// <summary>
    /// Splits the area into three equal rows, in order Easy, Normal, Hard.
    /// </summary>
    void DrawDailyQuestButtons(float x, float y, float width, float height)
    {
        float buttonWidth = width;
        float buttonHeight = height / 3;
        float startX = x;
        float startY = y;
        DrawDailyQuestButton(DailyQuestInterface.GetCurrentDailyQuest(DailyQuestType.Easy), startX, startY, buttonWidth, buttonHeight);
        startY += buttonHeight;
        DrawDailyQuestButton(DailyQuestInterface.GetCurrentDailyQuest(DailyQuestType.Normal), startX, startY, buttonWidth, buttonHeight);

        startY += buttonHeight;
        DrawDailyQuestButton(DailyQuestInterface.GetCurrentDailyQuest(DailyQuestType.Hard), startX, startY, buttonWidth, buttonHeight);
    }
    /// <summary>
    /// Shows one daily quest as a button whose text and click action depend on its state. By
    /// operator precedence, the type, parameters and X suffix are only appended in the not-claimed
    /// branch, so a claimed quest ends its text with just "Finshd".
    /// </summary>
    void DrawDailyQuestButton(DailyQuestData dailyQuestData, float x, float y, float width, float height)
    {
        if (dailyQuestData != null)
        {

            bool isCompletedAndNotClaimed = dailyQuestData.IsCompleted() && !dailyQuestData.IsClaimed();
            string strparams = string.Empty;
            // Builds "key:value," pairs with a trailing comma; no parameters give an empty string.
            foreach (QuestParameter questParameter in dailyQuestData.GetQuestData().Parameters.Keys)
            {
                strparams += questParameter + ":" + dailyQuestData.GetQuestData().Parameters[questParameter] + ",";
            }

            int x0;

            // x0 receives the parameter value at index 0 through the out argument.
            dailyQuestData.GetQuestData().GetParameterXValue(out x0, 0);

            string displayString = dailyQuestData.GetQuestData().EditorId + "|" + dailyQuestData.Type +
                                   "|Pts:" + dailyQuestData.Points +
                                   "|Curr:" + dailyQuestData.CurrencyValue + "|"
                                   + ((dailyQuestData.IsClaimed() == true) ? "Finshd" : (isCompletedAndNotClaimed == true ? "Claim" : "Finish")
                                                                                        + "|" + dailyQuestData.GetQuestData().Type +
                                                                                        "|" + strparams + "|X:" + x0);


            if (GUI.Button(new Rect(x, y, width, height), displayString))
            {

                // Completed but unclaimed quests are claimed; the else-if reduces to not claimed
                // and not completed, which forces completion. Clicking an already claimed quest
                // does nothing.
                if (isCompletedAndNotClaimed)
                {
                    DailyQuestInterface.ClaimDailyQuest(dailyQuestData, null, false);
                }
                else if (!dailyQuestData.IsClaimed() && !isCompletedAndNotClaimed)
                {
                    QuestInterface.FinishQuest(dailyQuestData.GetQuestData().Type, dailyQuestData.GetQuestData().Parameters, true);
                }

            }
        }
        else
        {
            // A missing quest still draws an inert "null" button so the row layout stays the same.
            if (GUI.Button(new Rect(x, y, width, height), "null"))
            {
            }
        }
    }

    /// <summary>
    /// Lays tiers out in a grid with max(1, count / 2) columns and rows of height / 3. Six tiers
    /// give 3 columns of width/3 in two rows; five tiers give 2 columns in three rows; a single
    /// tier gives one column, since 1/2 is 0.
    /// </summary>
    void DrawRewards(DailyQuestRewardsCycle rewards, int x, int y, int width, int height)
    {
        int buttonHeight = height / 3;
        int columnCount = Mathf.Max(1, rewards.RewardTiers.Count / 2);

        int buttonWidth = width / columnCount;
        int startX = x;
        int startY = y;
        int horizontalCounter = 0;
        // While a tier is selected, its award list replaces the whole grid.
        if (tierShownIndex != -1)
        {
            DailyQuestRewardsTier tier = rewards.GetRewardTierAtIndex(tierShownIndex);
            DrawTierMenu(tier, rewards.Id, startX, startY, width, height);
        }
        else
        {
            foreach (int rewardIndex in rewards.RewardTiers.Keys)
            {
                DailyQuestRewardsTier tierRewards = rewards.RewardTiers[rewardIndex];
                DrawRewards(tierRewards, rewards.Id, startX, startY, buttonWidth, buttonHeight);
                startX += buttonWidth;
                horizontalCounter++;
                if (horizontalCounter >= columnCount)
                {
                    startX = x;
                    startY += buttonHeight;
                    horizontalCounter = 0;
                }
            }
        }
    }

    /// <summary>
    /// Shows the selected tier's awards under a half-height "&lt;- back" button, which resets
    /// tierShownIndex so the grid returns on the next GUI pass.
    /// </summary>
    void DrawTierMenu(DailyQuestRewardsTier rewardsTier, int cycleId, int x, int y, int width, int height)
    {
        int buttonHeight = buttonH / 2;
        if (GUI.Button(new Rect(x, y, (int)(this.buttonW), (int)(buttonHeight)), "<- back"))
        {
            tierShownIndex = -1;
        }

        height -= buttonHeight;
        // The remaining height is split into thirds, so three awards fill the area; further awards
        // are drawn below it.
        int buttonHeightInner = height / 3;

        // This local shadows the buttonW field; the back button above reads the field explicitly
        // through this.buttonW.
        int buttonW = width;

        int startX = x;
        int startY = y + buttonHeight;
        int horizontalCounter = 0;

        for (int i = 0; i < rewardsTier.AwardsList.Count; i++)
        {

            DrawAwardInfo(rewardsTier, i, startX, startY, buttonW, buttonHeightInner);

            startY += buttonHeightInner;

        }
    }

    /// <summary>
    /// Prints one award with its first three parameters, using "nil" for each index the parameter
    /// list lacks.
    /// </summary>
    void DrawAwardInfo(DailyQuestRewardsTier rewardsTier, int slot, int x, int y, int width, int height)
    {
        var award = rewardsTier.AwardsList[slot];
        string displayString = "id:" + award.iD + "pts:" + rewardsTier.Points + "," + award.Type +
                               ",p[0]:" + (award.parameters.Count > 0 ? "" + award.parameters[0] : "nil") +
                               ",p[1]:" + (award.parameters.Count > 1 ? "" + award.parameters[1] : "nil") +
                               ",p[2]:" + (award.parameters.Count > 2 ? "" + award.parameters[2] : "nil") +
                               ",hasPkCrd:" + rewardsTier.HasPickableCardOnSlot(slot) + ",canBPkd:" + rewardsTier.CanCardBePicked;
        if (GUI.Button(new Rect(x, y, (int)(width), (int)(height)), displayString))
        {
            // Only CardPick awards react to a click, calling SetPickedCardId with this slot;
            // clicks on other award types do nothing.
            if (award.Type == AwardType.CardPick)
            {
                DailyQuestInterface.SetPickedCardId(rewardsTier, slot, 352, null, true);
            }
        }
    }

    /// <summary>
    /// This overload takes a single tier and draws it as two stacked half-height buttons: the top
    /// opens the tier view, the bottom shows the claim state. showClaimButton requires the user's
    /// claimed points to reach the tier's points, e.g. 40 against 30 shows "Claim" unless the tier
    /// is already claimed.
    /// </summary>
    void DrawRewards(DailyQuestRewardsTier rewardsTier, int cycleId, int x, int y, int width, int height)
    {
        bool showClaimButton = UserInterface.CurrentUser.PointsClaimedForDailyQuests >= rewardsTier.Points && !rewardsTier.IsClaimed;
        string strAwards = "[rwrds:";
        foreach (int awardId in rewardsTier.AwardIds)
        {
            strAwards += awardId + "|";
        }
        strAwards += "]";
        string awardsString = string.Empty;
        rewardsTier.AwardsList.ForEach(delegate(Award award)
        {
            awardsString += GetAwardString(award);
        });

        string displayString = "[id:" + rewardsTier.Id + "][" + cycleId + "]pts:" + rewardsTier.Points + "|"
                               +
                               strAwards + (rewardsTier.IsClaimed ? "Clmd" : (showClaimButton ? "Claim" : string.Empty)) +
                               "|hasPik:" + rewardsTier.HasCardPickAward() + "|canBPikd:" + rewardsTier.CanCardBePicked + "|awrds:" + awardsString;

        if (GUI.Button(new Rect(x, y, (int)(width), (int)(height / 2)), displayString))
        {
            // The tier's own Index is stored, which DrawRewards later passes to
            // GetRewardTierAtIndex.
            tierShownIndex = rewardsTier.Index;
        }
        if (GUI.Button(new Rect(x, (int)(y + height / 2), (int)width, (int)(height / 2)), rewardsTier.IsClaimed ? "Clmd" : (showClaimButton ? "Claim" : string.Empty)))
        {
            // The claim itself is gated on the tier's CanBeClaimed flag, not on the points test
            // used for the label.
            if (rewardsTier.CanBeClaimed && !rewardsTier.IsClaimed)
            {
                DailyQuestInterface.ClaimRewardsTier(rewardsTier, null, true, false, null);
            }
        }
    }

    /// <summary>
    /// The third parameter is shown as the picked card id when at least three parameters exist,
    /// otherwise -1; e.g. parameters [5, 2, 17] give "pk:17".
    /// </summary>
    string GetAwardString(Award award)
    {
        if (award != null)
        {
            int cardId = award.parameters.Count > 2 ? award.parameters[2] : -1;
            return "<id:" + award.iD + "," + award.Type + ",pk:" + cardId + ">";
        }
        return "null";
    }
}
