/*
 * Shows localized text on a Unity TextMesh, which DoInit looks up.
 */
using UnityEngine;

[AddComponentMenu("Tequila/Language/Language item for 3D text")]
public class LanguageItem3dText : LanguageItem
{
	private TextMesh text;
	
	public TextMesh Text
	{
		get{return text;}
	}
	
	protected override void DoInit ()
	{
		text = GetComponent<TextMesh>();
	}
	
	protected override void SetText (string text)
	{
		// Nothing requires a TextMesh, so without one the text is quietly dropped.
		if(this.text != null)
		{
			this.text.text = text;
		}
	}
}
