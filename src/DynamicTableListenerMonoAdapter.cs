/*
 * Gives every DynamicTableListener callback an empty virtual body, so a component derived from
 * this class satisfies the interface while overriding only a few of them. The callbacks cover
 * attaching and detaching, the creation and release of each cell's element, position changes,
 * scroll bars, presses and a scroll toward a target.
 */
using UnityEngine;

/// <summary>
/// A DynamicTableListener that does nothing, as a script: put on the table's object, the table attaches it by
/// itself. Subclasses override the callbacks they need.
/// </summary>
public class DynamicTableListenerMonoAdapter : MonoBehaviour, DynamicTableListener
{
	public virtual void OnAttach(DynamicTable table) { }
	public virtual void OnDetach(DynamicTable table) { }
	/// <summary>
	/// The Before callbacks get no element argument; the After-created and Before-released
	/// callbacks do, so an override can reach the DynamicTableElement only from its creation until
	/// just before its release.
	/// </summary>
	public virtual void BeforeElementCreated(int columnIndex, int rowIndex, DynamicTableElementData elementData) { }
	public virtual void AfterElementCreated(int columnIndex, int rowIndex, DynamicTableElementData elementData, DynamicTableElement element) { }
	public virtual void BeforeElementReleased(int columnIndex, int rowIndex, DynamicTableElementData elementData, DynamicTableElement element) { }
	public virtual void AfterElementReleased(int columnIndex, int rowIndex, DynamicTableElementData elementData) { }
	public virtual void OnElementsManaged() { }
	/// <summary>
	/// An override gets the position before the change in oldPosition and a flag telling whether
	/// the change followed a change to the table.
	/// </summary>
	public virtual void OnPositionChanged(bool changeAfterModifyTable, Vector2 oldPosition) { }
	public virtual void OnScrollBarXAttached(GameObject scroll, float minPositionX, float maxPositionX, float yPosition, float height) { }
	public virtual void OnScrollBarXDetached(GameObject scroll) { }
	public virtual void OnScrollBarYAttached(GameObject scroll, float minPositionY, float maxPositionY, float xPosition, float width) { }
	public virtual void OnScrollBarYDetached(GameObject scroll) { }
	public virtual void OnPressed(Vector3 position) { }
	public virtual void OnReleased(Vector3 position) { }
	/// <summary>
	/// The base body ignores updateTarget; an override that wants to steer the running target has
	/// to keep this delegate itself.
	/// </summary>
	public virtual void OnTargetStarted(Vector3 targetPosition, float targetTime, DynamicTable.UpdateTargetDelegate updateTarget) { }
	public virtual void OnTargetCancelled() { }
	public virtual void OnTargetFinished() { }
}
