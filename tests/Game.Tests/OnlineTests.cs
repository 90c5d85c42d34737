using System.Collections.Generic;
using System.Linq;
using GameServer;
using Sfs2X.Entities.Data;
using UnityEngine;
using Xunit;
using Code = SFSAPIResponses.SFSAPIResponseErrorCode;

/// <summary>
/// Online play through the server stand-in: the game (started as the runner starts it) against a second client of
/// the stand-in that the test drives.
/// </summary>
public class OnlineTests : SceneTest
{
    private readonly Server server = Server.Start();
    private readonly List<SFSMatchmakingResponseData> found = new List<SFSMatchmakingResponseData>();
    private readonly List<SFSObject> otherPushes = new List<SFSObject>();
    private Session other;

    public OnlineTests()
    {
        BuildConfig.ReadFromFile();
        StartScene.Create();
        Engine.Frames(10);
        Assert.Empty(Engine.Exceptions);
    }

    /// <summary>The second client: logged in on its own device, its pushes and replies kept with their command under "cmd".</summary>
    private Session Other()
    {
        other = server.Connect((cmd, parameters) =>
        {
            parameters.PutUtfString("cmd", cmd);
            otherPushes.Add(parameters);
        });
        other.Handle("auto_login", Params("device", "other device"));
        other.User.Nick = "Rival";
        return other;
    }

    private static SFSObject Params(params object[] keysAndValues)
    {
        SFSObject parameters = new SFSObject();
        for (int i = 0; i < keysAndValues.Length; i += 2)
        {
            object value = keysAndValues[i + 1];
            string key = (string)keysAndValues[i];
            if (value is byte b) parameters.PutByte(key, b);
            else if (value is int n) parameters.PutInt(key, n);
            else if (value is bool f) parameters.PutBool(key, f);
            else if (value is int[] a) parameters.PutIntArray(key, a);
            else parameters.PutUtfString(key, (string)value);
        }
        return parameters;
    }

    private SFSObject LastPush(string cmd) { return otherPushes.Last(p => p.GetUtfString("cmd") == cmd); }

    /// <summary>The game searches a casual game, waits, and the second client's search starts the match.</summary>
    private void Match()
    {
        SFSAPIRequests.StartCasualMatchmaking(found.Add, -1);
        Engine.Frames(10);
        Assert.Empty(found);
        Other().Handle("multi_random", Params("a", (byte)8));
        Engine.Frames(5);
    }

    [Fact]
    public void TwoClientsSearchingCasualGamesAreMatchedAndACancelEndsASearchWithTheServersCode()
    {
        Match();

        SFSMatchmakingResponseData start = Assert.Single(found);
        SFSObject otherStart = LastPush("multi_random");
        Assert.Equal(Code.OK, start.ErrorCode);
        Assert.Equal(other.User.Uuid, start.UUID);
        Assert.Equal("Rival", start.Nick);
        Assert.Equal(0, start.PlayerNumber);
        Assert.Equal(1, otherStart.GetByte("t"));
        Assert.Equal(UserInterface.CurrentUser.UUID, otherStart.GetUtfString("u"));
        Assert.Equal((int)otherStart.GetLong("s"), start.Seed);

        found.Clear();
        Code? cancel = null;
        SFSAPIRequests.StartCasualMatchmaking(found.Add, -1);
        Engine.Frames(5);
        SFSAPIRequests.CancelMatchmaking((type, errorCode, parameters) => cancel = errorCode);
        Engine.Frames(5);

        Assert.Equal(Code.OK, cancel);
        Assert.Equal(Code.MATCHMAKING_CANCELED_BY_USER, Assert.Single(found).ErrorCode);
        Assert.Empty(server.Matches.Searches);
    }

    [Fact]
    public void TheServerRelaysAMatchsBatchesAndSendsAgainTheOnesASideReportsMissing()
    {
        Match();
        var pushed = new List<string>();
        string[] resent = null;
        SFSAPIResponses.onGameplayMessageReceived = parameters => pushed.Add(parameters.GetUtfString("d"));

        SFSAPIRequests.GameplaySendMessage(-1, new int[0], 0, "0:mine", null);
        Engine.Frames(3);
        for (int id = 0; id < 3; id++)
            other.Handle("gameplay_send_message", Params("lm", 0, "ml", new int[0], "id", id, "d", id + ":theirs"));
        Engine.Frames(3);
        SFSAPIRequests.GameplayCheckMessage(2, new[] { 1 }, true, (type, errorCode, parameters) => resent = parameters.GetUtfStringArray("dl"));
        Engine.Frames(3);

        Assert.Equal("0:mine", LastPush("gameplay_message").GetUtfString("d"));
        Assert.Equal(new[] { "0:theirs", "1:theirs", "2:theirs" }, pushed);
        Assert.Equal(new[] { "1:theirs" }, resent);
        SFSAPIResponses.onGameplayMessageReceived = null;
    }

