/*
 * Turns a configuration entry into a card skill and tells the game what that skill asks for.
 * Create reads the entry's numbers: seven mechanics go to their own constructors, and every other
 * one is looked up by turning its MechanicsId name into a class name, created by reflection,
 * filled field by field and finished with SetParameters. The base class answers the questions
 * about choices and range through GameLogicHelper, using Choose, Scope, Owner and Element. Most
 * subclasses only bind a mechanics id; Disguise, Jump, Purge and Slot Value change how many
 * choices there are, what kind they are, or their range.
 */
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// A skill whose mechanics takes parameters: the ones GameLogicEffect reads (Value, Owner, Scope,
/// Element...). While Choose is True and a choice is open it asks for a card, from the cards in its
/// Scope on Owner's side of its Element; GetAlertId tells why there is none.
/// </summary>
public abstract class ParameterSkill : Skill
{
	/// <summary>
	/// Create sets this only through SetParameters, so GetChoicesCount already reads the new value
	/// when the choice count goes to SetDefaultState.
	/// </summary>
	public ParameterChoose Choose;
	public ParameterTurnToAsh TurnAsh;
	public int Value;
	public int SelfDamage;
	/// <summary>
	/// These starting values stay in place when an entry lacks the key, because Create passes each
	/// field's current value as the default.
	/// </summary>
	public ParameterOwner Owner = ParameterOwner.All;
	public ParameterScope Scope = ParameterScope.All;
	public ParameterElement Element = ParameterElement.Off;
	public ParameterElement ElementTarget = ParameterElement.Off;
	public ParameterComparison Comparison = ParameterComparison.Off;
	public ParameterResult Result;
	public ParameterRandom Random;

	/// <summary>
	/// Protected, so only subclasses can call it; each of them passes its own mechanics.
	/// </summary>
	protected ParameterSkill(MechanicsId mechanicsId)
	{
		MechanicsId = mechanicsId;
	}

	/// <summary>
	/// The skill of a configuration entry: the ParameterSkill of its mechanics (KILLER makes a
	/// KillerSkill) with the parameters the entry gives (value, selfDamage, choose, turnAsh, owner,
	/// scope, element, elementTarget, comparison, result, random; each optional), one of the skills
	/// with their own constructor (BLOCK, CAPTURE, CURSE...), or a plain Skill for a mechanics
	/// without parameters.
	/// </summary>
	public static Skill Create(Dictionary<string, object> skillData)
	{
		// The dictionary indexer throws when mechanicsId or activation is missing, and int.Parse
		// throws when the text is not an integer; the other keys are optional.
		MechanicsId mechanics = (MechanicsId)int.Parse(skillData["mechanicsId"].ToString());
		ParameterActivation activation = (ParameterActivation)int.Parse(skillData["activation"].ToString());
		// These three reads are shared by the dedicated constructors below and by the reflected
		// path, so one entry gets the same defaults on both paths (Choose False, Owner All, Result
		// Win).
		ParameterChoose choose = FUF_Parameters.GetParameter<ParameterChoose>(skillData, "choose", ParameterChoose.False);
		ParameterOwner owner = FUF_Parameters.GetParameter<ParameterOwner>(skillData, "owner", ParameterOwner.All);
		ParameterResult result = FUF_Parameters.GetParameter<ParameterResult>(skillData, "result", ParameterResult.Win);
		switch (mechanics)
		{
			// Only these seven mechanics get their own constructors, each taking just the
			// parameters it needs; any value outside them falls through to the reflected lookup.
			case MechanicsId.BLOCK:
				return new BlockSkill(activation, result, owner);
			case MechanicsId.CAPTURE:
				return new CaptureSkill(activation, choose);
			case MechanicsId.CURSE:
				return new CurseSkill(activation, FUF_Parameters.GetParameter<int>(skillData, "value", 0), result, owner);
			case MechanicsId.CURSED_TOTEM:
				return new CursedTotemSkill(activation, FUF_Parameters.GetParameter<ParameterElement>(skillData, "element", ParameterElement.Off), owner);
			case MechanicsId.MESS:
				return new MessSkill(activation, choose);
			case MechanicsId.REGENERATE:
				return new RegenerateSkill(activation, choose, FUF_Parameters.GetParameter<ParameterScope>(skillData, "scope", ParameterScope.All), owner);
			case MechanicsId.SAP:
				return new SapSkill(activation, owner);
		}
		// Each underscore-separated part keeps its first character and lowercases the rest:
		// CALCULATE_CHARGE gives "Calculate"+"Charge"+"Skill" = CalculateChargeSkill, MOVE_X2
		// gives MoveX2Skill, and X3 gives X3Skill.
		string name = string.Concat(mechanics.ToString().Split('_').Select(part => part.Substring(0, 1) + part.Substring(1).ToLower())) + "Skill";
		// With a bare name and no namespace, Type.GetType searches only the calling assembly and
		// mscorlib, so it can find the global-namespace classes in this file.
		System.Type type = System.Type.GetType(name);
		// A mechanics with no matching class, or whose class does not derive from ParameterSkill,
		// gets a plain Skill that keeps none of the entry's parameters.
		if (type == null || !typeof(ParameterSkill).IsAssignableFrom(type))
			return new Skill();
		// Activator.CreateInstance needs the public parameterless constructor that every subclass
		// here declares.
		ParameterSkill skill = (ParameterSkill)System.Activator.CreateInstance(type);
		skill.Value = FUF_Parameters.GetParameter<int>(skillData, "value", skill.Value);
		skill.SelfDamage = FUF_Parameters.GetParameter<int>(skillData, "selfDamage", skill.SelfDamage);
		skill.TurnAsh = FUF_Parameters.GetParameter<ParameterTurnToAsh>(skillData, "turnAsh", skill.TurnAsh);
		// Owner and Result come from the reads above, so their defaults are All and Win whatever
		// the subclass starts with.
		skill.Owner = owner;
		skill.Scope = FUF_Parameters.GetParameter<ParameterScope>(skillData, "scope", skill.Scope);
		skill.Element = FUF_Parameters.GetParameter<ParameterElement>(skillData, "element", skill.Element);
		skill.ElementTarget = FUF_Parameters.GetParameter<ParameterElement>(skillData, "elementTarget", skill.ElementTarget);
		skill.Comparison = FUF_Parameters.GetParameter<ParameterComparison>(skillData, "comparison", skill.Comparison);
		skill.Result = result;
		skill.Random = FUF_Parameters.GetParameter<ParameterRandom>(skillData, "random", skill.Random);
		// This runs last because a subclass's GetChoicesCount may read Choose (as Jump's does);
		// calling it first would size the choices from the old value.
		skill.SetParameters(activation, choose);
		return skill;
	}

