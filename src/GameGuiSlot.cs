using UnityEngine;

/// <summary>
/// A place on the in-match screen that shows one card: a table, scroll or hand slot of a player.
/// It shows the card's element and value (CardText) and the slot's own value (ValueText); a tap
/// on it goes to the device player's interface through GameGui.
/// </summary>
public class GameGuiSlot : MenuElement
{
	public SlotID Slot = SlotID.None;
	/// <summary>The card shown, -1 when the slot is empty.</summary>
	public int CardId = -1;
	public TextMesh CardText;
	public TextMesh ValueText;

	/// <summary>Makes a slot under parent at the position, with its texts.</summary>
	public static T Create<T>(string name, Transform parent, Vector3 position, SlotID slot) where T : GameGuiSlot
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent;
		go.transform.localPosition = position;
		T gameSlot = go.AddComponent<T>();
		gameSlot.Slot = slot;
		gameSlot.TouchBoxWidth = 2.2f;
		gameSlot.TouchBoxHeight = 1.6f;
		gameSlot.CardText = CreateText("Card", go.transform, Vector3.zero);
		gameSlot.CardText.characterSize = 0.5f;
		gameSlot.ValueText = CreateText("Value", go.transform, new Vector3(0f, -0.9f, 0f));
		return gameSlot;
	}

	public static TextMesh CreateText(string name, Transform parent, Vector3 position)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent;
		go.transform.localPosition = position;
		go.AddComponent<MeshRenderer>();
		TextMesh text = go.AddComponent<TextMesh>();
		text.anchor = TextAnchor.MiddleCenter;
		text.text = string.Empty;
		return text;
	}

	/// <summary>Shows the card (face up or as a back) or nothing.</summary>
	public void ShowCard(GameManager game, int cardId, bool faceUp)
	{
		CardId = cardId;
		if (cardId < 0)
			CardText.text = string.Empty;
		else if (!faceUp)
			CardText.text = "?";
		else
		{
			CardData data = game.Data.GetCardDataForLocalId(cardId);
			CardText.text = data.Element + " " + data.Value;
		}
	}

	public override bool CheckEvent(MenuEvent e)
	{
		return e.Type == MenuEventType.Release && IsInTouchBox(e.WorldPosition.x, e.WorldPosition.y);
	}

	public override void ProcessEvent(MenuEvent e)
	{
		GameGui.Instance.OnSlotTouched(this);
	}
}

/// <summary>A player's stack on the in-match screen: it shows how many cards are left in it.</summary>
public class GameGuiStackSlot : GameGuiSlot
{
	public void ShowCount(int count)
	{
		CardText.text = count.ToString();
	}
}
