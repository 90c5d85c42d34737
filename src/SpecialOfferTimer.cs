/*
 * Drives an animated countdown banner attached under a parent object. SetUpElement stores the
 * parent and the target time, sizes the background and dividers, and hides the background and the
 * fill. AnimateShow later activates them, calls SetTexts to create the timer and lay out the
 * label, slides the background down with an eased transform, and registers UpdateProgress with the
 * timer. UpdateProgress and SetAnimationFillObject turn the offer's remaining-time fraction into
 * the width of a red fill anchored at the background's right edge. That width uses animStepOneEnd
 * and maximumSizeOfGrid, which SetTexts computes, so SetTexts must run before any fill update.
 */
using UnityEngine;

public class SpecialOfferTimer : MonoBehaviour
{
	public TextMeshWrapper text;
	public TimerComponent timer;
	public GameObject Background;
	public GameObject textParent;
	private Vector3 positionToAnimate;
	private GameObject topElement;

	public tk2dSprite divider_still;
	public tk2dSprite divider_move;

	public GameObject redLabel;
	public TextMeshWrapper redLabelText;

	/// <summary>
	/// Expiration time kept from SetUpElement until AnimateShow passes it to SetTexts.
	/// </summary>
	private System.DateTime timeToSet;

	public GameObject animatedFill;

	/// <summary>
	/// Width to the right of the fixed divider, as a fraction of the background width. AnimateShow
	/// centers the timer and the moving divider in that strip at x = 1 - procentageLeft/2, so 0.3
	/// gives 0.85.
	/// </summary>
	private float procentageLeft;
	private float sizeLeft;
	

	/// <summary>
	/// Remaining-time fraction below which only the fill's second column grows; at or above it the
	/// first column grows instead.
	/// </summary>
	private float animStepOneEnd;
	private float maximumSizeOfGrid;

	

	public void SetUpElement(GameObject parent,System.DateTime timerTime)
	{
		transform.parent = parent.transform;
		topElement = parent;

		transform.localPosition = Vector3.zero;
		text.transform.localPosition = Vector3.zero;
		transform.localScale = Vector3.one;

		// divider_still takes divider_move's local position, and both get z -0.05.
		Transform move = divider_still.transform;
		Vector3 targetPos = divider_move.transform.localPosition.getWithZ(-0.05f);
		divider_move.transform.localPosition = targetPos;
		move.localPosition = targetPos;

		timeToSet = timerTime;

		// The background sprite is stretched 10% vertically before it is fitted to 0.9 of the
		// parent's width.
		Background.GetComponent<tk2dSprite> ().scale = new Vector3 (1f, 1.1f, 1f);

		Background.gameObject.AdjustSizePerserveAspect (parent, Axis.X, 0.9f);

		divider_still.gameObject.AdjustSizePerserveAspect (Background, Axis.Y, 0.8f);
		divider_move.gameObject.AdjustSizePerserveAspect (Background, Axis.Y, 0.8f);


		Background.gameObject.AdjustElement (PositionHelper.Top, topElement, new Vector3( 0.45f, 0.15f, 0f), PositionHelper.PositionTokens.X, PositionHelper.PositionTokens.Y);
		positionToAnimate = Background.transform.position;


	
		Background.gameObject.AdjustElement (PositionHelper.Center, topElement, new Vector3( 0.45f, 0.5f, 0f), PositionHelper.PositionTokens.X, PositionHelper.PositionTokens.Y);


		// Parenting the fill to the background makes it follow the slide-in movement.
		animatedFill.transform.parent = Background.transform;


		// Both stay hidden until AnimateShow activates them.
		Background.SetActive(false);
		animatedFill.SetActive (false);

	}


	/// <summary>
	/// Puts the background back at the centered rest position it has before the slide and pushes it
	/// back to z 0.5.
	/// </summary>
	public void Hide()
	{
		Background.gameObject.AdjustElement (PositionHelper.Center, topElement, new Vector3( 0.45f, 0.5f, 0f), PositionHelper.PositionTokens.X, PositionHelper.PositionTokens.Y);

		Background.transform.localPosition = Background.transform.localPosition.getWithZ (0.5f);
	}

