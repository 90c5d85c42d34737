using UnityEngine;

/*! \brief Language item for 2D Toolkit text.
 *  Still it uses the standard LanguageItem class to change language, but has the role of caching the tk2dTextMesh object.
 */
[RequireComponent(typeof(tk2dTextMesh))]
[AddComponentMenu("Tequila/Language/Language item for toolkit text")]
public class LanguageItem2dToolkit : LanguageItem
{
	private tk2dTextMesh text;
	
	public tk2dTextMesh Text
	{
		get
		{
			return text;
		}
	}
	
	protected override void SetText(string text)
	{
		this.text.text = text;
		// Commit applies the new text to the mesh; without it the assignment alone may not show on
		// screen.
		this.text.Commit();
	}

	protected override void DoInit()
	{
		// RequireComponent guarantees a tk2dTextMesh exists here, so SetText does no null check.
		text = GetComponent<tk2dTextMesh>();
	} 

	public bool ForceRecalculateBounds = false;
}
