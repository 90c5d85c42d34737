/*
 * Shows localized text on the required 2D Toolkit text mesh, which DoInit fetches once.
 */
using UnityEngine;

[AddComponentMenu("Tequila/Language/Language item for toolkit text")]
[RequireComponent(typeof(tk2dTextMesh))]
public class LanguageItem2dToolkit: LanguageItem
{
	private tk2dTextMesh text;
	public bool ForceRecalculateBounds = false;
	
	public tk2dTextMesh Text
	{
		get{return text;}
	}
	
	protected override void SetText (string text)
	{
		this.text.text = text;
		// Commit rebuilds the mesh so the new string actually appears.
		this.text.Commit();
	}
	
	protected override void DoInit ()
	{
		text = GetComponent<tk2dTextMesh>();
	}
}
