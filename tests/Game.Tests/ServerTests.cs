using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text.Json.Nodes;
using System.Threading;
using GameServer;
using Sfs2X.Entities.Data;
using UnityEngine;
using Xunit;

/// <summary>
/// The start on to the server stand-in, which build_config points at this machine: connection, login and the
/// player's profile, and the request layer's answers.
/// </summary>
public class ServerTests : SceneTest
{
    private readonly Server server = Server.Start();

    public ServerTests()
    {
        // Read in the constructor so every test's start, whether through StartGame or its own
        // StartScene.Create, connects to this machine.
        BuildConfig.ReadFromFile();
    }

    private void StartGame()
    {
        StartScene.Create();
        Engine.Frames(10);
        LeaveTutorialBook();
        // Any exception during the start fails the test here, before the test's own steps.
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void StartConnectsAndLogsANewDeviceIntoANewAccountAndAServerThatStopsIsALostConnection()
    {
        StartGame();

        Assert.True(SFSAPICoreInternal.Instance.IsConnected);
        Account account = Assert.Single(server.Accounts);
        Assert.Equal(SystemInfo.deviceUniqueIdentifier, account.DeviceId);
        Assert.Equal(account.Uuid, UserInterface.CurrentUser.UUID);
        Assert.False(Loading.Instance.IsEnabled);
        string reason = null;
        // The handler is set only around the stop and cleared afterwards, so later code does not
        // write into this test's variable.
        SFSAPIResponses.ConnectionLost = r => reason = r;
        server.Stop();
        Engine.Frames(2);
        SFSAPIResponses.ConnectionLost = null;
        // A server that simply stops reports the reason "unknown".
        Assert.Equal("unknown", reason);
        Assert.False(SFSAPICoreInternal.Instance.IsConnected);
    }

    [Fact]
    public void WithoutTheServerTheStartOffersToTryAgainAndItsOkClosesTheDialogAndConnects()
    {
        // With the server stopped before the scene, the start's connection fails and the message
        // dialog at dialogs[1] offers a retry.
        server.Stop();
        StartScene.Create();
        Engine.Frames(10);
        DialogBox dialog = (DialogBox)MainMenuManager.Instance.dialogs[1];
        Assert.True(dialog.IsActive);

        // A new server on the same port lets the retry connect; the dialog's first button is the
        // OK, and ten frames cover the connection.
        Server.Start(null, server.Port);
        Tap(dialog.Buttons[0].gameObject, 10);

        Assert.False(dialog.IsActive);
        Assert.True(SFSAPICoreInternal.Instance.IsConnected);
    }

    [Fact]
    public void ASecondStartOfTheDeviceOnARestartedServerLogsInWithTheProfileItSynchronized()
    {
        string folder = Path.Combine(DataRoot, "server");
        // A server with a folder stores its accounts there, and the second Server.Start on the
        // same folder reads them back.
        Server.Start(folder);
        StartGame();
        UserInterface.CurrentUser.Experience = 999;
        UserInterface.CurrentUser.Gold = 555;
        PlayerInfoSynchronizer.Synchronize(delegate() { });
        Engine.Frames(5);
        string uuid = UserInterface.CurrentUser.UUID;

        // The second start logs in from the same device, so the restarted server must find the
        // stored account rather than create a new one.
        Engine.Reset();
        Server restarted = Server.Start(folder);
        StartGame();

        Assert.Equal(uuid, Assert.Single(restarted.Accounts).Uuid);
        // The experience is on the server's account, so the synchronize was stored before the
        // restart.
        Assert.Equal(999, restarted.Accounts[0].Experience);
        Assert.Equal(555, UserInterface.CurrentUser.Gold);
        Assert.Equal(999, UserInterface.CurrentUser.Experience);
    }

    [Fact]
    public void AWrongPasswordIsRefusedWithTheServersCode()
    {
        StartGame();
        // Created after the start, this account is Accounts[1], while the start's own account is
        // Accounts[0].
        Account account = server.CreateAccount();
        account.Nick = "Alice";
        account.Password = "secret";
        var codes = new System.Collections.Generic.List<SFSAPIResponses.SFSAPIResponseErrorCode>();

        // Both attempts report into one list, so the order of the answers is checked as well.
        LoginManager.LogInByNick("Alice", "wrong", codes.Add);
        Engine.Frames(5);
        LoginManager.LogInByNick("Alice", "secret", codes.Add);
        Engine.Frames(10);

        Assert.Equal(new[] { SFSAPIResponses.SFSAPIResponseErrorCode.LOGIN_WRONG_PASSWORD, SFSAPIResponses.SFSAPIResponseErrorCode.SUCCESSFUL }, codes);
        // The successful login by nick moves the device onto that account, and the start's account
        // no longer holds a device id.
        Assert.Equal(SystemInfo.deviceUniqueIdentifier, account.DeviceId);
        Assert.Null(server.Accounts[0].DeviceId);
    }

    [Fact]
    public void AfterAReconnectionTheLayerLogsInAgainAndSendsTheWaitingRequest()
    {
        StartGame();
        server.Accounts[0].Friends.Add(server.CreateAccount().Uuid);
        string[] friends = null;

        // The reconnect is asked for just before the request, so the friend request waits and goes
        // out once the layer has logged in again.
        SFSAPICoreInternal.Instance.SetShouldReconnect("test", true);
        SFSAPIRequests.LoadFriendList((type, errorCode, parameters) => friends = parameters.GetUtfStringArray("fl"));
        Engine.Frames(10);

        Assert.True(SFSAPICoreInternal.Instance.IsConnected);
        // Each entry joins the friend's uuid and nick with a pipe.
        Assert.Equal(new[] { server.Accounts[1].Uuid + "|Player2" }, friends);
    }

    [Fact]
    public void TheSchedulerRunsTasksOnTheServersClockOnceItHasIt()
    {
        StartGame();
        bool ran = false;

        // The task is added only once time is synchronized, one second past server time. Twenty
        // frames reach the sync but not the task, and twenty more run it.
        SmartfoxScheduler.Instance.CallWithSynchronizedTime(() => SmartfoxScheduler.Instance.AddTask("t", SFSAPIData.ServerTime.AddSeconds(1), () => ran = true));
        Engine.Frames(20);
        Assert.True(SmartfoxScheduler.Instance.IsTimeSynchronized());
        Assert.False(ran);
        Engine.Frames(20);

        Assert.True(ran);
    }

    [Fact]
    public void WithoutAConnectionARequestIsAnsweredNotConnected()
    {
        // No scene is started, so nothing connects; the request is answered NOT_CONNECTED within
        // two frames, and the server sees no account.
        SFSAPIResponses.SFSAPIResponseErrorCode? code = null;
        SFSAPIRequests.LoadFriendList((type, errorCode, parameters) => code = errorCode);
        Engine.Frames(2);

        Assert.Equal(SFSAPIResponses.SFSAPIResponseErrorCode.NOT_CONNECTED, code);
        Assert.Empty(server.Accounts);
    }

    [Fact]
    public void ALoginListsTheBundlesOfTheServersFolderAndOneWhoseConfigurationCannotBeDecryptedOffersARetry()
    {
        // An encrypted configuration, which the key's placeholder parts cannot decrypt.
        PutBundle("configuration.enc", Convert.ToBase64String(new byte[64]));
        // This server serves the bundle that PutBundle wrote into the folder's bundles directory.
        Server.Start(Path.Combine(DataRoot, "server"));
        DialogBox dialog = null;

        StartScene.Create();
        // The splash shows Downloading first, then the dialog once unpacking fails; the downloaded
        // file stays in the persistent data folder.
        RunUntil(() => UnityEngine.Object.FindObjectOfType<SplashLoading>().Text.Text == "Downloading");
        RunUntil(() => (dialog = (DialogBox)MainMenuManager.Instance.dialogs[1]).IsActive);
        Assert.Contains("could not be unpacked", dialog.Message.Text);
        Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "configuration.enc")));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void ALoginWhoseServerListsABundleWithoutAConfigurationUnpacksItAndGoesOnToTheBook()
    {
        PutBundle("notes.txt", "x");
        Server.Start(Path.Combine(DataRoot, "server"));

        StartScene.Create();
        // A bundle without a configuration unpacks, the login goes on to the tutorial book, and
        // the bundle's number becomes the current version.
        RunUntil(() => MainMenuManager.Instance.TopMenuName == "FUF_BookMenu");
        Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "notes.txt")));
        Assert.Equal(1026, SFSAPIData.CurrentBundleVersion);
        Assert.Empty(Engine.Exceptions);
    }

    /// <summary>Bundle 1026 in the server's folder: a zip of one file holding text, and its description.</summary>
    private void PutBundle(string file, string text)
    {
        // The number 1026 is both the zip's name and the bundle version that the login reports.
        string bundles = Path.Combine(DataRoot, "server", "bundles");
        Directory.CreateDirectory(bundles);
        // The zip holds one entry named after file, with text as its contents.
        using (ZipArchive zip = ZipFile.Open(Path.Combine(bundles, "1026.zip"), ZipArchiveMode.Create))
        using (StreamWriter writer = new StreamWriter(zip.CreateEntry(file).Open()))
            writer.Write(text);
        // The description line names the entry first and the zip last; the numbers between are
        // written as they stand.
        File.WriteAllText(Path.Combine(bundles, "1026.txt"), file + " 1 0 0 0 1026.zip\n");
    }

    /// <summary>Runs frames, giving the downloads time between them, until done holds.</summary>
    private static void RunUntil(Func<bool> done)
    {
        // At most 300 frames, with 2 ms sleeps so downloads on other threads can progress; the
        // final assertion fails the test if done never held.
        for (int i = 0; i < 300 && !done(); i++)
        {
            Engine.Frame();
            Thread.Sleep(2);
        }
        Assert.True(done());
    }

    [Fact]
    public void TheTokenWindowLogsInToAnAccountMadeBeforeAndTellsARefusal()
    {
        StartGame();
        Account account = server.CreateAccount();
        account.Email = "alice@example.com";
        account.Password = "secret";
        TokenWindow window = TokenWindow.Create(null);
        window.Show();

        window.Name = account.Email;
        window.Password = "wrong";
        window.LogIn();
        Engine.Frames(10);
        // A refusal shows the error code's name in the message dialog and leaves the window open.
        Assert.Contains("LOGIN_WRONG_PASSWORD", ((DialogBox)MainMenuManager.Instance.dialogs[1]).Message.Text);
        Assert.True(window.IsActive);

        window.Password = "secret";
        window.LogIn();
        Engine.Frames(10);

        // After the right password the window is gone, the current user is the account made
        // earlier, and the start goes on to the book.
        Assert.True(window == null);
        Assert.Equal(account.Uuid, UserInterface.CurrentUser.UUID);
        Assert.Equal("FUF_BookMenu", MainMenuManager.Instance.TopMenuName);
        Assert.Empty(Engine.Exceptions);
    }
}
