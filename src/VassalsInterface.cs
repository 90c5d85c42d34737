/*
 * Keeps a static cached list of the player's followers, fetched from the game server, parsed from
 * '|'-separated strings, flagged new against a set of seen UUIDs stored in PlayerPrefs, and
 * sorted. Claiming chains three asynchronous steps in order: report the claimed experience to the
 * server, add gold and diamonds and synchronize player info, then remove followers flagged for
 * removal and re-sort. The tavern badge count is built from the same cache plus the seen set, so
 * SynchronizeVassalsList should run before counts or claims are read. Random-data helpers and a
 * progress self-test fill or check the same cache.
 */
using System.Collections.Generic;
using System;
using System.Text;
using UnityEngine;

public class VassalsInterface {
	public VassalsInterface() {}

	/// <summary>
	/// PlayerPrefs key holding seen follower UUIDs joined as one string, each UUID followed by a
	/// '|'.
	/// </summary>
	private const string VASSALS_SEEN_PREFS_KEY = "vassals_seen_";
	/// <summary>
	/// Default returned when the key is absent; compared by value to tell a never-written seen list
	/// from a stored one.
	/// </summary>
	private const string VASSALS_SEEN_EMPTY_MARKER = "vassals_seen_empty";
	/// <summary>
	/// The cached list counts as fresh for this many seconds of synchronized time; once older, the
	/// next sync call fetches from the server.
	/// </summary>
	private const int VASSAL_SYNCHED_LIST_LIFETIME_SECONDS = 30;
	/// <summary>
	/// Balance reward id meaning no award is configured, so the reward getters below build a
	/// fallback Award instead of looking one up.
	/// </summary>
	public const int VASSAL_REWARD_UNDEFINED_ID = -1;

	/// <summary>
	/// Shared cache read by every getter; replaced wholesale on each successful fetch and trimmed
	/// in place by removals.
	/// </summary>
	private static List<VassalData> vassals = new List<VassalData>();

	/// <summary>
	/// Starts at MinValue so the first staleness check always exceeds the lifetime and forces a
	/// fetch.
	/// </summary>
	private static DateTime lastVassalListSynchronizationTime = DateTime.MinValue;

	/// <summary>
	/// Fetches from the server when forced or when the cache is older than the lifetime; otherwise
	/// only re-flags and re-sorts the cache. onFinish runs on both paths and also after a failed
	/// fetch, which leaves the old cache in place. Passing markSynchronization false fetches
	/// without resetting the freshness clock.
	/// </summary>
	public static void SynchronizeVassalsList(bool forceSynchronization = false, bool markSynchronization = true, ActionDelegate onFinish = null) {
		if (forceSynchronization || ShouldVassalListBeSynchronized()) {
			SFSAPIRequests.VassalsGetVasalls(
				delegate(RequestType type, SFSAPIResponses.SFSAPIResponseErrorCode errorCode, Sfs2X.Entities.Data.SFSObject parameters) {
					if (errorCode == SFSAPIResponses.SFSAPIResponseErrorCode.SUCCESSFUL) {
						// Each array entry is one '|'-separated follower record, decoded by
						// ParseSmartfoxVassal.
						List<VassalData> receivedVassals = ParseSmartfoxVassalsList(parameters.GetUtfStringArray("vl"));

						// Flags must be set before sorting, because the comparison puts new
						// followers first.
						MarkVassalsNotSeenByPlayer(receivedVassals, saveVassalsSeen: true);

						receivedVassals.Sort(VassalsComparison);
						// Swapped in only after flagging and sorting, so readers of the cache
						// never see a half-prepared list.
						vassals = receivedVassals;

						if (markSynchronization) {
							lastVassalListSynchronizationTime = SmartfoxScheduler.Instance.GetSynchronizedTime();
						}
					}
					if (onFinish != null) {
						onFinish();
					}
				}
			);
		} else {
			MarkVassalsNotSeenByPlayer(vassals, saveVassalsSeen: true);

			vassals.Sort(VassalsComparison);
			if (onFinish != null) {
				onFinish();
			}
		}
	}

