/// <summary>
/// What the server layer reports: the listeners of the connection (ConnectStart, ConnectResponse, ConnectionLost,
/// from SFSAPIConnectionResponses), the listener of every reply, and the codes that replies carry.
/// </summary>
public class SFSAPIResponses : SFSAPIConnectionResponses
{
	/// <summary>
	/// The "errorCode" of a reply. Success has one value under each name the game uses for it. The codes below 100
	/// come from the server; the others are given by the request layer itself.
	/// </summary>
	public enum SFSAPIResponseErrorCode
	{
		NO_ERROR = 0,
		NoError = 0,
		None = 0,
		OK = 0,
		SFSAPIResponseErrorCode_NoError = 0,
		SUCCESSFUL = 0,
		Success = 0,
		success = 0,

		/// <summary>No account has that email or nick.</summary>
		LOGIN_UNKNOWN_USER = 1,
		LOGIN_WRONG_PASSWORD = 2,
		/// <summary>Registering a nick or email that another account has.</summary>
		LOGIN_USER_EXISTS = 3,
		/// <summary>The request needs a logged-in player.</summary>
		NOT_LOGGED_IN = 4,

		/// <summary>There was no connection to send the request on.</summary>
		NOT_CONNECTED = 100,
		/// <summary>No reply came within SFSAPIAdditionalConfig.TIMEOUT_RETRY_TIME.</summary>
		REQUEST_TIMEOUT = 101,

		// Online play. From the server: a match that was called off, and an opponent who has left.
		GAMEPLAY_CANCEL_GAME = 20,
		GAMEPLAY_OPPONENT_GONE = 21,
		// Given by the matchmaking layer from the server's pushes (SFSAPIExtensionInternalMatchmaking).
		/// <summary>The server had no search of the player's to cancel.</summary>
		MATCHMAKING_CANCEL_ERROR = 120,
		MATCHMAKING_CANCELED_BY_USER = 121,
		/// <summary>The invited friend is searching or playing.</summary>
		MATCHMAKING_FRIEND_BUSY = 122,
		MATCHMAKING_FRIEND_REFUSED = 123,
		/// <summary>The invited friend answered "not now".</summary>
		MATCHMAKING_FRIEND_WAIT = 124,
		/// <summary>The invitation could not be made or confirmed: the friend is not online, or it was withdrawn.</summary>
		MATCHMAKING_INVITE_FAILED = 125,
	}

	/// <summary>Why a friend game's invitation was turned down ("r" of the refusal).</summary>
	public enum SFSMatchmakingRejectReason
	{
		SFS_MATCHMAKING_REJECT_REASON_CANCEL = 0,
	}

	/// <summary>Called with every reply of a request, before the request's own callback.</summary>
	public static SFSAPIRequestResponseDelegate onRequestResponse = null;

	/// <summary>A push of the server in a match: the opponent's cards for the flip of the coin ("cd").</summary>
	public static System.Action<Sfs2X.Entities.Data.SFSObject> onSetCardsReceived;

	/// <summary>A push of the server in a match: a batch of the opponent's messages ("d").</summary>
	public static System.Action<Sfs2X.Entities.Data.SFSObject> onGameplayMessageReceived;

	/// <summary>A push of the server in a match: a timer set or cancelled ("p" player, "c" cancel, "t" its start).</summary>
	public static System.Action<Sfs2X.Entities.Data.SFSObject> onGameplaySetTimerReceived;
}
