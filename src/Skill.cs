/*
 * A skill of a card: its id in the configuration, its mechanics, when it activates, its state in a
 * match and the choices (card or slot ids) the player made for it, -1 while a choice is open. A
 * mechanics with parameters is a subclass (BlockSkill, CaptureSkill...), which sets its state with
 * SetDefaultState and copies the rest with CloneTypicalData; a mechanics without one is a plain
 * Skill. Name and Description come from the Skills language sheet.
 */
using System.Collections.Generic;

public class Skill
{
	/// <summary>
	/// A skill's state on a card in a match; None, the default, is a skill that has not acted yet.
	/// </summary>
	public enum State
	{
		None,
		TurnOn,
		Used,
		TurnOff,
		State,
		NonActivable,
		ActivableInTheNextRound,
		CanBeActivated,
		WaitingForConditions,
		UsedAndRequested
	}

	/// <summary>
	/// What the player picks for the skill: nothing, a card or a slot. GameLogicEffect names the card
	/// choice Cards.
	/// </summary>
	public enum ChoiceType
	{
		None,
		Card,
		Slot,
		Cards = Card
	}

	/// <summary>The configuration's skill id, less one (SkillsInterface's key).</summary>
	public int Id;
	public MechanicsId MechanicsId;
	public ParameterActivation Activation;
	public State SkillState;
	public int[] Choices = new int[0];
	/// <summary>The skill's share of its card's value.</summary>
	public int RiskValue;
	public string IconName;
	public int NameID;
	public int DescriptionID;

	public string Name
	{
		get { return LanguageManager.Instance.Text[Sheet.Skills, NameID]; }
	}

	/// <summary>The description with $value$ replaced by the skill's parameter.</summary>
	public string Description
	{
		get { return LanguageManager.Instance.Text[Sheet.Skills, DescriptionID].Replace("$value$", GetParameterValue().ToString()); }
	}

	/// <summary>Sets the activation, clears the state and opens choicesCount choices.</summary>
	protected void SetDefaultState(ParameterActivation activation, int choicesCount)
	{
		Activation = activation;
		SkillState = State.None;
		Choices = new int[choicesCount];
		for (int i = 0; i < choicesCount; i++)
		{
			Choices[i] = -1;
		}
	}

	/// <summary>Copies what every skill has, besides its mechanics' parameters, into copy.</summary>
	protected void CloneTypicalData(ref Skill copy)
	{
		copy.Id = Id;
		copy.SkillState = SkillState;
		copy.Choices = (int[])Choices.Clone();
		copy.RiskValue = RiskValue;
		copy.IconName = IconName;
		copy.NameID = NameID;
		copy.DescriptionID = DescriptionID;
	}

	public virtual Skill Clone()
	{
		Skill copy = new Skill();
		copy.MechanicsId = MechanicsId;
		copy.Activation = Activation;
		CloneTypicalData(ref copy);
		return copy;
	}

	/// <summary>The index of the first open choice, or -1 once all are made.</summary>
	public int GetNextChoiceId()
	{
		return System.Array.IndexOf(Choices, -1);
	}

	/// <summary>Makes the next open choice.</summary>
	public void SaveParameter(int value)
	{
		Choices[GetNextChoiceId()] = value;
	}

	public virtual ChoiceType GetChoiceType()
	{
		return ChoiceType.None;
	}

	/// <summary>The ids the player may choose from for the card cardId; a skill without a choice has none.</summary>
	public virtual List<int> GetSkillRange(GameManager game, int cardId)
	{
		return new List<int>();
	}

	/// <summary>The text id of the alert shown when the skill has nothing to act on.</summary>
	public virtual int GetAlertId(GameManager game, int cardId)
	{
		return 537;
	}

	/// <summary>Whether a single possible choice is made without asking the player.</summary>
	public virtual bool UseAutomaticChoice()
	{
		return true;
	}

	/// <summary>The number the description shows for $value$; 0 for a skill without one.</summary>
	protected virtual int GetParameterValue()
	{
		return 0;
	}

	/// <summary>Called when the player touches the game (ON_USER_INTERACTION); a skill that waits for it overrides this.</summary>
	public virtual void OnUserInteraction()
	{
	}

	public override string ToString()
	{
		return MechanicsId.ToString();
	}
}
