using System.Linq;
using GameServer;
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
        BuildConfig.ReadFromFile();
    }

    private void StartGame()
    {
        StartScene.Create();
        Engine.Frames(10);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void StartConnectsAndLogsANewDeviceIntoANewAccount()
    {
        StartGame();

        Assert.True(SFSAPICoreInternal.Instance.IsConnected);
        Account account = Assert.Single(server.Accounts);
        Assert.Equal(SystemInfo.deviceUniqueIdentifier, account.DeviceId);
        Assert.Equal(account.Uuid, UserInterface.CurrentUser.UUID);
        Assert.False(Loading.Instance.IsEnabled);
    }

    [Fact]
    public void ASecondStartOfTheDeviceLogsInWithTheProfileItSynchronized()
    {
        StartGame();
        UserInterface.CurrentUser.Experience = 999;
        PlayerInfoSynchronizer.Synchronize(delegate() { });
        Engine.Frames(5);

        Engine.Reset();
        StartGame();

        Assert.Single(server.Accounts);
        Assert.Equal(999, UserInterface.CurrentUser.Experience);
    }

    [Fact]
    public void AWrongPasswordIsRefusedWithTheServersCode()
    {
        StartGame();
        Account account = server.CreateAccount();
        account.Nick = "Alice";
        account.Password = "secret";
        var codes = new System.Collections.Generic.List<SFSAPIResponses.SFSAPIResponseErrorCode>();

        LoginManager.LogInByNick("Alice", "wrong", codes.Add);
        Engine.Frames(5);
        LoginManager.LogInByNick("Alice", "secret", codes.Add);
        Engine.Frames(10);

        Assert.Equal(new[] { SFSAPIResponses.SFSAPIResponseErrorCode.LOGIN_WRONG_PASSWORD, SFSAPIResponses.SFSAPIResponseErrorCode.SUCCESSFUL }, codes);
        Assert.Equal(SystemInfo.deviceUniqueIdentifier, account.DeviceId);
        Assert.Null(server.Accounts[0].DeviceId);
    }

    [Fact]
    public void AfterAReconnectionTheLayerLogsInAgainAndSendsTheWaitingRequest()
    {
        StartGame();
        server.Accounts[0].Friends.Add(server.CreateAccount().Uuid);
        string[] friends = null;

        SFSAPICoreInternal.Instance.SetShouldReconnect("test", true);
        SFSAPIRequests.LoadFriendList((type, errorCode, parameters) => friends = parameters.GetUtfStringArray("fl"));
        Engine.Frames(10);

        Assert.True(SFSAPICoreInternal.Instance.IsConnected);
        Assert.Equal(new[] { server.Accounts[1].Uuid + "|Player2" }, friends);
    }

    [Fact]
    public void TheSchedulerRunsTasksOnTheServersClockOnceItHasIt()
    {
        StartGame();
        bool ran = false;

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
        SFSAPIResponses.SFSAPIResponseErrorCode? code = null;
        SFSAPIRequests.LoadFriendList((type, errorCode, parameters) => code = errorCode);
        Engine.Frames(2);

        Assert.Equal(SFSAPIResponses.SFSAPIResponseErrorCode.NOT_CONNECTED, code);
        Assert.Empty(server.Accounts);
    }
}
