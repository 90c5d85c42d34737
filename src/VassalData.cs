/// <summary>
/// One follower of the player (a player the player brought in): who it is, the experience it had when the player
/// last claimed from it and the experience it has now. The experience gained since the last claim fills a bar of
/// VassalBarLengthInLevels levels, and the player's reward is the full-bar gold and diamonds times the filled part.
/// </summary>
public class VassalData
{
	public string Uuid;
	public string Nick;
	public int AvatarId;
	public CardFraction Faction;
	public long LastClaimExp;
	public long CurrentExp;
	/// <summary>Not yet seen by the player in the followers list (set by VassalsInterface).</summary>
	public bool IsNew;

	/// <summary>
	/// The filled part of the bar, from 0 to 1: the experience gained since lastClaimExp over the experience from
	/// lastClaimExp to the level barLengthInLevels above lastClaimExp's level (at most maxExpLevel). A follower at
	/// maxExpLevel already has no bar left, so its progress is 0. startLevel is the level from which lastClaimExp's
	/// level is looked for.
	/// </summary>
	public static float CalculateVassalProgress(long lastClaimExp, long currentExp, int barLengthInLevels, int maxExpLevel, int startLevel = 0)
	{
		int lastClaimLevel = startLevel;
		while (lastClaimLevel < maxExpLevel && ExperienceInterface.ExperienceForLevel(lastClaimLevel + 1) <= lastClaimExp)
		{
			lastClaimLevel++;
		}
		long barEndExp = ExperienceInterface.ExperienceForLevel(System.Math.Min(lastClaimLevel + barLengthInLevels, maxExpLevel));
		if (barEndExp <= lastClaimExp)
		{
			return 0f;
		}
		return UnityEngine.Mathf.Clamp((float)(currentExp - lastClaimExp) / (barEndExp - lastClaimExp), 0f, 1f);
	}

	public float GetClaimProgress()
	{
		return CalculateVassalProgress(LastClaimExp, CurrentExp, VassalsInterface.GetMaximalVassalBarLengthInLevels(),
			VassalsInterface.GetMaximalVassalExpLevel());
	}

	/// <summary>The full-bar gold times the progress, rounded down: 2000 at progress 0.5 gives 1000.</summary>
	public int GetGoldToClaim()
	{
		return (int)(VassalsInterface.GetGoldRewardForFullVassalBar() * GetClaimProgress());
	}

	/// <summary>The full-bar diamonds times the progress, rounded down: 20 at progress 0.49 gives 9.</summary>
	public int GetDiamondsToClaim()
	{
		return (int)(VassalsInterface.GetDiamondRewardForFullVassalBar() * GetClaimProgress());
	}

	/// <summary>
	/// True once the follower has reached the maximal level: after this claim its bar can never fill again.
	/// </summary>
	public bool ShouldBeRemovedAfterClaim()
	{
		return CurrentExp >= ExperienceInterface.ExperienceForLevel(VassalsInterface.GetMaximalVassalExpLevel());
	}

	/// <summary>
	/// The follower as the server lists it: uuid|experience at the last claim|experience|avatar|faction|||nick
	/// (URL-escaped), the form that VassalsInterface parses.
	/// </summary>
	public string ToSFSString()
	{
		return string.Join("|", Uuid, LastClaimExp, CurrentExp, AvatarId, (int)Faction, "", "", System.Uri.EscapeDataString(Nick));
	}

	public override string ToString()
	{
		return ToSFSString() + (IsNew ? " (new)" : "");
	}
}
