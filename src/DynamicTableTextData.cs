/*
 * Describes the content of a text cell. Items maps a state name to the text items shown in that
 * state, and Texts maps an item ID to its string. The element reads only Items[State] and looks up
 * each item's string by its ID. CreateOneTextData builds the common case of one item, "main",
 * under the state "normal".
 */
using UnityEngine;
using System.Collections.Generic;


public class DynamicTableTextData : DynamicTableElementData
{
	/// <summary>
	/// When set, the element uses this result instead of the table's cell size as the area its
	/// texts are anchored in.
	/// </summary>
	public delegate Vector2 GetBackgroundSize( DynamicTable table, int columnIndex, int rowIndex);

	public class TextItem
	{
		public string 			ID = string.Empty;
		public Font		 		TextFont;
		public TextAlignment	Aligment = TextAlignment.Center;
		public float			CharaterSize;
		/// <summary>
		/// The default of -1 turns wrapping off, since the element wraps only when this is above
		/// zero.
		/// </summary>
		public float			MaxWidth = -1;
		
		public Vector3			TextAnchor;
		public Vector3			BackgroundAnchor;
		
		public Color			TextColor;
		public string			Layer;

		public TextItem(string id, Font textFont, float characterSize, Vector3 textAnchor, Vector3 backgroundAnchor, Color textColor, string layer = "Menu")
		{
			ID = id;
			TextAnchor = textAnchor;
			CharaterSize = 	characterSize;
			BackgroundAnchor = backgroundAnchor;
			TextFont = textFont;
			TextColor = textColor;
			Layer = layer;
		}
	}
	
	public GetBackgroundSize ReplaceBackgroundSize;
	
	/// <summary>
	/// The element indexes this with State, so State must always be one of its keys.
	/// </summary>
	public Dictionary<string, List<TextItem>> 	Items = new Dictionary<string, List<TextItem>>();
	public string 								State = string.Empty;
	/// <summary>
	/// An item ID with no entry here gets an empty string.
	/// </summary>
	public Dictionary<string, string> 			Texts = new Dictionary<string, string>();

	public static DynamicTableTextData CreateOneTextData(AbstractPool<DynamicTableElement> pool, Font font, string content, ActionDelegate<TextItem> prepareItem)
	{
		DynamicTableTextData data = new DynamicTableTextData();
		
		List<TextItem> items = new List<TextItem>();
		
		TextItem mainTextItem = new TextItem("main", font, 1, PositionHelper.Center, PositionHelper.Center, Color.white, "Menu");
		
		if(prepareItem != null)
		{
			// Runs before the item is stored, so the caller can change the defaults: size 1,
			// centered anchors, white, layer "Menu".
			prepareItem(mainTextItem);
		}
		
		items.Add(mainTextItem);
		
		// The item ID "main" must match the Texts key added below, or the item shows empty.
		data.Items.Add("normal", items);
		
		data.State = "normal";
		
		data.Pool = pool;
		data.Texts.Add("main", content);
		
		return data;
	}
}
