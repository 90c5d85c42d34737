/*
 * An award extra that shows a number beside a sprite, plus an optional badge with special text.
 * FitToBox lays out the sprite, the text and the whole object against a reference object, SetText
 * fills in the number, and SetSpecial shows or hides the badge. SetSpecial sizes its text from the
 * main text's size, so SetText should run first.
 */
using UnityEngine;

public class SimpleTextExtra : AwardExtraContent {

	
	public TextMeshWrapper Text;
	public tk2dSprite Sprite;
	
	
	[ SerializeField ]
	private GameObject SpecialBadge ;
	[ SerializeField ]
	private TextMeshWrapper SpecialText;

	public override void FitToBox(GameObject referenceObject) 
	{
		transform.parent = referenceObject.transform.parent;

		// The badge is hidden during layout so AdjustCompound measures the object without it; its
		// earlier active state is then restored and it is placed at y 0.72 of the reference.
		bool oldState = SpecialBadge.activeSelf;

		SpecialBadge.SetActive (false);

		Sprite.gameObject.AdjustElement (PositionHelper.Center, referenceObject, PositionHelper.Center, PositionHelper.PositionTokens.X, PositionHelper.PositionTokens.Y);

		Text.gameObject.AdjustElement(PositionHelper.Left, Sprite.gameObject, new Vector3(1.5f,0.5f,0f), PositionHelper.PositionTokens.X, PositionHelper.PositionTokens.Y);
		gameObject.AdjustCompound (PositionHelper.Center,referenceObject, new Vector3( 0.5f,0.83f,1f), PositionHelper.PositionTokens.X, PositionHelper.PositionTokens.Y);

		SpecialBadge.SetActive (oldState);

		SpecialBadge.AdjustElement (PositionHelper.Center, referenceObject, new Vector3( 0.5f,0.72f,1), PositionHelper.PositionTokens.X, PositionHelper.PositionTokens.Y);

	}
	
	public override void SetText(int textID, float charSize, TextMeshWrapper.ColorTable color)
	{
		Text.ScreenCharacterSize = charSize;
		Text.Text = textID.ToString();
		Text.DefinedColor = color;
	}

	public void SetSpecial(string specialText) {
		
		// Any text other than string.Empty turns the badge on; its text is 0.8 of the main size,
		// so 2.5 becomes 2.0.
		SpecialBadge.SetActive (specialText != string.Empty);
		
		if (SpecialBadge.activeSelf) {
			SpecialText.Text = specialText;
			SpecialText.ScreenCharacterSize = Text.ScreenCharacterSize * 0.8f;
			SpecialText.DefinedColor = TextMeshWrapper.ColorTable.Light;
			
			SpecialBadge.GetComponent<GridTextureAutoSize>().Refit();
		}
	}

}
