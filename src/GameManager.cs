using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A match in play. It starts from GameOptions, keeps the match data, and plays messages one by
/// one: the Processor applies a message to Data and shows its animations, then the Logic adds the
/// messages that follow from it and every listener hears it. Messages made while a message is being
/// played follow it at once; messages from outside (a player's choice, a timer) join the end.
/// In an online match each device makes the messages of its own seat: of the messages that follow,
/// those of the seat played elsewhere (ServerPlayer's) arrive from the server instead, and one of
/// this device's seat that follows such a message waits until that message has arrived.
/// </summary>
public class GameManager
{
	private class QueuedMessage
	{
		public GameMessage Message;
		public bool Created;
	}

	private class HeldMessage
	{
		public GameMessage After;
		public GameMessage Message;
	}

	private List<GameListener> listeners = new List<GameListener>();
	private List<QueuedMessage> queue = new List<QueuedMessage>();
	private List<HeldMessage> held = new List<HeldMessage>();
	private int insertIndex;
	private bool isProcessing;
	private bool isInside;
	private bool isFinished;

	public GameOptions Options { get; private set; }
	public GameData Data { get; private set; }
	/// <summary>Set while messages are only worked out, not played (nothing is shown).</summary>
	public bool IsDuringSimulation { get; set; }

	public bool IsFinished
	{
		get { return isFinished; }
	}

	/// <summary>The component of the type among the options' components, or null.</summary>
	public T GetComponent<T>() where T : class
	{
		foreach (GameComponent component in Options.Components)
		{
			if (component is T)
				return component as T;
		}
		return null;
	}

	/// <summary>
	/// Starts the match: registers both decks (values as CardValueCalculation says), sets HP,
	/// shuffles, lets every listener initialize, sets the initial state if any, and plays the first
	/// message (ON_GAME_STARTED for the player that Order picks, or the initial state's messages).
	/// </summary>
	public void StartGame(GameOptions options)
	{
		Options = options;
		Data = new GameData();
		GameLogic.IsGameOver = -1;
		for (int p = 0; p < 2; p++)
		{
			foreach (CardData card in options.Cards[p])
			{
				int id = Data.RegisterCard(card);
				CardData cardData = Data.GetCardDataForLocalId(id);
				if (options.CardValueCalculation[p] == CardValueCalculationMode.ReplaceWithCampaignValue && card.CampaignValue != -1)
					cardData.Value = card.CampaignValue;
				else if (options.CardValueCalculation[p] == CardValueCalculationMode.RecalculateWithStandardAlgorithm)
					cardData.Value = card.GetCardValue(options.Users[p] != null ? options.Users[p].Faction : CardFraction.None);
				Data.GetOryginal(id).Value = cardData.Value;
				Data.Players[p].FullDeck.Add(id);
				Data.Players[p].CardsStack.Add(id);
			}
			Data.Players[p].HP = options.HP[p];
			if (options.ShuffleCards[p])
				Shuffle(p, false);
		}

		listeners.Clear();
		listeners.AddRange(options.Players);
		listeners.AddRange(options.Interfaces);
		listeners.Add(options.Processor);
		if (options.ProcessorInterface != null)
			listeners.Add(options.ProcessorInterface);
		listeners.AddRange(options.Components);
		listeners.RemoveAll(listener => listener == null);
		foreach (GameListener listener in listeners.ToArray())
			listener.Initialize(this);

		int startingPlayer = options.Order == PlayerOrder.FirstPlayer0 ? 0 : options.Order == PlayerOrder.FirstPlayer1 ? 1 : options.Randomizer.Range(0, 2);
		List<GameMessage> initialMessages = null;
		if (options.InitialState != null)
		{
			options.InitialState.SetInitialState(this);
			startingPlayer = Data.ActivePlayer;
			initialMessages = options.InitialState.GetInitialMessages(this);
		}
		else
		{
			Data.ActivePlayer = startingPlayer;
			initialMessages = new List<GameMessage> { new GameMessage(GameMessageType.ON_GAME_STARTED, GameMessageParameter.Player, startingPlayer) };
		}

		foreach (GameListener listener in listeners.ToArray())
			listener.OnGameStarted(this, startingPlayer, options.InitialState != null);

		if (initialMessages != null)
		{
			foreach (GameMessage msg in initialMessages)
			{
				if (!IsPlayedElsewhere(msg))
					ProcessMessage(msg);
			}
		}
	}

	/// <summary>
	/// Plays a message in the match. A message made on this device (created) is announced to the
	/// listeners' OnGameMessageCreated, one that came from elsewhere (a server) to
	/// OnNonprocesedGameMessageCreated. A message without a Player is the active player's.
	/// </summary>
	public void ProcessMessage(GameMessage msg, bool created = true)
	{
		if (isFinished)
			return;
		if (!msg.IntParameters.ContainsKey(GameMessageParameter.Player))
			msg.Player = Data.ActivePlayer;

		foreach (GameListener listener in listeners.ToArray())
		{
			if (created)
				listener.OnGameMessageCreated(this, msg);
			else
				listener.OnNonprocesedGameMessageCreated(this, msg);
		}

		QueuedMessage queued = new QueuedMessage { Message = msg, Created = created };
		if (isInside)
			queue.Insert(insertIndex++, queued);
		else
			queue.Add(queued);

		if (!isProcessing)
			ProcessQueue();
	}

