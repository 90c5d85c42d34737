using UnityEngine;

/// <summary>
/// A slot that cards are dropped into (the forge's forge and melt slots): it holds the card last put in, shows a
/// selection while a card is dragged and glows while the dragged card is over it.
/// </summary>
public class LotteryCardSlot : MonoBehaviour
{
	/// <summary>Seconds that a dropped card takes to reach the slot.</summary>
	private const float PutTime = 0.2f;

	public tk2dSprite Background;

	/// <summary>The selection shown while a card is dragged, the glow while the card is over the slot, and the diagram.</summary>
	public GameObject Selection;
	public GameObject Glow;
	public GameObject Diagram;

	/// <summary>The card last put in the slot, or null.</summary>
	public Card CardInside;

	public CardBehavior CardBehavior
	{
		get { return CardInside != null ? CardInside.GetComponent<CardBehavior>() : null; }
	}

	public bool isEmpty()
	{
		return CardInside == null;
	}

	/// <summary>Moves the card into the slot, then calls onPut. A card that was in the slot before goes back to CardManager.</summary>
	public void PutCardToThisSlot(Card card, int column, int row, ActionDelegate onPut)
	{
		Vector3 from = card.transform.position;
		PutCardToThisSlotImmediately(card);
		Vector3 to = card.transform.position;
		card.transform.position = from;
		TransformManagerHelper.AnimateFloat(0f, 1f, PutTime, (float t) => { card.transform.position = Vector3.Lerp(from, to, t); }, delegate()
		{
			// Sorted again where the card has come to rest (the menu may have sorted while it moved).
			PutCardToThisSlotImmediately(card);
			if (onPut != null)
			{
				onPut();
			}
		});
	}

	public void PutCardToThisSlotImmediately(Card card)
	{
		if (CardInside != null && CardInside != card)
		{
			CardManager.Instance.PushCard(CardInside);
		}
		CardInside = card;
		card.transform.parent = transform;
		card.transform.localPosition = new Vector3(0f, 0f, -0.1f);
		if (card.GetComponent<CardBehavior>() == null)
		{
			card.gameObject.AddComponent<CardBehavior>();
		}
		// The card came from nearer the camera (the gallery): the slot's own buttons are in front of it now.
		TouchMenuManager menu = gameObject.GetComponentInAncestor<TouchMenuManager>();
		if (menu != null)
		{
			menu.SortElements();
		}
	}

	/// <summary>The slot gives up its card (the caller puts it elsewhere).</summary>
	public void ReleaseCard(bool animate)
	{
		CardInside = null;
		SetGlowingElementsIfCard(null);
	}

	/// <summary>Gives the card in the slot back to CardManager at once.</summary>
	public void DestroyImmediately()
	{
		if (CardInside != null)
		{
			CardManager.Instance.PushCard(CardInside);
			CardInside = null;
		}
	}

	public void SetDiagramVisible(bool visible)
	{
		SetActive(Diagram, visible);
	}

	public void SetSelectionSlotVisible(bool visible)
	{
		SetActive(Selection, visible);
	}

	/// <summary>Glows while the card (dragged) lies over the slot; null stops the glow.</summary>
	public void SetGlowingElementsIfCard(Card card)
	{
		bool over = false;
		if (card != null)
		{
			Vector3 delta = card.transform.position - transform.position;
			Vector3 size = PositionHelper.GetSize(Background.gameObject);
			over = Mathf.Abs(delta.x) <= 0.5f * (card.Width + size.x) && Mathf.Abs(delta.y) <= 0.5f * (card.Height + size.y);
		}
		SetActive(Glow, over);
	}

	private static void SetActive(GameObject part, bool active)
	{
		if (part != null)
		{
			part.SetActive(active);
		}
	}
}
