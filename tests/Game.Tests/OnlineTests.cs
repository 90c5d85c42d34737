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
    /// <summary>
    /// xUnit builds a new instance for each test, so each test gets its own server and its own
    /// lists.
    /// </summary>
    private readonly Server server = Server.Start();
    /// <summary>
    /// Every matchmaking reply the game receives, in arrival order; tests use Assert.Single or
    /// indexes on it.
    /// </summary>
    private readonly List<SFSMatchmakingResponseData> found = new List<SFSMatchmakingResponseData>();
    /// <summary>
    /// Every push and reply sent to the second client, each tagged with its command under "cmd";
    /// LastPush and SecondDevice.Deliver read it.
    /// </summary>
    private readonly List<SFSObject> otherPushes = new List<SFSObject>();
    private Session other;

    public OnlineTests()
    {
        // A match that an earlier test left unfinished no longer takes this test's pushes (nor reports its result).
        SFSAPIResponses.onGameplayMessageReceived = null;
        SFSAPIResponses.onGameplaySetTimerReceived = null;
        BuildConfig.ReadFromFile();
        StartScene.Create();
        // Ten frames let the start scene connect and log the game in before the test body runs.
        Engine.Frames(10);
        Assert.Empty(Engine.Exceptions);
    }

    /// <summary>The second client: logged in on its own device, its pushes and replies kept with their command under "cmd".</summary>
    private Session Other()
    {
        // The field is reassigned, so a test that calls Other twice works from then on with the
        // newest session.
        other = server.Connect((cmd, parameters) =>
        {
            // The parameters object is tagged in place, which keeps the command with the reply for
            // LastPush and the cmd filters.
            parameters.PutUtfString("cmd", cmd);
            otherPushes.Add(parameters);
        });
        // A device id different from the game's gives the second client its own account; the nick
        // is then set so the game sees "Rival".
        other.Handle("auto_login", Params("device", "other device"));
        other.User.Nick = "Rival";
        return other;
    }

    private static SFSObject Params(params object[] keysAndValues)
    {
        SFSObject parameters = new SFSObject();
        // Arguments are read in key, value pairs. The value's runtime type picks the put method:
        // (byte)8 is stored as a byte, 0 as an int and new int[0] as an int array. A value of any
        // other type is cast to string.
        for (int i = 0; i < keysAndValues.Length; i += 2)
        {
            object value = keysAndValues[i + 1];
            string key = (string)keysAndValues[i];
            if (value is byte b) parameters.PutByte(key, b);
            else if (value is int n) parameters.PutInt(key, n);
            else if (value is long l) parameters.PutLong(key, l);
            else if (value is bool f) parameters.PutBool(key, f);
            else if (value is int[] a) parameters.PutIntArray(key, a);
            else parameters.PutUtfString(key, (string)value);
        }
        return parameters;
    }

    /// <summary>
    /// The most recent push with that command; Last throws when none has arrived.
    /// </summary>
    private SFSObject LastPush(string cmd) { return otherPushes.Last(p => p.GetUtfString("cmd") == cmd); }

    /// <summary>The game searches a casual game, waits, and the second client's search starts the match.</summary>
    private void Match()
    {
        // The game searches first, and ten frames with found still empty show that its search is
        // waiting, not matched.
        SFSAPIRequests.StartCasualMatchmaking(found.Add, -1);
        Engine.Frames(10);
        Assert.Empty(found);
        // The second client's casual search (Paired uses a 8 for casual and 0 for ranked) meets
        // the waiting one.
        Other().Handle("multi_random", Params("a", (byte)8));
        Engine.Frames(5);
    }

    [Fact]
    public void TwoClientsSearchingCasualGamesAreMatchedAndACancelEndsASearchWithTheServersCode()
    {
        Match();

        // The waiting searcher gets player 0 and the second client t 1; the game's int seed equals
        // the long s pushed to the second client, cast to int.
        SFSMatchmakingResponseData start = Assert.Single(found);
        SFSObject otherStart = LastPush("multi_random");
        Assert.Equal(Code.OK, start.ErrorCode);
        Assert.Equal(other.User.Uuid, start.UUID);
        Assert.Equal("Rival", start.Nick);
        Assert.Equal(0, start.PlayerNumber);
        Assert.Equal(1, otherStart.GetByte("t"));
        Assert.Equal(UserInterface.CurrentUser.UUID, otherStart.GetUtfString("u"));
        Assert.Equal((int)otherStart.GetLong("s"), start.Seed);

        // A new search followed by a cancel: the cancel reply itself is OK, while the pending
        // search ends with MATCHMAKING_CANCELED_BY_USER and the server keeps no search.
        found.Clear();
        Code? cancel = null;
        SFSAPIRequests.StartCasualMatchmaking(found.Add, -1);
        Engine.Frames(5);
        SFSAPIExtensionInternalMatchmaking.PrepareCancelMatchmaking((type, errorCode, parameters) => cancel = errorCode);
        Engine.Frames(5);

        Assert.Equal(Code.OK, cancel);
        Assert.Equal(Code.MATCHMAKING_CANCELED_BY_USER, Assert.Single(found).ErrorCode);
        Assert.Empty(server.Matches.Searches);
    }

    /// <summary>The game's side of the match found by Match: it is player 0; its opponent's messages are kept.</summary>
    private ServerGameConnection Connect(List<GameMessage> arrived)
    {
        // Seat 0 matches the PlayerNumber the game received in Match.
        ServerGameConnection connection = new ServerGameConnection(0, other.User.Uuid, true);
        // Flushing after CARD_PUT_DONE lets the relay test read the put and its done from a single
        // gameplay_message push.
        connection.ShouldFlushAfterMessage = msg => msg.Type == GameMessageType.CARD_PUT_DONE;
        // Synchronize messages are filtered out, so arrived holds only the opponent's game
        // messages.
        connection.OnMessagesArrived += (c, messages) => arrived.AddRange(messages.Where(m => !m.IsSynchronizeMessage));
        connection.StartConnection();
        Engine.Frames(3);
        return connection;
    }

    /// <summary>A batch of the second client's messages (it is player 1).</summary>
    private static string Batch(int id, params GameMessage[] messages)
    {
        // Batch text is the id, a colon, then the encoded serialized messages, for example "2:"
        // followed by the encoding for Batch(2, m).
        return id + ":" + StringEncoder.EncodeStringArray(messages.Select(m => m.Serialized()).ToArray());
    }

    private static GameMessage Put(int player, int card)
    {
        // Every put uses slot 1, so puts differ only in their player and card.
        return new GameMessage(GameMessageType.ON_CARD_PUT, GameMessageParameter.Player, player, GameMessageParameter.CardId, card, GameMessageParameter.SlotId, 1);
    }

    [Fact]
    public void AMatchsMessagesReachTheOtherSideAndOneThatWentMissingIsSentAgain()
    {
        Match();
        var arrived = new List<GameMessage>();
        ServerGameConnection connection = Connect(arrived);

        connection.SendMessage(Put(0, 3));
        connection.SendMessage(new GameMessage(GameMessageType.CARD_PUT_DONE, GameMessageParameter.Player, 0));
        Engine.Frames(3);
        // Decoded right after the two sends: the latest gameplay_message push to the second client
        // holds both of the game's messages.
        List<GameMessage> relayed = ServerGameConnection.DecodeDataFromServer("", LastPush("gameplay_message").GetUtfString("d"));
        // Batch 0 from the second client goes through the server's handler and is pushed to the
        // game.
        other.Handle("gameplay_send_message", Params("lm", 0, "ml", new int[0], "id", 0, "d", Batch(0, Put(1, 10))));
        // The push of batch 1 is lost on its way: the server has it, the game does not.
        server.Matches.Games[0].Batches[1][1] = Batch(1, Put(1, 11));
        GameMessage shifted = Put(1, 12);
        // A fractional float parameter checks that a number written with a decimal comma on the
        // other device still decodes to an equal message.
        shifted.FloatParameters[GameMessageParameter.AnimationShift] = 0.5f;
        System.Globalization.CultureInfo culture = System.Globalization.CultureInfo.CurrentCulture;
        System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE"); // the other device writes 0,5
        string batch = Batch(2, shifted);
        // The culture is restored at once, so that only the encoding of batch 2 uses de-DE.
        System.Globalization.CultureInfo.CurrentCulture = culture;
        other.Handle("gameplay_send_message", Params("lm", 0, "ml", new int[0], "id", 2, "d", batch));
        Engine.Frames(5);
        // The connection is finished before the asserts, and arrived no longer changes after that.
        connection.FinishConnection(true);

        Assert.Equal(new[] { Put(0, 3), new GameMessage(GameMessageType.CARD_PUT_DONE, GameMessageParameter.Player, 0) }, relayed);
        // The lost batch 1 arrives between batches 0 and 2, so the game sees them in id order.
        Assert.Equal(new[] { Put(1, 10), Put(1, 11), shifted }, arrived);
    }

    [Fact]
    public void TheResultIsRecordedOnceBothSidesReportTheSame()
    {
        Match();
        ServerGameConnection connection = Connect(new List<GameMessage>());
        GameResult? over = null;
        connection.OnGameOver += (c, result, reason) => over = result;

        // A report from only one side must not end the match.
        connection.TryGameOver(GameResult.WinPlayer1, GameResultReason.Normal);
        Engine.Frames(5);
        Assert.Null(over);
        // The second side reports the same winner, so the server records it and pushes the result
        // to both sides.
        other.Handle("gameplay_game_over", Params("w", (byte)GameResult.WinPlayer1, "s", (byte)0, "lm", -1, "ml", new int[0]));
        Engine.Frames(5);
        connection.FinishConnection(true);

        Assert.Equal(GameResult.WinPlayer1, over);
        Assert.Equal((byte)GameResult.WinPlayer1, LastPush("gameplay_game_over").GetByte("w"));
        Assert.Equal((byte)GameResult.WinPlayer1, server.Matches.Games[0].Result);
    }

    [Fact]
    public void InAMatchWithTheOpponentOnTheServerEachSidesMovesReachTheOtherAndBothRecordTheResult()
    {
        Match();
        // Six Fire cards with values 1 to 6. The opponent gets clones, so the two seats never
        // share card objects.
        CardData[] deck = Enumerable.Range(1, 6).Select(v => new CardData { Test = true, Element = CardElement.Fire, Value = v, CampaignValue = -1 }).ToArray();
        GameOptions options = new GameOptions { Logic = new GameLogic(), Randomizer = new StandardLogicRandomizer(), Processor = new MessageProcessor(), Order = PlayerOrder.FirstPlayer0 };
        // Seat 0 is played by the computer on this device. Seat 1 is a ServerPlayer for the
        // matched opponent, whose moves arrive only through the server.
        options.Players[0] = new LocalPlayer();
        options.Interfaces[0] = new AIInterface();
        options.Players[1] = new ServerPlayer(found[0].UUID);
        options.Users[0] = UserInterface.CurrentUser;
        options.Users[1] = new User();
        options.Cards[0] = deck;
        options.Cards[1] = deck.Select(c => c.Clone()).ToArray();
        options.HP[0] = options.HP[1] = 20;
        GameManager game = new GameManager();

        game.StartGame(options);
        // 300 frames let the AI play its part; everything the device sent is then decoded from the
        // second client's pushes.
        Engine.Frames(300);
        List<GameMessage> fromDevice = otherPushes.Where(p => p.GetUtfString("cmd") == "gameplay_message")
            .SelectMany(p => ServerGameConnection.DecodeDataFromServer("", p.GetUtfString("d"))).ToList();
        // The second client puts player 1's first hand card into Player2_Slot1 and ends its put,
        // both in batch 0.
        int card = game.Data.Players[1].CardsHand[0];
        other.Handle("gameplay_send_message", Params("lm", -1, "ml", new int[0], "id", 0, "d", Batch(0,
            new GameMessage(GameMessageType.ON_CARD_PUT, GameMessageParameter.Player, 1, GameMessageParameter.CardId, card, GameMessageParameter.SlotId, (int)SlotID.Player2_Slot1),
            new GameMessage(GameMessageType.CARD_PUT_DONE, GameMessageParameter.Player, 1))));
        Engine.Frames(30);
        SlotID put = game.Data.GetCardPosition(card);
        // In batch 1 the opponent gives up, and it also reports WinPlayer0 to the server, so both
        // the game and the server record the same result.
        other.Handle("gameplay_send_message", Params("lm", -1, "ml", new int[0], "id", 1, "d", Batch(1,
            new GameMessage(GameMessageType.GAME_OVER, GameMessageParameter.Player, 1, GameMessageParameter.User, (int)GameResult.WinPlayer0, GameMessageParameter.Surrender, (int)GameResultReason.GaveUpWithButton))));
        other.Handle("gameplay_game_over", Params("w", (byte)GameResult.WinPlayer0, "s", (byte)GameResultReason.GaveUpWithButton, "lm", -1, "ml", new int[0]));
        Engine.Frames(30);

        Assert.Empty(Engine.Exceptions);
        Assert.Contains(fromDevice, m => m.Type == GameMessageType.ON_CARD_PUT);
        Assert.Contains(fromDevice, m => m.Type == GameMessageType.END_ROUND_DONE);
        // Only seat 0's messages leave the device; the opponent's own messages are never echoed
        // back.
        Assert.All(fromDevice, m => Assert.Equal(0, m.Player));
        Assert.Equal(1, server.Matches.Games[0].TimerPlayer);
        Assert.Equal(SlotID.Player2_Slot1, put);
        Assert.Equal(GameResult.WinPlayer0, game.Data.Result);
        Assert.Equal((byte)GameResult.WinPlayer0, server.Matches.Games[0].Result);
        // A finished match leaves nothing to rejoin.
        Assert.Null(SFSAPIData.UUIDToRejoin);
    }

    /// <summary>
    /// The second client's device, as ServerPlayer is on it: it sends its own seat's messages (not the local-only
    /// start and over ones) through the second client, a batch each, plays the pushed ones as they arrive, and
    /// reports the result it reaches.
    /// </summary>
    private class SecondDevice : ServerPlayer
    {
        private readonly OnlineTests test;
        private GameManager game;
        /// <summary>
        /// sent starts at -1, so the first batch gets id 0; delivered counts the gameplay_message
        /// pushes already played into the game.
        /// </summary>
        private int sent = -1, delivered;

        public SecondDevice(OnlineTests test, string uuid) : base(uuid) { this.test = test; }

        /// <summary>
        /// Only the game is kept. The message and animation hooks below do nothing, because Deliver
        /// plays the pushed messages directly.
        /// </summary>
        public override void OnGameStarted(GameManager game, int startingPlayer, bool specifiedInitialState) { this.game = game; }
        public override void OnGameMessage(GameManager game, GameMessage msg) { }
        public override void OnAnimationMessageFinished(GameManager game, GameMessage msg) { }

        public override void OnGameMessageCreated(GameManager game, GameMessage msg)
        {
            // Skips the other seat's messages, timer and synchronize messages, NONE, and the start
            // and over messages that stay on this device.
            if (msg.Player != game.Options.DevicePlayer || msg.IsTimerMessage || msg.IsSynchronizeMessage || msg.Type == GameMessageType.NONE
                || msg.Type == GameMessageType.GAME_STARTED_DONE || msg.Type == GameMessageType.ANIM_GAME_STARTED || msg.Type == GameMessageType.ANIM_GAME_OVER)
                return;
            // Incremented before the send, so batch ids run 0, 1, 2 with no gaps, which the
            // server's order checks need.
            sent++;
            test.other.Handle("gameplay_send_message", Params("lm", -1, "ml", new int[0], "id", sent, "d", Batch(sent, msg)));
        }

        public override void OnGameFinished(GameManager game, GameMessage msg, GameResult result)
        {
            // The second device reports its own result and the finishing message's reason, just as
            // the game's side does in the result test.
            test.other.Handle("gameplay_game_over", Params("w", (byte)result, "s", (byte)msg.ResultReason, "lm", -1, "ml", new int[0]));
        }

        public void Deliver()
        {
            // Each call rereads all pushes but plays only those past delivered, in arrival order,
            // so calling it on every frame plays each push once.
            List<SFSObject> pushes = test.otherPushes.Where(p => p.GetUtfString("cmd") == "gameplay_message").ToList();
            for (; delivered < pushes.Count; delivered++)
                foreach (GameMessage msg in ServerGameConnection.DecodeDataFromServer("", pushes[delivered].GetUtfString("d")))
                    game.ProcessMessage(msg, false);
        }
    }

    private GameOptions Seats(CardData[] deck, int device, Player opponent)
    {
        // A single seat layout serves both devices. The device's own seat is a local AI and the
        // other seat is the given opponent, with 20 HP each and the cards in deck order.
        GameOptions options = new GameOptions { Logic = new GameLogic(), Randomizer = new StandardLogicRandomizer(), Processor = new MessageProcessor(), Order = PlayerOrder.FirstPlayer0, DevicePlayer = device };
        options.Players[device] = new LocalPlayer();
        options.Interfaces[device] = new AIInterface();
        options.Players[1 - device] = opponent;
        // Both seats share one User object, which neither device's game sets apart.
        options.Users[0] = options.Users[1] = new User();
        options.Cards[0] = deck;
        options.Cards[1] = deck.Select(c => c.Clone()).ToArray();
        options.HP[0] = options.HP[1] = 20;
        // With no shuffling, two games started from equal decks deal the same hands, so the two
        // devices stay in step.
        options.ShuffleCards = new[] { false, false };
        // Timed as the arena times an online match.
        options.Components.Add(new RoundTimer());
        return options;
    }

    /// <summary>The device's game (seat 0, ServerPlayer) against the second device's, both played by the computer, until done.</summary>
    private (GameManager, GameManager) TwoDevices(System.Func<GameManager, GameManager, bool> done, CardData[] deck = null)
    {
        Match();
        // The default deck is eight Fire cards with values 3, 5, 1, 6, 2, 4, 6, 1, in that order.
        deck = deck ?? new[] { 3, 5, 1, 6, 2, 4, 6, 1 }.Select(v => new CardData { Test = true, Element = CardElement.Fire, Value = v, CampaignValue = -1 }).ToArray();
        GameManager game = new GameManager(), second = new GameManager();
        // The second device's opponent is the game's own user, mirroring the game's ServerPlayer
        // on found[0].
        SecondDevice device = new SecondDevice(this, UserInterface.CurrentUser.UUID);

        // The second device plays seat 1 with its own clones, and the game plays seat 0 with the
        // deck.
        second.StartGame(Seats(deck.Select(c => c.Clone()).ToArray(), 1, device));
        game.StartGame(Seats(deck, 0, new ServerPlayer(found[0].UUID)));
        // At most 3000 frames; on every frame the second device plays whatever the server has
        // pushed to it, and the loop stops as soon as done is true.
        for (int i = 0; i < 3000 && !done(game, second); i++)
        {
            Engine.Frame();
            device.Deliver();
        }
        return (game, second);
    }

    [Fact]
    public void TwoDevicesPlayAWholeMatchThroughTheServerToTheSameResult()
    {
        (GameManager game, GameManager second) = TwoDevices((game, second) => game.IsFinished && second.IsFinished);
        // Ten more frames let the last reports reach the server before its result is read.
        Engine.Frames(10);

        Assert.Empty(Engine.Exceptions);
        Assert.True(game.IsFinished && second.IsFinished);
        // More than one turn shows that the match was really played, not ended at its start.
        Assert.True(game.Data.TurnCounter > 1);
        Assert.NotEqual(GameResult.NotSpecified, game.Data.Result);
        Assert.Equal(game.Data.Result, second.Data.Result);
        Assert.Equal(game.Data.Players.Select(p => p.HP), second.Data.Players.Select(p => p.HP));
        Assert.Equal((byte)game.Data.Result, server.Matches.Games[0].Result);
    }

    [Fact]
    public void UntilTheBattleAfterTheLastRoundReachedTheOtherSideItsTimerOnTheDeviceIsNotCancelled()
    {
        // A battle push is a gameplay_message whose decoded batch holds BATTLE_PHASE_END_DONE.
        System.Predicate<SFSObject> battle = p => p.GetUtfString("cmd") == "gameplay_message"
            && ServerGameConnection.DecodeDataFromServer("", p.GetUtfString("d")).Any(m => m.Type == GameMessageType.BATTLE_PHASE_END_DONE);
        TwoDevices((game, second) => otherPushes.Exists(battle));

        // The other game waits for the battle's messages from the device (RoundCounter 7 ended): a game that quits
        // before they went out is ended by the other's timer on it, which must still run.
        Assert.Empty(Engine.Exceptions);
        Assert.Contains(otherPushes, battle);
        // None of the pushes before the first battle push is a gameplay_timer with c set to true.
        Assert.DoesNotContain(otherPushes.Take(otherPushes.FindIndex(battle)), p => p.GetUtfString("cmd") == "gameplay_timer" && p.GetBool("c"));
    }

    [Fact]
    public void AGameThatQuitsAfterItsRound6WhereTheOthersBattleRestartsThePutPhaseIsEndedByTheOthersTimer()
    {
        // Every card is a clone of one value-5 Fire card with a passive PeaceSkill, so neither
        // side loses HP, as the 20, 20 check confirms.
        CardData peace = new CardData { Test = true, Element = CardElement.Fire, Value = 5, CampaignValue = -1 };
        PeaceSkill skill = new PeaceSkill();
        skill.SetParameters(ParameterActivation.Passive, ParameterChoose.False);
        peace.Skills.Add(skill);
        // The second game ends its round 6 and quits; the device plays round 7, whose battle restarts the put phase
        // with the second's round.
        (GameManager game, _) = TwoDevices((game, second) => second.Data.RoundCounter == 6, Enumerable.Range(0, 8).Select(i => peace.Clone()).ToArray());
        // After the close nothing more comes from the second device, and ByTheTimer with an empty
        // action only waits for the round timer to end the game.
        other.Close();
        ByTheTimer(game, () => { });

        Assert.Empty(Engine.Exceptions);
        Assert.Equal(new[] { 20, 20 }, game.Data.Players.Select(p => p.HP));
        // The side that keeps waiting wins, and TimerFinished is the reason.
        Assert.Equal((GameResult.WinPlayer0, GameResultReason.TimerFinished), (game.Data.Result, game.Data.ResultReason));
    }

    [Fact]
    public void AfterALostConnectionTheMatchIsRejoinedAndCaughtUpOrEndsWhenItsRoomIsGone()
    {
        Match();
        var arrived = new List<GameMessage>();
        ServerGameConnection connection = Connect(arrived);
        GameResultReason? ended = null;
        connection.OnGameOver += (c, result, reason) => ended = reason;

        // The first reconnect happens while the match is still open: the batch sent around it
        // arrives exactly once, and the match goes on.
        SFSAPICoreInternal.Instance.SetShouldReconnect("test", true);
        other.Handle("gameplay_send_message", Params("lm", -1, "ml", new int[0], "id", 0, "d", Batch(0, Put(1, 10))));
        Engine.Frames(10);
        Assert.Equal(new[] { Put(1, 10) }, arrived);
        Assert.Null(ended);

        // With a result set on the server's game, the second reconnect finds no room to rejoin,
        // and the connection ends the match with RoomError.
        server.Matches.Games[0].Result = (byte)GameResult.WinPlayer1;
        SFSAPICoreInternal.Instance.SetShouldReconnect("test", true);
        Engine.Frames(10);
        connection.FinishConnection(true);

        Assert.Equal(GameResultReason.RoomError, ended);
    }

    [Fact]
    public void TheFlipOfTheCoinHandsOnBothDecksAndADeckSetTooLateLosesTheMatch()
    {
        Match();
        ServerGameConnection connection = Connect(new List<GameMessage>());
        // Any three cards from the full list; only their ids are compared.
        CardData[] cards = CardsInterface.GetAllCards().Values.Take(3).ToArray();
        CardData[] fromOpponent = null;
        var tries = new List<GameResult>();
        connection.OnCardsFromOpponentArrived += (c, opponentCards) => fromOpponent = opponentCards;

        connection.SetCards(cards);
        // The second client sets its deck twice: once stamped now, then once stamped 1000 s ahead.
        // After each, the game tries to start the game and waits 5 frames.
        foreach (int late in new[] { 0, 1000 })
        {
            other.Handle("gameplay_set_cards", Params("cd", new GameMessage(GameMessageType.SYNC_FLIPCOIN_SET_CARDS, GameMessageParameter.Player, 1,
                GameMessageParameter.Cards, PlayerInfoHelper.PackCardList(cards, true),
                GameMessageParameter.Time, StringEncoder.EncodeDateTime(System.DateTime.UtcNow.AddSeconds(late))).Serialized()));
            // The on-time stamp gives NotSpecified, and the stamp 1000 s late gives WinPlayer0.
            connection.TryGame((c, playerCards, opponentCards, result) => tries.Add(result));
            Engine.Frames(5);
        }
        connection.FinishConnection(true);

        // The game's own deck reaches the second client under gameplay_cards, packed the same way,
        // so the ids match in order.
        GameMessage sent = GameMessage.Deserialize(LastPush("gameplay_cards").GetUtfString("cd"));
        Assert.Equal(cards.Select(c => c.Id), PlayerInfoHelper.UnpackCardList(sent.IntTableParameters[GameMessageParameter.Cards]).Select(c => c.Id));
        Assert.Equal(cards.Select(c => c.Id), fromOpponent.Select(c => c.Id));
        Assert.Equal(new[] { GameResult.NotSpecified, GameResult.WinPlayer0 }, tries);
    }

    [Fact]
    public void AWaitingSearchRollsWhenItsTimeIsUpAndTheRollFindsTheOpponent()
    {
        SFSAPIRequests.StartCasualMatchmaking(found.Add, -1);
        Engine.Frames(10);
        Assert.Equal(0, SFSAPIExtensionInternalMatchmaking.matchmakingParams.rollCounter);
        // JoinTime in seconds times 30 frames, plus a 10-frame margin: the search has rolled
        // exactly once and is still waiting.
        Engine.Frames((int)(BalanceInterface.GetCurrentBalance().JoinTime * 30) + 10);
        Assert.Equal(1, SFSAPIExtensionInternalMatchmaking.matchmakingParams.rollCounter);
        Assert.Empty(found);

        Other().Handle("multi_random", Params("a", (byte)8));
        Engine.Frames(5);

        Assert.Equal(other.User.Uuid, Assert.Single(found).UUID);
    }

    [Fact]
    public void ASearchStartedWhileAnotherWaitsStopsTheOthersRollSoThePlayerStaysInTheNewSearch()
    {
        // A ranked search is left waiting while a casual one starts.
        SFSAPIRequests.StartRankingMatchmaking(found.Add);
        Engine.Frames(10);
        SFSAPIRequests.StartCasualMatchmaking(found.Add, -1);
        Engine.Frames((int)(BalanceInterface.GetCurrentBalance().JoinTime * 30));

        // After one join time the server holds only the casual search, so the ranked search's roll
        // did not put the player back in the ranked pool.
        Assert.Equal("casual", Assert.Single(server.Matches.Searches).Pool);
    }

    [Fact]
    public void AnInvitationFailsToOneselfANonFriendOrAFriendOfflineOrBusyAndARefusalToldToWaitSaysSo()
    {
        // A server account that no session has connected to serves as a friend who is offline.
        Account me = server.FindByUuid(UserInterface.CurrentUser.UUID), offline = server.CreateAccount();
        me.Friends.Add(offline.Uuid);
        // Five invitations in turn: to an offline friend, to oneself, to a non-friend, to a friend
        // who is busy searching, and to that friend again after its a 9 command. Each ends with
        // one entry in found.
        SFSAPIRequests.StartFriendMatchmaking(offline.Uuid, found.Add);
        Engine.Frames(5);
        SFSAPIRequests.StartFriendMatchmaking(me.Uuid, found.Add);
        Engine.Frames(5);
        Other().Handle("multi_random", Params("a", (byte)8));
        SFSAPIRequests.StartFriendMatchmaking(other.User.Uuid, found.Add);
        Engine.Frames(5);
        me.Friends.Add(other.User.Uuid);
        SFSAPIRequests.StartFriendMatchmaking(other.User.Uuid, found.Add);
        Engine.Frames(5);
        other.Handle("multi_random", Params("a", (byte)9));
        SFSAPIRequests.StartFriendMatchmaking(other.User.Uuid, found.Add);
        Engine.Frames(5);
        // The last invitation reaches the second client as a multi_random push with a 15.
        Assert.Equal(15, LastPush("multi_random").GetByte("a"));
        // The second client's reply with w true gives FRIEND_WAIT and no UUID.
        other.Handle("multi_random", Params("a", (byte)14, "u", UserInterface.CurrentUser.UUID, "r", 0, "w", true));
        Engine.Frames(5);

        Code failed = Code.MATCHMAKING_INVITE_FAILED;
        Assert.Equal(new[] { failed, failed, failed, Code.MATCHMAKING_FRIEND_BUSY, Code.MATCHMAKING_FRIEND_WAIT }, found.Select(f => f.ErrorCode));
        Assert.Null(found[4].UUID);
    }

    [Fact]
    public void AcceptingAnInvitationThatWasWithdrawnFails()
    {
        // The second client, a friend of the game's user, sends an invitation (a 11) and withdraws
        // it (a 12) before the game accepts.
        Other().User.Friends.Add(UserInterface.CurrentUser.UUID);
        other.Handle("multi_random", Params("a", (byte)11, "u", UserInterface.CurrentUser.UUID));
        other.Handle("multi_random", Params("a", (byte)12, "u", UserInterface.CurrentUser.UUID));
        Engine.Frames(5);

        SFSAPIRequests.RespondFriendMatchmaking(other.User.Uuid, SFSAPIRequests.FriendMatchmakingResponse.FRIEND_MATCHMAKING_RESPONSE_ACCEPT, 0, found.Add);
        Engine.Frames(5);

        Assert.Equal(Code.MATCHMAKING_INVITE_FAILED, Assert.Single(found).ErrorCode);
        // A failed accept must not create a game on the server.
        Assert.Empty(server.Matches.Games);
    }

    [Fact]
    public void AFriendsInvitationReachesTheGameAndAcceptingItStartsTheMatch()
    {
        SFSObject invitation = null;
        // Captures the invitation's parameters from the global callback, and clears the callback
        // afterwards so later responses do not reach it.
        SFSAPIResponses.onRequestResponse = (type, errorCode, parameters) =>
        {
            if (type == RequestType.REQUEST_FRIEND_INVITATION) invitation = parameters;
        };
        Other().User.Friends.Add(UserInterface.CurrentUser.UUID);
        other.Handle("multi_random", Params("a", (byte)11, "u", UserInterface.CurrentUser.UUID));
        Engine.Frames(5);
        SFSAPIResponses.onRequestResponse = null;

        SFSAPIRequests.RespondFriendMatchmaking(invitation.GetUtfString("u"), SFSAPIRequests.FriendMatchmakingResponse.FRIEND_MATCHMAKING_RESPONSE_ACCEPT, 0, found.Add);
        Engine.Frames(5);

        Assert.Equal("Rival", invitation.GetUtfString("n"));
        // The invited side gets seat 1, and the inviter is told t 0.
        Assert.Equal(1, Assert.Single(found).PlayerNumber);
        Assert.Equal(0, LastPush("multi_random").GetByte("t"));
    }

    /// <summary>Past the book (a new player's deck is full), in the arena.</summary>
    private MultiplayerMenu Arena()
    {
        LeaveTutorialBook();
        CardMenuHelper.MultiplayerMenu.Enter();
        Engine.Frames(5);
        return CardMenuHelper.MultiplayerMenu.GetComponent<MultiplayerMenu>();
    }

    private static void Tap(MenuElement target)
    {
        // Forwards the element's object to the inherited Tap overload, with 5.
        Tap(target.gameObject, 5);
    }

    /// <summary>The arena's casual (or ranked) search by taps, met by the second client's, which sets its deck (the player's); that deck.</summary>
    private CardData[] Paired(MultiplayerMenu arena, bool ranked = false)
    {
        // The tab is tapped first so that the matching search button is the one that acts.
        Tap(ranked ? arena.RankingTab : arena.CasualTab);
        Tap(ranked ? arena.RankingSearch : arena.CasualSearch);
        Assert.Equal("Searching for an opponent...", arena.Status.Text);
        Other().Handle("multi_random", Params("a", (byte)(ranked ? 0 : 8)));
        // The second client sends the player's own deck, so the game's opponent deck should equal
        // it, as the seat test checks.
        CardData[] cards = UserInterface.CurrentUser.ChoosenDeck.Cards.ToArray();
        // Stamped with the current time, unlike the late stamp that loses the match.
        other.Handle("gameplay_set_cards", Params("cd", new GameMessage(GameMessageType.SYNC_FLIPCOIN_SET_CARDS, GameMessageParameter.Player, 1,
            GameMessageParameter.Cards, PlayerInfoHelper.PackCardList(cards, true), GameMessageParameter.Time, StringEncoder.EncodeDateTime(System.DateTime.UtcNow)).Serialized()));
        Engine.Frames(10);
        return cards;
    }

    [Fact]
    public void AnArenaMatchWonGrantsTheCasualWinsGoldAndExperienceAndReturnsToTheArenaShowingIt()
    {
        MultiplayerMenu arena = Arena();
        Paired(arena);
        User user = UserInterface.CurrentUser;
        int gold = user.Gold;
        long experience = user.Experience;
        other.Handle("gameplay_send_message", Params("lm", -1, "ml", new int[0], "id", 0, "d", Batch(0,
            new GameMessage(GameMessageType.GAME_OVER, GameMessageParameter.Player, 1, GameMessageParameter.User, (int)GameResult.WinPlayer0, GameMessageParameter.Surrender, (int)GameResultReason.GaveUpWithButton))));
        other.Handle("gameplay_game_over", Params("w", (byte)GameResult.WinPlayer0, "s", (byte)GameResultReason.GaveUpWithButton, "lm", -1, "ml", new int[0]));
        // 300 frames let the game end, the result screens run and the arena menu come back.
        Engine.Frames(300);

        Balance balance = BalanceInterface.GetCurrentBalance();
        Assert.Empty(Engine.Exceptions);
        Assert.Equal(GameResult.WinPlayer0, GameScene.Instance.Game.Data.Result);
        // A casual win adds exactly the balance's casual gold and experience.
        Assert.Equal(gold + balance.GOLD_MULTIPLAYER_CASUAL_WIN, user.Gold);
        Assert.Equal(experience + balance.EXPERIENCE_MULTIPLAYER_CASUAL_WIN, user.Experience);
        Assert.Equal("MultiplayerMenu", MainMenuManager.Instance.TopMenuName);
        Assert.StartsWith("Victory", arena.Status.Text);
    }

    [Fact]
    public void ARankedMatchLeftBeforeTheOpponentReportsKeepsTheMmrTheServerGivesOnceBothReported()
    {
        MultiplayerMenu arena = Arena();
        Paired(arena, true);
        other.Handle("gameplay_send_message", Params("lm", -1, "ml", new int[0], "id", 0, "d", Batch(0,
            new GameMessage(GameMessageType.GAME_OVER, GameMessageParameter.Player, 1, GameMessageParameter.User, (int)GameResult.WinPlayer0, GameMessageParameter.Surrender, (int)GameResultReason.GaveUpWithButton))));
        Engine.Frames(10);
        // The result is tapped away at once: the match is left before the opponent reports it.
        Input.Tap(512, 400);
        // The arena is on top again, and the server has no result yet, because only the opponent's
        // GAME_OVER message came, not its report.
        Engine.Frames(10);
        Assert.Equal("MultiplayerMenu", MainMenuManager.Instance.TopMenuName);
        Assert.Null(server.Matches.Games[0].Result);

        other.Handle("gameplay_game_over", Params("w", (byte)GameResult.WinPlayer0, "s", (byte)GameResultReason.GaveUpWithButton, "lm", -1, "ml", new int[0]));
        Engine.Frames(10);

        // A ranked win from the start MMR gives StartMmr + MmrStep. The user, the server profile
        // (under u_m) and the league and division all agree, with the shown league and division
        // one higher than GetLeagueByMMR and GetDivisionByMMR.
        int mmr = Matches.StartMmr + Matches.MmrStep;
        RankingData ranking = RankingInterface.RankingData;
        Assert.Empty(Engine.Exceptions);
        Assert.Equal(mmr, UserInterface.CurrentUser.MMRPoints);
        Assert.Equal(mmr, server.FindByUuid(UserInterface.CurrentUser.UUID).Profile.GetInt("u_m"));
        Assert.Equal((ranking.GetLeagueByMMR(mmr) + 1, ranking.GetDivisionByMMR(mmr) + 1), (ranking.League, ranking.Division));
    }

    [Fact]
    public void TheArenasCasualSearchMetByAnotherStartsTheMatchWithTheOpponentsSeatOnTheServerAndACancelledSearchEnds()
    {
        MultiplayerMenu arena = Arena();
        // A ranked search ended with the cancel button shows its status and leaves no search on
        // the server.
        Tap(arena.RankingSearch);
        Tap(arena.CancelButton);
        Assert.Equal("Search cancelled.", arena.Status.Text);
        Assert.Empty(server.Matches.Searches);

        CardData[] cards = Paired(arena);

        GameManager game = GameScene.Instance.Game;
        Assert.Empty(Engine.Exceptions);
        // The player is seat 0, and the opponent is a ServerPlayer with the second client's uuid.
        // The match is Casual, the opponent plays the deck it sent, and the server's game has the
        // player in seat 0.
        Assert.Equal(0, game.Options.DevicePlayer);
        Assert.IsType<ServerPlayer>(game.Options.Players[1]);
        Assert.Equal(other.User.Uuid, game.Options.Users[1].UUID);
        Assert.Equal(GameType.Casual, game.Options.CurrentGameType);
        Assert.Equal(cards.Select(c => c.Id), game.Options.Cards[1].Select(c => c.Id));
        Assert.Equal(UserInterface.CurrentUser.UUID, server.Matches.Games[0].Players[0]);
    }

    [Fact]
    public void ASignedUpPlayersEventSearchStartsTheEventsMatchWhereABonusCardPutCounts()
    {
        LeaveTutorialBook();
        CardMenuHelper.Tavern.GetSubmenu("EventsMenu").Enter();
        Engine.Frames(10);
        TourmentEventRankingTab tab = Object.FindObjectOfType<TourmentEventRankingTab>();
        Tap(tab.SignUpButton);
        Engine.Frames(10);
        Tap(tab.PlayButton);
        // The event is not special: its search meets a casual one.
        Other().Handle("multi_random", Params("a", (byte)8));
        // The second client sets the player's deck, stamped with the current time, as player 1.
        other.Handle("gameplay_set_cards", Params("cd", new GameMessage(GameMessageType.SYNC_FLIPCOIN_SET_CARDS, GameMessageParameter.Player, 1,
            GameMessageParameter.Cards, PlayerInfoHelper.PackCardList(UserInterface.CurrentUser.ChoosenDeck.Cards.ToArray(), true), GameMessageParameter.Time, StringEncoder.EncodeDateTime(System.DateTime.UtcNow)).Serialized()));
        Engine.Frames(300);
        GameManager game = GameScene.Instance.Game;
        TourmentEventGameComponent bonus = Assert.Single(game.Options.Components.OfType<TourmentEventGameComponent>());
        // put is the local id of the first hand card; the event's single bonus, Fire by default,
        // is switched to that card's element.
        int put = game.Data.Players[0].CardsHand[0];
        CardData card = game.Data.GetCardDataForLocalId(put);
        TourmentEventBonus element = Assert.Single(bonus.CurrentEvent.Bonus);
        Assert.Equal(CardElement.Fire, element.Element);
        // The hand is shuffled: the bonus is made the put card's element.
        element.Element = card.Element;
        // These screen taps pick the first hand card and then the first own slot, as the
        // Player1_Slot1 check confirms.
        Input.Tap(166, 138);
        Engine.Frames(10);
        Input.Tap(282, 307);
        Engine.Frames(30);

        Assert.Empty(Engine.Exceptions);
        Assert.Equal(SlotID.Player1_Slot1, game.Data.GetCardPosition(put));
        Assert.Equal(1, bonus.BonusCounter.SafeGet(1));
        // Turned on after the put, so that the bonus counts in the ranking points given at the
        // end.
        bonus.CurrentEvent.UseBonusForRanking = true;

        // The opponent gives up: back in the tavern, the bonus list shows what the bonus counted, and the ranking the
        // game and its points (the base value and the bonus, for a win).
        other.Handle("gameplay_send_message", Params("lm", -1, "ml", new int[0], "id", 0, "d", Batch(0,
            new GameMessage(GameMessageType.GAME_OVER, GameMessageParameter.Player, 1, GameMessageParameter.User, (int)GameResult.WinPlayer0, GameMessageParameter.Surrender, (int)GameResultReason.GaveUpWithButton))));
        other.Handle("gameplay_game_over", Params("w", (byte)GameResult.WinPlayer0, "s", (byte)GameResultReason.GaveUpWithButton, "lm", -1, "ml", new int[0]));
        Engine.Frames(300);
        Assert.Empty(Engine.Exceptions);
        Assert.Equal("TourmentEventBonusList", MainMenuManager.Instance.TopMenuName);
        TourmentEventBonusItem item = Object.FindObjectOfType<TourmentEventBonusItem>();
        Assert.Equal("x1", item.QtyText.Text);
        Assert.DoesNotContain("...", item.NameText.Text);
        TourmentEventUser entry = EventHelper.CurrentUser;
        // One match, one win, no loss, and 15 points.
        Assert.Equal((1, 1, 0, 10 + 5), (entry.Matches, entry.Win, entry.Lost, entry.RankigPoints));
    }

    [Fact]
    public void AFriendsInvitationAcceptedInTheArenasDialogStartsTheFriendGame()
    {
        MultiplayerMenu arena = Arena();
        Other();
        // MakeFriends links both users, so the second client may invite the game's user.
        server.MakeFriends(other.User.Uuid, UserInterface.CurrentUser.UUID);
        other.Handle("multi_random", Params("a", (byte)11, "u", UserInterface.CurrentUser.UUID));
        Engine.Frames(5);
        // The invitation shows as the second dialog in the manager's list, and its first button
        // accepts it.
        DialogBox dialog = (DialogBox)MainMenuManager.Instance.dialogs[1];
        Assert.Equal("Rival invites you to a game.", dialog.Message.Text);
        Tap(dialog.Buttons[0].GetComponent<MenuElement>());
        // The inviter sends its deck as player 0, and the game that accepted plays seat 1.
        other.Handle("gameplay_set_cards", Params("cd", new GameMessage(GameMessageType.SYNC_FLIPCOIN_SET_CARDS, GameMessageParameter.Player, 0,
            GameMessageParameter.Cards, PlayerInfoHelper.PackCardList(UserInterface.CurrentUser.ChoosenDeck.Cards.ToArray(), true), GameMessageParameter.Time, StringEncoder.EncodeDateTime(System.DateTime.UtcNow)).Serialized()));
        Engine.Frames(10);

        GameManager game = GameScene.Instance.Game;
        Assert.Empty(Engine.Exceptions);
        Assert.Equal(1, game.Options.DevicePlayer);
        Assert.IsType<ServerPlayer>(game.Options.Players[0]);
        Assert.Equal(GameType.Friend, game.Options.CurrentGameType);
    }

    /// <summary>With rounds of 3 s and 1 s more, plays, then runs frames in real time until the game is over (10 s at most).</summary>
    private static void ByTheTimer(GameManager game, System.Action play)
    {
        // Shortens rounds to 3 s plus 1 s for the duration and restores them afterwards. The loop
        // sleeps 20 ms per 3 frames, so real time passes between frames.
        Balance balance = BalanceInterface.GetCurrentBalance();
        (float max, float additional) = (balance.MaxRoundTime, balance.AdditionalRoundTime);
        (balance.MaxRoundTime, balance.AdditionalRoundTime) = (3f, 1f);
        System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
        play();
        // Stops when the game is over or after 10 real seconds, whichever comes first.
        while (!game.IsFinished && clock.Elapsed.TotalSeconds < 10)
        {
            System.Threading.Thread.Sleep(20);
            Engine.Frames(3);
        }
        (balance.MaxRoundTime, balance.AdditionalRoundTime) = (max, additional);
    }

    [Fact]
    public void AnArenaMatchWhoseOpponentStopsAnsweringEndsByTheTimerAsTheWaitingSidesVictory()
    {
        MultiplayerMenu arena = Arena();
        Paired(arena);
        // The opponent's game quits: nothing more comes from it.
        other.Close();
        // 300 frames let the match reach its first round with nothing arriving from the opponent.
        Engine.Frames(300);
        GameManager game = GameScene.Instance.Game;
        ByTheTimer(game, () =>
        {
            // The same tap as in the next test, after which it is the opponent's round that has to
            // run out.
            Input.Tap(934, 138);
            // The timer counts real seconds: frames that run faster than the clock don't end the opponent's round.
            Engine.Frames(1500);
            // 1500 frames run at once take less real time than the round, so the game must still
            // be going.
            Assert.False(game.IsFinished);
        });
        Engine.Frames(30);

        Assert.Empty(Engine.Exceptions);
        Assert.Equal((GameResult.WinPlayer0, GameResultReason.TimerFinished), (game.Data.Result, game.Data.ResultReason));
        Assert.Equal((byte)GameResult.WinPlayer0, server.Matches.Games[0].Result);
    }

    [Fact]
    public void FramesRunAtOnceAfterTheEndTurnDontEndTheOpponentWhoseRoundBeginsInTime()
    {
        MultiplayerMenu arena = Arena();
        Paired(arena);
        Engine.Frames(300);
        GameManager game = GameScene.Instance.Game;
        Input.Tap(934, 138);
        Engine.Frames(1500);
        // The opponent's round begins: its game starts its timer on the server's clock.
        other.Handle("gameplay_set_timer", Params("p", (byte)1, "t", System.DateTime.UtcNow.ToBinary(), "f", false, "c", false));
        // The server-clocked timer start for player 1 keeps the game going even though many frames
        // ran before it.
        Engine.Frames(30);

        Assert.Empty(Engine.Exceptions);
        Assert.False(game.IsFinished);
    }

    [Fact]
    public void AFriendMatchLeftByBothItsPlayersNoLongerKeepsThemBusy()
    {
        Other();
        server.MakeFriends(other.User.Uuid, UserInterface.CurrentUser.UUID);
        other.Handle("multi_random", Params("a", (byte)11, "u", UserInterface.CurrentUser.UUID));
        // The game accepts at once, and the server opens one friend game.
        SFSAPIRequests.RespondFriendMatchmaking(other.User.Uuid, SFSAPIRequests.FriendMatchmakingResponse.FRIEND_MATCHMAKING_RESPONSE_ACCEPT, 0, found.Add);
        Engine.Frames(5);
        Assert.Single(server.Matches.Games);
        // The friend's game quits and starts again while this one is in the match; then this one quits and starts again.
        other.Close();
        // The friend's game quits and starts again as a new session of the second client.
        Other();
        // The game's session on the server, kept so the test can wait for it to close.
        Session left = server.SessionOf(UserInterface.CurrentUser.UUID);
        // The game disconnects, and the test waits for the server to mark the session closed
        // before resetting, so the next start is a fresh login.
        SFSAPICoreInternal.Instance.SmartFox.Disconnect();
        while (!left.Closed) System.Threading.Thread.Sleep(1);
        // Reset, a new start scene and leaving the book stand in for the game starting again.
        Engine.Reset();
        StartScene.Create();
        LeaveTutorialBook();

        SFSAPIRequests.StartFriendMatchmaking(other.User.Uuid, found.Add);
        Engine.Frames(5);

        Assert.Empty(Engine.Exceptions);
        // The invitation reaches the friend as a multi_random push with a 15, so neither player is
        // still busy in the old match.
        Assert.Equal(15, LastPush("multi_random").GetByte("a"));
    }
}
