/*
 * Holds one reward threshold of a daily quest cycle: the points it needs, its award ids and the
 * Award objects looked up from those ids. AwardsList is derived from AwardIds by Update, which
 * also writes picked cards into card-pick awards. The slot checks read only AwardsList, so Update
 * must run after AwardIds changes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using BoosterData;

public class DailyQuestRewardsTier
{
	public int Id = 0;
	public int Index = 0;
	public bool IsClaimed = false;
	public int Points = 0;
	public bool IsSpecial = false;
	public bool CanCardBePicked = false;

	public List<int> AwardIds = new List<int>();        
	public List<Award> AwardsList = new List<Award>();
	
	private static int randomTierIndex = 1;
	/// <summary>
	/// True once the current user's claimed daily quest points reach this tier's Points; for
	/// example, Points 30 with 30 claimed gives true, and 29 claimed gives false.
	/// </summary>
	public bool CanBeClaimed {get{return this.Points <= UserInterface.CurrentUser.PointsClaimedForDailyQuests;}}	
	
	public DailyQuestRewardsTier Clone()
	{
		DailyQuestRewardsTier cloneInstance = new DailyQuestRewardsTier();
		cloneInstance.Id = this.Id;
		cloneInstance.Index = this.Index;
		cloneInstance.IsClaimed = this.IsClaimed;
		cloneInstance.Points = this.Points;
		cloneInstance.IsSpecial = this.IsSpecial;
		cloneInstance.AwardIds = new List<int>(this.AwardIds);
		// AwardsList is rebuilt from AwardIds with no picks, so picked cards on the source tier
		// are not carried over.
		cloneInstance.Update(new List<Tuple<int, int>>());
		// Copied only after Update, because Update resets CanCardBePicked to false.
		cloneInstance.CanCardBePicked = this.CanCardBePicked;

		return cloneInstance;
	}	

	/// <summary>
	/// True only when every slot holds a card-pick award. An empty AwardIds gives true, and any
	/// slot not yet in AwardsList because Update has not run counts as not pickable.
	/// </summary>
	public bool HasCardPickAward()
	{
		for (int i = 0; i < AwardIds.Count; i++)
		{
			if (!HasPickableCardOnSlot(i))
			{
				return false;
			}
		}

		return true;
	}

	public bool HasPickableCardOnSlot(int slotIndex)
	{
		return (slotIndex >= 0) && (slotIndex < AwardsList.Count) && AwardsList[slotIndex].Type == AwardType.CardPick;
	}
	
	public void Update(List<Tuple<int, int>> pickedCardIds)
	{
		UpdateAwardsList(pickedCardIds);
	}

	private void UpdateAwardsList(List<Tuple<int, int>> pickedCardIds)
	{	
		AwardsList.Clear();
		CanCardBePicked = false;
		for (int i = 0; i < AwardIds.Count; i++)
		{		
			int awardId = AwardIds[i];
			Award awrd = AwardsInterface.GetAwardById(awardId);				

			// pickedCardIds is matched by slot position, and a pick applies only when its Item1
			// equals this slot's award id. The picked card goes to parameter index 2: it is
			// appended when the award has exactly two parameters, overwritten when it has more,
			// and ignored when it has fewer.
			if ((awrd.Type == AwardType.CardPick) && (pickedCardIds != null) && (i < pickedCardIds.Count) && (pickedCardIds[i] != null))
			{
				Tuple<int, int> tpl = pickedCardIds[i];				

				int originalAwardId = tpl.Item1;
				int pickedCardId = tpl.Item2;
				if (originalAwardId == awardId)
				{
					if (awrd.parameters.Count == 2)
					{
						awrd.parameters.Add(pickedCardId);
					}				
					else if (awrd.parameters.Count > 2)
					{
						awrd.parameters[2] = pickedCardId;
					}
				}				
			}
			
			AwardsList.Add(awrd);				
		}
	}

	public static DailyQuestRewardsTier CreateRandomTier(int id, int points)
	{
		DailyQuestRewardsTier tier = new DailyQuestRewardsTier();	        

        tier.Id = randomTierIndex++;                
      	tier.Index = id;
        tier.Points = points;
        // Range(0, 1000) yields 0 to 999, so each flag is true for 499 of the 1000 values.
        tier.IsClaimed = UnityEngine.Random.Range(0, 1000) > 500;
        tier.IsSpecial = UnityEngine.Random.Range(0, 1000) > 500;

        int[] rewardsIds = new int[3];
		for (int i = 0; i < rewardsIds.Length; i++)
		{
			rewardsIds[i] = UnityEngine.Random.Range(1,3);
		}

        if(!AwardsInterface.GetAllAwards().ContainsKey(888))
        {
			AwardsInterface.AddAward(new Award(AwardType.CardPick, new List<int>{3,20}),888);        
        }			
        tier.AwardIds = new List<int>{888,888,888};
        
		return tier;
	}
	
	public override string ToString()
	{
		string awardsIds = string.Empty;
		for (int i = 0; i < AwardIds.Count; i++)
		{
			awardsIds += AwardIds[i].ToString() + "|";
		}

		string result = string.Format("[Id:{0}, points:{1}, isClaimed:{2}, rewards:{3}, canBeClaimed:{4}]",
                                      this.Index, Points, IsClaimed, awardsIds, CanBeClaimed);

		return result;
	}
}