    [Fact]
    public void TheResultIsRecordedOnceBothSidesReportTheSame()
    {
        Match();
        var results = new List<SFSObject>();

        SFSAPIRequests.GameplayNotifyGameOver((byte)GameResult.WinPlayer1, (byte)GameResultReason.Normal, -1, new int[0], (type, errorCode, parameters) => results.Add(parameters));
        Engine.Frames(3);
        Assert.Null(server.Matches.Games[0].Result);
        other.Handle("gameplay_game_over", Params("w", (byte)GameResult.WinPlayer1, "s", (byte)0, "lm", -1, "ml", new int[0]));
        SFSAPIRequests.GameplayNotifyGameOver((byte)GameResult.WinPlayer1, (byte)GameResultReason.Normal, -1, new int[0], (type, errorCode, parameters) => results.Add(parameters));
        Engine.Frames(3);

        Assert.False(results[0].ContainsKey("w"));
        Assert.Equal((byte)GameResult.WinPlayer1, results[1].GetByte("w"));
        Assert.Equal((byte)GameResult.WinPlayer1, LastPush("gameplay_game_over").GetByte("w"));
        Assert.Equal((byte)GameResult.WinPlayer1, server.Matches.Games[0].Result);
    }

    [Fact]
    public void AWaitingSearchRollsWhenItsTimeIsUpAndTheRollFindsTheOpponent()
    {
        SFSAPIRequests.StartCasualMatchmaking(found.Add, -1);
        Engine.Frames(10);
        Assert.Equal(0, SFSAPIExtensionInternalMatchmaking.matchmakingParams.rollCounter);
        Engine.Frames((int)(BalanceInterface.GetCurrentBalance().JoinTime * 30) + 10);
        Assert.Equal(1, SFSAPIExtensionInternalMatchmaking.matchmakingParams.rollCounter);
        Assert.Empty(found);

        Other().Handle("multi_random", Params("a", (byte)8));
        Engine.Frames(5);

        Assert.Equal(other.User.Uuid, Assert.Single(found).UUID);
    }

    [Fact]
    public void AnInvitationFailsForAFriendOfflineOrBusyAndARefusalToldToWaitSaysSo()
    {
        Account offline = server.CreateAccount();
        SFSAPIRequests.StartFriendMatchmaking(offline.Uuid, found.Add);
        Engine.Frames(5);
        Other().Handle("multi_random", Params("a", (byte)8));
        SFSAPIRequests.StartFriendMatchmaking(other.User.Uuid, found.Add);
        Engine.Frames(5);
        other.Handle("multi_random", Params("a", (byte)9));
        SFSAPIRequests.StartFriendMatchmaking(other.User.Uuid, found.Add);
        Engine.Frames(5);
        Assert.Equal(15, LastPush("multi_random").GetByte("a"));
        other.Handle("multi_random", Params("a", (byte)14, "u", UserInterface.CurrentUser.UUID, "r", 0, "w", true));
        Engine.Frames(5);

        Assert.Equal(new[] { Code.MATCHMAKING_INVITE_FAILED, Code.MATCHMAKING_FRIEND_BUSY, Code.MATCHMAKING_FRIEND_WAIT }, found.Select(f => f.ErrorCode));
        Assert.Null(found[2].UUID);
    }

    [Fact]
    public void AFriendsInvitationReachesTheGameAndAcceptingItStartsTheMatch()
    {
        SFSObject invitation = null;
        SFSAPIResponses.onRequestResponse = (type, errorCode, parameters) =>
        {
            if (type == RequestType.REQUEST_FRIEND_INVITATION) invitation = parameters;
        };
        Other().Handle("multi_random", Params("a", (byte)11, "u", UserInterface.CurrentUser.UUID));
        Engine.Frames(5);
        SFSAPIResponses.onRequestResponse = null;

        SFSAPIRequests.RespondFriendMatchmaking(invitation.GetUtfString("u"), SFSAPIRequests.FriendMatchmakingResponse.FRIEND_MATCHMAKING_RESPONSE_ACCEPT, 0, found.Add);
        Engine.Frames(5);

        Assert.Equal("Rival", invitation.GetUtfString("n"));
        Assert.Equal(1, Assert.Single(found).PlayerNumber);
        Assert.Equal(0, LastPush("multi_random").GetByte("t"));
    }
}
