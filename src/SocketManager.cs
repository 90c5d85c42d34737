/*
 * Delegate types for SmartFox matchmaking results, finished requests with error code and
 * parameters, and started requests, plus user availability codes starting at 1.
 */
using Sfs2X.Entities.Data;

public delegate void SFSAPIMatchmakingResponseDelegate(SFSMatchmakingResponseData matchmakingData);
public delegate void SFSAPIRequestResponseDelegate(RequestType type, SFSAPIResponses.SFSAPIResponseErrorCode errorCode, SFSObject parameters);
public delegate void SFSAPIRequestStartedDelegate(RequestType requestType, SFSObject parameters);

public enum UserStatus
{
	AVAILABLE = 1,
	BUSY = 2,
	NOT_AVAILABLE = 3,
}
