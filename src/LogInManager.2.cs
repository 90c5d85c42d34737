/*
 * Wraps SmartFox API login requests in callback chains that report one error code to the caller. A
 * successful login clears and saves the "isLoggedOut" preference first. Email and nick logins then
 * fetch player info and the friend list in turn, so the caller hears back only after the last
 * step. A failure at any stage ends the chain and goes straight to onFinish.
 */
using Sfs2X.Entities.Data;

public static class LogInManager
{
    public static void AutoLogin(ActionDelegate<SFSAPIResponses.SFSAPIResponseErrorCode, bool> onFinish)
    {
        // The bool is read from UserInterface.IsAutoLoginAvailable() when the response arrives, in
        // both branches. Only success also resets the logged-out flag.
        SFSAPIRequests.AutoLogin((type, errorCode, parameters) =>
        {
            if (errorCode == SFSAPIResponses.SFSAPIResponseErrorCode.OK)
            {
                UserPlayerPrefs.SetBool("isLoggedOut", false);
                UserPlayerPrefs.Save();

                if (onFinish != null)
                {
                    onFinish(errorCode, UserInterface.IsAutoLoginAvailable());
                }
            }
            else
            {
                if (onFinish != null)
                {
                    onFinish(errorCode, UserInterface.IsAutoLoginAvailable());
                }
            }
        });
    }

    public static void LogInByEmail(string email, string password,
        ActionDelegate<SFSAPIResponses.SFSAPIResponseErrorCode> onFinish)
    {
        SFSAPIRequests.LoginByEmail(email, password, false, null, (type, errorCode, parameters) =>
        {
            if (errorCode == SFSAPIResponses.SFSAPIResponseErrorCode.OK)
            {
                UserPlayerPrefs.SetBool("isLoggedOut", false);
                UserPlayerPrefs.Save();

                // Player info is fetched before the friend list, and the caller gets the friend
                // list's code rather than the login's. So a successful login followed by a failed
                // friend list load reports that failure.
                PlayerInfoSynchronizer.RetrievePlayerInfoFromSmartfoxSDK(() =>
                {
                    SFSAPIRequests.LoadFriendList((type1, errorCode1, parameters1) =>
                    {
                        if (onFinish != null)
                        {
                            onFinish(errorCode1);
                        }
                    });
                });
            }
            else
            {
                if (onFinish != null)
                {
                    onFinish(errorCode);
                }
            }
        });
    }

    public static void LogInByNick(string nick, string password, ActionDelegate<SFSAPIResponses.SFSAPIResponseErrorCode> onFinish)
    {
        // Any current session is logged out first, passing false where Logout passes true. If that
        // logout fails, its code is reported and no login is attempted.
        SFSAPIRequests.Logout((type1, errorCode1, parameters1) =>
        {
            if (errorCode1 == SFSAPIResponses.SFSAPIResponseErrorCode.OK)
            {
                SFSAPIRequests.LoginByNick(nick, password, false, null, (type, errorCode, parameters) =>
                {
                    if (errorCode == SFSAPIResponses.SFSAPIResponseErrorCode.OK)
                    {
                        UserPlayerPrefs.SetBool("isLoggedOut", false);
                        UserPlayerPrefs.Save();

                        PlayerInfoSynchronizer.RetrievePlayerInfoFromSmartfoxSDK(() =>
                        {
                            // As in LogInByEmail, the caller receives errorCode2 from the friend
                            // list, not the login result.
                            SFSAPIRequests.LoadFriendList((type2, errorCode2, parameters2) =>
                            {
                                if (onFinish != null)
                                {
                                    onFinish(errorCode2);
                                }
                            });
                        });
                    }
                    else
                    {
                        if (onFinish != null)
                        {
                            onFinish(errorCode);
                        }
                    }
                });

            }
            else
            {
                if (onFinish != null)
                {
                    onFinish(errorCode1);
                }
            }
        }, false);
    }

    public static void SendRecoveryPassword(string email, ActionDelegate<SFSAPIResponses.SFSAPIResponseErrorCode> onFinish)
    {
        // Reuses the email login call with an empty password and the email repeated as the fourth
        // argument. The response code is passed on unchanged and no preference is touched.
        SFSAPIRequests.LoginByEmail(email, string.Empty, false, email, (type, errorCode, parameters) =>
        {
            if (onFinish != null)
            {
                onFinish(errorCode);
            }
        });
    }

    public static void Logout(SFSAPIRequestResponseDelegate onFinish)
    {
        // Unlike the other methods, onFinish is handed on without a null check.
        SFSAPIRequests.Logout(onFinish, true);
    }
}
