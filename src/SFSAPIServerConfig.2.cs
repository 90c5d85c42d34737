/*
 * Holds the static game server host and version-control URL; SetServerConfig overwrites both, and
 * ConnectSend reads the host.
 */
using UnityEngine;
using P3;

// globa server config
public class SFSAPIServerConfig {
    #region constants

    public static string serverName = "203.0.113.10";

    public static string URL_LIST_OF_SERVERS = "http://version-control.example";

    #endregion
}