	/// <summary>Sets the activation and Choose; a skill that chooses has one open choice.</summary>
	public void SetParameters(ParameterActivation activation, ParameterChoose choose)
	{
		Choose = choose;
		SetDefaultState(activation, GetChoicesCount());
	}

	/// <summary>The choices the skill asks for: one while Choose is True.</summary>
	protected virtual int GetChoicesCount()
	{
		// Example: Choose True gives one card choice, False gives none and the skill acts without
		// asking.
		return Choose == ParameterChoose.True ? 1 : 0;
	}

	public override ChoiceType GetChoiceType()
	{
		// A Card answer is given only while GetNextChoiceId is non-negative; once the choice is
		// filled this gives None even though Choose is still True.
		return Choose == ParameterChoose.True && GetNextChoiceId() >= 0 ? ChoiceType.Card : ChoiceType.None;
	}

	public override List<int> GetSkillRange(GameManager game, int cardId)
	{
		// GetAlertId below takes the same four parameters, so an empty range and its alert are
		// worked out from the same cards.
		return GameLogicHelper.GetCardsInScope(game, cardId, Scope, Owner, Element, Choose);
	}

	public override int GetAlertId(GameManager game, int cardId)
	{
		return GameLogicHelper.GetAlertId(game, cardId, Scope, Owner, Element, Choose);
	}

	protected override int GetParameterValue()
	{
		return Value;
	}

	public override Skill Clone()
	{
		Skill copy = (Skill)MemberwiseClone();
		// MemberwiseClone is shallow, so without this the copy would share its Choices array and
		// filling a choice on one skill would change the other.
		copy.Choices = (int[])Choices.Clone();
		return copy;
	}
}

public class AccumulationSkill : ParameterSkill
{
	/// <summary>
	/// Inside a Skill subclass the name MechanicsId means the inherited member, so global:: is
	/// needed to reach the enum type; every subclass below follows the same pattern.
	/// </summary>
	public AccumulationSkill() : base(global::MechanicsId.ACCUMULATION)
	{
	}
}

public class AddCardSkill : ParameterSkill
{
	public AddCardSkill() : base(global::MechanicsId.ADD_CARD)
	{
	}
}

public class AdvisorSkill : ParameterSkill
{
	public AdvisorSkill() : base(global::MechanicsId.ADVISOR)
	{
	}
}

public class ArmageddonSkill : ParameterSkill
{
	public ArmageddonSkill() : base(global::MechanicsId.ARMAGEDDON)
	{
	}
}

public class BloodySkill : ParameterSkill
{
	public BloodySkill() : base(global::MechanicsId.BLOODY)
	{
	}
}

public class BodyguardSkill : ParameterSkill
{
	public BodyguardSkill() : base(global::MechanicsId.BODYGUARD)
	{
	}
}

public class CalculateChargeSkill : ParameterSkill
{
	public CalculateChargeSkill() : base(global::MechanicsId.CALCULATE_CHARGE)
	{
	}
}

