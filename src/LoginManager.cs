/*
 * Wraps server login, logout and password recovery in callbacks that report a response code. A
 * successful email or nick login continues in a fixed order: retrieve player info, then load the
 * friend list, and the caller receives the friend-list result rather than the login result.
 */
using Sfs2X;
using Sfs2X.Requests;
using Sfs2X.Requests.Buddylist;
using Sfs2X.Entities.Data;

using UnityEngine;
using System;

public static class LoginManager {

	/// <summary>
	/// Both branches report the server code and whether auto-login is available; the success branch
	/// calls onFinish without a null check, so a callback is required.
	/// </summary>
	public static void AutoLogin(ActionDelegate<SFSAPIResponses.SFSAPIResponseErrorCode, bool> onFinish) {
		Debug.LogError("LogInManager.AutoLogin =>");
		SFSAPIRequests.AutoLogin(
			delegate(RequestType type, SFSAPIResponses.SFSAPIResponseErrorCode errorCode, SFSObject parameters) {
				if (errorCode == SFSAPIResponses.SFSAPIResponseErrorCode.SUCCESSFUL) {
					onFinish(errorCode, UserInterface.IsAutoLoginAvailable());
				} else if (onFinish != null) {
					onFinish(errorCode, UserInterface.IsAutoLoginAvailable());
				}
			}
		);
	}

	/// <summary>
	/// A failed login reports its own code and skips the player-info and friend-list steps.
	/// </summary>
	public static void LogInByEmail(string email, string password, ActionDelegate<SFSAPIResponses.SFSAPIResponseErrorCode> onFinish) {
		SFSAPIRequests.LoginByEmail(
			email,
			password, 
			false,
			null, 
			delegate(RequestType type, SFSAPIResponses.SFSAPIResponseErrorCode errorCode, SFSObject parameters) {
				if (errorCode == SFSAPIResponses.SFSAPIResponseErrorCode.SUCCESSFUL) {
					PlayerInfoSynchronizer.RetrievePlayerInfoFromSmartfoxSDK(
						delegate() {
							SFSAPIRequests.LoadFriendList(
								delegate(RequestType type1, SFSAPIResponses.SFSAPIResponseErrorCode errorCode1, SFSObject parameters1) {
									if (onFinish != null) {
										onFinish(errorCode1);
									}
								}
							);
						}
					);
				} else if (onFinish != null) {
					onFinish(errorCode);
				}
			}
		);
	}


	/// <summary>
	/// Logs out the current session first; a failed logout reports its code and no login is
	/// attempted.
	/// </summary>
	public static void LogInByNick(string nick, string password, ActionDelegate<SFSAPIResponses.SFSAPIResponseErrorCode> onFinish) {
		SFSAPIRequests.Logout(delegate(RequestType type1, SFSAPIResponses.SFSAPIResponseErrorCode errorCode1, SFSObject parameters1) {
			if (errorCode1 == SFSAPIResponses.SFSAPIResponseErrorCode.SUCCESSFUL) {
				SFSAPIRequests.LoginByNick(nick, password, false, null, 
				                           delegate(RequestType type, SFSAPIResponses.SFSAPIResponseErrorCode errorCode, SFSObject parameters) {
					if (errorCode == SFSAPIResponses.SFSAPIResponseErrorCode.SUCCESSFUL) {
						PlayerInfoSynchronizer.RetrievePlayerInfoFromSmartfoxSDK(
							delegate() {
								SFSAPIRequests.LoadFriendList(
									delegate(RequestType type2, SFSAPIResponses.SFSAPIResponseErrorCode errorCode2, SFSObject parameters2) {
										if (onFinish != null) {
											onFinish(errorCode2);
										}
									}
								);
							}
						);
					} else if (onFinish != null) {
						onFinish(errorCode);
					}
				});
			} else if (onFinish != null) {
				onFinish(errorCode1);
			}
		}, false);
	}

	/// <summary>
	/// Sends a login-by-email request with an empty password and the email repeated as the fourth
	/// argument, reporting only the response code.
	/// </summary>
	public static void SendRecoveryPassword(string email, ActionDelegate<SFSAPIResponses.SFSAPIResponseErrorCode> onFinish) {
		SFSAPIRequests.LoginByEmail(email, String.Empty, false, email, delegate(RequestType type2, SFSAPIResponses.SFSAPIResponseErrorCode errorCode, SFSObject parameters) {
			if (onFinish != null) {
				onFinish(errorCode);
			}
		});
	}

	public static void Logout(SFSAPIRequestResponseDelegate onFinish) {
		SFSAPIRequests.Logout(onFinish, true);
	}
}
