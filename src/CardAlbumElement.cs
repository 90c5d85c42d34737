using UnityEngine;

/// <summary>
/// A cell of the card album's gallery: a card borrowed from CardManager that the player can tap or drag (its
/// CardBehavior), and the number of copies.
/// </summary>
public class CardAlbumElement : DynamicTableElement
{
	public Card cardGraphic;

	public TextMeshWrapper CountText;

	public void Initialize(CardAlbumElementData data)
	{
		base.Initialize(data);
	}

	protected override void DoInitialize(DynamicTableElementData data)
	{
		CardAlbumElementData cell = (CardAlbumElementData)data;
		cardGraphic = CardManager.Instance.PopCard();
		cardGraphic.Initialize(cell.Data);
		cardGraphic.gameObject.layer = LayerMask.NameToLayer("Menu");
		cardGraphic.transform.parent = transform;
		cardGraphic.transform.localPosition = new Vector3(0f, 0f, -0.1f);
		cardGraphic.transform.localScale = cell.Scale * Vector3.one;
		CardBehavior behavior = cardGraphic.GetComponent<CardBehavior>() ?? cardGraphic.gameObject.AddComponent<CardBehavior>();
		behavior.BlockMoving = false;
		CardAlbumGallery gallery = Table as CardAlbumGallery;
		CardAlbumPart.GalleryListener listener = gallery != null ? gallery.Listener : null;
		if (listener != null)
		{
			behavior.AttachDelegates(listener.OnPress, listener.OnClick, listener.OnPickup, listener.OnMove, listener.OnRelease);
		}
		if (CountText != null)
		{
			CountText.Text = cell.Count > 1 ? "x" + cell.Count : string.Empty;
		}
	}

	protected override void DoClear()
	{
		// The card may have left the cell (dragged into a slot); only a card still here goes back.
		if (cardGraphic != null && cardGraphic.transform.parent == transform)
		{
			CardManager.Instance.PushCard(cardGraphic);
		}
		cardGraphic = null;
	}
}