	void SetTexts(System.DateTime time)
	{
		text.ScreenCharacterSize = ConvertHelper.LerpBetween(1.8f,2f,ConvertHelper.AspectRatio.ar3_4,ConvertHelper.AspectRatio.ar9_16);
		text.DefinedColor =  TextMeshWrapper.ColorTable.Brown;

		// The timer is created only once; later calls reuse it and just reparent it under the
		// background.
		if (timer == null) {
			timer = TimerComponent.Create (null, ConvertHelper.LerpBetween (2.1f, 2.3f, ConvertHelper.AspectRatio.ar3_4, ConvertHelper.AspectRatio.ar9_16), time);
		}
		timer.transform.parent = Background.transform;

		timer.transform.localPosition =  timer.transform.localPosition.getWithZ (-0.01f);

		redLabelText.ScreenCharacterSize = 1.45f;

		redLabelText.DefinedColor = TextMeshWrapper.ColorTable.Light;


		text.Text = LanguageManager.Instance.Text[Sheet.Currency, 23];
		redLabelText.Text = LanguageManager.Instance.Text[Sheet.Currency, 22];


		redLabel.GetComponent<GridTextureAutoSize>().Refit();

		redLabel.AdjustElement (new Vector3(0, 0.5f), Background, new Vector3(0.2f,0.5f), PositionHelper.PositionTokens.X, PositionHelper.PositionTokens.Y);

		text.gameObject.AdjustElement (new Vector3(0f, 0.5f),redLabel, new Vector3(1f,0.5f), PositionHelper.PositionTokens.X, PositionHelper.PositionTokens.Y);

		// Shifts the label right by four divider widths.
		text.transform.localPosition = text.transform.localPosition.addToX (divider_still.gameObject.GetSize ().x * 4f);
		

		divider_still.gameObject.AdjustElement (new Vector2(0.0f, 0.5f), text.gameObject, new Vector2(1f,0.5f), PositionHelper.PositionTokens.Y);
		divider_still.gameObject.AdjustElement (new Vector2(0.5f, 0.5f), topElement.GetComponent<AvatarPartBar>().CurrencyDivider.gameObject, new Vector2(0.5f,0.5f), PositionHelper.PositionTokens.X);


		// The divider's final local x is 2.72, and the measurements below use this position.
		divider_still.transform.localPosition = divider_still.transform.localPosition.getWithX ( 2.72f);

	


		// sizeLeft is the world distance from the divider's right edge to the background's right
		// edge; procentageLeft divides it by the background's full width.
		sizeLeft = Vector3.Distance( divider_still.gameObject.GetPosition (new Vector2 (1, 0.5f)), Background.GetPosition (new Vector2 (1, 0.5f)));
		procentageLeft = sizeLeft / Vector3.Distance( Background.GetPosition (new Vector2 (0, 0.5f)), Background.GetPosition (new Vector2 (1, 0.5f)));

		animatedFill.GetComponent<GridTexture> ().ColumnWidths [0] = 0;
		animatedFill.GetComponent<GridTexture> ().ColumnWidths [1] = 0.25f;

		animatedFill.GetComponent<GridTexture> ().Recreate ();

		float sizeOfTexture = animatedFill.GetSize ().x;

		// With column widths 0 and 0.25 the fill measures sizeOfTexture, which turns sizeLeft into
		// grid units. For example, sizeOfTexture 0.5 and sizeLeft 2 give widthOfFillOnSizeLeft 1,
		// animStepOneEnd 0.25 and maximumSizeOfGrid 0.75. At full width the two columns then add
		// up to exactly the strip.
		float widthOfFillOnSizeLeft = sizeLeft*( 0.25f / sizeOfTexture);
		
		animStepOneEnd = (0.25f/widthOfFillOnSizeLeft);
		maximumSizeOfGrid = widthOfFillOnSizeLeft - 0.25f;

		animatedFill.gameObject.AdjustSize (Background, new Vector2 (0, 1f), Axis.Y);
		animatedFill.AdjustElement (new Vector2(1f, 0),Background, new Vector2(1f,0), PositionHelper.PositionTokens.X, PositionHelper.PositionTokens.Y);
		animatedFill.transform.localPosition = animatedFill.transform.localPosition.getWithZ (-0.05f);


		divider_still.transform.parent.parent = Background.transform;
		divider_still.transform.parent.localPosition = divider_still.transform.parent.localPosition.getWithYZ ( 0f,-0.01f);

		redLabelText.transform.parent = redLabel.transform;
		redLabelText.transform.localPosition = Vector3.zero;

		// textParent is detached while AdjustButton places it and is then returned to its previous
		// parent.
		Transform old = textParent.transform.parent;

		textParent.transform.parent = null;

		textParent.AdjustButton (PositionHelper.Center, Background, new Vector3(0.05f,0.5f), PositionHelper.PositionTokens.X);

		textParent.transform.parent = old;

		// With an empty red-label text the label is hidden and the main text is recentered at x
		// 0.41.
		if (redLabelText.Text.Length == 0) {
			redLabel.SetActive (false);
			text.gameObject.AdjustElement (PositionHelper.Center, Background, new Vector3 (0.41f, 0.5f), PositionHelper.PositionTokens.X);
		}

	}

