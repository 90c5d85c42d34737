using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The card album's gallery: one cell (CardAlbumElement) for each kind of card that the current part shows, in a
/// row that scrolls. The touches of its cards go to the current part's GalleryListener.
/// </summary>
public class CardAlbumGallery : DynamicTable
{
	/// <summary>Seconds of the gallery's fades.</summary>
	private const float FadeTime = 0.2f;

	/// <summary>The size of a cell and the cards' scale in it.</summary>
	public float CellWidth = 1.6f;
	public float CellHeight = 2.4f;
	public float CardScale = 1f;

	/// <summary>The current part's listener, given to each card that a cell shows.</summary>
	public CardAlbumPart.GalleryListener Listener;

	/// <summary>The cell (CardAlbumElement with its CountText) that the gallery's cells are copies of.</summary>
	public GameObject CardElementPrefab;

	private AbstractPool<DynamicTableElement> pool;

	void Awake()
	{
		pool = new PrefabComponentPool<DynamicTableElement>(CardElementPrefab, transform);
	}

	/// <summary>
	/// The forge's gallery: a cell for each kind of the cards, showing the first copy that usedCards does not hold,
	/// with the number of free copies.
	/// </summary>
	public void SetForgeContent(List<CardData> cards, List<CardData> usedCards)
	{
		List<CardData> kinds = new List<CardData>();
		List<CardAlbumElementData> cells = new List<CardAlbumElementData>();
		foreach (CardData card in cards)
		{
			int kind = kinds.FindIndex(k => k.IsTheSameCardInCardsAlbum(card));
			if (kind < 0)
			{
				kind = kinds.Count;
				kinds.Add(card);
				CardAlbumElementData added = new CardAlbumElementData();
				added.Status = CardAlbumElementData.CardVisibilityStatus.Own;
				added.Scale = CardScale;
				added.Pool = pool;
				cells.Add(added);
			}
			CardAlbumElementData cell = cells[kind];
			cell.FullCount++;
			if (!usedCards.Contains(card))
			{
				cell.Data = cell.Data ?? card;
				cell.Count++;
			}
		}
		cells.RemoveAll(c => c.Count == 0);
		StartModify();
		InitializeRegularGrid(cells.Count, 1, CellWidth, CellHeight);
		for (int i = 0; i < cells.Count; i++)
		{
			SetCellData(i, 0, cells[i]);
		}
		EndModify();
		MenuManager.RetrieveElements();
	}

	/// <summary>Fades the gallery in or out, then calls onFinish.</summary>
	public void Fade(bool visible, ActionDelegate onFinish)
	{
		TransformManagerHelper.AnimateFloat(visible ? 0f : 1f, visible ? 1f : 0f, FadeTime, (float alpha) => GameObjectHelper.SetVisibilityRecursively(gameObject, alpha), onFinish);
	}
}
