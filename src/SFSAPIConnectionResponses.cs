/// <summary>
/// Declares static, null-by-default callback slots with matching delegate types for a connection
/// start, a connect result with an optional timeout flag, a lost connection with a message, and
/// internet availability; anything invoking them has to check for null first.
/// </summary>
public class SFSAPIConnectionResponses {
    #region connect start response
    public delegate void ConnectStartDelegate(bool isReconnect);
    public static ConnectStartDelegate ConnectStart = null;
    #endregion

    #region connect response
    public delegate void ConnectResponseDelegate(bool success, string errorMessage, bool timeout = false);
    public static ConnectResponseDelegate ConnectResponse = null;
    #endregion

    #region connection lost
    public delegate void ConnectionLostDelegate(string message);
    public static ConnectionLostDelegate ConnectionLost = null;
    #endregion

    #region internet connection
    public delegate void InternetConnectionDelegate(bool hasConnection);
    public static InternetConnectionDelegate internetConnectionDelegate = null;
    #endregion
}
