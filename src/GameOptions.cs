using System.Collections.Generic;

/// <summary>
/// Everything a match is made of before it starts: the two seats (Players, their Interfaces, Users,
/// decks, HP), the rules (Logic, Randomizer), the message Processor and its ProcessorInterface that
/// shows the messages, the components, the tutorial's actions and the initial state. Index 0 and 1
/// are the two seats; DevicePlayer is the seat of this device.
/// </summary>
public class GameOptions
{
	public Player[] Players = new Player[2];
	public PlayerInterface[] Interfaces = new PlayerInterface[2];
	public User[] Users = new User[2];
	public CardData[][] Cards = new CardData[2][];
	public CardValueCalculationMode[] CardValueCalculation = new CardValueCalculationMode[2];
	public int[] HP = new int[2];
	public bool[] ShuffleCards = new bool[] { true, true };
	public GameLogic Logic;
	public StandardLogicRandomizer Randomizer;
	public MessageProcessor Processor;
	public MessageProcessorInterface ProcessorInterface;
	public List<GameComponent> Components = new List<GameComponent>();
	public GameInitialState InitialState;
	public int DevicePlayer;
	public PlayerOrder Order;
	public GameType CurrentGameType;
	public int FUFMissionNumber = -1;
	/// <summary>Whether the match is shown (GameGui) or only played.</summary>
	public bool CreateGraphic;
	/// <summary>The tutorial's actions by the trigger that runs them.</summary>
	public Dictionary<GameTrigger, GameActionData> Actions = new Dictionary<GameTrigger, GameActionData>();
	/// <summary>The invoker of each action type, made by InitializeTriggersAndActions.</summary>
	public Dictionary<GameActionType, GameActionInvoker> ActionInvokers = new Dictionary<GameActionType, GameActionInvoker>();

	public int OpponentPlayer
	{
		get { return (DevicePlayer + 1) % 2; }
	}

	public void AddAction(GameTrigger trigger, GameActionData data)
	{
		Actions.SetValue(trigger, data.Clone());
	}

	/// <summary>
	/// Makes the trigger invokers, hands each the triggers of its kind, and the action invokers;
	/// all join the Components.
	/// </summary>
	public void InitializeTriggersAndActions()
	{
		GameTriggerInvoker[] triggerInvokers = new GameTriggerInvoker[]
		{
			new BeforeDuelTriggerInvoker(), new BeforeSkillTriggerInvoker(), new CardPutTriggerInvoker(), new CardRandomTriggerInvoker()
		};
		foreach (GameTriggerInvoker invoker in triggerInvokers)
		{
			foreach (GameTrigger trigger in Actions.Keys)
				invoker.AddTrigger(trigger);
			Components.Add(invoker);
		}
		ActionInvokers[GameActionType.DebugText] = new DebugTextActionInvoker();
		ActionInvokers[GameActionType.BlockInput] = new BlockInputActionInvoker();
		foreach (GameActionInvoker invoker in ActionInvokers.Values)
			Components.Add(invoker);
	}
}
