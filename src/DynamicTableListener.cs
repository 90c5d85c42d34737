/*
 * Declares callbacks for observing a dynamic table: attaching and detaching; before and after
 * hooks around creating and releasing each element at a column and row; position changes;
 * horizontal and vertical scroll bars attached with their ranges or detached; press and release
 * positions; and the start, cancellation and finish of a timed move toward a target, with the
 * start also given the table's update delegate.
 */
using UnityEngine;

public interface DynamicTableListener
{
	void OnAttach(DynamicTable table);

	void OnDetach(DynamicTable table);

	void BeforeElementCreated(int columnIndex, int rowIndex, DynamicTableElementData elementData);

	void AfterElementCreated(int columnIndex, int rowIndex, DynamicTableElementData elementData, DynamicTableElement element);

	void BeforeElementReleased(int columnIndex, int rowIndex, DynamicTableElementData elementData, DynamicTableElement element);

	void AfterElementReleased(int columnIndex, int rowIndex, DynamicTableElementData elementData);

	void OnElementsManaged();

	void OnPositionChanged(bool changeAfterModifyTable, Vector2 oldPosition);

	void OnScrollBarXAttached(GameObject scroll, float minPositionX, float maxPositionX, float yPosition, float height);

	void OnScrollBarXDetached(GameObject scroll);

	void OnScrollBarYAttached(GameObject scroll, float minPositionY, float maxPositionY, float xPosition, float width);

	void OnScrollBarYDetached(GameObject scroll);

	void OnPressed(Vector3 position);

	void OnReleased(Vector3 position);

	void OnTargetStarted(Vector3 targetPosition, float targetTime, DynamicTable.UpdateTargetDelegate updateTarget);

	void OnTargetCancelled();

	void OnTargetFinished();
}