	public static List<VassalData> GetAllVassals() {
		return vassals;
	}

	public static void ClaimAllVassals(ActionDelegate onFinish = null) {
		ClaimVassals(vassals, onFinish);
	}

	public static void ClaimVassal(VassalData vassal, ActionDelegate onFinish = null) {
		ClaimVassals(new List<VassalData>{ vassal }, onFinish);
	}
	
	/// <summary>
	/// Selects followers with claim progress above zero and adds their gold and diamonds into the
	/// out totals; those whose ShouldBeRemovedAfterClaim is true are also collected for removal.
	/// Example: progress 0, 0.5 and 1 with gold 0, 40 and 100 gives two claiming followers and
	/// goldToClaim 140. Empty input gives empty lists and zero totals.
	/// </summary>
	public static List<VassalData> FindVassalsToClaim(List<VassalData> vassalsList, out int goldToClaim, out int diamondsToClaim,
	                                                  out List<VassalData> vassalsToRemoveAfterClaim)
	{
		List<VassalData> claimingVassals = new List<VassalData>();
		vassalsToRemoveAfterClaim = new List<VassalData>();

		goldToClaim = 0;
		diamondsToClaim = 0;

		foreach (VassalData v in vassalsList) {
			if (v.GetClaimProgress() > 0f) {
				goldToClaim += v.GetGoldToClaim();
				diamondsToClaim += v.GetDiamondsToClaim();
				claimingVassals.Add(v);

				if (v.ShouldBeRemovedAfterClaim()) {
					vassalsToRemoveAfterClaim.Add(v);
				}
			}
		}
		return claimingVassals;
	}

	/// <summary>
	/// Sums over every cached follower, without the progress filter that FindVassalsToClaim
	/// applies.
	/// </summary>
	public static int GetTotalGoldToClaim() {
		int totalGold = 0;
		foreach (VassalData v in vassals) {
			totalGold += v.GetGoldToClaim();
		}
		return totalGold;
	}

	public static int GetTotalDiamondsToClaim() {
		int totalDiamonds = 0;
		foreach (VassalData v in vassals) {
			totalDiamonds += v.GetDiamondsToClaim();
		}
		return totalDiamonds;
	}

	public static int GetVassalsCount() {
		return vassals.Count;
	}

	/// <summary>
	/// True only when at least one follower is cached and the summed gold or diamonds is positive.
	/// </summary>
	public static bool HasAnythingToClaim() {
		return GetVassalsCount() > 0 && (GetTotalGoldToClaim() > 0 || GetTotalDiamondsToClaim() > 0);
	}

	public static void RemoveVassal(VassalData vassalData, ActionDelegate onFinish = null) {
		RemoveVassals(new List<VassalData>{ vassalData }, onFinish);
	}

	/// <summary>
	/// Uses the balance's register reward id; when it equals VASSAL_REWARD_UNDEFINED_ID, a locally
	/// built Award replaces the lookup.
	/// </summary>
	public static Award GetVassalRegisterReward() {
		Award registerReward = null;
		if (BalanceInterface.GetCurrentBalance().VassalRegisterRewardId == VASSAL_REWARD_UNDEFINED_ID) {
			registerReward = new Award(1000, 0, 0);
		} else {
			registerReward = AwardsInterface.GetAwardById(BalanceInterface.GetCurrentBalance().VassalRegisterRewardId);
		}
		return registerReward;
	}

