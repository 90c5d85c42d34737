/// <summary>
/// One of the shared dialogs that ApplicationInitializer creates at start.
/// </summary>
public class PurchaseDialog : DialogWindow
{
	public static PurchaseDialog Create()
	{
		return Create<PurchaseDialog>("PurchaseDialog");
	}
}