public class CalculateSkill : ParameterSkill
{
	public CalculateSkill() : base(global::MechanicsId.CALCULATE)
	{
	}
}

public class ChameleonSkill : ParameterSkill
{
	public ChameleonSkill() : base(global::MechanicsId.CHAMELEON)
	{
	}
}

public class ChangeElementSkill : ParameterSkill
{
	public ChangeElementSkill() : base(global::MechanicsId.CHANGE_ELEMENT)
	{
	}
}

public class ChangeHpSkill : ParameterSkill
{
	public ChangeHpSkill() : base(global::MechanicsId.CHANGE_HP)
	{
	}
}

public class ChangeValueSkill : ParameterSkill
{
	public ChangeValueSkill() : base(global::MechanicsId.CHANGE_VALUE)
	{
	}
}

public class CollaborateSkill : ParameterSkill
{
	public CollaborateSkill() : base(global::MechanicsId.COLLABORATE)
	{
	}
}

public class ColorTransferSkill : ParameterSkill
{
	public ColorTransferSkill() : base(global::MechanicsId.COLOR_TRANSFER)
	{
	}
}

public class CopySkill : ParameterSkill
{
	public CopySkill() : base(global::MechanicsId.COPY)
	{
	}
}

public class DesperationSkill : ParameterSkill
{
	public DesperationSkill() : base(global::MechanicsId.DESPERATION)
	{
	}
}

public class DisableSkill : ParameterSkill
{
	public DisableSkill() : base(global::MechanicsId.DISABLE)
	{
	}
}

public class DiscolorSkill : ParameterSkill
{
	public DiscolorSkill() : base(global::MechanicsId.DISCOLOR)
	{
	}
}

/// <summary>Disguise asks for two cards: the one that becomes a copy, then the one it copies.</summary>
public class DisguiseSkill : ParameterSkill
{
	public DisguiseSkill() : base(global::MechanicsId.DISGUISE)
	{
	}

	/// <summary>
	/// Two choices whatever Choose is, so a Disguise entry asks for both cards even when its Choose
	/// is False.
	/// </summary>
	protected override int GetChoicesCount()
	{
		return 2;
	}

	public override ChoiceType GetChoiceType()
	{
		// Both choices are cards, and Choose is not checked here; it gives None once
		// GetNextChoiceId turns negative.
		return GetNextChoiceId() >= 0 ? ChoiceType.Card : ChoiceType.None;
	}
}

public class DoubleSkill : ParameterSkill
{
	public DoubleSkill() : base(global::MechanicsId.DOUBLE)
	{
	}
}

public class EnableSkill : ParameterSkill
{
	public EnableSkill() : base(global::MechanicsId.ENABLE)
	{
	}
}

public class EnchantSkill : ParameterSkill
{
	public EnchantSkill() : base(global::MechanicsId.ENCHANT)
	{
	}
}

public class ExchangeHandSkill : ParameterSkill
{
	public ExchangeHandSkill() : base(global::MechanicsId.EXCHANGE_HAND)
	{
	}
}

public class ExchangeSkill : ParameterSkill
{
	public ExchangeSkill() : base(global::MechanicsId.EXCHANGE)
	{
	}
}

public class FellowshipSkill : ParameterSkill
{
	public FellowshipSkill() : base(global::MechanicsId.FELLOWSHIP)
	{
	}
}

public class HideSkill : ParameterSkill
{
	public HideSkill() : base(global::MechanicsId.HIDE)
	{
	}
}

public class InjureSkill : ParameterSkill
{
	public InjureSkill() : base(global::MechanicsId.INJURE)
	{
	}
}

/// <summary>
/// Jump moves a card into a free slot of its side: without Choose the acting card, so its one choice is the slot;
/// with Choose the card is chosen first.
/// </summary>
public class JumpSkill : ParameterSkill
{
	public JumpSkill() : base(global::MechanicsId.JUMP)
	{
	}

	protected override int GetChoicesCount()
	{
		// Example: Choose True needs 2 choices (card, then slot); Choose False needs 1 (slot).
		return Choose == ParameterChoose.True ? 2 : 1;
	}

	public override ChoiceType GetChoiceType()
	{
		int next = GetNextChoiceId();
		if (next < 0)
			return ChoiceType.None;
		// With Choose True, choice 0 is the card and choice 1 the slot; with Choose False, choice
		// 0 is already the slot.
		return Choose == ParameterChoose.True && next == 0 ? ChoiceType.Card : ChoiceType.Slot;
	}

