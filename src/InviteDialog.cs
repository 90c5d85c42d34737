/// <summary>
/// One of the shared dialogs that ApplicationInitializer creates at start.
/// </summary>
public class InviteDialog : DialogWindow
{
	public static InviteDialog Create()
	{
		return Create<InviteDialog>("InviteDialog");
	}
}