	/// <summary>
	/// Marks the opener reward claimed on the local user first, then grants parameters[0] as gold
	/// when the award type casts to 0 and as diamonds otherwise. With synchronize set, onFinish
	/// runs only after a successful player-info synchronization; without it, onFinish runs at once.
	/// </summary>
	public static void ClaimOpenerReward(bool synchronize, ActionDelegate onFinish = null) {

		UserInterface.CurrentUser.IsVassalsRewardClaimed = true;

		if ((int)GetVassalRegisterReward().Type == 0) {
			PurchaseFlow.AddGold(GetVassalRegisterReward().parameters[0], useIncomeCounter: true);
		} else {
			PurchaseFlow.AddDiamonds(GetVassalRegisterReward().parameters[0], useIncomeCounter: true);
		}

		if (synchronize) {
			PlayerInfoSynchronizer.Synchronize(delegate(SFSAPIResponses.SFSAPIResponseErrorCode result) {
				if (result == SFSAPIResponses.SFSAPIResponseErrorCode.SUCCESSFUL && onFinish != null) {
					onFinish();
				}
			});

		} else if (onFinish != null) {
			onFinish();
		}
	}

	public static int GetNewVassalsCount() {
		// Counts IsNew flags as last set by MarkVassalsNotSeenByPlayer, not the stored seen set
		// itself.
		return GetAllVassals().FindAll(v => v.IsNew).Count;
	}

	public static bool IsOpenerRewardClaimed() {
		return UserInterface.CurrentUser.IsVassalsRewardClaimed;
	}

	public static int GetMaximalVassalExpLevel() {
		return BalanceInterface.GetCurrentBalance().MaxVassalExpLevel;
	}

	public static int GetMaximalVassalBarLengthInLevels() {
		return BalanceInterface.GetCurrentBalance().VassalBarLengthInLevels;
	}

	/// <summary>
	/// Falls back to 2000 both when no award id is configured and when the award carries no
	/// parameters.
	/// </summary>
	public static int GetGoldRewardForFullVassalBar() {
		Award goldReward = null;
		if (BalanceInterface.GetCurrentBalance().VassalFullBarGoldRewardId == VASSAL_REWARD_UNDEFINED_ID) {
			goldReward = new Award(2000, 0, 0);
		} else {
			goldReward = AwardsInterface.GetAwardById(BalanceInterface.GetCurrentBalance().VassalFullBarGoldRewardId);
		}
		int result = goldReward.parameters.Count > 0 ? goldReward.parameters[0] : 2000;
		return result;
	}

	/// <summary>
	/// Same fallback pattern as the gold reward, with 20 in both fallback cases.
	/// </summary>
	public static int GetDiamondRewardForFullVassalBar() {
		Award diamondsReward = null;
		if (BalanceInterface.GetCurrentBalance().VassalFullBarDiamondsRewardId == VASSAL_REWARD_UNDEFINED_ID) {
			diamondsReward = new Award(20, 0, 0);
		} else {
			diamondsReward = AwardsInterface.GetAwardById(BalanceInterface.GetCurrentBalance().VassalFullBarDiamondsRewardId);
		}
		int result = diamondsReward.parameters.Count > 0 ? diamondsReward.parameters[0] : 20;
		return result;
	}

	/// <summary>
	/// Merges all cached UUIDs into the stored seen set, then recounts the badge; IsNew flags on
	/// the cache stay as they were until the next re-flag.
	/// </summary>
	public static void SetAllVassalsSeen() {
		SaveVassalUuidsSeenToPlayerPrefs(GetAllVassals());

		UpdateTavernNotificationCounter();
	}

	/// <summary>
	/// Progress from the user's last-claim and current experience, scaled to a percent and
	/// truncated: 0.456 becomes 45.
	/// </summary>
	public static int GetClaimPercentForUser(User user) {
		return (int)(100f * VassalData.CalculateVassalProgress(user.VassalLastClaimExp, user.Experience, GetMaximalVassalBarLengthInLevels(),
			GetMaximalVassalExpLevel()));
	}

	/// <summary>
	/// Recounts the badge from the cache; with showNotification set, also posts one message when
	/// any follower has full progress, using interface text 660 for exactly one follower and 661
	/// for more.
	/// </summary>
	public static void UpdateTavernNotificationCounter(bool showNotification = false, bool synchronize = false) {
		UpdateTavernNotificationCounter(vassals, synchronize);

		if (showNotification) {
			int claimedVassalsCount = GetAllVassals().FindAll(v => v.GetClaimProgress() >= 1.0f).Count;
			if (claimedVassalsCount > 0) {
				string notificationMessage = claimedVassalsCount == 1
					? LanguageManager.Instance.Text[Sheet.Interface, 660]
					: LanguageManager.Instance.Text[Sheet.Interface, 661];

				NotificationCenter.Instance.ParseNotification(NotificationType.Vassal, notificationMessage);
			}
		}
	}

