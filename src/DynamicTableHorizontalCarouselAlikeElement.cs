using UnityEngine;

/// <summary>
/// A cell of a table styled by DynamicTableHorizontalCarouselAlikeBehaviour: the behaviour scales
/// ResizableObject (the element itself when none is set).
/// </summary>
public class DynamicTableHorizontalCarouselAlikeElement : DynamicTableElement
{
	public Transform ResizableObject;
}
