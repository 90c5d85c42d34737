/*
 * Starts a SmartFox connection. ConnectPrepare wraps a reconnect flag into an outgoing connect
 * request, and ConnectSend later reads that flag back. ConnectSend does nothing while a connection
 * is pending or open; otherwise it initialises the core and connects to the configured host and
 * port. ConnectResponse reads the result fields and forwards them to the registered callback.
 */
using UnityEngine;
using Sfs2X.Core;
using Sfs2X;
using Sfs2X.Entities.Data;
using Prime31;

public class SFSAPIConnectionInternal : MonoBehaviour {
    /// <summary>
    /// The flag travels in the request parameters under is_reconnect, the same key ConnectSend
    /// reads.
    /// </summary>
    public static OutgoingRequest ConnectPrepare(bool isReconnect) {
		SFSObject parameters = new SFSObject();
        parameters.PutBool("is_reconnect", isReconnect);
        OutgoingRequest data = new OutgoingRequest(RequestType.REQUEST_CONNECT, parameters, null);
        return data;
    }

    public static void ConnectSend(SFSObject parameters) {
        bool isReconnect = parameters.GetBool("is_reconnect");

        // if connection is pending for now, do nothing
        if (SFSAPICoreInternal.Instance.SmartFox != null && SFSAPICoreInternal.Instance.IsConnecting)
            return;

        // if we already have connection, do nothing
        if (SFSAPICoreInternal.Instance.SmartFox != null && SFSAPICoreInternal.Instance.IsConnected)
            return;

        // Runs before Connect, so the SmartFox instance exists when Connect is called.
        SFSAPICoreInternal.Instance.InitConnection();

        if(SFSAPIResponses.ConnectStart != null)
            SFSAPIResponses.ConnectStart(isReconnect);

        #region Atempt
        // Host and port come from static fields that SFSAPIServerConfigHelper.SetServerConfig may
        // have overwritten.
        SFSAPICoreInternal.Instance.SmartFox.Connect(SFSAPIServerConfig.serverName, SFSAPIAdditionalConfig.SERVER_PORT);
        #endregion
    }

    public static void ConnectResponse(SFSObject parameters) {
        bool success = parameters.GetBool("success");
        // The error message is passed on as read, whether or not success is true.
        string errorMessage = parameters.GetUtfString("error_message");
        if (success)
            SFSAPICoreInternal.Instance.SetConnected();
        else
            SFSAPICoreInternal.Instance.SetConnected();

        // The timeout argument is always false on this path.
        if(SFSAPIResponses.ConnectResponse != null)
            SFSAPIResponses.ConnectResponse(success, errorMessage, false);
    }
}
