/*
 * On-screen debug tools for daily quests. They can fill the three difficulty groups with random
 * collections, load daily quest and reward data from a resource file, and draw buttons that finish
 * or claim quests and reward tiers. The reward view switches between a grid of tiers and one
 * tier's award list through tierShownIndex. The cycle-ending helpers move the user's stored begin
 * times so that a cycle ends a chosen number of seconds from now, then reset DailyQuestInterface.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DailyQuests;
using MiniJSON;
using UnityEngine;

public class TestDailyQuestsGUI : MonoBehaviour
{
	/// <summary>
	/// Computed once from the screen size when the component is created, so the sizes do not follow
	/// later resolution changes.
	/// </summary>
	private int buttonW = Screen.width / 6;
	private int buttonH = Screen.height / 12;

	/// <summary>
	/// When set, the cycle-ending helpers also push the changed begin times to the server. The
	/// result of that push is ignored.
	/// </summary>
	private bool synchronizeEndTime = false;

	public static bool isGUIVisible = false;

	void Start()
	{
	}

	private void AddRandomData()
	{
		// QuestInterface is initialised before collections are assigned to it.
		QuestInterface.Init(UserInterface.CurrentUser);
	
		DailyQuestCollection easyCollection = DailyQuestInterface.GetRandomDailyQuestCollection(10, false);
		DailyQuestCollection normalCollection = DailyQuestInterface.GetRandomDailyQuestCollection(10, false);
		DailyQuestCollection hardCollection = DailyQuestInterface.GetRandomDailyQuestCollection(10, false);

		QuestInterface.SetQuestCollection(easyCollection, QuestGroup.DailyQuestEasy, UserInterface.CurrentUser, false);
		QuestInterface.SetQuestCollection(normalCollection, QuestGroup.DailyQuestNormal, UserInterface.CurrentUser, false);
		QuestInterface.SetQuestCollection(hardCollection, QuestGroup.DailyQuestHard, UserInterface.CurrentUser, false);

		DailyQuestRewardsCycle rewardCycle = DailyQuestRewardsCycle.CreateRandomRewardCycle(3, false, 2592000000d);
		rewardCycle.Id = 0;
		DailyQuestInterface.AddRewardCycle(rewardCycle);		
	}

	void Update()
	{
	}

	/// <summary>The panel (from the other copy): a switch at the top, then the cycle's tools, its state and its quests and rewards.</summary>
	public void OnGUI()
	{

		if (GUI.Button(new Rect((Screen.width - buttonW) / 2, 0, buttonW, buttonH), "Quests:" + (isGUIVisible ? "ON" : "OFF")))
		{
			isGUIVisible = !isGUIVisible;
		}
		int offsetY = buttonH;
		int offsetX = 0;
		if (isGUIVisible)
		{
			string dsplYesNo = string.Empty;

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
				// Shifts the begin time so the quest cycle ends 10 seconds from now. Example: a
				// 24h cycle gives a span of 23:59:50, and begin = now - 23:59:50, so end = now +
				// 10s. This assumes the cycle end is derived from DailyQuestsBeginTime plus a
				// fixed length.
				TimeSpan timeSpanForNewQuests = (DailyQuestInterface.GetQuestsCycleEndTime() - UserInterface.CurrentUser.DailyQuestsBeginTime)
					.Subtract(TimeSpan.FromSeconds(10));
				// Uses the server-synchronized clock rather than the device clock, so the shifted
				// time lines up with the server's notion of now.
				UserInterface.CurrentUser.DailyQuestsBeginTime = SmartfoxScheduler.Instance.GetSynchronizedTime() - timeSpanForNewQuests;
				if (synchronizeEndTime)
				{
					// Only pushes the changed begin time to the server when the "synch" toggle is
					// on; the response code is ignored.
					PlayerInfoSynchronizer.Synchronize(delegate(SFSAPIResponses.SFSAPIResponseErrorCode errorCode){ });
				}

				// Reset is called after the begin time changes so that the cycle end time is read
				// again from the new begin time.
				DailyQuestInterface.Reset();
			}
			if (GUI.Button(new Rect(offsetX + buttonW, offsetY, (int)(buttonW), (int)(buttonH)), "Cykl-10s"))
			{
				// The span comes from the reward cycle length, but it is written into both begin
				// times below, so quests and rewards then share that begin time.
				TimeSpan timeSpanForNewRewards = (DailyQuestInterface.GetRewardCycleEndTime() - UserInterface.CurrentUser.RewardCycleBeginTime)
					.Subtract(TimeSpan.FromSeconds(10));

				UserInterface.CurrentUser.DailyQuestsBeginTime = SmartfoxScheduler.Instance.GetSynchronizedTime() - timeSpanForNewRewards;
				UserInterface.CurrentUser.RewardCycleBeginTime = SmartfoxScheduler.Instance.GetSynchronizedTime() - timeSpanForNewRewards;
				if (synchronizeEndTime)
				{
					PlayerInfoSynchronizer.Synchronize(delegate(SFSAPIResponses.SFSAPIResponseErrorCode errorCode) { });
				}
				// Same as above: the cached cycle state is reset after both begin times move.
				DailyQuestInterface.Reset();
			}

			if (GUI.Button(new Rect(offsetX + buttonW * 2, offsetY, (int)(buttonW), (int)(buttonH)), "SkonczQuesty"))
			{
				// Quests already completed are skipped, so they are not finished a second time.
				List<DailyQuestData> currentDailyQuests = DailyQuestInterface.GetCurrentDailyQuests();
				foreach (DailyQuestData currentDailyQuest in currentDailyQuests)
				{
					if (!currentDailyQuest.IsCompleted())
					{
						// Passes false here and syncs once after the loop, instead of passing true
						// as the single-quest button does.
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

			synchronizeEndTime = GUI.Toggle(new Rect(offsetX + buttonW * 4, offsetY, (int)(buttonW), (int)(buttonH)), synchronizeEndTime, "synch");


			offsetY += buttonH;
			int outGold;
			int outDiamonds;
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

			string strTimeLeftDailyQuests = GetTimeLeftString(DailyQuestInterface.GetQuestsCycleEndTime());
			string strTimeLeftRewards = GetTimeLeftString(DailyQuestInterface.GetRewardCycleEndTime());
			GUI.Label(new Rect(offsetX, offsetY, Screen.width, buttonH),
				"New quests in " +
				strTimeLeftDailyQuests +
				", new rewards in " + strTimeLeftRewards);

			offsetY += buttonH;

			string usedRewardsIds = "usedRwrd:";
			UserInterface.CurrentUser.UsedRewardCycleIds.ForEach(delegate(int id) { usedRewardsIds += id+"|"; });
			GUI.Label(new Rect(offsetX, offsetY, Screen.width, buttonH), usedRewardsIds);
			offsetY += buttonH;

			string strPicked = "pickd:" + PlayerInfoParser.DailyQuestPlayerInfoParser.SerializeTierPickedCardIds(UserInterface.CurrentUser.TierPickedCardIds);
			GUI.Label(new Rect(offsetX, offsetY, Screen.width, buttonH), strPicked);
			offsetY += buttonH;
			string rewardIdsClaimed = string.Empty;
			UserInterface.CurrentUser.RewardTiersClaimed.ForEach(delegate(int id) { rewardIdsClaimed += id + "|"; });
			GUI.Label(new Rect(offsetX, offsetY, Screen.width, buttonH), "tiersClaimd:" + rewardIdsClaimed);
			// This button is drawn over the same rect as the tiers-claimed label and hides it
			// while a claim is needed.
			if (DailyQuestInterface.IsClaimNeeded())
			{
				 if (GUI.Button(new Rect(offsetX, offsetY, Screen.width, buttonH), "Claim needed!"))
				{
	
					DailyQuestInterface.ClaimCurrencyAndRewards(null, true);
				}
			}

			float rewardsListHeight = 0.3f * Screen.height;
			if (DailyQuestInterface.GetCurrentRewardsCycle() != null)
			{
				// The rewards area covers the bottom 30% of the screen, and the quest buttons take
				// the 20% just above it.
				DrawRewards(DailyQuestInterface.GetCurrentRewardsCycle(), 0, (int)(Screen.height - rewardsListHeight), Screen.width, (int)rewardsListHeight);

			}
			float dailyButtonListHeight = 0.2f * Screen.height;
			DrawDailyQuestButtons(offsetX, Screen.height - rewardsListHeight - dailyButtonListHeight, (int)(Screen.width), (int)dailyButtonListHeight);
		}

	}

	public void OnDailyQuestEvent(DailyQuestCycleEvent dailyQuestEvent)
	{
		Debug.LogError("-=- OnDailyQuestEvent dailyQuestEvent:" + dailyQuestEvent);		
	}

	string GetTimeLeftString(DateTime endTime)
	{
		// The result is negative once the end time has passed.
		TimeSpan timeLeft = endTime - SmartfoxScheduler.Instance.GetSynchronizedTime();
			
		return timeLeft.ToString();
	}

	void TestJsonParser()
	{
		// The resource must contain top-level "daily_task" and "daily_task_cycle" keys. A missing
		// asset gives a null TextAsset and the next line throws.
		TextAsset txt = Resources.Load("Cards/test-daily-quests2") as TextAsset;
		string text = txt.text;
    
		Dictionary<string, object> resultWrap = (Dictionary<string, object>) Json.Deserialize(text);

		DailyQuestsParser parser = new DailyQuestsParser();
		parser.ParseDailyQuests((Dictionary<string, object>) resultWrap["daily_task"]);
		parser.ParseDailyQuestRewards((List<object>) resultWrap["daily_task_cycle"]);
	}

	private void DrawDailyQuestButtons(float x, float y, float width, float height)
	{		
		// Splits the area into three equal rows for the Easy, Normal and Hard quests, top to
		// bottom.
		float w = width;
		float h = height / 3.0f;
		float positionX = x;
		float positionY = y;

		DrawDailyQuestButton(DailyQuestInterface.GetCurrentDailyQuest(DailyQuestType.Easy), positionX, positionY, w, h);
		positionY += h;
		DrawDailyQuestButton(DailyQuestInterface.GetCurrentDailyQuest(DailyQuestType.Normal), positionX, positionY, w, h);
		positionY += h;
		DrawDailyQuestButton(DailyQuestInterface.GetCurrentDailyQuest(DailyQuestType.Hard), positionX, positionY, w, h);
	}

	private void DrawDailyQuestButton(DailyQuestData dailyQuestData, float x, float y, float width, float height)
	{
		if (dailyQuestData != null)
		{
			// True only for a quest that is completed but not yet claimed. A claimed quest fails
			// this test even though it is completed.
			bool isCompleted = dailyQuestData.IsCompleted() && !dailyQuestData.IsClaimed();
			
			string buttonText = string.Empty;
			foreach (var k in dailyQuestData.GetQuestData().Parameters.Keys)
			{
				buttonText += k.ToString() + ":" + dailyQuestData.GetQuestData().Parameters[k] + ",";
			}

			int pX;
			dailyQuestData.GetQuestData().GetParameterXValue(out pX);

			string text = dailyQuestData.GetQuestData().EditorId + "|" + dailyQuestData.Type + "|Pts:" + dailyQuestData.Points + "|Curr:" + dailyQuestData.CurrencyValue + "|" +
				(dailyQuestData.IsClaimed() ? "Finshd" : ((isCompleted ? "Claim" : "Finish") + "|" + dailyQuestData.GetQuestData().Type + "|" + buttonText + "|X:" + pX));

			// Clicking claims a completed quest, or forces completion of an unfinished one by
			// reporting its own type and parameters. A claimed quest does nothing when clicked.
			if (GUI.Button(new Rect(x, y, width, height), text))
			{					
				if (isCompleted)
				{
					DailyQuestInterface.ClaimDailyQuest(dailyQuestData, false);
				}
				else if (!dailyQuestData.IsClaimed() && !isCompleted)
				{					
					QuestInterface.FinishQuest(dailyQuestData.GetQuestData().Type, dailyQuestData.GetQuestData().Parameters);
				}
			}
		}
		else if(GUI.Button(new Rect(x, y, width, height), "null"))
		{
		}
	}	

	private void DrawRewards(DailyQuestRewardsCycle rewards, int x, int y, int width, int height)
	{
		int h = height / 3;
		// Puts half the tiers in each row, with at least one. For example, 6 tiers give 3 per row,
		// each width/3 wide, in rows of height/3.
		int rewardsInRow = Mathf.Max(1, rewards.RewardTiers.Count / 2);
		int w = width / rewardsInRow;

		int positionX = x;
		int positionY = y;
		int index = 0;

		// A tier chosen from the grid replaces the whole grid with that tier's award list until
		// "<- back" is pressed.
		if (tierShownIndex != -1)
		{
			var rewardTier = rewards.GetRewardTierAtIndex(tierShownIndex);
			DrawTierMenu(rewardTier, rewards.Id, positionX, positionY, width, height);
		}
		else
		{
			foreach (int k in rewards.RewardTiers.Keys)			
			{
				DailyQuestRewardsTier tier = rewards.RewardTiers[k];
				DrawRewards(tier, rewards.Id, positionX, positionY, w, h);

				positionX += w;

				index++;

				if (index >= rewardsInRow)
				{
					positionX = x;
					positionY += h;
					index = 0;
				}
			}	
		}
	}

	/// <summary>
	/// -1 means no tier is open. Otherwise it holds the tier's Index, which is looked up again with
	/// GetRewardTierAtIndex.
	/// </summary>
	int tierShownIndex = -1;
	private void DrawTierMenu(DailyQuestRewardsTier rewardsTier, int cycleId, int x, int y, int width, int height)
	{
		// This local hides the field and makes the back button half height. The rest of the area
		// is split into thirds, one per award, so a fourth award is drawn below the area.
		int buttonH = this.buttonH / 2;

		if (GUI.Button(new Rect(x, y, buttonW, buttonH), "<- back"))
		{
			tierShownIndex = -1;
		}
		height -= buttonH;

		int h = height / 3;
		
		int w = width;

		int positionX = x;
		int positionY = y + buttonH;
		int index = 0;

		for (int i = 0; i < rewardsTier.AwardsList.Count; i++)
		{
			DrawAwardInfo(rewardsTier, i, positionX, positionY, w, h);
			positionY += h;
		}
	}

	void DrawAwardInfo(DailyQuestRewardsTier rewardsTier, int slot, int x, int y, int width, int height)
	{
		Award award = rewardsTier.AwardsList[slot];

		// Shows up to the first three award parameters and prints "nil" for any that are missing.
		string text = "id:" + award.iD + "pts:" + rewardsTier.Points + "," + award.Type +
			",p[0]:" + (award.parameters.Count > 0 ? award.parameters[0].ToString() : "nil") +
			",p[1]:" + (award.parameters.Count > 1 ? award.parameters[1].ToString() : "nil") +
			",p[2]:" + (award.parameters.Count > 2 ? award.parameters[2].ToString() : "nil") +
			",hasPkCrd:" + rewardsTier.HasPickableCardOnSlot(slot) + ",canBPkd:" + rewardsTier.CanCardBePicked;

		if (GUI.Button(new Rect(x, y, width, height), text))
		{
			if (award.Type == AwardType.CardPick)
			{
				// Clicking a card-pick award stores a fixed card id as the picked card for that
				// slot.
				DailyQuestInterface.SetPickedCardId(rewardsTier, slot, 352);
			}
		}
	}	

	private void DrawRewards(DailyQuestRewardsTier rewardsTier, int cycleId, int x, int y, int width, int height)
	{
		// The label's "Claim" state compares the user's claimed daily quest points with the tier's
		// threshold. The claim button's action below checks CanBeClaimed instead.
		bool isClaimable = UserInterface.CurrentUser.PointsClaimedForDailyQuests >= rewardsTier.Points && !rewardsTier.IsClaimed;

		string rewardsText = "[rwrds:";
		foreach (var s in rewardsTier.AwardIds)
		{
			rewardsText += s + "|";
		}
		rewardsText += "]";

		string awardsString = string.Empty;
		rewardsTier.AwardsList.ForEach(delegate(Award award) { awardsString += GetAwardString(award); });

		string text = "[id:" + rewardsTier.Id + "][" + cycleId + "]pts:" + rewardsTier.Points + "|" +
			rewardsText + (rewardsTier.IsClaimed ? "Clmd" : (isClaimable ? "Claim" : string.Empty)) +
			"|hasPik:" + rewardsTier.HasCardPickAward() +
			"|canBPikd:" + rewardsTier.CanCardBePicked +
			"|awrds:" + awardsString;

		// The top half opens this tier's award list. The bottom half claims the tier.
		if (GUI.Button(new Rect(x, y, width, height/2), text))
		{
			tierShownIndex = rewardsTier.Index;
		}
		if(GUI.Button(new Rect(x, y + height / 2, width, height / 2), (rewardsTier.IsClaimed) ? "Clmd" :(isClaimable ? "Claim" :  string.Empty)))
		{					
			if (rewardsTier.CanBeClaimed && !rewardsTier.IsClaimed)
			{
				DailyQuestInterface.ClaimRewardsTier(rewardsTier);
			}
		}
	}	
	
	private string GetAwardString(Award award)
	{
		if (award != null)
		{
			// Uses the third award parameter as the picked card, or -1 when there are fewer than
			// three.
			var cardIDs = award.parameters.Count > 2 ? award.parameters[2] : -1;
			return "<id:" + award.iD + "," + award.Type + ",pk:" + cardIDs + ">";
		}		
		else
		{
			return "null";
		}
	}
	
	/// <summary>
	/// Moves the begin time back so that only the given number of seconds of the cycle is left. For
	/// example, with a 24-hour cycle and seconds = 10, the new begin time is 23h59m50s before the
	/// synchronized now.
	/// </summary>
	private void EndQuestCycle(int seconds)
	{
		TimeSpan cycleTimeSpan = DailyQuestInterface.GetQuestsCycleEndTime() - UserInterface.CurrentUser.DailyQuestsBeginTime;

		cycleTimeSpan = cycleTimeSpan.Subtract(TimeSpan.FromSeconds(seconds));
		UserInterface.CurrentUser.DailyQuestsBeginTime = SmartfoxScheduler.Instance.GetSynchronizedTime() - cycleTimeSpan;

		if (synchronizeEndTime)
		{
			PlayerInfoSynchronizer.Synchronize(delegate(SFSAPIResponses.SFSAPIResponseErrorCode errorCode)
			{
			});
		}
		
		// Reset runs last so that DailyQuestInterface recomputes its state from the new begin
		// times.
		DailyQuestInterface.Reset();
	}

	/// <summary>
	/// Same as EndQuestCycle but uses the reward cycle length, and sets both the reward cycle and
	/// daily quest begin times to the shifted value.
	/// </summary>
	private void EndRewardsCycle(int seconds)
	{
		TimeSpan cycleTimeSpan = DailyQuestInterface.GetRewardCycleEndTime() - UserInterface.CurrentUser.RewardCycleBeginTime;

		cycleTimeSpan = cycleTimeSpan.Subtract(TimeSpan.FromSeconds(seconds));
		UserInterface.CurrentUser.DailyQuestsBeginTime = SmartfoxScheduler.Instance.GetSynchronizedTime() - cycleTimeSpan;
		UserInterface.CurrentUser.RewardCycleBeginTime = SmartfoxScheduler.Instance.GetSynchronizedTime() - cycleTimeSpan;

		if (synchronizeEndTime)
		{
			PlayerInfoSynchronizer.Synchronize(delegate(SFSAPIResponses.SFSAPIResponseErrorCode errorCode)
			{
			});
		}

		DailyQuestInterface.Reset();
	}
}
