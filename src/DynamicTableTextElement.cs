/*
 * Pooled table cell that shows the text items for its data's current state. DoInitialize first
 * creates any missing TextMeshWrapper children, one per item ID. It then hides every child, shows
 * those of the current state, and sets their content, size, color and layer, wrapping and
 * anchoring each one. CreatePool activates an element when it is taken and reparents and
 * deactivates it when it is returned.
 */
using System.Collections.Generic;
using UnityEngine;

public class DynamicTableTextElement : DynamicTableElement 
{
	/// <summary>
	/// Children are cached by item ID and kept across pool reuse, so each ID's text object is made
	/// once per element. Its font and alignment are set only then.
	/// </summary>
	private Dictionary<string, TextMeshWrapper> 			texts = new Dictionary<string, TextMeshWrapper>();
		
	public DynamicTableTextData Data {
		get { return base.Data as DynamicTableTextData; }
	}
	
	static ActionDelegate<DynamicTableElement> itv;
	
	public static AbstractPool<DynamicTableElement> CreatePool(Transform parent)
	{
		AbstractPool<DynamicTableElement> result = new PoolAdapter<DynamicTableElement>(
				() => {
					
					DynamicTableTextElement go = new GameObject("TextElement").AddComponent<DynamicTableTextElement>();
					go.transform.parent = parent;
					
					return go;
				},
				(element) => {
					element.gameObject.SetActive(true);
				},
				(element) => {
					// A returned element goes back under the pool parent, even if a table had
					// moved it.
					element.transform.parent = parent;
					element.gameObject.SetActive(false);
				},
				null);

		return result;
	}
	
	protected override void DoInitialize (DynamicTableElementData data)
	{
		CreateInnerTexts();
		// Hiding every child first matters on reuse, because texts from an earlier data or state
		// would otherwise stay visible.
		UnactiveAllTexts();
		
		ActivateTexts();

		SetAllTextsContent();
	}
	
	void CreateInnerTexts()
	{
		// The Dictionary indexer throws KeyNotFoundException if State is not a key of Items.
		List<DynamicTableTextData.TextItem> list = Data.Items[Data.State];
		
		for (int i = 0; i < list.Count; i++) 
		{
			if(!texts.ContainsKey(list[i].ID))
				texts.Add(list[i].ID, CreateText(list[i]));
		}
	}
	
	void UnactiveAllTexts()
	{
		foreach (var item in texts) 
		{
			item.Value.gameObject.SetActive(false);
		}
	}
	
	void ActivateTexts()
	{
		List<DynamicTableTextData.TextItem> list = Data.Items[Data.State];
		
		for (int i = 0; i < list.Count; i++) 
		{
			texts[list[i].ID].gameObject.SetActive(true);
		}
	}
	
	void SetAllTextsContent()
	{
		List<DynamicTableTextData.TextItem> list = Data.Items[Data.State];
		
		for (int i = 0; i < list.Count; i++) 
		{
			DynamicTableTextData.TextItem item = list[i];
			
			TextMeshWrapper text = texts[list[i].ID];
			
			text.Text = Data.Texts.ContainsKey(item.ID) ? Data.Texts[item.ID] : string.Empty;
			text.ScreenCharacterSize = item.CharaterSize;
			text.Color = item.TextColor;
			
			text.gameObject.layer = LayerMask.NameToLayer(item.Layer);
			
			// Only a positive MaxWidth wraps, so the default of -1 skips this step.
			if(item.MaxWidth > 0)
			{
				TextHelper.WrapLines(text, item.MaxWidth, 25, 0.25f);
			}
			
			// The text is anchored only when the element belongs to a table. The background area
			// is the override size, or the cell size, centered on this element's position.
			if(Table != null)
			{
				Vector2 backgroundSize = Data.ReplaceBackgroundSize != null ? Data.ReplaceBackgroundSize(Table, ColumnIndex, RowIndex) : Table.GetCellSize(ColumnIndex, RowIndex);
				
				PositionHelper.AdjustElement(text.gameObject, item.TextAnchor, PositionHelper.GetSizeFromBounds, PositionHelper.GetCenterFromBounds,
								text.gameObject, item.BackgroundAnchor, ( o ) => backgroundSize, ( o ) => transform.position, PositionHelper.Move, Axis.X, Axis.Y);	
			}
		}
	}
	
	TextMeshWrapper CreateText(DynamicTableTextData.TextItem item)
	{
		GameObject go = new GameObject("text_" + item.ID);
		TextMeshWrapper tw = go.AddComponent<TextMeshWrapper>();
		
		TextMesh component = tw.GetComponent<TextMesh>();
		component.font = item.TextFont;
		component.alignment = item.Aligment;
		component.anchor = TextAnchor.MiddleCenter;
	
		tw.FontSize = 1;
		// The renderer takes the font's own material so the glyphs draw with that font's texture.
		tw.GetComponent<Renderer>().material = item.TextFont.material;
		go.transform.parent = transform;
		go.transform.localPosition = Vector3.zero;
		
		return tw;
	}
}
