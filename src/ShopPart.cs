using UnityEngine;

/// <summary>
/// A page of the marketplace menu (MarketplaceMenu), shown while its submenu is the one entered. The menu hands its
/// hooks and its elements' events on to the page; SwitchTo and Leave run when the player opens or leaves the page.
/// </summary>
public class ShopPart : MonoBehaviour
{
	/// <summary>The page's big button, beside the avatar.</summary>
	public BigButton Button;

	/// <summary>The marketplace menu the page is part of; it sets this before Initialize.</summary>
	public MarketplaceMenu ParentMenu { get; set; }

	public AvatarPart Avatar
	{
		get { return ParentMenu.Avatar; }
	}

	public MenuHeader Header
	{
		get { return ParentMenu.Header; }
	}

	public Camera MenuCamera
	{
		get { return MainMenuManager.Instance.MenuCamera; }
	}

	public virtual void Initialize() { }

	public virtual void FitToResolution() { }

	public virtual void AfterTranslation(Language language, bool firstTime) { }

	public virtual void OnLoad() { }

	public virtual void OnMenuEvent(MenuElement element, MenuEvent evt) { }

	/// <summary>Opens the page; onFinish follows once it is shown.</summary>
	public virtual void SwitchTo(ActionDelegate onFinish = null, bool immediate = false)
	{
		SetAvatarPart();
		if (onFinish != null)
		{
			onFinish();
		}
	}

	/// <summary>Leaves the page for another; onFinish follows once it is hidden.</summary>
	public virtual void Leave(ActionDelegate onFinish = null, bool immediate = false)
	{
		if (onFinish != null)
		{
			onFinish();
		}
	}

	/// <summary>Sets the avatar bar as the page shows it.</summary>
	public virtual void SetAvatarPart() { }

	/// <summary>Shows the page's help.</summary>
	public virtual void SwitchHelp() { }

	/// <summary>The page's submenu of the marketplace menu.</summary>
	public virtual Menu GetMenu()
	{
		return null;
	}
}