	/// <summary>
	/// A follower adds one when it is new and not yet in the stored seen set, or when its progress
	/// has reached 1. Nothing counts unless the menu is accessible and either the opener reward is
	/// claimed or the user is not a vassal.
	/// </summary>
	public static int GetNotificationCount(List<VassalData> vassalsList) {
		int notificationCount = 0;
		bool isAccessToMenu = CardMenuHelper.HasAccessToMenu("VassalsMenu") &&
		                      (IsOpenerRewardClaimed() || !UserInterface.CurrentUser.IsVassal);

		// Loaded once before the loop, so each follower costs one set lookup instead of a
		// PlayerPrefs read.
		HashSet<string> vassalUuidsSeenSet = LoadVassalUuidsSeenFromPlayerPrefs();

		if (isAccessToMenu) {
			foreach (VassalData vassal in vassalsList) {
				if ((vassal.IsNew && !vassalUuidsSeenSet.Contains(vassal.Uuid)) || vassal.GetClaimProgress() >= 1.0f) {
					notificationCount++;
				}
			}
		}

		return notificationCount;
	}

	public static bool IsAnyVassalWithUuid(string uuid) {
		
		// Linear scan of the cache by exact UUID match.
		for (int i = 0; i < vassals.Count; i++) {
			if (vassals[i].Uuid == uuid) {
				return true;
			}
		}
		return false;
	}

	private static void UpdateTavernNotificationCounter(List<VassalData> vassalsList, bool synchronize = false) {
		int notificationCount = GetNotificationCount(vassalsList);

		// Cleared first so repeated calls set the badge to the count instead of adding to it.
		CardMenuHelper.Tavern.GetSubmenu("VassalsMenu").ClearNotifications();
		for (int i = 0; i < notificationCount; i++) {
			CardMenuHelper.Tavern.GetSubmenu("VassalsMenu").AddNotification();
		}

		if (synchronize) {
			// The result of this synchronization is not checked.
			PlayerInfoSynchronizer.Synchronize(delegate {}, null);
		}
	}

	/// <summary>
	/// True when more than VASSAL_SYNCHED_LIST_LIFETIME_SECONDS have passed since the last marked
	/// fetch, e.g. 31 seconds after it.
	/// </summary>
	private static bool ShouldVassalListBeSynchronized() {
		bool shouldBeSynchronized = false
		                            || (SmartfoxScheduler.Instance.GetSynchronizedTime() - lastVassalListSynchronizationTime).TotalSeconds >
		                            VASSAL_SYNCHED_LIST_LIFETIME_SECONDS
			;
		return shouldBeSynchronized;
	}

	private static string[] GetVassalsUuidsArray(List<VassalData> vassalsList) {
		string[] vassalsUuids = new string[vassalsList.Count];
		for (int i = 0; i < vassalsList.Count; i++) {
			vassalsUuids[i] = vassalsList[i].Uuid;
		}
		return vassalsUuids;
	}

	private static HashSet<string> LoadVassalUuidsSeenFromPlayerPrefs() {
		// An absent key yields the marker, which parses to an empty set.
		string[] seenVassalUuidArray = ParseVassalsSeenPlayerPrefs(PlayerPrefs.GetString(VASSALS_SEEN_PREFS_KEY, VASSALS_SEEN_EMPTY_MARKER));
		HashSet<string> vassalUuidsSeenSet = new HashSet<string>(seenVassalUuidArray);
		return vassalUuidsSeenSet;
	}

