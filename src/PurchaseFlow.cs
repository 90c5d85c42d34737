/// <summary>
/// Payments of the player: purchases paid in the game's currencies (gold, diamonds, bars), currency given to the
/// player, and the server's check of a purchase paid in the store.
/// </summary>
public static class PurchaseFlow
{
	/// <summary>Texts of the dialog after a store payment (Sheet.Interface): its title, button and message per result.</summary>
	private const int PaymentTitleText = 421;
	private const int PaymentButtonText = 470;
	private const int PaymentRefusedText = 420;
	private const int PaymentPendingText = 422;
	private const int PaymentConfirmedText = 423;
	/// <summary>Texts of the refusal for want of currency (Sheet.Currency): its title and its message for gold, diamonds and bars.</summary>
	private const int NotEnoughTitleText = 40;
	private const int NotEnoughGoldText = 41;
	private const int NotEnoughDiamondsText = 42;
	private const int NotEnoughBarsText = 43;

	/// <summary>
	/// Gives the player gold. With useIncomeCounter the player's gold counter is to count the income up; the
	/// counter belongs to the avatar bar, which the game does not build yet.
	/// </summary>
	public static void AddGold(int gold, bool useIncomeCounter = false)
	{
		UserInterface.CurrentUser.Gold += gold;
	}

	/// <summary>
	/// Gives the player diamonds (the user's Shards). useIncomeCounter is as in AddGold.
	/// </summary>
	public static void AddDiamonds(int diamonds, bool useIncomeCounter = false)
	{
		UserInterface.CurrentUser.Shards += diamonds;
	}

	/// <summary>
	/// Buys item (of kind type) for price in currency: when the player has that much, it is taken and onSuccess
	/// runs; otherwise nothing is taken, the message dialog tells the player so (from the next frame, after the
	/// caller has closed its own dialog) and onCancel runs. The caller stores the result on the server.
	/// </summary>
	public static void Start(PurchaseType type, object item, PurchaseCurrency currency, int price, ActionDelegate onSuccess, ActionDelegate onCancel = null)
	{
		User user = UserInterface.CurrentUser;
		if (GetAmount(user, currency) < price)
		{
			int message = currency == PurchaseCurrency.Gold ? NotEnoughGoldText : currency == PurchaseCurrency.Diamonds ? NotEnoughDiamondsText : NotEnoughBarsText;
			Scheduler.Instance.AddTaskAtFrame(1, delegate()
			{
				DialogBox dialog = (DialogBox)MainMenuManager.Instance.dialogs[1];
				dialog.Show(LanguageManager.Instance.Text[Sheet.Currency, NotEnoughTitleText], LanguageManager.Instance.Text[Sheet.Currency, message], delegate(DialogWindow window, int button)
				{
					window.Hide();
				}, DialogBox.ahh.One);
				dialog.SetTextForButton(0, LanguageManager.Instance.Text[Sheet.Interface, PaymentButtonText]);
			});
			if (onCancel != null)
			{
				onCancel();
			}
			return;
		}
		SetAmount(user, currency, GetAmount(user, currency) - price);
		lastCurrency = currency;
		lastPrice = price;
		onSuccess();
	}

	private static PurchaseCurrency lastCurrency;
	private static int lastPrice;

	/// <summary>Gives back the price of the last purchase that Start took, when what was bought could not be stored.</summary>
	public static void Cancel()
	{
		User user = UserInterface.CurrentUser;
		SetAmount(user, lastCurrency, GetAmount(user, lastCurrency) + lastPrice);
		lastPrice = 0;
	}

	/// <summary>PlayerPrefs key of the special offer whose store payment the server has not confirmed yet.</summary>
	private const string PendingOfferIdKey = "pending_offer_id";

	/// <summary>Keeps the id of a special offer whose payment is waiting for the server's check.</summary>
	public static void SaveOfferID(string offerId)
	{
		UnityEngine.PlayerPrefs.SetString(PendingOfferIdKey, offerId);
		UnityEngine.PlayerPrefs.Save();
	}