	private void ProcessQueue()
	{
		isProcessing = true;
		while (queue.Count > 0 && !isFinished)
		{
			QueuedMessage queued = queue[0];
			queue.RemoveAt(0);
			insertIndex = 0;
			bool finishedNow = false;
			bool waiting = true;
			isInside = true;
			foreach (GameListener listener in listeners.ToArray())
				listener.BeforeGameMessage(this, queued.Message);
			Options.Processor.OnGameMessage(this, queued.Message, delegate
			{
				if (waiting)
				{
					finishedNow = true;
					return;
				}
				isProcessing = true;
				AfterMessage(queued);
				ProcessQueue();
			}, delegate(List<List<GameMessage>> messages)
			{
				foreach (GameListener listener in listeners.ToArray())
					listener.OnAnimationStarted(this, messages);
			}, delegate
			{
				foreach (GameListener listener in listeners.ToArray())
					listener.OnAnimationFinished(this);
			});
			waiting = false;
			isInside = false;
			if (!finishedNow)
			{
				// The processor calls back once the message's animations have played; the messages that
				// come meanwhile wait in the queue until then.
				return;
			}
			AfterMessage(queued);
		}
		isProcessing = false;
	}

	private void AfterMessage(QueuedMessage queued)
	{
		GameMessage msg = queued.Message;
		isInside = true;
		insertIndex = 0;
		if (Options.Logic != null)
		{
			List<GameMessage> following = Options.Logic.OnGameMessage(this, msg);
			GameMessage awaited = null;
			foreach (GameMessage next in following)
			{
				if (!next.IntParameters.ContainsKey(GameMessageParameter.Player))
					next.Player = msg.Player;
				if (IsPlayedElsewhere(next))
					awaited = next;
				else if (awaited != null)
					held.Add(new HeldMessage { After = awaited, Message = next });
				else
					ProcessMessage(next);
			}
		}
		if (!queued.Created)
		{
			foreach (HeldMessage waiting in held.FindAll(h => h.After.Type == msg.Type && h.After.Player == msg.Player))
			{
				held.Remove(waiting);
				ProcessMessage(waiting.Message);
			}
		}
		foreach (GameListener listener in listeners.ToArray())
			listener.OnGameMessage(this, msg);
		if (msg.IsGameOver && !isFinished)
		{
			isFinished = true;
			// The result to agree on with the server (ServerPlayer reports it), then the end.
			GameMessage sync = new GameMessage(GameMessageType.SYNC_TRY_GAME_OVER, GameMessageParameter.User, (int)Data.Result);
			sync.ResultReason = msg.ResultReason;
			foreach (GameListener listener in listeners.ToArray())
				listener.OnGameMessage(this, sync);
			foreach (GameListener listener in listeners.ToArray())
				listener.OnGameFinished(this, msg, Data.Result);
		}
		isInside = false;
	}

	/// <summary>
	/// Whether the message is made on the device of a seat that ServerPlayer plays; the start's and
	/// the game over's own animations are never sent, every device makes them.
	/// </summary>
	private bool IsPlayedElsewhere(GameMessage msg)
	{
		if (msg.Type == GameMessageType.GAME_STARTED_DONE || msg.Type == GameMessageType.ANIM_GAME_STARTED || msg.Type == GameMessageType.ANIM_GAME_OVER)
			return false;
		return Options.Players[msg.Player] is ServerPlayer;
	}

	/// <summary>Runs the actions of a tutorial trigger whose conditions hold; their messages are played.</summary>
	public void RunTrigger(GameTrigger trigger)
	{
		GameActionData data;
		if (!Options.Actions.TryGetValue(trigger, out data))
			return;
		foreach (GameCondition condition in data.Conditions)
		{
			if (!condition.Check(this))
				return;
		}
		foreach (GameAction action in data.Actions)
		{
			GameActionInvoker invoker;
			if (!Options.ActionInvokers.TryGetValue(action.Type, out invoker))
				continue;
			List<GameMessage> messages = invoker.OnTrigger(this, trigger, action);
			if (messages == null)
				continue;
			foreach (GameMessage msg in messages)
				ProcessMessage(msg);
		}
	}

	/// <summary>Shuffles the player's stack with the options' randomizer; with log the new order goes to the game log.</summary>
	public void Shuffle(int player, bool log)
	{
		List<int> stack = Data.Players[player].CardsStack;
		for (int i = stack.Count - 1; i > 0; i--)
		{
			int j = Options.Randomizer.Range(0, i + 1);
			int card = stack[i];
			stack[i] = stack[j];
			stack[j] = card;
		}
		if (log)
			Log("stack " + player + ": " + string.Join(",", stack));
	}

	public void Log(string log)
	{
		foreach (GameListener listener in listeners.ToArray())
			listener.OnGameLog(this, log);
	}

	public void NotifyAnimationMessageStarted(GameMessage msg)
	{
		foreach (GameListener listener in listeners.ToArray())
			listener.OnAnimationMessageStarted(this, msg);
	}

	public void NotifyAnimationMessageFinished(GameMessage msg)
	{
		foreach (GameListener listener in listeners.ToArray())
			listener.OnAnimationMessageFinished(this, msg);
	}

	/// <summary>Leaves the match: no further message is played and every listener hears it.</summary>
	public void LeaveGame()
	{
		isFinished = true;
		queue.Clear();
		foreach (GameListener listener in listeners.ToArray())
			listener.OnLeaveGame(this);
	}
}
