/*
 * Shows one gold-doubler panel in a single-cell table, sends the panel's button events to it, and
 * loads or frees its prefab according to the cache mode. In preload mode Initialize loads the
 * prefab and builds the pool. In on-demand mode LoadResources does this instead. LoadContent then
 * lays out a one-by-one grid whose cell draws from that pool. ReleaseResources empties the table,
 * the pool and the asset again, but only in on-demand mode.
 */
using UnityEngine;
using System;

public class GoldDoublerPlayerBarTab : PlayerBarTab
{
	public class GoldDoublerItemData : DynamicTableElementData
	{
	}

	public class GoldDoublerPrefabComponentPool : PrefabComponentPool<DynamicTableElement>
	{
		public GoldDoublerPrefabComponentPool(GameObject original, Transform root) : base(original, root, null)
		{
		}

		/// <summary>
		/// Each new element is activated and initialized before it is handed out, so the table
		/// always gets a ready panel. The cast assumes the prefab's element is a GoldDoublerItem.
		/// </summary>
		protected override DynamicTableElement CreateElement()
		{
			GoldDoublerItem goldDoublerItem = base.CreateElement() as GoldDoublerItem;
			goldDoublerItem.gameObject.SetActive(true);
			goldDoublerItem.Initialize();
			return goldDoublerItem;
		}
	}

	private float pressedLastY = -999f;

	public float minimalYReaction;

	public float maximalYReaction;

	private GameObject GoldDoublerPrefab;

	public Transform Root;

	public GoldDoublerPrefabComponentPool pool;

	public override void Initialize()
	{
		if (EarthcoreOptimize.CachePlayerBarTabs == CacheMode.CachePreload)
		{
			GoldDoublerPrefab = DynamicAssetsManager.Instance.Assets["GoldDoublerTab"].Load<GameObject>("GoldDoubler");
			pool = new GoldDoublerPrefabComponentPool(GoldDoublerPrefab, Root);
		}
	}

	public override void LoadContent(object paramater)
	{
		// A one-by-one grid sized to the visible area, so the single cell spans the whole tab.
		Table.InitializeRegularGrid(1, 1, Table.VisiblePartWidth, Table.VisiblePartHeight);
		// The pool is still missing when neither loading path ran for the current cache mode; it
		// is then built from whatever prefab is held.
		if (pool == null)
		{
			pool = new GoldDoublerPrefabComponentPool(GoldDoublerPrefab, Root);
		}
		GoldDoublerItemData cellData = new GoldDoublerItemData
		{
			Pool = pool,
			CellPivot = new Vector3(0.5f, 0.55f, 0f)
		};
		Table.SetCellData(0, 0, cellData);
	}

	public override string GetName()
	{
		return LanguageManager.Instance.Text[Sheet.Interface, 355];
	}

	public override void OnMenuEvent(MenuElement element, MenuEvent evt)
	{
		// Walking up the parents maps events from any control inside the panel back to the panel;
		// events from other elements are ignored.
		GoldDoublerItem goldDoublerItem = element.transform.GetComponentInParent<GoldDoublerItem>();
		if (goldDoublerItem != null)
		{
			if (element == goldDoublerItem.ClaimGoldButton)
			{
				if (evt.Type == MenuEventType.Special && evt.SpecialValue == 2)
				{
					goldDoublerItem.ClaimGold();
				}
			}
			else if (element == goldDoublerItem.RefreshButton)
			{
				if (evt.Type == MenuEventType.Special && evt.SpecialValue == 2)
				{
					goldDoublerItem.RefreshGoldDoubler();
				}
			}
			else if (element == goldDoublerItem.ClaimGoldDoublerButton)
			{
				if (evt.Type == MenuEventType.Special && evt.SpecialValue == 2)
				{
					goldDoublerItem.RefreshGoldDoubler();
				}
			}
			else if (element == goldDoublerItem.BuyGoldDoublerButton)
			{
				if (evt.Type == MenuEventType.Special && evt.SpecialValue == 2)
				{
					goldDoublerItem.BuyGoldDoubler();
				}
			}
			else if (element == goldDoublerItem.BuyUnlimitedButton && evt.Type == MenuEventType.Special && evt.SpecialValue == 2)
			{
				goldDoublerItem.BuyGoldDoublerUnlimited();
			}
			// The tap sound plays on release for every element in the panel, whichever branch
			// above matched.
			if (evt.Type == MenuEventType.Release)
			{
				SoundManager.Instance.PlaySfx("tap_universal_in2");
			}
		}
	}

	public override void AfterTranslation(Language language)
	{
		// Nothing is redone while the cell has no element yet.
		GoldDoublerItem goldDoublerItem = Table.GetCellElement(0, 0) as GoldDoublerItem;
		if (goldDoublerItem != null)
		{
			Table.ReinitializeElements();
			goldDoublerItem.AfterTranslation(language);
		}
	}

	public override void LoadResources()
	{
		if (EarthcoreOptimize.CachePlayerBarTabs == CacheMode.CacheWhenRequire)
		{
			GoldDoublerPrefab = DynamicAssetsManager.Instance.Assets["GoldDoublerTab"].Load<GameObject>("GoldDoubler");
			pool = new GoldDoublerPrefabComponentPool(GoldDoublerPrefab, Root);
		}
	}

	public override void ReleaseResources()
	{
		if (EarthcoreOptimize.CachePlayerBarTabs == CacheMode.CacheWhenRequire)
		{
			// The table is cleared first, so no displayed element still uses the pool or the asset
			// when they are unloaded.
			Table.Clear();
			pool.Clear();
			DynamicAssetsManager.Instance.Assets["GoldDoublerTab"].Unload("GoldDoubler");
		}
	}
}
