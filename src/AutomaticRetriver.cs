/// <summary>
/// Dynamic table listener that retrieves menu elements on every managed event.
/// </summary>
public class AutomaticRetriver : DynamicTableListenerMonoAdapter
{
	/// <summary>
	/// Called when elements are managed.
	/// </summary>
	public override void OnElementsManaged()
	{
		// The top menu is refreshed on every managed event, even when nothing visible changed.
		MainMenuManager.Instance.TopMenu.RetrieveElements();
	}
}
