using UnityEngine;

/// <summary>
/// A named submenu inside a menu: entering it enters the parent menu and shows this submenu in place of
/// its siblings.
/// </summary>
public class SubmenuEntry : Menu
{
	/// <summary>News waiting in this submenu, for its entry to show until the player looks.</summary>
	public int Notifications;

	/// <summary>The nearest menu above this submenu.</summary>
	public Menu Parent
	{
		get { return transform.parent.GetComponentInParent<Menu>(); }
	}

	public override void Enter()
	{
		Menu parent = Parent;
		foreach (SubmenuEntry sibling in parent.GetComponentsInChildren<SubmenuEntry>(true))
		{
			if (sibling.Parent == parent)
			{
				sibling.gameObject.SetActive(sibling == this);
			}
		}
		parent.Enter();
	}

	public void AddNotification()
	{
		Notifications++;
	}

	public void ClearNotifications()
	{
		Notifications = 0;
	}
}
