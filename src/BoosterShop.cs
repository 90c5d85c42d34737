using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The marketplace's boosters page (its BoostersMenu): the lottery's booster, which the balance's lottery members
/// price and fill, bought for gold or diamonds. A bought booster's cards join the album, the profile is saved, the
/// lottery's Kinesis record is posted, and the cards open face up (OpenBoosterCardAnimation) while the counter
/// (LotteryNumber) counts them.
/// </summary>
public class BoosterShop : ShopPart
{
	/// <summary>Texts (Sheet.Interface) of the buttons that buy for gold and for diamonds; [X] is the price.</summary>
	private const int BuyForGoldText = 403;
	private const int BuyForDiamondsText = 404;

	/// <summary>The booster on sale, one cell.</summary>
	public DynamicTable Table;
	public GameObject prefab;
	public Transform PoolObjectRoot;

	public Button GoldButton;
	public Button DiamondsButton;

	/// <summary>Counts the cards of the opened booster as they turn face up; fitted to Box.</summary>
	public LotteryNumber CardsNumber;
	public GameObject Box;

	/// <summary>The cards of the booster opened last, one cell each.</summary>
	public DynamicTable OpenedTable;
	public float OpenedCellWidth = 1.8f;
	public float OpenedCellHeight = 2.4f;

	/// <summary>The object that carries the opening of each booster and its colours.</summary>
	public GameObject Opening;

	private AbstractPool<DynamicTableElement> elementsPool;
	private AbstractPool<DynamicTableElement> openedPool;
	private OpenBoosterCardAnimation opening;

	/// <summary>
	/// The lottery's booster: its id, its price in diamonds (the first of the lottery's costs) and in gold (that
	/// price at the balance's gold to diamond rate).
	/// </summary>
	public static BoosterShopData LotteryBooster
	{
		get
		{
			Balance balance = BalanceInterface.GetCurrentBalance();
			int diamonds = balance.LotteryRetryCosts[0];
			return new BoosterShopData { Id = balance.LotteryId, DiamondsPrice = diamonds, GoldPrice = Mathf.RoundToInt(diamonds * balance.LotteryGoldDiamondExchangeRate) };
		}
	}

	/// <summary>
	/// Draws a booster's cards: one for each of the lottery's card rarity values, each card of the configuration
	/// weighted by the inverse of its rarity's value (a rarer card is worth more and comes less often).
	/// </summary>
	public static List<CardData> DrawCards()
	{
		List<int> values = BalanceInterface.GetCurrentBalance().LotteryCardRarityValues;
		List<CardData> all = new List<CardData>(CardsInterface.GetAllCards().Values);
		float total = 0;
		foreach (CardData card in all)
		{
			total += 1f / values[(int)card.Rarity];
		}
		List<CardData> drawn = new List<CardData>();
		for (int i = 0; i < values.Count; i++)
		{
			float roll = Random.Range(0f, total);
			CardData pick = all[all.Count - 1];
			foreach (CardData card in all)
			{
				roll -= 1f / values[(int)card.Rarity];
				if (roll < 0)
				{
					pick = card;
					break;
				}
			}
			drawn.Add(pick.Clone());
		}
		return drawn;
	}

	public override void OnLoad()
	{
		elementsPool = new PrefabComponentPool<DynamicTableElement>(prefab, PoolObjectRoot);
		openedPool = new PrefabComponentPool<DynamicTableElement>(DynamicAssetsManager.Instance.Assets["Components"].Load<GameObject>("OpenBoosterCardElement"), OpenedTable.transform);
		Table.StartModify();
		Table.InitializeRegularGrid(1, 1, Table.VisiblePartWidth, Table.VisiblePartHeight);
		Table.SetCellData(0, 0, new BoosterShopElement.DataType { Pool = elementsPool, Data = LotteryBooster });
		Table.EndModify();
		UpdateTexts();
	}

	private bool numberFitted;

	/// <summary>Opens the page; the counter is fitted to its box the first time, when it is active.</summary>
	public override void SwitchTo(ActionDelegate onFinish = null, bool immediate = false)
	{
		if (!numberFitted)
		{
			CardsNumber.FitToBox(Box);
			numberFitted = true;
		}
		base.SwitchTo(onFinish, immediate);
	}

	public override void AfterTranslation(Language language, bool firstTime)
	{
		UpdateTexts();
	}