	private static void SaveVassalUuidsSeenToPlayerPrefs(List<VassalData> vassalsList) {
		HashSet<string> newSeenVassalUuidsSet = CreateVassalUuidsHashSetFromList(vassalsList);
		HashSet<string> oldSeenVassalUuidsSet = LoadVassalUuidsSeenFromPlayerPrefs();
		// The union keeps UUIDs of followers no longer in the list marked as seen.
		newSeenVassalUuidsSet.UnionWith(oldSeenVassalUuidsSet);

		PlayerPrefs.SetString(VASSALS_SEEN_PREFS_KEY, GetVassalUuidsSeenString(newSeenVassalUuidsSet));
	}

	/// <summary>
	/// When the user has seen the list before but no seen set is stored, all given followers are
	/// recorded as seen and their IsNew flags are left unchanged. Otherwise each follower's IsNew
	/// is set from whether its UUID is missing from the stored set.
	/// </summary>
	private static void MarkVassalsNotSeenByPlayer(List<VassalData> vassalsList, bool saveVassalsSeen = true) {
		if (UserInterface.CurrentUser.HasSeenVassalsList && IsVassalsSeenListInPlayerPrefsEmpty()) {
			SaveVassalUuidsSeenToPlayerPrefs(vassalsList);
		} else {
			HashSet<string> vassalUuidsSeenSet = LoadVassalUuidsSeenFromPlayerPrefs();

			foreach (VassalData v in vassalsList) {
				v.IsNew = !vassalUuidsSeenSet.Contains(v.Uuid);
			}
		}
	}

	private static bool IsVassalsSeenListInPlayerPrefsEmpty() {
		return PlayerPrefs.GetString(VASSALS_SEEN_PREFS_KEY, VASSALS_SEEN_EMPTY_MARKER) == VASSALS_SEEN_EMPTY_MARKER;
	}

	private static HashSet<string> CreateVassalUuidsHashSetFromList(List<VassalData> vassalsList) {
		HashSet<string> vassalUuidsSet = new HashSet<string>();
		foreach (VassalData v in vassalsList) {
			vassalUuidsSet.Add(v.Uuid);
		}
		return vassalUuidsSet;
	}

	/// <summary>
	/// Every UUID gets a trailing '|', so splitting the result later yields one extra empty entry
	/// at the end.
	/// </summary>
	private static string GetVassalUuidsSeenString(HashSet<string> vassalUuidsSet) {
		StringBuilder sb = new StringBuilder();
		foreach (string uuid in vassalUuidsSet) {
			sb.Append(uuid);
			sb.Append("|");
		}
		return sb.ToString();
	}

	/// <summary>
	/// Only the exact marker maps to an empty array; any other stored string is split on '|'.
	/// </summary>
	private static string[] ParseVassalsSeenPlayerPrefs(string vassalsSeen) {
		if (vassalsSeen == VASSALS_SEEN_EMPTY_MARKER) {
			return new string[0];
		}
		return vassalsSeen.Split('|');
	}

	/// <summary>
	/// Orders new followers first, then by diamonds to claim descending, then gold descending, then
	/// nick ascending. Example: two non-new followers with 5 diamonds each and gold 30 and 80 put
	/// the 80-gold one first. A null nick on either side makes the pair compare equal.
	/// </summary>
	private static int VassalsComparison(VassalData v1, VassalData v2) {

		if (v1.IsNew && !v2.IsNew) {
			return -1;
		}
		if (!v1.IsNew && v2.IsNew) {
			return 1;
		}
		
		if (v1.GetDiamondsToClaim() > v2.GetDiamondsToClaim()) {
			return -1;
		}
		if (v1.GetDiamondsToClaim() < v2.GetDiamondsToClaim()) {
			return 1;
		}
		if (v1.GetDiamondsToClaim() == v2.GetDiamondsToClaim()) {

			if (v1.GetGoldToClaim() > v2.GetGoldToClaim()) {
				return -1;
			}
			if (v1.GetGoldToClaim() < v2.GetGoldToClaim()) {
				return 1;
			}
			if (v1.GetGoldToClaim() == v2.GetGoldToClaim()) {
                if (v1.Nick != null && v2.Nick != null) {
                    return v1.Nick.CompareTo(v2.Nick);
                } else {
                    return 0;
                }
			}
		}

		return 0;
	}

