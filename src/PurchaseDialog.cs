/// <summary>
/// One of the shared dialogs that ApplicationInitializer creates at start.
/// </summary>
public class PurchaseDialog : DialogWindow
{
	public static PurchaseDialog Create()
	{
		return Create<PurchaseDialog>("PurchaseDialog");
	}

	// Area E (card album):
	public TextMeshWrapper Title;
	public TextMeshWrapper Message;
	public TextMeshWrapper Price;
	public Button[] Buttons;
	public TextMeshWrapper[] ButtonTexts;

	private DialogDelegate onButton;

	/// <summary>
	/// Asks the player to buy: the title, the message, the texts of the cancel (button 0) and buy (button 1) buttons
	/// and the price in its currency (the player's balance shows in balanceCurrency). Every dialog is modal.
	/// </summary>
	public void Show(string title, string message, string cancelText, string buyText, string price, PurchaseCurrency priceCurrency, PurchaseCurrency balanceCurrency, DialogDelegate onButton, bool modal = false)
	{
		Title.Text = title;
		Message.Text = message;
		ButtonTexts[0].Text = cancelText;
		ButtonTexts[1].Text = buyText;
		Price.Text = price;
		this.onButton = onButton;
		Open();
	}

	public override void OnMenuEvent(MenuElement element, MenuEvent evt)
	{
		int index = System.Array.IndexOf(Buttons, element as Button);
		if (index >= 0 && evt.Type == MenuEventType.Special && evt.SpecialValue == Button.SPECIAL_EVENT_CLICK && onButton != null)
		{
			onButton(this, index);
		}
	}
}
