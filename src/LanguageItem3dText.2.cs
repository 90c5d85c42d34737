using UnityEngine;

/*! \brief Language item for 3d Text.
 *  Caches the TextMesh component
 */
[AddComponentMenu("Tequila/Language/Language item for 3D text")]
public class LanguageItem3dText : LanguageItem
{
	private TextMesh text;
	
	public TextMesh Text
	{
		get
		{
			return text;
		}
	}
	
	protected override void DoInit()
	{
		text = GetComponent<TextMesh>();
	}
	
	protected override void SetText(string text)
	{
		// No RequireComponent on this class, so TextMesh may be absent; text updates are then
		// skipped.
		if(this.text != null)
		{
			this.text.text = text;
		}
	}
}
