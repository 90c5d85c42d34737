/*
 * Maps a saved server type name to a server host, a version-control URL and a database number, and
 * copies the choice into the global server configuration. Each server type is a name, host and URL
 * triple of constants. The selection is kept in PlayerPrefs, and SetServerConfig pushes it into
 * BuildConfig and SFSAPIServerConfig, so it must run before connecting for the choice to apply.
 */
using UnityEngine;
using System.Collections.Generic;
using P3;



//used for choosing server IP where game will work.
public class SFSAPIServerConfigHelper : MonoBehaviour {
    /// <summary>
    /// Public flag with no reader in this class.
    /// </summary>
    public static bool showServerSettingsMenu = false;

    #region server type strings
    /// <summary>
    /// Every version-control URL constant, production and test alike, resolves to the production
    /// one.
    /// </summary>
    public const string ServerTypeNameProduction_Garbenex = "PROD Garbenex";
    public const string ServerIPProduction_Garbenex = "203.0.113.10";
    public const string ServerVersionControlURLProduction_Garbenex = ServerVersionControlURLProduction_Production;

    public const string ServerTypeNameProduction_Jalrinix = "PROD Jalrinix";
    public const string ServerIPProduction_Jalrinix = "203.0.113.20";
    public const string ServerVersionControlURLProduction_Jalrinix = ServerVersionControlURLProduction_Production;

    public const string ServerTypeNameProduction_Lanridor = "PROD Lanridor";
    public const string ServerIPProduction_Lanridor = "203.0.113.30";
    public const string ServerVersionControlURLProduction_Lanridor = ServerVersionControlURLProduction_Production;

    public const string ServerTypeNameProduction_PreProduction = "PROD Pre-Production";
    public const string ServerIPProduction_PreProduction = "203.0.113.30";
    public const string ServerVersionControlURLProduction_PreProduction = ServerVersionControlURLProduction_Production;

    /// <summary>
    /// The production type name is lowercase, unlike the others, and switch matching is
    /// case-sensitive, so callers must store this exact string.
    /// </summary>
    public const string ServerTypeNameProduction_Production = "production";
    public const string ServerIPProduction_Production = "game-server.example";
    public const string ServerVersionControlURLProduction_Production = "http://version-control.example/";

    // test env now
    public const string ServerTypeNameTest_Garbenex = "TESTING Garbenex";
    public const string ServerIPTest_Garbenex = "203.0.113.10";
    public const string ServerVersionControlURLTest_Garbenex = ServerVersionControlURLProduction_Production;

    public const string ServerTypeNameTest_Jalrinix = "TESTING Jalrinix";
    public const string ServerIPTest_Jalrinix = "203.0.113.20";
    public const string ServerVersionControlURLTest_Jalrinix = ServerVersionControlURLProduction_Production;

    public const string ServerTypeNameTest_Lanridor = "TESTING Lanridor";
    public const string ServerIPTest_Lanridor = "203.0.113.30";
    public const string ServerVersionControlURLTest_Lanridor = ServerVersionControlURLProduction_Production;

    public const string ServerTypeNameTest_PreProduction = "TESTING Pre-Production";
    public const string ServerIPTest_PreProduction = "203.0.113.30";
    public const string ServerVersionControlURLTest_PreProduction = ServerVersionControlURLProduction_Production;

    public const string ServerTypeNameTest_Production = "TESTING Production";
    public const string ServerIPTest_Production = "203.0.113.30";
    public const string ServerVersionControlURLTest_Production = ServerVersionControlURLProduction_Production;
    #endregion


    //----------------------------------------------------------------------------------
    #region selected server type [key and value]
    //---------------------------------
    private static Dictionary<string, int> dub;

    private static Dictionary<string, int> duc;

    private static Dictionary<string, int> dud;

    #endregion
    //----------------------------------------------------------------------------------
    #region 
    //---------------------------------
    public static string SavedServerType {
        get {
            return PlayerPrefs.GetString("saved_server_type", string.Empty);
        }
        set {
            PlayerPrefs.SetString("saved_server_type", value);
        }
    }

    /// <summary>
    /// Public flag with no reader or writer in this class.
    /// </summary>
    public static bool serverSettingsSet = false;

    /// <summary>
    /// With a saved PROD Jalrinix, the host becomes that type's IP constant and the URL the
    /// production one; with nothing saved, the host is empty and the URL production.
    /// </summary>
    public static void SetServerConfig()
    {
        BuildConfig.ServerType = SavedServerType; 
        SFSAPIServerConfig.serverName = ServerTypeToServerIP(SavedServerType);
        SFSAPIServerConfig.URL_LIST_OF_SERVERS = ServerTypeToServerVersionControlURL(SavedServerType);
    }

