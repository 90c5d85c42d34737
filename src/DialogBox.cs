/// <summary>
/// One of the shared dialogs that ApplicationInitializer creates at start.
/// </summary>
public class DialogBox : DialogWindow
{
	public static DialogBox Create()
	{
		return Create<DialogBox>("DialogBox");
	}
}
