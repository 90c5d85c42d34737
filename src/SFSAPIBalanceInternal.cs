/*
 * Holds static storage for economic and gameplay balance data, keyed by integer version, plus the
 * current version of each. The string constants name the keys used for these values, and nothing
 * in this class fills the dictionaries.
 */
using UnityEngine;
using System.Collections.Generic;
using Sfs2X.Core;
using Sfs2X;
using Sfs2X.Entities.Data;
using Prime31;
using P3;

public class SFSAPIBalanceInternal : MonoBehaviour {
    #region constants
    /// <summary>
    /// Key names for the two current version numbers and the two balance payloads.
    /// </summary>
    private const string keyCurrentEconomicBalanceVersion = "economic_balance_version";
    private const string keyCurrentGameplayBalanceVersion = "gameplay_balance_version";
    private const string keyEconomicBalance = "economic_balance";
    private const string keyGameplayBalance = "gameplay_balance";
    #endregion

    #region variables
    /// <summary>
    /// One SFSObject per version number; a version appears at most once because dictionary keys are
    /// unique.
    /// </summary>
    public static Dictionary<int, SFSObject> economicBalanceByVersion = new Dictionary<int, SFSObject>();
    public static Dictionary<int, SFSObject> gameplayBalanceByVersion = new Dictionary<int, SFSObject>();
    /// <summary>
    /// Both current versions start at 0 until something assigns them.
    /// </summary>
    public static int currentEconomicBalanceVersion = 0;
    public static int currentGameplayBalanceVersion = 0;
    #endregion

    #region getters and setters
    /// <summary>
    /// The result does not depend on version.
    /// </summary>
    public static SFSObject GetEconomicBalance(int version) {
        return null;
    }

    public static SFSObject GetGameplayBalance(int version) {
        return null;
    }

    //-------------------------

    public static void SaveCurrentEconomicBalanceVersionToRMS() {
    }
    public static void SaveCurrentGameplayBalanceVersionToRMS() {
    }

    public static void LoadCurrentEconomicBalanceVersionFromRMS() {
    }
    public static void LoadCurrentGameplayBalanceVersionFromRMS() {
    }

    //-------------------------

    public static SFSObject LoadEconomicBalanceDataFromRMS(int version) {
		return null;
    }
    public static SFSObject LoadGameplayBalanceDataFromRMS(int version) {
		return null;
    }

    //-------------------------

    public static void SaveEconomicBalanceDataToRMS(int version) {
    }
    public static void SaveGameplayBalanceDataToRMS(int version) {
    }
    //-------------------------

    #endregion

    #region balance_data response
    public static void ParseBalanceData(SFSObject parameters, bool fromLogin) {
    }
    #endregion
}
