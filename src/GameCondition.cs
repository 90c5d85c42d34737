using System.Collections.Generic;

/// <summary>
/// A condition that a GameActionData checks before its actions run: its type and its parameters
/// by name (VALUE, SLOT_ID, NAME).
/// </summary>
public class GameCondition
{
	public GameConditionType Type;
	public Dictionary<string, object> Parameters = new Dictionary<string, object>();

	/// <summary>A copy that the copy of a GameActionData holds.</summary>
	public virtual GameCondition Clone()
	{
		GameCondition copy = (GameCondition)MemberwiseClone();
		copy.Parameters = new Dictionary<string, object>(Parameters);
		return copy;
	}

	/// <summary>Whether the condition holds in the game now; a type this build does not test holds.</summary>
	public virtual bool Check(GameManager game)
	{
		switch (Type)
		{
			case GameConditionType.TurnCounter:
				return game.Data.TurnCounter == FUF_Parameters.GetParameter<int>(Parameters, "VALUE", 0);
			case GameConditionType.RoundCounter:
				return game.Data.RoundCounter == FUF_Parameters.GetParameter<int>(Parameters, "VALUE", 0);
			case GameConditionType.Multiplier:
				return game.Data.Multiplier.Value == FUF_Parameters.GetParameter<int>(Parameters, "VALUE", 0);
			case GameConditionType.FUF_Bool:
				return FUF_Helper.GetBool(FUF_Parameters.GetParameter<string>(Parameters, "NAME", string.Empty)) == (FUF_Parameters.GetParameter<int>(Parameters, "VALUE", 1) == 1);
			case GameConditionType.IsSlotEmpty:
				int p, s;
				GameHelper.GetTableSlotInfo(FUF_Parameters.GetParameter<SlotID>(Parameters, "SLOT_ID", SlotID.None), out p, out s);
				return game.Data.Players[p].GameSlots[s].TopCard == -1;
		}
		return true;
	}
}
