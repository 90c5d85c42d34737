using System;
using Sfs2X.Entities.Data;

/// <summary>
/// The outcome of a matchmaking request: the reply's code and parameters, and on success the opponent found.
/// </summary>
public class SFSMatchmakingResponseData
{
	public SFSAPIResponses.SFSAPIResponseErrorCode ErrorCode;
	public SFSObject Parameters;
	public string UUID;
	public string Nick;
	public long Experience;
	public int Avatar;
	public CardFraction Faction;
	public int MMR;
	/// <summary>Which player of the match this client is.</summary>
	public byte PlayerNumber;
	public int Seed;
	public int RejectReason;
	public DateTime MatchingTime;
}
