/// <summary>
/// The device player's choices made by touches on the in-match screen (GameGui): a hand card and
/// then a slot puts the card, a card on the table uses its skill or answers a skill's request, the
/// end-turn button ends the round.
/// </summary>
public class GuiPlayerInterface : PlayerInterface
{
	private int selectedCard = -1;

	public GuiPlayerInterface()
	{
	}

	/// <summary>A card was touched: a hand card that can be put is taken up, a card a request or a skill offers is chosen.</summary>
	public void OnCardTouched(int cardId)
	{
		if (!IsDuringChoose)
			return;
		PlayerChoiceInfo choice = Choices.Find(info => info.Subtype == ChoiceSubtype.ParameterRequest && info.Type == ChoiceType.Card && info.ElementID == cardId)
			?? Choices.Find(info => info.Subtype == ChoiceSubtype.SkillActivation && info.InitialCard == cardId);
		if (choice != null)
		{
			BroadcastChoice(choice);
			return;
		}
		if (Choices.Exists(info => info.Subtype == ChoiceSubtype.Put && info.InitialCard == cardId))
			selectedCard = cardId;
	}

	/// <summary>A slot was touched: the card taken up is put there, or the slot a request offers is chosen.</summary>
	public void OnSlotTouched(SlotID slot)
	{
		if (!IsDuringChoose)
			return;
		PlayerChoiceInfo choice = Choices.Find(info => info.Subtype == ChoiceSubtype.ParameterRequest && info.Type == ChoiceType.Slot && info.ElementID == (int)slot)
			?? Choices.Find(info => info.Subtype == ChoiceSubtype.Put && info.InitialCard == selectedCard && info.ElementID == (int)slot);
		if (choice != null)
			BroadcastChoice(choice);
	}

	/// <summary>The end-turn button: ends the round, or cancels a skill's request.</summary>
	public void OnEndTurnTouched()
	{
		if (!IsDuringChoose)
			return;
		PlayerChoiceInfo choice = Choices.Find(info => info.Type == ChoiceType.Button || info.Type == ChoiceType.Cancel);
		if (choice != null)
			BroadcastChoice(choice);
	}

	/// <summary>The screen shows "Your turn" as soon as the choices are offered, also when no message follows (after a cancel).</summary>
	protected override void OnChoiceRequest(GameManager game)
	{
		if (GameGui.Instance != null)
			GameGui.Instance.Refresh(game);
	}

	protected override void AfterClear(GameManager game)
	{
		selectedCard = -1;
	}
}
