using System.Collections.Generic;

/// <summary>
/// The card lists that the configuration defines, by id.
/// </summary>
public static class CardsListsInterface
{
	private static readonly Dictionary<int, CardsListData> cardsLists = new Dictionary<int, CardsListData>();

	/// <summary>
	/// Reads the configuration's "cardsLists": each entry is a "cardsListId" and its "cardsIds", which count from 1
	/// like the cards' "cardId". A list read again replaces the one with its id.
	/// </summary>
	public static void Load(List<object> entries)
	{
		foreach (Dictionary<string, object> entry in entries)
		{
			CardsListData cardsList = new CardsListData();
			foreach (object cardId in (List<object>)entry["cardsIds"])
			{
				cardsList.cardsIds.Add(int.Parse(cardId.ToString()) - 1);
			}
			cardsLists[int.Parse(entry["cardsListId"].ToString())] = cardsList;
		}
	}

	/// <summary>The list with this id; an unknown id throws KeyNotFoundException.</summary>
	public static CardsListData GetCardListByID(int id)
	{
		return cardsLists[id];
	}
}
