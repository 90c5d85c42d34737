using UnityEngine;

/// <summary>
/// Shared component created at start by ApplicationInitializer from its prefab.
/// </summary>
public class PlayerBar : MonoBehaviour
{
	public static PlayerBar Instance { get; private set; }

	/// <summary>The bar's background, which the tabs' contents are sized against.</summary>
	public tk2dSprite Background;

	/// <summary>The name of the tab the bar shows ("Tab2", "Tab3"...); empty while it shows none.</summary>
	public string CurrentTab;

	void Awake()
	{
		Instance = this;
	}

	/// <summary>Opens the bar on its current tab for the avatar's player, then calls onShown.</summary>
	public void Show(AvatarPart avatar, ActionDelegate onShown)
	{
		gameObject.SetActive(true);
		MoveToTab(CurrentTab);
		if (onShown != null)
		{
			onShown();
		}
	}

	/// <summary>Switches the bar to the named tab: the tab left frees its content, the tab shown loads and fills it.</summary>
	public void MoveToTab(string tabName)
	{
		if (shownTab != null)
		{
			shownTab.ReleaseResources();
		}
		CurrentTab = tabName;
		Transform tab = string.IsNullOrEmpty(tabName) ? null : transform.Find(tabName);
		shownTab = tab != null ? tab.GetComponent<PlayerBarTab>() : null;
		if (shownTab != null)
		{
			shownTab.LoadResources();
			shownTab.LoadContent(null);
		}
	}

	/// <summary>The tab whose content is loaded, or null.</summary>
	private PlayerBarTab shownTab;

	void Start()
	{
		foreach (PlayerBarTab tab in GetComponentsInChildren<PlayerBarTab>(true))
		{
			tab.Initialize();
		}
	}

	// Area E (card album):
	/// <summary>Which way the bar's tabs open from the bar.</summary>
	public enum ExpansionDirection
	{
		Up,
		Down
	}

	public ExpansionDirection Direction;

	/// <summary>Whether the bar shows its tabs.</summary>
	public bool TabsVisible;

	public void SetTabs(bool visible)
	{
		TabsVisible = visible;
	}
}
