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
	}

	/// <summary>Called with every reply of a request, before the request's own callback.</summary>
	public static SFSAPIRequestResponseDelegate onRequestResponse = null;
}
