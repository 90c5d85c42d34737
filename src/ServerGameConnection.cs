/*
 * Runs one game session's message exchange with the server. Outgoing game messages are serialized
 * and batched under a rising version number with the footprint in front. Incoming batches are
 * parsed as "id:payload", kept in an ID-sorted queue, and handed to listeners only once they form
 * an unbroken run after the last processed ID. StartConnection attaches handlers to static
 * SFSAPIResponses events and FinishConnection detaches them. Any gap triggers CheckMessages, and
 * batches the server returns under "dl" in request responses go back through the same receive
 * path. Many internal steps also raise SYNC_ debug messages through OnMessagesArrived.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Sfs2X.Entities.Data;

public class ServerGameConnection {

    /// <summary>
    /// playerCards or opponentCards is null when the TryGame response holds no usable flipcoin
    /// entry for that side.
    /// </summary>
    public delegate void TryGameResponseDelegate(ServerGameConnection connection, CardData[] playerCards, CardData[] opponentCards, GameResult gameResult);
    public delegate void CardsArrivedDelegate (ServerGameConnection connection, CardData[] cards);
	public delegate void MessagesArrivedDelegate (ServerGameConnection connection, List<GameMessage> messsages);
    public delegate void TimerSetDelegate(ServerGameConnection connection, bool isEnabled, int player, DateTime timestamp);
    public delegate void GameOverDelegate(ServerGameConnection connection, GameResult result, GameResultReason gameResultReason);
	/// <summary>
	/// Used both for per-send callbacks collected in onResponse and for the public
	/// OnSmartfoxResponse field.
	/// </summary>
	public delegate void SmartfoxResponseDelegate(ServerGameConnection connection, RequestType type, SFSAPIResponses.SFSAPIResponseErrorCode errorCode, SFSObject parameters); 
	
	/// <summary>
	/// PLAYER_FLIPCOIN_CARD_DATA_KEY and OPPONENT_CARDS_KEY share "cd", but they are read from
	/// different objects: the per-UUID status in the TryGame response and the set-cards event
	/// parameters.
	/// </summary>
	private const string PLAYER_FLIPCOIN_CARD_DATA_KEY = "cd";
	private const string FLIPCOIN_TIMESTAMP_KEY = "mt";

	private const string OPPONENT_CARDS_KEY = "cd";
	private const string PLAYER_KEY = "p";
	private const string TIMESTAMP_KEY = "t";
	private const string CANCEL_KEY = "c";
	private const string MISSING_DATA_KEY = "dl";
	private const string DATA_KEY = "d";
	private const string GAME_RESULT_KEY = "w";
	private const string SURRENDER_KEY = "s";

    /// <summary>
    /// ROOM_STATUS_KEY and SURRENDER_KEY share "s"; the room status is read only from rejoin
    /// responses and the surrender reason only from game-over data.
    /// </summary>
    private const string ROOM_STATUS_KEY = "s";
    /// <summary>
    /// OnRequestResponse treats every room status other than ROOM_STATUS_OK as a room error.
    /// </summary>
    private const byte ROOM_STATUS_OK = 0;
    private const byte ROOM_STATUS_NOT_EXISTING = 1;

    private int devicePlayer;
	private string opponentUUID;
	/// <summary>
	/// Every outgoing batch is prefixed with this value, and incoming data that does not start with
	/// it is ignored. With the default empty string, StartsWith accepts all data.
	/// </summary>
	private string footprint = string.Empty;
	/// <summary>
	/// Decides whether gameplay, timer and request-response events are subscribed, and whether
	/// StartConnection asks the server for pending messages.
	/// </summary>
	private bool receiveGameMessages;
	
	/// <summary>
	/// Collects the callbacks passed to SendMessage until the next flush, so a callback for a
	/// queued but unflushed message fires with the response to the later batch that carries it.
	/// </summary>
	private SmartfoxResponseDelegate onResponse;

	public CardsArrivedDelegate OnCardsFromOpponentArrived;
	public MessagesArrivedDelegate OnMessagesArrived;
	public TimerSetDelegate OnTimerChanged;
	public GameOverDelegate OnGameOver;
	
	/// <summary>
	/// When it returns false the message is dropped before queueing, and its response callback is
	/// not registered.
	/// </summary>
	public Predicate<GameMessage> ShouldSendMessage;
	/// <summary>
	/// Null means flush after every message. Returning false leaves the message queued, to go out
	/// with the next message that does flush.
	/// </summary>
	public Predicate<GameMessage> ShouldFlushAfterMessage;

	public ActionDelegate<ServerGameConnection> OnConnectionStarted;
	public ActionDelegate<ServerGameConnection> OnConnectionFinished;
	public SmartfoxResponseDelegate OnSmartfoxResponse;
	public ActionDelegate<ServerGameConnection, string> OnMessageFromIncorrectUUID;

    #region messages management
    #region messages to process container

    /// <summary>
    /// Incoming batches waiting for a gap to be filled. The list stays sorted by ID, holds no
    /// duplicates, and every ID in it is greater than lastProcessedID.
    /// </summary>
    private List<ServerMessage> receivedMessages = new List<ServerMessage>(20);
    private List<string> serializedMessagesToSend = new List<string>(30);

    /// <summary>
    /// Starts at -1 so the pre-increment in SendMessages gives the first batch version 0.
    /// </summary>
    private int lastSendMessageID = -1;
    /// <summary>
    /// Starts at -1 so the first incoming batch that can be processed at once has ID 0.
    /// </summary>
    private int lastProcessedID = -1;
    private int lastMessageVersion = -1;
    #endregion
    #region structures
    #region class ServerMessage

    /// <summary>
    /// One incoming batch: ID is the number before the first colon, and CombinedMessage is the
    /// encoded string array after it.
    /// </summary>
    private class ServerMessage
    {
        public int ID;
        public string CombinedMessage;
    }
    #endregion
    #endregion
    #endregion

    #region fields

    public string PlayerUUID
	{
		get
		{
            // Read from the current user on every access rather than stored at construction.
            return UserInterface.CurrentUser.UUID;
        }
	}
	
	public string OpponentUUID
	{
		get
		{
			return opponentUUID;
		}
	}
	
	public int DevicePlayer
	{
		get
		{
			return devicePlayer;
		}
	}
	
	public string Footprint
	{
		get
		{
			return footprint;
		}
		set
		{
			footprint = (value != null) ? value : string.Empty;
		}
	}
    #endregion

    #region public class methods
    /// <summary>
    /// Strips footprint.Length characters without checking that the prefix matches, parses and
    /// discards the batch ID, then deserializes each encoded message. It never touches the queue or
    /// lastProcessedID. For example, footprint "ab" and data "ab5:xyz" leave "xyz" to decode.
    /// </summary>
    public static List<GameMessage> DecodeDataFromServer(string footprint, string data) {
        List<GameMessage> models = new List<GameMessage>();
        data = data.Substring(footprint.Length);
        ServerMessage serverMessage = new ServerMessage();
        SplitDataIntoMessageAndID(data, out serverMessage.ID, out serverMessage.CombinedMessage);
        string[] serializedMessages = StringEncoder.DecodeStringArray(serverMessage.CombinedMessage);
        for (int i = 0; i < serializedMessages.Length; i++)
        {
            models.Add(GameMessage.Deserialize(serializedMessages[i]));
        }
        return models;
    }
    #endregion

    #region public methods
    /// <summary>
    /// Only stores state; nothing is subscribed or requested until StartConnection runs.
    /// </summary>
    public ServerGameConnection (int devicePlayer, string opponentUUID, bool receiveGameMessages)
	{
		this.devicePlayer = devicePlayer;
		this.opponentUUID = opponentUUID;
		this.receiveGameMessages = receiveGameMessages;
	}
	
	/// <summary>
	/// Pair each call with FinishConnection. A second call without one adds every handler again, so
	/// each event would be handled twice.
	/// </summary>
	public void StartConnection()
	{
		// Records the opponent as the rejoin target; FinishConnection(true) clears it.
		SFSAPIData.UUIDToRejoin = OpponentUUID;
		
		SFSAPIResponses.onSetCardsReceived += OnOpponentCardsReceived;
		
		if(receiveGameMessages)
		{
			SFSAPIResponses.onGameplayMessageReceived += OnGameplayMessageRecived;
			SFSAPIResponses.onGameplaySetTimerReceived += OnTimerReceived;
            SFSAPIResponses.onRequestResponse += OnRequestResponse;

            // Reports lastProcessedID and an empty gap list, so the server can return whatever
            // this client has not processed yet.
            CheckMessages();
        }
        TequilaApplicationCallback.Instance.AddOnApplicationPause(OnApplicationPause);

        if (OnConnectionStarted!=null) {
			OnConnectionStarted(this);
		}
	}
	
	/// <summary>
	/// Passing false keeps the opponent recorded as the rejoin target after the handlers are
	/// detached.
	/// </summary>
	public void FinishConnection(bool clearUUIDToRejoin)
	{		
		if(clearUUIDToRejoin)
		{
			SFSAPIData.UUIDToRejoin = null;
		}
		
		SFSAPIResponses.onSetCardsReceived -= OnOpponentCardsReceived;

		if(receiveGameMessages)
		{
			SFSAPIResponses.onGameplayMessageReceived -= OnGameplayMessageRecived;
			SFSAPIResponses.onGameplaySetTimerReceived -= OnTimerReceived;
            SFSAPIResponses.onRequestResponse -= OnRequestResponse;
        }
        TequilaApplicationCallback.Instance.RemoveOnApplicationPause(OnApplicationPause);

        if (OnConnectionFinished!=null) {
			OnConnectionFinished(this);
		}
	}
	
	public void SendMessage(GameMessage msg, SmartfoxResponseDelegate onResponse = null)
	{
		// Only the device player's own messages are sent; any other message is dropped silently.
		if(msg.Player != devicePlayer)
		{
            return;
		}
		
		if (ShouldSendMessage != null && !ShouldSendMessage(msg))
		{
			return;
		}

        if(onResponse != null) {
			this.onResponse += onResponse;
		}

        serializedMessagesToSend.Add(msg.Serialized());

        if(ShouldFlushAfterMessage == null || ShouldFlushAfterMessage(msg)) {
            SendMessages();
        }
    }

    public List<GameMessage> DecodeDataFromServer(string data) {
        return DecodeDataFromServer(Footprint, data);
    }

    /// <summary>
    /// The server response carries a status object for each UUID. Each side counts as able to play
    /// only if its cards were set by the flipcoin deadline. Both late gives TwoSideGiveUp. If one
    /// side is late, the other player's index (0 or 1) is cast to GameResult, so with DevicePlayer
    /// 1 and the player late the result is (GameResult)0. If both were on time, the result stays
    /// NotSpecified.
    /// </summary>
    public void TryGame(TryGameResponseDelegate onFinish)
	{
		SFSAPIRequests.GameplayTryGame((type, errorCode, parameters) =>
		                               {
                                            bool canPlayP, canPlayO;
                                            CardData[] playerCards;
                                            CheckGameStatusForUUID(parameters, PlayerUUID, out playerCards, out canPlayP);
                                            CardData[] opponentCards;
                                            CheckGameStatusForUUID(parameters, OpponentUUID, out opponentCards, out canPlayO);
                                            GameResult result = GameResult.NotSpecified;
                                            if(!canPlayP && !canPlayO) {
                                                result = GameResult.TwoSideGiveUp;
                                            }
                                            else if(!canPlayP) {
                                                result = (GameResult)(DevicePlayer == 0 ? 1 : 0);
                                            }
                                            else if(!canPlayO) {
                                                result = (GameResult)(DevicePlayer == 0 ? 0 : 1);
                                            }

                                            if(onFinish != null) {
                                                onFinish(this, playerCards, opponentCards, result);
                                            } 
                                        }
        );
    }
    
    /// <summary>
    /// Goes straight to GameplaySetCards, bypassing the batch queue and version numbering. The Time
    /// parameter is the synchronized clock value that CheckGameStatusForUUID later compares with
    /// the deadline. cards must be non-empty, because the log lines index its last element.
    /// </summary>
    public void SetCards(CardData[] cards)
	{
		GameMessage msg = new GameMessage(GameMessageType.SYNC_FLIPCOIN_SET_CARDS,
		                                  GameMessageParameter.Player, DevicePlayer,
		                                  GameMessageParameter.Cards, PlayerInfoHelper.PackCardList(cards, true),
		                                  GameMessageParameter.Time, StringEncoder.EncodeDateTime(SmartfoxScheduler.Instance.GetSynchronizedTime())
		                                  );

        Debug.LogError("wysylam karty: " + 	cards[cards.Length-1].Name);
        Debug.LogError("wysylam karty: " + PlayerInfoHelper.UnpackCardList(PlayerInfoHelper.PackCardList(cards), UserInterface.CurrentUser.Faction)[cards.Length - 1].Name);
		SFSAPIRequests.GameplaySetCards(msg.Serialized());
	}

	//Timer
	public void SetTimer(int player, DateTime timeStamp, bool force = false)
	{
		// The debug message carries DevicePlayer as the sender and the timer's owner as User.
		GenerateDebugMessage(new GameMessage(GameMessageType.SYNC_SET_TIMER, GameMessageParameter.Player, DevicePlayer, GameMessageParameter.User, player));

        // The timestamp travels as DateTime.ToBinary and is restored with FromBinary in
        // OnTimerReceived. Missing batches in the response are applied first, and the response is
        // then handled like a pushed timer event, so OnTimerChanged fires even when
        // receiveGameMessages is false.
        SFSAPIRequests.GameplaySetTimer((byte)player, timeStamp.ToBinary(), force, false, (type, errorCode, parameters) => {
            ParseMessagesFromParameters(parameters);
            OnTimerReceived(parameters);
        });
    }
	
	public void CancelTimer(int player)
	{
        GenerateDebugMessage(new GameMessage(GameMessageType.SYNC_CANCEL_TIMER, GameMessageParameter.Player, DevicePlayer, GameMessageParameter.User, player));

        // A cancel sends timestamp 0 with the cancel flag set and no force.
        SFSAPIRequests.GameplaySetTimer((byte)player, 0, false, true, (type, errorCode, parameters) => {
            ParseMessagesFromParameters(parameters);
            OnTimerReceived(parameters);
        });
    }
    
    #region game over
    
    /// <summary>
    /// missingDetected is true only when a gap in the queue caused the call. The response is
    /// applied as missing batches and then checked for a game result with
    /// generateResponseMessageIfNotOver false, so no SYNC_GAME_OVER_RESPONSE is raised while the
    /// game is still running.
    /// </summary>
    public void CheckMessages(bool missingDetected = false) {
        int lastMessageID;
        int[] missing;
        GetLastMessageAndMissionMessages(out lastMessageID, out missing);
        GenerateDebugMessage(new GameMessage(GameMessageType.SYNC_CHECK_MESSAGE, GameMessageParameter.Player, DevicePlayer, GameMessageParameter.MissingMessages, missing, GameMessageParameter.LastMessage, lastMessageID));
        SFSAPIRequests.GameplayCheckMessage(lastMessageID, missing, missingDetected, (type, errorCode, parameters) => {
            GenerateDebugMessage(new GameMessage(GameMessageType.SYNC_CHECK_MESSAGE_RESPONSE, GameMessageParameter.Player, DevicePlayer));
            ParseMessagesFromParameters(parameters);
            OnGameOverReceived(false, parameters);
        });
    }

    // send request to the server to end the game; eventResult, for an event's match, goes with it
    public void TryGameOver(GameResult result, GameResultReason resultReason, SFSObject eventResult = null)
	{
        int lastMessageID;
        int[] missing;
        GetLastMessageAndMissionMessages(out lastMessageID, out missing);
        
		GenerateDebugMessage(new GameMessage(GameMessageType.SYNC_SERVER_TRY_GAME_OVER, GameMessageParameter.Player, DevicePlayer, GameMessageParameter.User, (int)result, GameMessageParameter.Surrender, (int)resultReason));

        // Sends the last received ID and the gaps so the server can return missing batches. When
        // the response has no result, the request is sent again from inside its own callback,
        // unless the claimed reason is TimerFinished and the returned batches hold a timer message
        // or an END_ROUND_DONE from the opponent.
        SFSAPIRequests.GameplayNotifyGameOver((byte)result, (byte)resultReason, lastMessageID, missing, eventResult, (type, errorCode, parameters) => {
            List<GameMessage> newMessages, allMessages;
            ParseMessagesFromParameters(parameters, out newMessages, out allMessages);
			GameResult serverGameResult = OnGameOverReceived(parameters);
			
			bool shouldRepeatTryingGameOver = true;
			if(serverGameResult != GameResult.NotSpecified) {
				shouldRepeatTryingGameOver = false;
			}
			else if(resultReason == GameResultReason.TimerFinished && allMessages.Find((msg) => msg.IsTimerMessage || (msg.Type == GameMessageType.END_ROUND_DONE && msg.Player != DevicePlayer)) != null) {
				shouldRepeatTryingGameOver = false;
            }
			if(shouldRepeatTryingGameOver) {
				TryGameOver(result, resultReason, eventResult);
			}
		});
	}
    #endregion
    #endregion

    #region static class methods
    /// <summary>
    /// Splits at the first colon only, so colons in the body are kept: "12:a:b" gives 12 and "a:b".
    /// Without a colon, Substring(0, -1) throws ArgumentOutOfRangeException; a non-numeric prefix
    /// makes int.Parse throw FormatException.
    /// </summary>
    private static void SplitDataIntoMessageAndID(string messageFromServer, out int id, out string message) {
        int indexOfColon = messageFromServer.IndexOf(':');
        id = int.Parse(messageFromServer.Substring(0, indexOfColon));
        message = messageFromServer.Substring(indexOfColon + 1);
    }
    #endregion

    #region actions from messages methods
    /// <summary>
    /// Opponent cards arrive outside the numbered batch stream, so they skip the footprint check
    /// and the queue, and are unpacked with CardFraction.None.
    /// </summary>
    private void OnOpponentCardsReceived(SFSObject parameters)
	{
		string cardData = parameters.GetUtfString(OPPONENT_CARDS_KEY);
		GameMessage msg = GameMessage.Deserialize(cardData);
		
        int[] temp = msg.IntTableParameters[GameMessageParameter.Cards];
        Debug.LogError("otrzymalem karty: " +ArrayHelper.ToStringDebug(temp));
        CardData[] c = PlayerInfoHelper.UnpackCardList(temp, CardFraction.None);

        if(OnCardsFromOpponentArrived != null) {
			OnCardsFromOpponentArrived(this, c);
		}
	}
	
	private void OnGameplayMessageRecived(SFSObject parameters)
	{
		string data = parameters.GetUtfString(DATA_KEY);
        OnGameplayMessageRecived(data);
	}

    /// <summary>
    /// Entry point for pushed batches; the messages collected from processed batches are discarded
    /// here because listeners already received them.
    /// </summary>
    private void OnGameplayMessageRecived(string data) { 
        List<GameMessage> gameMesssages = new List<GameMessage>();
        OnGameplayMessageRecived(data, ref gameMesssages);
    }
    
    /// <summary>
    /// Appends the deserialized messages of every batch this call causes to be processed to
    /// gameMesssages. That includes queued batches released by this arrival, not only the arriving
    /// one.
    /// </summary>
    private void OnGameplayMessageRecived(string data, ref List<GameMessage> gameMesssages)
	{
        if(!data.StartsWith(footprint)) {
			return;
		}
        
        data = data.Substring(footprint.Length);

        // Requires a digit or '-' after the footprint so that SplitDataIntoMessageAndID can parse
        // an ID. Any other data is ignored.
        if(data.Length == 0 || (!char.IsNumber(data[0]) && data[0] != '-')) {
            return;
        }
        
        ServerMessage serverMessage = new ServerMessage();

            SplitDataIntoMessageAndID(data, out serverMessage.ID, out serverMessage.CombinedMessage);

            GenerateDebugMessage(new GameMessage(GameMessageType.SYNC_MESSAGE_RECEIVED, GameMessageParameter.Player, DevicePlayer, GameMessageParameter.MessageID, serverMessage.ID));

            // Old or already queued IDs are dropped after the SYNC_MESSAGE_RECEIVED debug message.
            // For example, with lastProcessedID 3 and queue [5], an arriving 4 gives [4,5], and
            // both are processed. An arriving 6 gives [5,6], which does not start at 4, so a
            // missing-message request follows.
            if(lastProcessedID < serverMessage.ID && receivedMessages.Find((m) => m.ID == serverMessage.ID) == null) {
                GenerateDebugMessage(new GameMessage(GameMessageType.SYNC_MESSAGE_ADDED_TO_QUEUE, GameMessageParameter.Player, DevicePlayer, GameMessageParameter.MessageID, serverMessage.ID));
                receivedMessages.Add(serverMessage);
                receivedMessages.Sort((x,y) => x.ID.CompareTo(y.ID));
                if(CanMessagesFromServerBeProcessed()) {
                    ProcessAllServerMessages(ref gameMesssages);
                }
                else {
                    // Queue IDs are collected only for the debug message below.
                    int[] all = new int[receivedMessages.Count];
                    for (int i = 0; i < receivedMessages.Count; i++)
                    {
                        all[i] = receivedMessages[i].ID;
                    }
                    int lastMessageID;
                    int[] missing;
                GetLastMessageAndMissionMessages(out lastMessageID, out missing);
                GenerateDebugMessage(new GameMessage(GameMessageType.SYNC_MISSING_MESSAGES_REQUEST, GameMessageParameter.Player, DevicePlayer, GameMessageParameter.MessagesInQueue, all, GameMessageParameter.MissingMessages, missing, GameMessageParameter.LastMessage, lastMessageID));

                    // Passes true so the server learns that this check was caused by a detected
                    // gap.
                    CheckMessages(true);
                }
            }
	}

	private void OnTimerReceived(SFSObject parameters)
	{
		int player = parameters.GetByte(PLAYER_KEY);
		bool cancel = parameters.GetBool(CANCEL_KEY);
        // The reader assumes the key is present even in cancel responses.
        DateTime timestamp = DateTime.FromBinary(parameters.GetLong(TIMESTAMP_KEY));
	 
        GenerateDebugMessage(new GameMessage(GameMessageType.SYNC_TIMER_RESPONSE, GameMessageParameter.Player, DevicePlayer, GameMessageParameter.User, player, GameMessageParameter.Cancel, cancel ? 1 : 0));

        if (OnTimerChanged!=null) {
			// isEnabled is the inverse of the cancel flag.
			OnTimerChanged(this, !cancel, player, timestamp);
		}
	}
	
	private GameResult OnGameOverReceived(SFSObject parameters)
	{
        // Used by TryGameOver, so a SYNC_GAME_OVER_RESPONSE debug message is raised even when no
        // result came back.
        return OnGameOverReceived(true, parameters);
    }

    /// <summary>
    /// Returns the result so callers can tell whether the game ended. OnGameOver fires only when a
    /// result key is present.
    /// </summary>
    private GameResult OnGameOverReceived(bool generateResponseMessageIfNotOver, SFSObject parameters)
	{
		// No result key means the game is still running. A missing reason defaults to
		// Normal.
		GameResult result = (parameters.ContainsKey(GAME_RESULT_KEY) ?  (GameResult)parameters.GetByte(GAME_RESULT_KEY) : GameResult.NotSpecified);
		GameResultReason reason = (parameters.ContainsKey(SURRENDER_KEY) ? (GameResultReason)parameters.GetByte(SURRENDER_KEY) : GameResultReason.Normal);

        if(generateResponseMessageIfNotOver || result != GameResult.NotSpecified) {
			GenerateDebugMessage(new GameMessage(GameMessageType.SYNC_GAME_OVER_RESPONSE, GameMessageParameter.Player, DevicePlayer, GameMessageParameter.User, (int)result, GameMessageParameter.Surrender, (int)reason));
        }
		if(result != GameResult.NotSpecified && OnGameOver!=null)
		{
			OnGameOver (this, result, reason);
        }

        return result;
	}
    
    /// <summary>
    /// Only a successful rejoin response is handled; other request types and errors are ignored. A
    /// room status other than OK ends the game with the device player's own index cast to
    /// GameResult and RoomError as the reason. An OK status requests missed messages to catch up.
    /// </summary>
    private void OnRequestResponse(RequestType type, SFSAPIResponses.SFSAPIResponseErrorCode errorCode, SFSObject parameters)
    {
        if (type == RequestType.REQUEST_GAMEPLAY_REJOIN && errorCode == SFSAPIResponses.SFSAPIResponseErrorCode.OK)
        {
            byte roomStatus = parameters.GetByte(ROOM_STATUS_KEY);
            if (roomStatus != ROOM_STATUS_OK) {
                if (OnGameOver != null) {
                    OnGameOver(this, (GameResult)(DevicePlayer == 0 ? 0 : 1), GameResultReason.RoomError);
                }
            }
            else {
                CheckMessages();
            }
       }
    }
	#endregion
	#region parsing imformations about the game loading response for flipcoin
	/// <summary>
	/// cards stays null and canPlay false when the UUID entry or either key is missing. The
	/// deadline is the lobby join time (milliseconds since 1970-01-01) plus FlipcoinTime and
	/// FlipcoinAdditionalTime seconds. With a join at 1,000,000 ms and times of 10 and 5, the
	/// deadline is 1,015 s after the epoch. Cards set at 1,012 s, or exactly at 1,015 s, count as
	/// on time.
	/// </summary>
	private void CheckGameStatusForUUID(SFSObject parameters, string uuid, out CardData[] cards, out bool canPlay) {
        cards = null;
        canPlay = false;
        if (!parameters.ContainsKey(uuid)) {
            return;
        }
        var gameStatus1 = parameters.GetSFSObject(uuid) as SFSObject;
        if(!gameStatus1.ContainsKey(PLAYER_FLIPCOIN_CARD_DATA_KEY) || !gameStatus1.ContainsKey(FLIPCOIN_TIMESTAMP_KEY)) {
            return;
        }
        string flipcoinCardMessageString = gameStatus1.GetUtfString(PLAYER_FLIPCOIN_CARD_DATA_KEY);
        
        GameMessage flipcoinCardMessage = GameMessage.Deserialize(flipcoinCardMessageString);

        DateTime cardSetTime = StringEncoder.DecodeDateTime(flipcoinCardMessage.StringParameters[GameMessageParameter.Time]);

        long lobbyJoinTimestamp = gameStatus1.GetLong(FLIPCOIN_TIMESTAMP_KEY);
        DateTime lastPossibleSetTime = new DateTime(1970, 1, 1, 0, 0, 0).AddMilliseconds(lobbyJoinTimestamp).AddSeconds(BalanceInterface.GetCurrentBalance().FlipcoinTime + BalanceInterface.GetCurrentBalance().FlipcoinAdditionalTime);

        cards = PlayerInfoHelper.UnpackCardList(flipcoinCardMessage.IntTableParameters[GameMessageParameter.Cards]);

        canPlay = (cardSetTime.CompareTo(lastPossibleSetTime) <= 0);
    }
		#endregion
    #region game messages

    /// <summary>
    /// True only if the queue starts at lastProcessedID + 1 with no holes. With lastProcessedID 2,
    /// the queue [3,4] passes, while [3,5] and [4] fail.
    /// </summary>
    private bool CanMessagesFromServerBeProcessed() {
        if(receivedMessages.Count == 0) {
            return false;
        }
        if(receivedMessages[0].ID != lastProcessedID + 1) {
            return false;
        }
        for (int i = 1; i < receivedMessages.Count; i++)
        {
            if(receivedMessages[i].ID != receivedMessages[i-1].ID+1) {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// The queue is swapped for a fresh list and lastProcessedID is advanced before any batch is
    /// handled. Batches that arrive while listeners run are then checked against the new position
    /// and not mixed into the list being handled.
    /// </summary>
    private void ProcessAllServerMessages(ref List<GameMessage> gameMessages) {
        List<ServerMessage> messagesFromServer = receivedMessages;
        receivedMessages = new List<ServerMessage>();
        lastProcessedID = messagesFromServer.GetLastElement().ID;
        for (int i = 0; i < messagesFromServer.Count; i++)
        {
            GenerateDebugMessage(new GameMessage(GameMessageType.SYNC_MESSAGE_DEQUEUED, GameMessageParameter.Player, DevicePlayer, GameMessageParameter.MessageID, messagesFromServer[i].ID));
            ProcessServerMessage(messagesFromServer[i], ref gameMessages);
        }
    }

    /// <summary>
    /// Every deserialized message goes into gameMessages, but only the opponent's go to
    /// OnMessagesArrived. Listeners are called even when a batch held only the device player's
    /// messages, in which case the list is empty.
    /// </summary>
    private void ProcessServerMessage(ServerMessage serverMessage, ref List<GameMessage> gameMessages)
    {
        string[] messages = StringEncoder.DecodeStringArray(serverMessage.CombinedMessage);
        List<GameMessage> messagesFromOpponent = new List<GameMessage>();
        for (int i = 0; i < messages.Length; i++)
        {
            GameMessage deserialized = GameMessage.Deserialize(messages[i]);
            gameMessages.Add(deserialized);
            if (deserialized.Player == devicePlayer)
            {
                continue;
            }
            messagesFromOpponent.Add(deserialized);

        }
        if (OnMessagesArrived != null)
        {
            OnMessagesArrived(this, messagesFromOpponent);
        }
    }
    #region sending messages methods
    /// <summary>
    /// Sends every queued message as one batch under the next version number, then clears the
    /// queue.
    /// </summary>
    private void SendMessages() {
        string data = PrepareMessagesToSend(++lastSendMessageID, serializedMessagesToSend.ToArray());
        SendDataToServer(data, lastSendMessageID, lastSendMessageID, onResponse);
        serializedMessagesToSend.Clear();
    }

    private string PrepareMessagesToSend(int version, params string[] messages) {
        string combinedMessages = StringEncoder.EncodeStringArray(messages);
        string data = AddVersionToSerializedMessage(version, combinedMessages);
        return data;
    }


    /// <summary>
    /// Removing the passed delegate from this.onResponse means callbacks collected so far fire
    /// once, for this batch only. The request also carries the receive position and gaps, so
    /// missing batches can come back in the same response and be applied before the callbacks run.
    /// </summary>
    private void SendDataToServer(string data, int dataCode, int version, SmartfoxResponseDelegate onResponse) {
        data = footprint + data;
        this.onResponse -= onResponse;
        int lastMessageID;
        int[] missingMessages;
        GetLastMessageAndMissionMessages(out lastMessageID, out missingMessages);
        GenerateDebugMessage(new GameMessage(GameMessageType.SYNC_SEND_MESSAGE, GameMessageParameter.Player, DevicePlayer, GameMessageParameter.MessageID, lastSendMessageID));
        SFSAPIRequests.GameplaySendMessage(lastMessageID, missingMessages, lastSendMessageID, data, (type, errorCode, parameters) => {
            ParseMessagesFromParameters(parameters);
            if (onResponse != null) {
                onResponse(this, type, errorCode, parameters);
            }
        });
    }

    /// <summary>
    /// For example, version 3 and message "x" give "3:x", the format SplitDataIntoMessageAndID
    /// parses on the receiving side.
    /// </summary>
    private string AddVersionToSerializedMessage(int version, string message) {
        return version.ToString() + ':' + message;
    }

    /// <summary>
    /// With an empty queue, reports lastProcessedID and no gaps. Otherwise it reports the highest
    /// queued ID and every ID between lastProcessedID and that one that is not queued. For example,
    /// lastProcessedID 2 and queue [5,7] give last ID 7 and missing [3,4,6].
    /// </summary>
    private void GetLastMessageAndMissionMessages(out int lastMessageID, out int[] missing) {
        if(receivedMessages.Count == 0) {
            lastMessageID = lastProcessedID;
            missing = new int[0];
        }
        else {
            lastMessageID = receivedMessages.GetLastElement().ID;
            List<int> missings = new List<int>();
            int oldLastMessageID = lastProcessedID + 1;
            for (int i = oldLastMessageID; i < receivedMessages[0].ID; i++)
            {
                missings.Add(i);
            }
            for (int i = 0; i < receivedMessages.Count-1; i++)
            {
                for (int j = receivedMessages[i].ID+1; j < receivedMessages[i+1].ID; j++)
                {
                    missings.Add(j);
                }
            }
            missing = missings.ToArray();
        }
    }
    #endregion
    
    /// <summary>
    /// For callers that only need the missing batches applied.
    /// </summary>
    private int ParseMessagesFromParameters(SFSObject parameters) {
        List<GameMessage> nothing1, nothing2;
        return ParseMessagesFromParameters(parameters, out nothing1, out nothing2);
    }

    /// <summary>
    /// Returns the number of "dl" entries, or 0 when the key is absent. The entries are sorted by
    /// ID so they go through the receive path in ascending order and each one fills the next gap.
    /// gameMessages receives the messages of batches processed as a result, while allGameMessages
    /// holds every entry's messages, duplicates included.
    /// </summary>
    private int ParseMessagesFromParameters(SFSObject parameters, out List<GameMessage> gameMessages, out List<GameMessage> allGameMessages) {
        gameMessages = new List<GameMessage>();
        allGameMessages = new List<GameMessage>();
        if (!parameters.ContainsKey(MISSING_DATA_KEY))
        {
            return 0;
        }

        string[] missingMessages = parameters.GetUtfStringArray(MISSING_DATA_KEY);

        Array.Sort(missingMessages, (m1, m2) =>
        { //sort to process messages in correct order
            int id1, id2;
            string nothing;
            SplitDataIntoMessageAndID(m1, out id1, out nothing);
            SplitDataIntoMessageAndID(m2, out id2, out nothing);
            return id1.CompareTo(id2);
        });

        int[] messageIDs = new int[missingMessages.Length];
        string[] missingMessageBodies = new string[missingMessages.Length];
        for (int i = 0; i < messageIDs.Length; i++)
        {
            SplitDataIntoMessageAndID(missingMessages[i], out messageIDs[i], out missingMessageBodies[i]);
        }
      

        GenerateDebugMessage(new GameMessage(GameMessageType.SYNC_MISSING_MESSAGES_ARRIVED, GameMessageParameter.Player, DevicePlayer, GameMessageParameter.MessagesInQueue, messageIDs));
        gameMessages = new List<GameMessage>();
        for (int i = 0; i < missingMessages.Length; i++)
        {
            // The receive path applies the footprint check, duplicate filtering and queueing to
            // each entry.
            OnGameplayMessageRecived(missingMessages[i], ref gameMessages);
            allGameMessages.AddRange(GetGameMessagesFromSortedSeverMessageData(missingMessageBodies[i]));
        }
        return missingMessages.Length;
    }
    /// <summary>
    /// Decodes a body without checking its ID against the queue.
    /// </summary>
    private List<GameMessage> GetGameMessagesFromSortedSeverMessageData(string serverMessage) {
        List<GameMessage> gameMesssages = new List<GameMessage>();

        string[] messages = StringEncoder.DecodeStringArray(serverMessage);
        for (int i = 0; i < messages.Length; i++)
        {
            gameMesssages.Add(GameMessage.Deserialize(messages[i]));
        }
        return gameMesssages;
    }

    #endregion

    #region other game events
    /// <summary>
    /// Pause and resume only produce debug messages; they do not change the connection.
    /// </summary>
    private void OnApplicationPause(bool isPaused)
    {
        if(isPaused) {
            GenerateDebugMessage(new GameMessage(GameMessageType.SYNC_APPLICATION_PAUSE, GameMessageParameter.Player, DevicePlayer));
        }
        else {
            GenerateDebugMessage(new GameMessage(GameMessageType.SYNC_APPLICATION_UNPAUSE, GameMessageParameter.Player, DevicePlayer));
        }
    }
    #endregion

    #region debug
    /// <summary>
    /// Debug messages reach listeners through the same OnMessagesArrived as opponent messages,
    /// which can tell them apart by their SYNC_ message types.
    /// </summary>
    private void GenerateDebugMessage(GameMessage msg) {
        List<GameMessage> messages = new List<GameMessage>(1);
        messages.Add(msg);
        if (OnMessagesArrived != null) {
            OnMessagesArrived(this, messages);
        }
    }
    #endregion
}
