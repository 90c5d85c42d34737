using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Starts the player's session once the first scene is up (it sits in that scene, after ApplicationInitializer):
/// points the connection at the server that the build names, reads the configuration, connects, then logs in with
/// CheckSocialAndLogin. The loading screen stays up meanwhile; a failed connection or login offers to try again.
/// </summary>
public class StartMenu : MonoBehaviour
{
	/// <summary>The loading screen's owner while CheckSocialAndLogin runs.</summary>
	private static readonly object loginLoading = new object();

	/// <summary>The menu of the tutorial book, the first screen of a new player.</summary>
	private const string TutorialBook = "FUF_BookMenu";

	void Start()
	{
		SetServerConfig();
		MainParser.Parse();
		SwrveComponent.Instance.SDK.ResourcesUpdatedCallback = ProcessSwrveResources;
		Connect();
	}

	/// <summary>Swrve's user resources, once the SDK hands them over, replace the configuration's parts they name.</summary>
	private static void ProcessSwrveResources()
	{
		DailyTaskResource.process();
		DailyTaskCycleResource.process();
		MissionRewardResource.process();
		SpecialOfferResource.ProcessSpecialOffers();
		StarterPackResource.processStarterPack();
		CurrencyConfigurationResource.process();
	}

	void OnDestroy()
	{
		SFSAPIResponses.ConnectResponse -= OnConnectResponse;
	}

	/// <summary>
	/// Logs the player in and loads the profile and the friend list; the login goes to Kinesis' monitor stream and
	/// the profile's values to Swrve's user properties. Signing in to the social platform, which
	/// socialSignIn asks for, needs its plug-in, which has no stand-in on this machine: the player logs in by the
	/// device's auto login.
	/// </summary>
	public static void CheckSocialAndLogin(bool socialSignIn)
	{
		Loading.Instance.Show(loginLoading);
		LoginManager.AutoLogin(delegate(SFSAPIResponses.SFSAPIResponseErrorCode errorCode, bool autoLoginAvailable)
		{
			if (errorCode != SFSAPIResponses.SFSAPIResponseErrorCode.SUCCESSFUL)
			{
				Loading.Instance.Hide(loginLoading);
				OfferRetry("The login failed (" + errorCode + ").", delegate()
				{
					CheckSocialAndLogin(socialSignIn);
				});
				return;
			}
			DownloadNewBundles(delegate()
			{
				PlayerInfoSynchronizer.RetrievePlayerInfoFromSmartfoxSDK(delegate()
				{
					KinesisWrapper.post(MonitorHelperForKinesis.prepareMessageForLogin(true));
					SFSAPIRequests.LoadFriendList(delegate(RequestType type, SFSAPIResponses.SFSAPIResponseErrorCode friendsErrorCode, Sfs2X.Entities.Data.SFSObject parameters)
					{
						SwrveUserPreferences.updateUserPrefsAfterSync();
						Loading.Instance.Hide(loginLoading);
						ShowTutorialBookToNewPlayer();
					});
				});
			});
		});
	}

	/// <summary>
	/// Downloads and unpacks the bundles that the login's reply listed, if they are newer than the ones in persistent
	/// data, with their progress on the loading screen, then reads the configuration and the images they brought;
	/// onFinish follows. A bundle that does not unpack offers to try again.
	/// </summary>
	private static void DownloadNewBundles(ActionDelegate onFinish)
	{
		SFSAPIBundleDownloader downloader = FindObjectOfType<SFSAPIBundleDownloader>();
		if (!downloader.HasNewBundlesToDownload)
		{
			onFinish();
			return;
		}
		SFSAPIBundleDownloader.BundleDownloadAndUnpackProgressDelegate progressDelegate = null;
		progressDelegate = delegate(SFSAPIBundleDownloader.BundleDownloaderState state, int index, int count, float progress, System.Collections.Generic.List<SFSAPIDownloadedBundle> bundles)
		{
			if (state == SFSAPIBundleDownloader.BundleDownloaderState.Downloading)
			{
				Loading.Instance.Show(loginLoading, 0, new Tuple<string, float>("Downloading", progress));
			}
			else if (state == SFSAPIBundleDownloader.BundleDownloaderState.UnpackError)
			{
				Loading.Instance.Hide(loginLoading);
				OfferRetry("A download could not be unpacked.", delegate()
				{
					Loading.Instance.Show(loginLoading);
					downloader.DownloadAndUnpackAllBundles(progressDelegate, true);
				});
			}
			else if (state == SFSAPIBundleDownloader.BundleDownloaderState.Finished)
			{
				downloader.ProcessDownloadedBundle(0, delegate()
				{
					downloader.ParseConfigurationFiles(delegate()
					{
						MainParser.Parse();
						onFinish();
					});
				});
			}
		};
		downloader.DownloadAndUnpackAllBundles(progressDelegate);
	}

