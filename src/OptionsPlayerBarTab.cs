using UnityEngine;

/// <summary>
/// The player bar's options tab ("Tab2", which QuestHelper.OpenOptionsTab opens): the options panel (OptionsItem,
/// from the "OptionsTab" asset group) in a single-cell table that scrolls down the panel. The bar hands it the touches of its flag grid.
/// </summary>
public class OptionsPlayerBarTab : PlayerBarTab
{
	/// <summary>Where the pooled panel waits while the tab is not shown.</summary>
	public Transform Root;

	private PrefabComponentPool<DynamicTableElement> pool;

	public override void LoadResources()
	{
		if (pool == null)
		{
			pool = new PrefabComponentPool<DynamicTableElement>(DynamicAssetsManager.Instance.Assets["OptionsTab"].Load<GameObject>("Options"), Root);
		}
	}

	public override void LoadContent(object paramater)
	{
		Table.InitializeRegularGrid(1, 1, Table.VisiblePartWidth, Table.VisiblePartHeight);
		DynamicTableElementData data = new DynamicTableElementData { Pool = pool };
		Table.SetCellData(0, 0, data);
		// The panel lays itself out on the camera, from the visible part's middle down past its bottom (the shop,
		// purchases and social rows): the cell runs down to the panel's bottom, the panel staying where it lies,
		// so that a drag scrolls the table to them.
		float height = -Table.Root.InverseTransformPoint(PositionHelper.GetCompoundBounds(Table.GetCellElement(0, 0).gameObject, false).min).y;
		data.CellPivot = new Vector3(0.5f, 1f - 0.5f * Table.VisiblePartHeight / height, 0f);
		Table.InitializeRegularGrid(1, 1, Table.VisiblePartWidth, height);
	}

	public override string GetName()
	{
		return LanguageManager.Instance.Text[Sheet.Interface, 435];
	}

	/// <summary>The panel lays itself out again, with its texts in the language.</summary>
	public override void AfterTranslation(Language language)
	{
		OptionsItem options = Table.GetCellElement(0, 0) as OptionsItem;
		if (options != null)
		{
			options.Initialize();
		}
	}

	/// <summary>The flag grid gets the touches; a tap on the music or sound switch toggles it in SoundManager.</summary>
	public override void OnMenuEvent(MenuElement element, MenuEvent evt)
	{
		OptionsItem options = Table.GetCellElement(0, 0) as OptionsItem;
		if (options == null)
		{
			return;
		}
		options.LanguageOptions.OnMenuEvent(element, evt);
		int index = System.Array.IndexOf(options.Switches, element.GetComponent<OptionsSwitch>());
		if (index >= 0 && evt.Type == MenuEventType.Special && evt.SpecialValue == (int)ProcedurallyAnimatedButton.ButtonEvents.Press)
		{
			if (index == 0)
			{
				SoundManager.Instance.MusicEnabled = !SoundManager.Instance.MusicEnabled;
			}
			else
			{
				SoundManager.Instance.SoundEnabled = !SoundManager.Instance.SoundEnabled;
			}
			options.Initialize();
		}
	}
}
