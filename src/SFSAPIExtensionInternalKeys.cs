/*
 * Holds the string keys and numeric action codes that the matchmaking client writes into outgoing
 * requests and reads back from server replies, so request builders and response handlers share one
 * set of names. The MATCHMAKING_USER_ACTION codes go out with a request, and the
 * MATCHMAKING_ACTION codes come back from the server. Several reply codes share one value across
 * game types, so a handler cannot tell the game type from the code alone.
 */
using UnityEngine;

public class SFSAPIExtensionInternalKeys : MonoBehaviour
{
	/// <summary>
	/// Every matchmaking request puts MULTIPLAYER_COMMAND under this key, and the specific
	/// operation goes under ACTION.
	/// </summary>
	public const string COMMAND = "command";
	public const string ACTION = "a";
	public const string UUID = "u";
	public const string MULTIPLAYER_COMMAND = "multi_random";
	public const string KEY_MATCHMAKING_PARAM_WAIT = "matchmaking_wait";
	public const string KEY_MATCHMAKING_PARAM_REFUSED_PLAYER = "matchmaking_refused_player";
	public const string KEY_MATCHMAKING_PARAM_REFUSED_OPPONENT = "matchmaking_refused_opponent";
	public const string KEY_MATCHMAKING_STREAK_LEAGUE = "sl";
	public const string KEY_MATCHMAKING_STREAK_DIVISION = "sd";

	/// <summary>
	/// These are client-to-server codes, one set per game type. Ranked uses 0, 1 and 7 to join,
	/// cancel and roll, and casual uses 8, 9 and 10.
	/// </summary>
	public const int MATCHMAKING_USER_ACTION_JOIN_AUTOMATCH_GAME = 0;
	public const int MATCHMAKING_USER_ACTION_CANCEL_AUTOMATCH_GAME = 1;
	public const int MATCHMAKING_USER_ACTION_ROLL_AUTOMATCH_GAME = 7;
	public const int MATCHMAKING_USER_ACTION_JOIN_AUTOMATCH_GAME_CASUAL = 8;
	public const int MATCHMAKING_USER_ACTION_CANCEL_AUTOMATCH_GAME_CASUAL = 9;
	public const int MATCHMAKING_USER_ACTION_ROLL_AUTOMATCH_GAME_CASUAL = 10;
	public const int MATCHMAKING_USER_ACTION_INVITE_MULTI_WITH_FRIEND = 11;
	public const int MATCHMAKING_USER_ACTION_CANCEL_MULTI_WITH_FRIEND = 12;
	public const int MATCHMAKING_USER_ACTION_CONFIRM_INVITATION_MULTI_WITH_FRIEND = 13;
	public const int MATCHMAKING_USER_ACTION_REFUSE_INVITATION_MULTI_WITH_FRIEND = 14;

	/// <summary>
	/// These are server-to-client codes. The casual set below repeats the same values 0, 1, 6 and
	/// 11, so a check against either name matches both game types.
	/// </summary>
	public const int MATCHMAKING_ACTION_JOIN_WAITING = 0;
	public const int MATCHMAKING_ACTION_JOIN_STARTING = 1;
	public const int MATCHMAKING_ACTION_CANCEL = 6;
	public const int MATCHMAKING_ACTION_CANCEL_ERROR = 11;
	public const int MATCHMAKING_ACTION_FRIEND_GAME_STATUS_INVITE_FAILED_FRIEND_BUSY = 12;
	public const int MATCHMAKING_ACTION_FRIEND_GAME_STATUS_INVITE_FAILED = 14;
	public const int MATCHMAKING_ACTION_FRIEND_GAME_STATUS_INVITATION = 15;
	public const int MATCHMAKING_ACTION_FRIEND_GAME_STATUS_INVITATION_CANCELED = 16;
	public const int MATCHMAKING_ACTION_FRIEND_GAME_STATUS_INVITATION_REFUSED = 17;
	public const int MATCHMAKING_ACTION_FRIEND_GAME_STATUS_INVITATION_NOTIFY = 18;

	public const int MATCHMAKING_ACTION_JOIN_WAITING_CASUAL = 0;
	public const int MATCHMAKING_ACTION_JOIN_STARTING_CASUAL = 1;
	public const int MATCHMAKING_ACTION_CANCEL_CASUAL = 6;
	public const int MATCHMAKING_ACTION_CANCEL_ERROR_CASUAL = 11;

	/// <summary>
	/// These friend codes reuse 1 and 6 from the ranked and casual sets.
	/// </summary>
	public const int MATCHMAKING_ACTION_JOIN_STARTING_FRIEND = 1;
	public const int MATCHMAKING_ACTION_CANCEL_FRIEND = 6;
	public const int MATCHMAKING_ACTION_REFUSED_FRIEND = 17;
	/// <summary>
	/// FAILED_FRIEND is 13, which differs from FRIEND_GAME_STATUS_INVITE_FAILED (14). The two are
	/// handled by separate checks.
	/// </summary>
	public const int MATCHMAKING_ACTION_FAILED_FRIEND = 13;

	/// <summary>
	/// These are declared as byte while the others are int, but every code is cast to byte when it
	/// is put under ACTION.
	/// </summary>
	public const byte MATCHMAKING_USER_ACTION_JOIN_EVENT_GAME = 30;
	public const byte MATCHMAKING_USER_ACTION_ROLL_EVENT_GAME = 31;
	public const byte MATCHMAKING_USER_ACTION_CANCEL_EVENT_GAME = 32;

	public const string FRIEND_INVITATION_REJECT_REASON = "r";
	/// <summary>
	/// This is set to true on a refusal that means "not now" rather than a plain rejection.
	/// </summary>
	public const string KEY_MATCHMAKING_REFUSE_WAIT = "w";
	public const string KEY_RECONNECT_SERVER_ID = "reconnect_server_id";
	public const string KEY_RECONNECT_SERVER_PARAMS = "reconnect_Params";
	public const string KEY_LEVEL = "l";
	public const string KEY_REAL_LEVEL = "real_l";
	public const string KEY_EVENT_ID = "evtid";
	public const string KEY_EVENT_RANKING_POINTS = "rp";
	public const string KEY_EVENT_PARTICIPATION_POINTS = "pp";
	public const string KEY_EVENT_ROLL_COUNT = "rollCount";
}