	/// <summary>
	/// The server type saved in the server settings, else the build's (build_config's serverType), names the
	/// server; a type that SFSAPIServerConfigHelper does not list has no address of its own, and the build's
	/// balancerIP serves it.
	/// </summary>
	private static void SetServerConfig()
	{
		if (string.IsNullOrEmpty(SFSAPIServerConfigHelper.SavedServerType))
		{
			SFSAPIServerConfigHelper.SavedServerType = BuildConfig.ServerType ?? string.Empty;
		}
		SFSAPIServerConfigHelper.SetServerConfig();
		if (string.IsNullOrEmpty(SFSAPIServerConfig.serverName))
		{
			SFSAPIServerConfig.serverName = BuildConfig.BalancerIP;
		}
		SFSAPIServerConfigHelper.serverSettingsSet = true;
	}

	private void Connect()
	{
		Loading.Instance.Show(this);
		SFSAPIResponses.ConnectResponse += OnConnectResponse;
		SFSAPIRequestQueue.Instance.AddToRequestQueue(SFSAPIConnectionInternal.ConnectPrepare(false));
	}

	private void OnConnectResponse(bool success, string errorMessage, bool timeout)
	{
		SFSAPIResponses.ConnectResponse -= OnConnectResponse;
		Loading.Instance.Hide(this);
		if (success)
		{
			CheckSocialAndLogin(false);
		}
		else
		{
			OfferRetry(errorMessage, Connect);
		}
	}

	private static void OfferRetry(string message, ActionDelegate retry)
	{
		Debug.LogError("StartMenu: " + message);
		(MainMenuManager.Instance.dialogs[1] as DialogBox).Show("Connection", message, (DialogWindow dialog, int button) =>
		{
			dialog.Hide();
			retry();
		});
	}

	/// <summary>
	/// A new player (the first user flow not begun) gets the tutorial book; any other player (also one logged in again
	/// who has begun it) goes to the city.
	/// </summary>
	internal static void ShowTutorialBookToNewPlayer()
	{
		FUFStatus fuf = UserInterface.CurrentUser.FUF_Status;
		bool isNew = !fuf.IsFinished && fuf.NextMission == 0;
		Dictionary<string, TouchMenuManager> menus = MainMenuManager.Instance.Menus;
		bool isOpen = menus.ContainsKey(TutorialBook) && menus[TutorialBook].IsActive;
		if (isNew && !isOpen)
		{
			if (!menus.ContainsKey(TutorialBook))
			{
				MainMenuManager.Instance.CreateDynamicMenu(TutorialBook);
			}
			MainMenuManager.Instance.AddActiveMenu(TutorialBook);
		}
		else if (!isNew)
		{
			if (isOpen)
			{
				MainMenuManager.Instance.CloseMenu(TutorialBook);
			}
			CardMenuHelper.MainMenu.Enter();
			ShowRunningOffer();
		}
	}

	/// <summary>The offer that runs at the login (the special offer the login set, else the starter offer) opens its window over the city.</summary>
	private static void ShowRunningOffer()
	{
		User user = UserInterface.CurrentUser;
		if (user.SpecialOffer.IsOfferActive())
		{
			user.SpecialOffer.ShowOfferWindow(user.SpecialOffer.GetCurrentSpecialOffer());
		}
		else if (user.starterOffer.IsOfferAvailable())
		{
			user.SpecialOffer.ShowOfferWindow(user.starterOffer.GetOfferData());
		}
	}
}
