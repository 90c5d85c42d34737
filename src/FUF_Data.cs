/*
 * Data describing one FUF mission. It holds the decks, HP, stacks, counters and initial card
 * positions read by FUF_InitialState, the trigger-to-action table copied into the game options,
 * and the GUI parts to hide.
 */
using System.Collections.Generic;

/// <summary>
/// Names card CardNumber of player PlayerNumber's deck and the Slot it is moved to when the initial
/// state is applied.
/// </summary>
public class FUF_CardPosition
{
	public int PlayerNumber;
	public int CardNumber;
	public SlotID Slot;
	
	public FUF_CardPosition(int playerNumber, int cardNumber, SlotID slot)
	{
		PlayerNumber = playerNumber;
		CardNumber = cardNumber;
		Slot = slot;
	}
	
}

public class FUF_DisableElements
{
	public bool DisableSlotValues = false;
	public bool DisableAvatarsHP = false;
	public bool DisableSkillsActivations = false;
	public bool DisableStacks = false;
	public bool HideMultiplierOnBegin = false;
}

public class FUF_Data
{
	public bool SetInitialState;
	public FUF_InitAction InitAction;
	public float InitActionDelay;
    
    public CardData[] PlayerCards;
    public CardData[] OpponentCards;
    public int PlayerHP;
    public int OpponentHP;
    public int TurnNumber;
    public int RoundNumber;
    /// <summary>
    /// Deck indices of each stack, local to that player's deck. Null means the whole deck in order.
    /// </summary>
    public int[] PlayerStack;
    public int[] OpponentStack;
    public List<FUF_CardPosition> InitialCardPositions = new List<FUF_CardPosition>();
    public Dictionary<GameTrigger, GameActionData> Actions = new Dictionary<GameTrigger, GameActionData>();
    /// <summary>
    /// ActivePlayer 1 and multiplier value 2 apply unless a mission sets other values.
    /// </summary>
    public int ActivePlayer = 1;
    public int MultiplierValue = 2;
    public PlayerOrder Order;
	public bool AllowOpponentUsingSkills = true;
	public bool[] ShuffleCards = new bool[2];
	public int OpponentAvatarID = 2;
	public int OpponentExp;
	public int OpponentNameID;
    public FUF_DisableElements ToDisable = new FUF_DisableElements();
	public SlotID MultiplierPosition = SlotID.Player1_Slot2;
    
    public FUF_Data()
    {
    }
    
    /// <summary>
    /// Parses the mixed conditions and actions with GameActionData.Parse and stores the result
    /// under trigger.
    /// </summary>
    public void AddAction(GameTrigger trigger, params object[] conditionsAndActions)
    {
        var actionData = GameActionData.Parse(conditionsAndActions);
        Actions.SetValue(trigger, actionData);
    }
}