	/// <summary>
	/// Asks the server to remove the given followers by UUID and, only on success, drops every
	/// cached entry with a matching UUID. onFinish runs whatever the outcome; an empty list sends
	/// no request.
	/// </summary>
	private static void RemoveVassals(List<VassalData> vassalsToRemove, ActionDelegate onFinish = null) {
		if (vassalsToRemove.Count > 0) {
			string[] vassalUuids = GetVassalsUuidsArray(vassalsToRemove);

			SFSAPIRequests.VassalsRemoveVassal(
				vassalUuids,
				delegate(RequestType type, SFSAPIResponses.SFSAPIResponseErrorCode errorCode, Sfs2X.Entities.Data.SFSObject parameters) {
					if (errorCode == SFSAPIResponses.SFSAPIResponseErrorCode.SUCCESSFUL) {
						foreach (VassalData vassalToRemove in vassalsToRemove) {
							vassals.RemoveAll(vassal => vassal.Uuid == vassalToRemove.Uuid);
						}
					}
					if (onFinish != null) {
						onFinish();
					}
				});
		} else if (onFinish != null) {
			onFinish();
		}
	}

	/// <summary>
	/// Resets each claiming follower's local last-claim experience to its current experience before
	/// any server call, so its progress reads as zero at once. The steps then run in sequence:
	/// report the claim, add currency and synchronize, remove flagged followers, re-sort, then
	/// onFinish.
	/// </summary>
	private static void ClaimVassals(List<VassalData> vassalsList, ActionDelegate onFinish = null) {
		int goldToClaim;
		int diamondsToClaim;
		List<VassalData> vassalsToRemoveAfterClaim;
		List<VassalData> claimingVassals = FindVassalsToClaim(vassalsList, out goldToClaim, out diamondsToClaim, out vassalsToRemoveAfterClaim);

		foreach (VassalData v in claimingVassals) {
			v.LastClaimExp = v.CurrentExp;
		}

		SynchronizeRewardsClaim(claimingVassals, delegate() {
			SynchronizeAddingGoldAndDiamonds(goldToClaim, diamondsToClaim, delegate() {
				RemoveVassals(vassalsToRemoveAfterClaim, delegate() {
					vassals.Sort(VassalsComparison);
					if (onFinish != null) {
						onFinish();
					}
				});
			});
		});
	}

	/// <summary>
	/// Adds only positive amounts locally, then synchronizes player info; onFinish runs only on a
	/// successful synchronization, so after a failure the removal and sort steps chained in
	/// ClaimVassals do not run.
	/// </summary>
	private static void SynchronizeAddingGoldAndDiamonds(int goldToAdd = 0, int diamondsToAdd = 0, ActionDelegate onFinish = null) {
		if (goldToAdd > 0) {
			PurchaseFlow.AddGold(goldToAdd, useIncomeCounter: true);
		}
		if (diamondsToAdd > 0) {
			PurchaseFlow.AddDiamonds(diamondsToAdd, useIncomeCounter: true);
		}
		PlayerInfoSynchronizer.Synchronize(
			delegate(SFSAPIResponses.SFSAPIResponseErrorCode result) {
				if (result == SFSAPIResponses.SFSAPIResponseErrorCode.SUCCESSFUL && onFinish != null) {
					onFinish();
				}
			}
		);
	}

	/// <summary>
	/// onFinish runs only when the server accepted the claim; otherwise the cached list is fetched
	/// again.
	/// </summary>
	private static void SynchronizeRewardsClaim(List<VassalData> vassalsToClaim, ActionDelegate onFinish = null) {
		Sfs2X.Entities.Data.SFSArray sfsArray = CreateSFSArrayForVassalsToClaim(vassalsToClaim);
		SFSAPIRequests.VassalsClaimReward(sfsArray,
			delegate(RequestType type, SFSAPIResponses.SFSAPIResponseErrorCode errorCode, Sfs2X.Entities.Data.SFSObject parameters) {
				if (errorCode == SFSAPIResponses.SFSAPIResponseErrorCode.SUCCESSFUL) {
					if (onFinish != null) {
						onFinish();
					}
				} else {
					SynchronizeVassalsList(forceSynchronization: true);
				}
			});
	}