	private void UpdateTexts()
	{
		BoosterShopData booster = LotteryBooster;
		GoldButton.GetComponentInChildren<TextMeshWrapper>(true).Text = LanguageManager.Instance.Text[Sheet.Interface, BuyForGoldText].Replace("[X]", booster.GoldPrice.ToString());
		DiamondsButton.GetComponentInChildren<TextMeshWrapper>(true).Text = LanguageManager.Instance.Text[Sheet.Interface, BuyForDiamondsText].Replace("[X]", booster.DiamondsPrice.ToString());
	}

	public override Menu GetMenu()
	{
		return CardMenuHelper.MarketplaceMenu.GetSubmenu("BoostersMenu");
	}

	public override void OnMenuEvent(MenuElement element, MenuEvent evt)
	{
		if (evt.Type != MenuEventType.Special || evt.SpecialValue != global::Button.SPECIAL_EVENT_CLICK)
		{
			return;
		}
		if (element == GoldButton)
		{
			Buy(PurchaseCurrency.Gold);
		}
		else if (element == DiamondsButton)
		{
			Buy(PurchaseCurrency.Diamonds);
		}
	}

	/// <summary>Buys the booster for its price in the currency; a purchase the player cannot pay is refused with a message.</summary>
	private void Buy(PurchaseCurrency currency)
	{
		BoosterShopData booster = LotteryBooster;
		PurchaseFlow.Start(PurchaseType.Booster, booster, currency, currency == PurchaseCurrency.Gold ? booster.GoldPrice : booster.DiamondsPrice, delegate()
		{
			User user = UserInterface.CurrentUser;
			List<CardData> cards = DrawCards();
			bool[] isNew = new bool[cards.Count];
			for (int i = 0; i < cards.Count; i++)
			{
				isNew[i] = !user.CardsAlbum.Exists(card => card.Id == cards[i].Id);
				user.AddCardToAlbum(cards[i]);
			}
			KinesisWrapper.post(LotteryMessageHelperForKinesis.prepareMessageForLottery(cards));
			PlayerInfoSynchronizer.Synchronize(delegate() { }, null);
			Open(cards, isNew);
		});
	}

	/// <summary>Lays the cards out face down in the opened table, then turns them all face up.</summary>
	private void Open(List<CardData> cards, bool[] isNew)
	{
		CloseOpened();
		OpenedTable.StartModify();
		OpenedTable.InitializeRegularGrid(cards.Count, 1, OpenedCellWidth, OpenedCellHeight);
		for (int i = 0; i < cards.Count; i++)
		{
			OpenedTable.SetCellData(i, 0, new DynamicTableElementData { Pool = openedPool });
		}
		OpenedTable.EndModify();
		for (int i = 0; i < cards.Count; i++)
		{
			OpenBoosterCardElement element = (OpenBoosterCardElement)OpenedTable.GetCellElement(i, 0);
			element.AttachedCard = CardManager.Instance.PopCard();
			element.AttachedCard.Initialize(cards[i]);
			element.AttachedCard.transform.parent = element.transform;
			element.AttachedCard.transform.localPosition = Vector3.zero;
			element.Glow.transform.parent = element.AttachedCard.transform;
			element.Flame.transform.parent = element.AttachedCard.transform;
			element.IsCardNew = isNew[i];
			element.IsShown = false;
		}
		opening = Opening.AddComponent<OpenBoosterCardAnimation>();
		opening.BackColors = Opening.GetComponent<OpenBoosterPerCardColors>();
		opening.Init(OpenedTable);
		CardsNumber.SetCurrentValue(0);
		opening.ShowAllCards(MenuCamera, null, delegate() { CardsNumber.AddToCurrentValue(1); });
	}

	/// <summary>Gives the cards of the booster opened before back to the card manager and empties its table.</summary>
	private void CloseOpened()
	{
		if (opening == null)
		{
			return;
		}
		Destroy(opening);
		foreach (OpenBoosterCardElement element in OpenedTable.GetComponentsInChildren<OpenBoosterCardElement>(true))
		{
			if (element.AttachedCard == null)
			{
				continue;
			}
			element.Glow.transform.parent = element.transform;
			element.Flame.transform.parent = element.transform;
			CardManager.Instance.PushCard(element.AttachedCard);
			element.AttachedCard = null;
			element.NewCardFrame.SetActive(false);
			element.NewCardGlow.SetActive(false);
			element.NewCardIcon.SetActive(false);
			element.NewCardText.gameObject.SetActive(false);
		}
		OpenedTable.Clear();
	}
}
