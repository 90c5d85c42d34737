/*
 * Table cell that shows one tk2d sprite, sized to fit its column's width or its row's height.
 * Pooled objects carry the element and a tk2dSprite. A returned object is only reparented to root
 * and is never deactivated. DoInitialize sets the sprite, resets its scale and fits it, then sets
 * its layer.
 */
using UnityEngine;

public class tk2dDynamicTableElementData : DynamicTableElementData
{
	public enum SizeMode {FillWidth, FillHeight}
	
	public tk2dSpriteCollectionData		Atlas;
	public string						SpriteName;
	
	public tk2dDynamicTableElementData.SizeMode				SizePolicy;
	
	/// <summary>
	/// Scales the fitted size, e.g. 0.5 with a 200-wide column passes 100 to AdjustWidth.
	/// </summary>
	public float						SizeFactor = 1;
	public string 						Layer;
}

public class tk2dDynamicTableElement : DynamicTableElement 
{
    public tk2dSprite Sprite;
    public tk2dDynamicTableElementData Data
    {
        get { return base.Data as tk2dDynamicTableElementData; }
    }
	
	public static AbstractPool<DynamicTableElement> GetPool(Transform root)
    {
		AbstractPool<DynamicTableElement> result = new PoolAdapter<DynamicTableElement>( () => {
			GameObject go = new GameObject("tk2d_sprite");
			tk2dDynamicTableElement element = go.AddComponent<tk2dDynamicTableElement>();
	        element.Sprite = go.AddComponent<tk2dSprite>();
			go.transform.parent = root;
			
			return element;
		},
		null, 						
		(element) => {
			element.transform.parent = root;
		},
		null);
		
        return result;
    }
	
	protected override void DoInitialize (DynamicTableElementData data)
	{
		// Without an atlas, only the sprite name is passed to SetSprite.
		if(Data.Atlas == null)
		{
			Sprite.SetSprite(Data.SpriteName);
		}
		else
		{
			Sprite.SetSprite(Data.Atlas, Data.SpriteName);
		}
		
		if(Data.SizePolicy == tk2dDynamicTableElementData.SizeMode.FillWidth)
		{
			// The scale is reset first, so each reuse starts from one and not from the scale an
			// earlier cell left.
			Sprite.transform.localScale = Vector3.one;
			// Table is used here without a null check, so the element must belong to a table.
			PositionHelper.AdjustWidth(Sprite.gameObject, Data.SizeFactor * Table.GetColumnData(ColumnIndex).Width );
			
		}
		if(Data.SizePolicy == tk2dDynamicTableElementData.SizeMode.FillHeight)
		{
			Sprite.transform.localScale = Vector3.one;
			PositionHelper.AdjustHeight(Sprite.gameObject, Data.SizeFactor * Table.GetRowData(RowIndex).Height );
		}
		// A null Layer leaves the layer as it was, so a reused sprite keeps its last layer.
		if(Data.Layer != null)
		{
			Sprite.gameObject.layer = LayerMask.NameToLayer(Data.Layer);
		}
	}
}