	private static List<VassalData> ParseSmartfoxVassalsList(string[] sfsVassals) {
		List<VassalData> vassalsData = new List<VassalData>();
		for (int i = 0; i < sfsVassals.Length; i++) {
			vassalsData.Add(ParseSmartfoxVassal(sfsVassals[i]));
		}
		return vassalsData;
	}

	/// <summary>
	/// Needs at least eight '|'-separated columns: UUID, last-claim experience, current experience,
	/// avatar id and faction, with columns 5 and 6 skipped and the nick taken from column 7 on.
	/// Example: 'u1|10|50|3|2|a|b|Bob' gives Uuid u1, experience 10 and 50, avatar 3, faction 2,
	/// nick Bob. Fewer columns logs an error and returns an unfilled VassalData.
	/// </summary>
	private static VassalData ParseSmartfoxVassal(string sfsVassal) {
		VassalData vassal = new VassalData();
		string[] sfsVassalColumns = sfsVassal.Split('|');

		if (sfsVassalColumns.Length >= 8) {
			vassal.Uuid = sfsVassalColumns[0];
			// A value that fails to parse leaves the field at 0.
			long.TryParse(sfsVassalColumns[1], out vassal.LastClaimExp);
			long.TryParse(sfsVassalColumns[2], out vassal.CurrentExp);
			int.TryParse(sfsVassalColumns[3], out vassal.AvatarId);
			int intFraction;
			int.TryParse(sfsVassalColumns[4], out intFraction);
			vassal.Faction = (CardFraction)intFraction;

			string unescapedNick = "";
			// Later columns are joined with no separator, so any '|' inside the nick is dropped
			// before URL-unescaping.
			for (int i = 7; i < sfsVassalColumns.Length; i++) {
				unescapedNick += sfsVassalColumns[i];
			}

			vassal.Nick = UnityEngine.WWW.UnEscapeURL(unescapedNick);
		} else {
			TDebug.LogError("VassalInterface::ParseSmartfoxVassal error while parsing '" + sfsVassal + "'");
		}

		return vassal;
	}

	/// <summary>
	/// One object per follower with its UUID and current experience, the value its claim is
	/// reported at.
	/// </summary>
	private static Sfs2X.Entities.Data.SFSArray CreateSFSArrayForVassalsToClaim(List<VassalData> vassalsToClaim) {
		Sfs2X.Entities.Data.SFSArray sfsArray = new Sfs2X.Entities.Data.SFSArray();
		for (int i = 0; i < vassalsToClaim.Count; i++) {
			Sfs2X.Entities.Data.SFSObject sfsObj = new Sfs2X.Entities.Data.SFSObject();
			VassalData vassal = vassalsToClaim[i];
			sfsObj.PutUtfString("vu", vassal.Uuid);
			sfsObj.PutLong("cev", vassal.CurrentExp);
			sfsArray.AddSFSObject(sfsObj);
		}
		return sfsArray;
	}

	/// <summary>
	/// Replaces the cache with generated followers and flags them; no server request is made.
	/// </summary>
	public static void FillWithRandomData(int vassalsCount = 10) {
		vassals = CreateRandomVassals(vassalsCount);
		MarkVassalsNotSeenByPlayer(vassals, saveVassalsSeen: true);
	}

	/// <summary>
	/// Serializes each follower with its ToSFSString, keeping list order.
	/// </summary>
	public static string[] GetVassalsListAsSFSVassals(List<VassalData> vassalsList) {
		string[] sfsVassals = new string[vassalsList.Count];
		for (int i = 0; i < sfsVassals.Length; i++) {
			sfsVassals[i] = vassalsList[i].ToSFSString();
		}
		return sfsVassals;
	}