    /// <summary>
    /// Exact, case-sensitive match on the type constants; anything else returns an empty string
    /// rather than a fallback host.
    /// </summary>
    public static string ServerTypeToServerIP(string type)
    {
        switch (type)
        {
            case SFSAPIServerConfigHelper.ServerTypeNameProduction_Garbenex:
                return SFSAPIServerConfigHelper.ServerIPProduction_Garbenex;
            case SFSAPIServerConfigHelper.ServerTypeNameProduction_Jalrinix:
                return SFSAPIServerConfigHelper.ServerIPProduction_Jalrinix;
            case SFSAPIServerConfigHelper.ServerTypeNameProduction_Lanridor:
                return SFSAPIServerConfigHelper.ServerIPProduction_Lanridor;
            case SFSAPIServerConfigHelper.ServerTypeNameProduction_PreProduction:
                return SFSAPIServerConfigHelper.ServerIPProduction_PreProduction;
            case SFSAPIServerConfigHelper.ServerTypeNameProduction_Production:
                return SFSAPIServerConfigHelper.ServerIPProduction_Production;
            case SFSAPIServerConfigHelper.ServerTypeNameTest_Garbenex:
                return SFSAPIServerConfigHelper.ServerIPTest_Garbenex;
            case SFSAPIServerConfigHelper.ServerTypeNameTest_Jalrinix:
                return SFSAPIServerConfigHelper.ServerIPTest_Jalrinix;
            case SFSAPIServerConfigHelper.ServerTypeNameTest_Lanridor:
                return SFSAPIServerConfigHelper.ServerIPTest_Lanridor;
            case SFSAPIServerConfigHelper.ServerTypeNameTest_PreProduction:
                return SFSAPIServerConfigHelper.ServerIPTest_PreProduction;
            case SFSAPIServerConfigHelper.ServerTypeNameTest_Production:
                return SFSAPIServerConfigHelper.ServerIPTest_Production;
            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// Unlike the host lookup, unknown types fall back to the production URL.
    /// </summary>
    public static string ServerTypeToServerVersionControlURL(string type)
    {
        switch (type)
        {
            case SFSAPIServerConfigHelper.ServerTypeNameProduction_Garbenex:
                return SFSAPIServerConfigHelper.ServerVersionControlURLProduction_Garbenex;
            case SFSAPIServerConfigHelper.ServerTypeNameProduction_Jalrinix:
                return SFSAPIServerConfigHelper.ServerVersionControlURLProduction_Jalrinix;
            case SFSAPIServerConfigHelper.ServerTypeNameProduction_Lanridor:
                return SFSAPIServerConfigHelper.ServerVersionControlURLProduction_Lanridor;
            case SFSAPIServerConfigHelper.ServerTypeNameProduction_PreProduction:
                return SFSAPIServerConfigHelper.ServerVersionControlURLProduction_PreProduction;
            case SFSAPIServerConfigHelper.ServerTypeNameProduction_Production:
                return SFSAPIServerConfigHelper.ServerVersionControlURLProduction_Production;
            case SFSAPIServerConfigHelper.ServerTypeNameTest_Garbenex:
                return SFSAPIServerConfigHelper.ServerVersionControlURLTest_Garbenex;
            case SFSAPIServerConfigHelper.ServerTypeNameTest_Jalrinix:
                return SFSAPIServerConfigHelper.ServerVersionControlURLTest_Jalrinix;
            case SFSAPIServerConfigHelper.ServerTypeNameTest_Lanridor:
                return SFSAPIServerConfigHelper.ServerVersionControlURLTest_Lanridor;
            case SFSAPIServerConfigHelper.ServerTypeNameTest_PreProduction:
                return SFSAPIServerConfigHelper.ServerVersionControlURLTest_PreProduction;
            case SFSAPIServerConfigHelper.ServerTypeNameTest_Production:
                return SFSAPIServerConfigHelper.ServerVersionControlURLTest_Production;
            default:
                return SFSAPIServerConfigHelper.ServerVersionControlURLProduction_Production;
        }
    }

    /// <summary>
    /// Test and production types of the same name share a database number, for example 10 for both
    /// Garbenex types, and unknown types get 1.
    /// </summary>
    public static string ServerTypeToDBNumber(string type){
        switch (type)
        {
            case SFSAPIServerConfigHelper.ServerTypeNameProduction_Garbenex: return "10";
            case SFSAPIServerConfigHelper.ServerTypeNameProduction_Jalrinix: return "20";
            case SFSAPIServerConfigHelper.ServerTypeNameProduction_Lanridor: return "30";
            case SFSAPIServerConfigHelper.ServerTypeNameProduction_PreProduction: return "100";
            case SFSAPIServerConfigHelper.ServerTypeNameProduction_Production: return "1";

            case SFSAPIServerConfigHelper.ServerTypeNameTest_Garbenex: return "10";
            case SFSAPIServerConfigHelper.ServerTypeNameTest_Jalrinix: return "20";
            case SFSAPIServerConfigHelper.ServerTypeNameTest_Lanridor: return "30";
            case SFSAPIServerConfigHelper.ServerTypeNameTest_PreProduction: return "100";
            case SFSAPIServerConfigHelper.ServerTypeNameTest_Production: return "1";

            default: return "1";
        }
    }

    /// <summary>
    /// Only the five TESTING names count, so an empty or unknown type is treated as not a test
    /// environment.
    /// </summary>
    public static bool isTestEnvironment(string serverType){
        if (serverType == ServerTypeNameTest_Garbenex || 
            serverType == ServerTypeNameTest_Jalrinix || 
            serverType == ServerTypeNameTest_Lanridor || 
            serverType == ServerTypeNameTest_PreProduction || 
            serverType == ServerTypeNameTest_Production)
            return true;

        return false;   
    }

    /// <summary>
    /// Returns the raw saved type, which may be an empty string.
    /// </summary>
    public static string ServerTypeDebugString()
    {
        return SFSAPIServerConfigHelper.SavedServerType;
    }
    //---------------------------------
    #endregion
    //----------------------------------------------------------------------------------
}
