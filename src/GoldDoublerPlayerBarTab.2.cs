/*
 * Shows a single gold doubler item in a player-bar tab and sends its button presses to that item.
 * The prefab and its element pool are created either once in Initialize or in each LoadResources
 * call, depending on the player-bar cache mode. ReleaseResources undoes this only in the on-demand
 * mode. LoadContent places the item in a one-cell table, and the cell data carries the pool.
 * OnMenuEvent finds the item above the pressed element and calls the action that matches the
 * button.
 */
using System;
using UnityEngine;

public class GoldDoublerPlayerBarTab : PlayerBarTab
{
	public class GoldDoublerItemData : DynamicTableElementData
	{
	}

	public class GoldDoublerPrefabComponentPool : PrefabComponentPool<DynamicTableElement>
	{
		public GoldDoublerPrefabComponentPool(GameObject original, Transform root) : base(original, root)
		{
		}

		/// <summary>
		/// The base pool instantiates the prefab. The element is then activated and initialized
		/// before the table receives it. The as-cast result is used directly, so the prefab is
		/// expected to carry a GoldDoublerItem.
		/// </summary>
		protected override DynamicTableElement CreateElement()
		{
			GoldDoublerItem goldDoublerItem = base.CreateElement() as GoldDoublerItem;
			goldDoublerItem.gameObject.SetActive(value: true);
			goldDoublerItem.Initialize();
			return goldDoublerItem;
		}
	}

	public float minimalYReaction;

	public float maximalYReaction;

	private float pressedLastY = -999f;

	private GameObject GoldDoublerPrefab;

	public Transform Root;

	public GoldDoublerPrefabComponentPool pool;

	public override void Initialize()
	{
		if (EarthcoreOptimize.CachePlayerBarTabs == CacheMode.CacheOnStart)
		{
			GoldDoublerPrefab = DynamicAssetsManager.Instance.Assets["GoldDoublerTab"].Load<GameObject>("GoldDoubler");
			pool = new GoldDoublerPrefabComponentPool(GoldDoublerPrefab, Root);
		}
	}

	public override void LoadContent(object paramater)
	{
		// A 1x1 grid sized to the visible area makes the one item fill the whole table.
		base.Table.InitializeRegularGrid(1, 1, base.Table.VisiblePartWidth, base.Table.VisiblePartHeight);
		// An existing pool is kept, and a new one is made only if neither Initialize nor
		// LoadResources created it.
		pool = pool ?? new GoldDoublerPrefabComponentPool(GoldDoublerPrefab, Root);
		GoldDoublerItemData dynamicTableElementData = new GoldDoublerItemData
		{
			Pool = pool,
			CellPivot = new Vector3(0.5f, 0.55f, 0f)
		};
		base.Table.SetCellData(0, 0, dynamicTableElementData);
	}

	public override string GetName()
	{
		return LanguageManager.Instance.Text[Sheet.Interface, 355];
	}

	public override void OnMenuEvent(MenuElement element, MenuEvent evt)
	{
		GoldDoublerItem componentInParent = element.transform.GetComponentInParent<GoldDoublerItem>();
		if (componentInParent != null)
		{
			// Each button acts only on a Special event with value 2. Both the refresh button and
			// the claim-doubler button call RefreshGoldDoubler.
			if (element == componentInParent.ClaimGoldButton && evt.Type == MenuEventType.Special && evt.SpecialValue == 2)
			{
				componentInParent.ClaimGold();
			}
			else if (element == componentInParent.RefreshButton && evt.Type == MenuEventType.Special && evt.SpecialValue == 2)
			{
				componentInParent.RefreshGoldDoubler();
			}
			else if (element == componentInParent.ClaimGoldDoublerButton && evt.Type == MenuEventType.Special && evt.SpecialValue == 2)
			{
				componentInParent.RefreshGoldDoubler();
			}
			else if (element == componentInParent.BuyGoldDoublerButton && evt.Type == MenuEventType.Special && evt.SpecialValue == 2)
			{
				componentInParent.BuyGoldDoubler();
			}
			else if (element == componentInParent.BuyUnlimitedButton && evt.Type == MenuEventType.Special && evt.SpecialValue == 2)
			{
				componentInParent.BuyGoldDoublerUnlimited();
			}
			// The tap sound plays on any button click inside the item, whichever branch above
			// matched.
			if (evt.Type == MenuEventType.ButtonClick)
			{
				SoundManager.Instance.PlaySfx("tap_universal_in2");
			}
		}
	}

	public override void AfterTranslation(Language language)
	{
		// The elements are reinitialized and retranslated only when cell 0,0 holds a
		// GoldDoublerItem.
		GoldDoublerItem goldDoublerItem = base.Table.GetCellElement(0, 0) as GoldDoublerItem;
		if (goldDoublerItem != null)
		{
			base.Table.ReinitializeElements();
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
		// In cache-on-start mode the pool and prefab stay loaded. Otherwise the table is cleared,
		// then the pool, and then the asset is unloaded.
		if (EarthcoreOptimize.CachePlayerBarTabs == CacheMode.CacheWhenRequire)
		{
			base.Table.Clear();
			pool.Clear();
			DynamicAssetsManager.Instance.Assets["GoldDoublerTab"].Unload("GoldDoubler");
		}
	}
}
