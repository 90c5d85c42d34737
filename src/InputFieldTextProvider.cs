/*
 * Base type for input-field text. Subclasses wrap lines, move and hide text, or end it with dots
 * for a given line length.
 */
using UnityEngine;

public abstract class InputFieldTextProvider : MonoBehaviour 
{
	public abstract void wrapLines(float maxLineLength, int maxTextLines, float wordWrapLimit);
	
	public abstract void moveAndHide(float maxLineLength);

	public abstract void EndWithDotsIfNeeded(float maxLineLength);
	
	public virtual string Text {
		get;
		set;
	}
}
