using UnityEngine;

/// <summary>
/// The bar across the top of a menu: its title, a back button, a help button and the button of the quick
/// menu (the list of menus to jump to). Created from the HeaderPrefab of the Components assets; the last
/// header made is Instance.
/// </summary>
public class MenuHeader : MonoBehaviour
{
	public static MenuHeader Instance { get; private set; }

	/// <summary>True while the header is moving in or out.</summary>
	public static bool isAnimating { get; private set; }

	public static bool IsQuickMenuOpen { get; private set; }

	public TextMeshWrapper HeaderText;
	public MenuElement BackButton;
	public MenuElement HelpButton;
	public MenuElement QuickMenuButton;

	public static MenuHeader Create()
	{
		return Instantiate(DynamicAssetsManager.Instance.Assets["Components"].Load<GameObject>("HeaderPrefab")).GetComponent<MenuHeader>();
	}

	void Awake()
	{
		Instance = this;
	}

	/// <summary>Stretches the bar across the menu camera's view and puts it at the top.</summary>
	public void FitToResolution()
	{
		Camera camera = MainMenuManager.Instance.MenuCamera;
		PositionHelper.AdjustSizePerserveAspect(gameObject, camera, Axis.X, 1f, Axis.X, Axis.Y);
		PositionHelper.AdjustElement(gameObject, PositionHelper.Top, camera, PositionHelper.Top, Axis.X, Axis.Y);
		HeaderText.ScreenCharacterSize = 4f;
	}

	/// <summary>Closes the quick menu if it is open, then runs onHidden.</summary>
	public void Hide(ActionDelegate onHidden)
	{
		IsQuickMenuOpen = false;
		if (onHidden != null)
		{
			onHidden();
		}
	}

	public void HideAndDeactivateAllButtons()
	{
		Hide(null);
		BackButton.gameObject.SetActive(false);
		HelpButton.gameObject.SetActive(false);
		QuickMenuButton.gameObject.SetActive(false);
	}
}