	public void AnimateShow()
	{
		// The background is activated before SetTexts, which measures it and creates the timer
		// that is used below.
		Background.SetActive (true);
		SetTexts (timeToSet);
		Background.gameObject.AdjustElement (PositionHelper.Center, topElement, new Vector3( 0.45f, 0.5f, 0f), PositionHelper.PositionTokens.X, PositionHelper.PositionTokens.Y);
		timer.gameObject.AdjustElement (new Vector2(0.5f, 0.5f), Background, new Vector2(1f - procentageLeft/2f,ConvertHelper.LerpBetween(0.85f,0.79f,ConvertHelper.AspectRatio.ar3_4,ConvertHelper.AspectRatio.ar9_16)), PositionHelper.PositionTokens.X, PositionHelper.PositionTokens.Y);
		divider_move.gameObject.AdjustElement (new Vector2(0.5f, 0.5f), Background, new Vector2(1f - procentageLeft/2f, 0.5f), PositionHelper.PositionTokens.X, PositionHelper.PositionTokens.Y);

		BezierIntepolation2D bezier = new BezierIntepolation2D(new Vector2(0,0f),new Vector2(0,0.6f),new Vector2(0.8f,1.2f),new Vector2(1f,1f));

		Background.transform.localPosition = Background.transform.localPosition.getWithZ (0.1f);
		// The slide target lies 1.1 background heights below the current position, and the y value
		// of the Bezier curve eases the move.
		positionToAnimate = Background.transform.position.addToY (-Background.GetSize ().y * 1.1f);

		ST.LinearPositionTransformParam zoomLinear = new ST.LinearPositionTransformParam (positionToAnimate, 0.2f, false, (t)=>{return bezier.GetValue(t).y;});


		animatedFill.SetActive (true);

		animatedFill.GetComponent<Renderer> ().material.color = new Color (1, 0, 0, 0.65f);
		// Starting at 0 takes the lower branch of SetAnimationFillObject, which gives both columns
		// width 0 and sets UVx[1] to 1.
		SetAnimationFillObject (0f,animStepOneEnd);

		ST.TransformManager.Instance.AddTransform(Background,zoomLinear);
			
		// The touch area spans the background's width and 1.55 times its height, offset downward
		// by 0.2755 of its height.
		Background.GetComponent<ProcedurallyAnimatedButton>().TouchBoxWidth = Background.GetSize().x;
		Background.GetComponent<ProcedurallyAnimatedButton>().TouchBoxHeight = Background.GetSize().y * 1.55f;		
		Background.GetComponent<ProcedurallyAnimatedButton>().TouchBoxY = -Background.GetSize().y * 0.2755f;

		// From here on the timer calls UpdateProgress, which redraws the fill from the offer's
		// remaining time.
		timer.AddDelegate(UpdateProgress);
		
	}


	public void UpdateProgress()
	{	
		float howMutch = UserInterface.CurrentUser.starterOffer.TimePercentageRemaining();

	
		SetAnimationFillObject (howMutch, animStepOneEnd);

	}

	/// <summary>
	/// Below partOneEnd the second column grows from 0 to 0.25 while UVx[1] moves from 1 to 0.9;
	/// partOneEnd 0.4 and howMutch 0.2 give width 0.125 and UVx 0.95. At or above it the second
	/// column stays at 0.25 and the first grows until howMutch 1 reaches maximumSizeOfGrid; with
	/// partOneEnd 0.4 and howMutch 0.7, localHowMuch 0.3 over localRemainder 0.6 gives half the
	/// maximum.
	/// </summary>
	void SetAnimationFillObject(float howMutch, float partOneEnd)
	{		
		if (howMutch >= partOneEnd) {
			
			float localRemainder = 1f - partOneEnd;
			float localHowMuch = howMutch - partOneEnd;

			animatedFill.GetComponent<GridTexture> ().ColumnWidths [0] = Mathf.Lerp (0, maximumSizeOfGrid * (1f/localRemainder), localHowMuch);
			animatedFill.GetComponent<GridTexture> ().ColumnWidths [1] = 0.25f;

			animatedFill.GetComponent<GridTexture> ().UVx [1] = 0.9f;


		} else {
			animatedFill.GetComponent<GridTexture> ().ColumnWidths [0] = 0;
			animatedFill.GetComponent<GridTexture> ().ColumnWidths [1] = Mathf.Lerp( 0, 0.25f, howMutch / partOneEnd);

			animatedFill.GetComponent<GridTexture> ().UVx [1] = Mathf.Lerp( 1f, 0.9f, howMutch / partOneEnd);
		}

		// After the rebuild, the fill is refit to the background's height, anchored to its
		// bottom-right corner and brought forward to z -0.05, and the moving divider then follows
		// the fill's left edge.
		animatedFill.GetComponent<GridTexture> ().Recreate ();
		animatedFill.gameObject.AdjustSize (Background, new Vector2 (0, 1f), Axis.Y);
		animatedFill.AdjustElement (new Vector2(1f, 0),Background, new Vector2(1f,0), PositionHelper.PositionTokens.X, PositionHelper.PositionTokens.Y);
		animatedFill.transform.localPosition = animatedFill.transform.localPosition.getWithZ (-0.05f);

		divider_move.gameObject.AdjustElement (new Vector2(1, 0),animatedFill, new Vector2(0f,0.15f), PositionHelper.PositionTokens.X, PositionHelper.PositionTokens.Y);
	}
}
