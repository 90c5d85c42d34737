/*
 * Capture skill whose range is the hand of the player that GameHelper.GetPlayer derives from the
 * source card's position, kept in hand order. When Choose is True, hand cards with a passive
 * UNTARGETABLE skill are left out. GetChoiceType asks for a card only while a choice id remains.
 */
using System.Collections.Generic;

public class CaptureSkill : Skill
{
	public ParameterChoose Choose;

	public CaptureSkill(ParameterActivation activation, ParameterChoose choose)
	{
		MechanicsId = global::MechanicsId.CAPTURE;
		Choose = choose;
		// SetDefaultState gets 1 for any Choose value except False, and 0 for False.
		SetDefaultState(activation, (Choose == ParameterChoose.False) ? 0 : 1);
	}

	public override ChoiceType GetChoiceType()
	{
		// A negative next choice id means no card choice is pending.
		if (GetNextChoiceId() >= 0)
		{
			return ChoiceType.Card;
		}

		return ChoiceType.None;
	}

	public override List<int> GetSkillRange(GameManager game, int cardId)
	{
		List<int> playerCards = new List<int>();

		int p = GameHelper.GetPlayer(game.Data.GetCardPosition(cardId));

		for (int i = 0; i < game.Data.Players[p].CardsHand.Count; i++)
		{
			CardData cardData = game.Data.GetCardDataForLocalId(game.Data.Players[p].CardsHand[i]);

			// With Choose False nothing is excluded, so a three-card hand yields all three ids.
			bool untargetable = Choose == ParameterChoose.True && cardData.ContainsSkillById(MechanicsId.UNTARGETABLE) && cardData.GetSkillById(MechanicsId.UNTARGETABLE).Activation == ParameterActivation.Passive;

			if (!untargetable)
			{
				playerCards.Add(game.Data.Players[p].CardsHand[i]);
			}
		}

		return playerCards;
	}

	public override int GetAlertId(GameManager game, int cardId)
	{
		return 542;
	}

	public override string ToString()
	{
		return MechanicsId.ToString();
	}

	public override Skill Clone()
	{
		Skill skillCapture = new CaptureSkill(Activation, Choose);
		CloneTypicalData(ref skillCapture);

		return skillCapture;
	}
}