	/// <summary>Gives the player the permanent gold doubler and stores the profile.</summary>
	public static void AddGoldDoublerUnlimited()
	{
		UserInterface.CurrentUser.GoldDoublerUnlimited = true;
		if (AvatarPart.MainAvatar != null)
		{
			AvatarPart.MainAvatar.SetGoldDoublerStatus();
		}
		PlayerInfoSynchronizer.Synchronize(delegate() { });
	}

	/// <summary>
	/// Has the server check a store purchase of productId (by its purchase token). onFinish gets the server's
	/// verdict, or PENDING when the server could not be asked, so that the check can be made again.
	/// </summary>
	public static void RegisterReceipt(string purchaseToken, string productId, ActionDelegate<SFSAPIExtensionInternal.IAP_VERIFICATION_STATUS> onFinish)
	{
		SFSAPIRequests.VerifyPurchase(productId, purchaseToken, delegate(RequestType type, SFSAPIResponses.SFSAPIResponseErrorCode errorCode, Sfs2X.Entities.Data.SFSObject parameters)
		{
			onFinish(errorCode == SFSAPIResponses.SFSAPIResponseErrorCode.OK
				? (SFSAPIExtensionInternal.IAP_VERIFICATION_STATUS)parameters.GetInt("status")
				: SFSAPIExtensionInternal.IAP_VERIFICATION_STATUS.PENDING);
		});
	}

	/// <summary>
	/// Tells the player how the server's check of a store payment ended, in the message dialog. A confirmed payment
	/// is told only with showWhenConfirmed: the product's own effect shows it otherwise.
	/// </summary>
	public static void ShowInfoDialogAfterPayment(bool showWhenConfirmed, SFSAPIExtensionInternal.IAP_VERIFICATION_STATUS result)
	{
		if (result == SFSAPIExtensionInternal.IAP_VERIFICATION_STATUS.POSITIVE && !showWhenConfirmed)
		{
			return;
		}
		int message = result == SFSAPIExtensionInternal.IAP_VERIFICATION_STATUS.POSITIVE ? PaymentConfirmedText
			: result == SFSAPIExtensionInternal.IAP_VERIFICATION_STATUS.PENDING ? PaymentPendingText
			: PaymentRefusedText;
		DialogBox dialog = (DialogBox)MainMenuManager.Instance.dialogs[1];
		dialog.Show(LanguageManager.Instance.Text[Sheet.Interface, PaymentTitleText], LanguageManager.Instance.Text[Sheet.Interface, message], delegate(DialogWindow window, int button)
		{
			window.Hide();
		}, DialogBox.ahh.One);
		dialog.SetTextForButton(0, LanguageManager.Instance.Text[Sheet.Interface, PaymentButtonText]);
	}

	private static int GetAmount(User user, PurchaseCurrency currency)
	{
		switch (currency)
		{
			case PurchaseCurrency.Gold:
				return user.Gold;
			case PurchaseCurrency.Diamonds:
				return user.Shards;
			default:
				return user.Bars;
		}
	}

	private static void SetAmount(User user, PurchaseCurrency currency, int amount)
	{
		switch (currency)
		{
			case PurchaseCurrency.Gold:
				user.Gold = amount;
				break;
			case PurchaseCurrency.Diamonds:
				user.Shards = amount;
				break;
			default:
				user.Bars = amount;
				break;
		}
	}

	// Area E (card album):
	/// <summary>Start, with the purchase's analytics values (such as CARD_FACTURE), which the analytics of the item keep.</summary>
	public static void Start(PurchaseType type, object item, PurchaseCurrency currency, int price, System.Collections.Hashtable analytics, ActionDelegate onSuccess, ActionDelegate onCancel = null)
	{
		Start(type, item, currency, price, onSuccess, onCancel);
	}
}
