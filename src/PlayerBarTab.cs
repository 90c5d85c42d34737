using UnityEngine;

/// <summary>
/// A tab of the player bar (PlayerBar), such as the gold doubler's: a table that the tab fills when the bar shows
/// it. Its prefab is loaded with the bar (CacheMode.CachePreload, in Initialize) or each time the tab is shown
/// and freed when it is left (CacheMode.CacheWhenRequire), as EarthcoreOptimize.CachePlayerBarTabs says.
/// </summary>
public class PlayerBarTab : MonoBehaviour
{
	public DynamicTable Table;

	/// <summary>Runs once, when the bar is made.</summary>
	public virtual void Initialize() { }

	/// <summary>Loads what the tab shows, before LoadContent.</summary>
	public virtual void LoadResources() { }

	/// <summary>Fills the table; the parameter is what the bar was opened for, or null.</summary>
	public virtual void LoadContent(object paramater) { }

	/// <summary>Frees what LoadResources loaded, when the bar leaves the tab.</summary>
	public virtual void ReleaseResources() { }

	/// <summary>The tab's title.</summary>
	public virtual string GetName()
	{
		return string.Empty;
	}

	public virtual void AfterTranslation(Language language) { }

	public virtual void OnMenuEvent(MenuElement element, MenuEvent evt) { }
}
