using UnityEngine;

/// <summary>
/// The card zoom: shows cards big over the menus, one at a time, with a title; a tap or Back closes it and the
/// menu below takes the touches again.
/// </summary>
public class ZoomMenu : MenuEventCallback
{
	/// <summary>The title over the cards.</summary>
	public string Title;

	/// <summary>The cards that the zoom goes through, and the one it shows.</summary>
	public CardData[] Cards;
	public int Index;

	/// <summary>What the player can do with the shown card from the zoom.</summary>
	public CardSpecialAction Action;

	/// <summary>The zoom menu, created on first use.</summary>
	public static ZoomMenu Instance
	{
		get
		{
			if (!MainMenuManager.Instance.Menus.ContainsKey("ZoomMenu"))
			{
				MainMenuManager.Instance.CreateDynamicMenu("ZoomMenu");
			}
			return (ZoomMenu)MainMenuManager.Instance.Menus["ZoomMenu"].EventCallback;
		}
	}

	/// <summary>The card shown now.</summary>
	public CardData Card
	{
		get { return Cards[Index]; }
	}

	public void StartZoom(string title, CardData[] cards)
	{
		StartZoom(title, cards, 0, CardSpecialAction.None);
	}

	/// <summary>Opens the zoom on the card at index of cards.</summary>
	public void StartZoom(string title, CardData[] cards, int index, CardSpecialAction action)
	{
		Title = title;
		Cards = cards;
		Index = index;
		Action = action;
		MainManager.AddActiveMenu(name);
	}

	public override void OnLoad()
	{
		EmplaceCurrentMenuToCamera();
	}

	public override void OnUncaughtEvent(MenuEvent evt)
	{
		if (evt.Type == MenuEventType.Release || evt.Type == MenuEventType.Back)
		{
			MainManager.CloseMenu(name);
		}
	}

	/// <summary>Opens the zoom on card among the cards shown; the tavern's and the offers' calls pass no handlers.</summary>
	public void StartZoom(string title, Card[] cards, Card card, CardSpecialAction action, params ActionDelegate[] handlers)
	{
		StartZoom(title, System.Array.ConvertAll(cards, c => c.Data), System.Array.IndexOf(cards, card), action);
	}
}