	public static string[] CreateRandomSFSVassals(int count = 10) {
		return GetVassalsListAsSFSVassals(CreateRandomVassals(count));
	}

	private static string GetTestRandomNick(int randomVassalIndex) {
		return "RandomNick" + randomVassalIndex;
	}

	/// <summary>
	/// Strips '|' so the UUID cannot split a record or the stored seen string.
	/// </summary>
	private static string GetTestRandomUuid(string nick = "") {
		return "ran-dom-uuid-" + nick.Replace("|", String.Empty);
	}

	/// <summary>
	/// Each follower's experience is drawn between 0 and the experience of the maximal follower
	/// level.
	/// </summary>
	private static List<VassalData> CreateRandomVassals(int count) {
		List<VassalData> vassalsList = new List<VassalData>();
		for (int i = 0; i < count; i++) {
			vassalsList.Add(CreateRadomVassalData(GetTestRandomNick(i), 0, ExperienceInterface.ExperienceForLevel(GetMaximalVassalExpLevel())));
		}
		vassalsList.Sort(VassalsComparison);
		return vassalsList;
	}

	/// <summary>
	/// Draws last-claim experience first and current experience from that value up, so current is
	/// never below last-claim.
	/// </summary>
	private static VassalData CreateRadomVassalData(string nick = "RandomNick", long minExp = 0, long maxExp = 20000) {
		VassalData v = new VassalData();
		v.LastClaimExp = (int)UnityEngine.Random.Range(minExp, maxExp);
		v.CurrentExp = (int)UnityEngine.Random.Range(v.LastClaimExp, maxExp);
		v.Nick = nick;
		v.Uuid = GetTestRandomUuid(nick);
		v.AvatarId = UnityEngine.Random.Range(1, AvatarInterface.GetAllAvatars().Count - 1);
		v.Faction = (CardFraction)UnityEngine.Random.Range(1, Enum.GetValues(typeof(CardFraction)).Length - 1);
		return v;
	}

	/// <summary>
	/// Each round places a current experience at a known fraction between a level's experience and
	/// that of a level up to the bar length higher, with a 20 percent chance of exactly 1, and
	/// checks the computed progress within 0.001. Returns false if any round misses.
	/// </summary>
	public static bool TestCalculationVassalProgress(int testsCount = 1) {
		bool allUnitTestPassed = true;
		for (int i = 0; i < testsCount; i++) {
			int vassalLastClaimLevel = UnityEngine.Random.Range(1, GetMaximalVassalBarLengthInLevels());
			int vassalCurrentActualLevelCode = UnityEngine.Random.Range(1, GetMaximalVassalExpLevel());
			long vassalLastClaimExp = ExperienceInterface.ExperienceForLevel(vassalCurrentActualLevelCode);
			int vassalMaxLevelCode = UnityEngine.Mathf.Clamp(vassalCurrentActualLevelCode + GetMaximalVassalBarLengthInLevels(), 0, 20);
			long vassalMaxLevelExp = ExperienceInterface.ExperienceForLevel(vassalMaxLevelCode);
			float expectedProgress = (UnityEngine.Random.Range(0, 100) < 20 ? 1f : UnityEngine.Random.Range(0f, 1f));
			long vassalCurrentExp = (long)((vassalMaxLevelExp - vassalLastClaimExp) * expectedProgress) + vassalLastClaimExp;

			float calculatedProgress = VassalData.CalculateVassalProgress(vassalLastClaimExp, vassalCurrentExp,
				GetMaximalVassalBarLengthInLevels(), GetMaximalVassalExpLevel(), 0);

			bool unitTestPass = UnityEngine.Mathf.Abs(calculatedProgress - expectedProgress) < 0.001f;
			allUnitTestPassed = allUnitTestPassed && unitTestPass;
		}
		return allUnitTestPassed;
	}

	public static void PrintAllVassals() {
		// Logs every cached follower at error level.
		foreach (VassalData v in vassals) {
			UnityEngine.Debug.LogError(v.ToString());
		}
	}
}
