using UnityEngine;

/// <summary>
/// A window of the dialog list that MainMenuManager keeps. A shown dialog is the top menu, so it takes the
/// touches until it is hidden.
/// </summary>
public class DialogWindow : MenuEventCallback
{
	public bool IsActive
	{
		get { return gameObject.activeSelf; }
	}

	/// <summary>
	/// Instantiates the prefab of the given dialog type from the "Components" assets, hidden.
	/// </summary>
	protected static T Create<T>(string prefabName) where T : DialogWindow
	{
		GameObject dialog = Instantiate(DynamicAssetsManager.Instance.Assets["Components"].Load<GameObject>(prefabName));
		dialog.SetActive(false);
		return dialog.GetComponent<T>();
	}

	/// <summary>
	/// Adds the dialog to the menus under its name on first use and puts it on top, where the menu camera looks.
	/// </summary>
	protected void Open()
	{
		if (!MainMenuManager.Instance.Menus.ContainsKey(name))
		{
			MainMenuManager.Instance.AddMenu(GetComponent<TouchMenuManager>());
		}
		EmplaceCurrentMenuToCamera();
		MainMenuManager.Instance.AddActiveMenu(name);
	}

	public void Hide(ActionDelegate onHidden = null)
	{
		if (MainMenuManager.Instance.Menus.ContainsKey(name))
		{
			MainMenuManager.Instance.CloseMenu(name);
		}
		gameObject.SetActive(false);
		if (onHidden != null)
		{
			onHidden();
		}
	}
}