	public override List<int> GetSkillRange(GameManager game, int cardId)
	{
		// While the card is being picked, the range is the base card range from Scope, Owner and
		// Element.
		if (GetChoiceType() == ChoiceType.Card)
			return base.GetSkillRange(game, cardId);
		// The slot range is worked out for the card that will move: the card picked in choice 0,
		// or the acting card when nothing was picked.
		int card = Choose == ParameterChoose.True ? Choices[0] : cardId;
		// Scope and Owner are fixed here (Other slots on the Player side) and the skill's own
		// fields are ignored; the filter keeps only slots with a negative TopCard.
		return GameLogicHelper.GetSlotsInScope(game, card, ParameterScope.Other, ParameterOwner.Player)
			.FindAll(slot => game.Data.Players[GameHelper.GetPlayer((SlotID)slot)].GetGameSlot((SlotID)slot).TopCard < 0);
	}
}

public class JusticeSkill : ParameterSkill
{
	public JusticeSkill() : base(global::MechanicsId.JUSTICE)
	{
	}
}

public class KillerSkill : ParameterSkill
{
	public KillerSkill() : base(global::MechanicsId.KILLER)
	{
	}
}

public class MassEnchantSkill : ParameterSkill
{
	public MassEnchantSkill() : base(global::MechanicsId.MASS_ENCHANT)
	{
	}
}

public class MoveX2Skill : ParameterSkill
{
	public MoveX2Skill() : base(global::MechanicsId.MOVE_X2)
	{
	}
}

public class PactSkill : ParameterSkill
{
	public PactSkill() : base(global::MechanicsId.PACT)
	{
	}
}

public class PeaceSkill : ParameterSkill
{
	public PeaceSkill() : base(global::MechanicsId.PEACE)
	{
	}
}

/// <summary>
/// Purge clears the pledges of the slots in its Scope on Owner's side; with Choose the player picks a slot of its
/// own side (GameLogicEffect takes it, its opposite or both by Owner).
/// </summary>
public class PurgeSkill : ParameterSkill
{
	public PurgeSkill() : base(global::MechanicsId.PURGE)
	{
	}

	public override ChoiceType GetChoiceType()
	{
		// Whenever the base would ask for a card, the player picks a slot instead; None stays
		// None.
		return base.GetChoiceType() == ChoiceType.None ? ChoiceType.None : ChoiceType.Slot;
	}

	public override List<int> GetSkillRange(GameManager game, int cardId)
	{
		// With Choose the player's own side is offered as the range; without it the range follows
		// Owner.
		return GameLogicHelper.GetSlotsInScope(game, cardId, Scope, Choose == ParameterChoose.True ? ParameterOwner.Player : Owner);
	}
}

public class RemoveSkill : ParameterSkill
{
	public RemoveSkill() : base(global::MechanicsId.REMOVE)
	{
	}
}

public class ReplicateSkill : ParameterSkill
{
	public ReplicateSkill() : base(global::MechanicsId.REPLICATE)
	{
	}
}

public class ReverseSkill : ParameterSkill
{
	public ReverseSkill() : base(global::MechanicsId.REVERSE)
	{
	}
}

public class ScareSkill : ParameterSkill
{
	public ScareSkill() : base(global::MechanicsId.SCARE)
	{
	}
}

public class ScoutSkill : ParameterSkill
{
	public ScoutSkill() : base(global::MechanicsId.SCOUT)
	{
	}
}

public class SimulateSkill : ParameterSkill
{
	public SimulateSkill() : base(global::MechanicsId.SIMULATE)
	{
	}
}

/// <summary>Slot Value raises the value of the slots in its Scope on Owner's side by Value.</summary>
public class SlotValueSkill : ParameterSkill
{
	public SlotValueSkill() : base(global::MechanicsId.SLOT_VALUE)
	{
	}

	public override List<int> GetSkillRange(GameManager game, int cardId)
	{
		// The range is made of slots rather than cards, and unlike the base range, Element and
		// Choose play no part in it.
		return GameLogicHelper.GetSlotsInScope(game, cardId, Scope, Owner);
	}
}

public class SubstituteSkill : ParameterSkill
{
	public SubstituteSkill() : base(global::MechanicsId.SUBSTITUTE)
	{
	}
}

public class SurgeSkill : ParameterSkill
{
	public SurgeSkill() : base(global::MechanicsId.SURGE)
	{
	}
}

public class SwitchSkill : ParameterSkill
{
	public SwitchSkill() : base(global::MechanicsId.SWITCH)
	{
	}
}

public class TableChargeSkill : ParameterSkill
{
	public TableChargeSkill() : base(global::MechanicsId.TABLE_CHARGE)
	{
	}
}

public class TrapSkill : ParameterSkill
{
	public TrapSkill() : base(global::MechanicsId.TRAP)
	{
	}
}

public class WinnerSkill : ParameterSkill
{
	public WinnerSkill() : base(global::MechanicsId.WINNER)
	{
	}
}

public class X3Skill : ParameterSkill
{
	public X3Skill() : base(global::MechanicsId.X3)
	{
	}
}
