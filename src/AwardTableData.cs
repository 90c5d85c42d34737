public class AwardTableData : DynamicTableElementData
{
	public int[] awardsIds;

	/// <summary>
	/// -1 means the cell has no points label.
	/// </summary>
	public int Points;

	/// <summary>
	/// 0, 1 or 2, cast to AwardElementOverlay.AwardState; 2 makes the cell claimable.
	/// </summary>
	public int awardState;

	public bool isSpecial;

	public DailyQuestRewardsTier RewardsTier;

	public AwardTableData(int[] rewardId, int points = -1, int awardState = 0, bool isSpecial = false)
	{
		awardsIds = rewardId;
		Points = points;
		this.awardState = awardState;
		this.isSpecial = isSpecial;
	}
}
