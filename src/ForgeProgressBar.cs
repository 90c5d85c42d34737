/*
 * Drives a forging progress bar with three dots and texts: the left dot shows the forge price, the
 * center shows the melt total, and the right shows the amount to melt. Initialize must run first,
 * because it creates a particle group under each dot and gives the bar its eight color stops.
 * FitToResolution then sizes and places the bar, dots, texts, icons and background against a given
 * background and the menu camera. UpdateState and AnimateUpdateState apply the same color rules
 * and differ only in whether texts and bar colors change at once or animate over about half a
 * second.
 */
using UnityEngine;

public class ForgeProgressBar : MonoBehaviour
{
	public AnimatedColorizedBar Bar;
	public ParticleGroup[] DotsParticle;
	public tk2dSprite[] Dots;
	public TextMeshWrapper ForgingText;
	public TextMeshWrapper MeltingText;
	public TextMeshWrapper[] BottomTexts;
	public tk2dSprite[] BottomIcons;
	public tk2dSprite[] BackgroundParts;

	/// <summary>
	/// The last values written to the bottom texts; AnimateUpdateBottomTexts measures from these
	/// how far each number has to count, and both text updates overwrite them.
	/// </summary>
	private int forgePriceValue;
	private int toMeltValue;
	private int toMeltSumValue;
	private int bottomTextsAnimationId;

	private readonly Color FinishedColor = new Color(255.0f / 255.0f, 154.0f / 255.0f, 4.0f / 255.0f, 0.6f);
	private readonly Color NotFinishedColor = new Color(0.0f, 134.0f/255.0f, 94.0f/255.0f, 0.6f);
	/// <summary>
	/// This has the same RGB as FinishedColor with zero alpha, so a bar fading between the two
	/// changes only its opacity.
	/// </summary>
	private readonly Color TransparentColor = new Color(255.0f / 255.0f, 154.0f/255.0f, 4.0f/255.0f, 0.0f/255.0f);

	private float DotSize { get { return ConvertHelper.LerpBetween(0.04188f, 0.04188f, ConvertHelper.AspectRatio.ar3_4, ConvertHelper.AspectRatio.ar9_16); } }
	private float TopTextSize { get { return 2.0f; } }
	private float BottomTextSize { get { return 2.9f;  } }
	/// <summary>
	/// These gaps scale with the menu camera's visible height, so spacing keeps its proportion at
	/// any resolution.
	/// </summary>
	private float DistanceTopTextToLine { get { return 0.019f * PositionHelper.GetSize(MainMenuManager.Instance.MenuCamera).y; } }
	private float DistanceBottomTextToLine { get { return 0.032f * PositionHelper.GetSize(MainMenuManager.Instance.MenuCamera).y; } }
	private float CenterElementScaleFactor { get { return 1.35f; } }
	private float BottomIconSize { get { return 0.04f; } }
	private float DistanceTextToIcon { get { return 0.005f * PositionHelper.GetSize(MainMenuManager.Instance.MenuCamera).y; } }
	
	public void Initialize()
	{
		forgePriceValue = toMeltValue = toMeltSumValue = 0;

		// The array is rebuilt with exactly three entries, so Dots must hold at least three
		// sprites.
		DotsParticle = new ParticleGroup[3];

		for(int dotIndex = 0; dotIndex < 3; dotIndex++)
		{
			DotsParticle[dotIndex] = Instantiate(ParticleManager.Instance.FusionProgressDot).GetComponent<ParticleGroup>();
			DotsParticle[dotIndex].transform.parent = Dots[dotIndex].transform;
			DotsParticle[dotIndex].transform.localPosition = new Vector3(0, 0, -0.2f);
			DotsParticle[dotIndex].SetLayer("Menu");

			foreach(var particle in DotsParticle[dotIndex].Particles)
			{
				if (particle != null)
				{
					particle.startSize = 0.22f;
				}
			}
		}

		// Stops 0–2 (0 to 0.43) form the left section, 3–4 (0.475 to 0.525) the center and 5–7
		// (0.57 to 1.0) the right; GetTargetColors colors them by these groups.
		Bar.Points = new float[]{0.0f, 0.05f, 0.43f, 0.475f, 0.525f, 0.57f, 0.95f, 1.0f};
		Bar.Colors = new Color[Bar.Points.Length];
		for(int i = 0; i < Bar.Colors.Length; i++)
		{
			// The bar stays white until the first state update replaces these colors.
			Bar.Colors[i] = Color.white;
		}

		Bar.Rebuild(true);
	}

	/// <summary>
	/// The width is a fraction of the background's width and the position is an anchor on the
	/// background. Order matters: the bar is placed first, then the dots on the bar, the texts from
	/// the dots, and the icons from the texts.
	/// </summary>
	public void FitToResolution(GameObject background, float width, Vector3 position)
	{
		Bar.transform.localPosition = new Vector3(0, 0, -0.2f);

		// Bar
		PositionHelper.AdjustWidth(Bar.gameObject, width * PositionHelper.GetSize(background).x);
		var delta = PositionHelper.GetAdjustElement(Bar.gameObject, PositionHelper.Center, background.gameObject, position, new Axis[] { Axis.X, Axis.Y });
		// The whole object is moved by the bar's offset rather than the bar alone, so all children
		// shift together.
		gameObject.transform.position += delta;
		
		// Dots
		for(int dotIndex = 0; dotIndex < 3; dotIndex++)
		{
			PositionHelper.AdjustSizePerserveAspect(
				Dots[dotIndex].gameObject,
				PositionHelper.GetSizeFromBounds,
				MainMenuManager.Instance.MenuCamera.gameObject,
				PositionHelper.GetSizeFromCamera,
				Axis.X,
				DotSize,
				PositionHelper.Resizetk2dSprite,
				new Axis[] {Axis.X, Axis.Y});
		}

		PositionHelper.AdjustElement(Dots[0].gameObject, PositionHelper.Center, Bar.gameObject, PositionHelper.Left, new Axis[] { Axis.X, Axis.Y });
		PositionHelper.AdjustElement(Dots[1].gameObject, PositionHelper.Center, Bar.gameObject, PositionHelper.Center, new Axis[] { Axis.X, Axis.Y });
		PositionHelper.AdjustElement(Dots[2].gameObject, PositionHelper.Center, Bar.gameObject, PositionHelper.Right, new Axis[] { Axis.X, Axis.Y });

		//	Top Texts
		ForgingText.ScreenCharacterSize = MeltingText.ScreenCharacterSize = TopTextSize;
		ForgingText.transform.position = Dots[0].transform.position + DistanceTopTextToLine * Vector3.up;
		MeltingText.transform.position = Dots[2].transform.position + DistanceTopTextToLine * Vector3.up;

		//	Bottom Texts
		BottomTexts[0].ScreenCharacterSize = BottomTexts[2].ScreenCharacterSize = BottomTextSize;
		// The center text is larger, for example 2.9 × 1.35 = 3.915.
		BottomTexts[1].ScreenCharacterSize = CenterElementScaleFactor * BottomTextSize;

		for(int i = 0; i < 3; i++)
		{
			BottomTexts[i].transform.position = Dots[i].transform.position + DistanceBottomTextToLine * Vector3.down;
		}

		// Bottom icons
		PositionHelper.AdjustWidth(BottomIcons[0].gameObject, BottomIconSize * PositionHelper.GetSize(MainMenuManager.Instance.MenuCamera).x);
		PositionHelper.AdjustWidth(BottomIcons[1].gameObject, CenterElementScaleFactor * BottomIconSize * PositionHelper.GetSize(MainMenuManager.Instance.MenuCamera).x);
		PositionHelper.AdjustWidth(BottomIcons[2].gameObject, BottomIconSize * PositionHelper.GetSize(MainMenuManager.Instance.MenuCamera).x);

		for(int i = 0; i < 3; i++)
		{
			PositionHelper.AdjustElement(BottomIcons[i].gameObject, new Vector3(1.0f, 0.57f, 0.0f), BottomTexts[i].gameObject, PositionHelper.Left, new Axis[] { Axis.X, Axis.Y });
			// After its anchor (1, 0.57) is aligned to the text's left edge, each icon is pushed
			// further left by a small camera-scaled gap.
			BottomIcons[i].transform.position += DistanceTextToIcon * Vector3.left;
		}

		//	Background
		PositionHelper.AdjustSize(BackgroundParts[0].gameObject, Bar.gameObject, new Vector3(0.5f, 0.15f, 0.0f), new Axis[] { Axis.X, Axis.Y });
		PositionHelper.AdjustSize(BackgroundParts[1].gameObject, Bar.gameObject, new Vector3(0.5f, 0.15f, 0.0f), new Axis[] { Axis.X, Axis.Y });

		// The two background parts meet at the bar point (0.5, 0.44): the left part's right edge
		// and the right part's left edge touch there.
		PositionHelper.AdjustElement(BackgroundParts[0].gameObject, PositionHelper.Right, Bar.gameObject, new Vector3(0.5f, 0.44f, 0.0f), new Axis[] { Axis.X, Axis.Y });
		PositionHelper.AdjustElement(BackgroundParts[1].gameObject, PositionHelper.Left, Bar.gameObject, new Vector3(0.5f, 0.44f, 0.0f), new Axis[] { Axis.X, Axis.Y });
	}

	public void UpdateState(int forgePrice, int meltSum, int toMelt)
	{
		UpdateBottomTexts(forgePrice, meltSum, toMelt);
		UpdateParticleColors(forgePrice, meltSum, toMelt);
		Bar.Colors = GetTargetColors(forgePrice, meltSum, toMelt);
		Bar.Rebuild(true);
	}

	public void AnimateUpdateState(int forgePrice, int meltSum, int toMelt)
	{
		AnimateUpdateBottomTexts(forgePrice, meltSum, toMelt);
		UpdateParticleColors(forgePrice, meltSum, toMelt);
		// The points are passed unchanged, so only the section colors blend, over 0.5 seconds.
		Bar.Animate(Bar.Points, GetTargetColors(forgePrice, meltSum, toMelt), 0.5f, null);
	}

	private void AnimateUpdateBottomTexts(int forgePrice, int meltSum, int toMelt)
	{
		// Each animation steps every 0.5/delta seconds, so any change counts through in about half
		// a second; for example, a delta of 250 gives 0.002 s per step. A zero delta skips the
		// call, which also avoids a division by zero.
		int forgeDelta = Mathf.Abs(forgePrice - forgePriceValue);
		int meltSumDelta = Mathf.Abs(toMeltSumValue - meltSum);
		int toMeltDelta = Mathf.Abs(toMeltValue - toMelt);

		if(forgeDelta != 0)
		{
			AnimationHelper.ChangeTextToValue(
				0.42f,
				0.5f / forgeDelta,
				forgePrice,
				BottomTexts[0], null,
				false, '-', 1.25f);
		}

		if(toMeltDelta != 0)
		{
			AnimationHelper.ChangeTextToValue(
				0.42f,
				0.5f / toMeltDelta,
				toMelt,
				BottomTexts[2], null,
				false, '+', 1.25f);
		}

		if(meltSumDelta != 0)
		{
			AnimationHelper.ChangeTextToValue(
				0.42f,
				0.5f / meltSumDelta,
				meltSum,
				BottomTexts[1], null,
				false, ' ', 1.25f);
		}

		// Stored at once, so a new call made during the animation measures its delta from these
		// targets.
		this.forgePriceValue = forgePrice;
		this.toMeltValue = toMelt;
		this.toMeltSumValue = meltSum;

		// At 0.43 s, just after the 0.42 passed to each text animation, the final strings are
		// written and the texts are recentered.
		int animationId = ++bottomTextsAnimationId;
		Scheduler.Instance.AddTask(0.43f,
		() =>
		{
			if (animationId == bottomTextsAnimationId)
			{
				UpdateBottomTexts(forgePrice, meltSum, toMelt);
			}
		});
	}

	private void UpdateBottomTexts(int forgePrice, int meltSum, int toMelt)
	{
		// Zero or negative prices show "0", and positive ones get a minus prefix; the center total
		// never gets a sign.
		BottomTexts[0].Text = forgePrice > 0 ? "-" + TextHelper.ValueTo3GroupedString(forgePrice) : "0";
		BottomTexts[1].Text = TextHelper.ValueTo3GroupedString(meltSum);
		BottomTexts[2].Text = toMelt > 0 ? "+" + TextHelper.ValueTo3GroupedString(toMelt) : "0";

        for (int i = 0; i < 3; i++)
        {
            float dotX = Dots[i].transform.position.x;
            // This midpoint runs from the text's right edge to a point 0.2 across the icon, and
            // the text is shifted so that it falls under the dot. For example, with the dot at 0,
            // the text's right edge at 0.3 and the icon point at -0.1, the midpoint is 0.1 and the
            // text moves by -0.1. The icon itself does not move here.
            float iconX = 0.5f * (PositionHelper.GetPosition(BottomTexts[i].gameObject, PositionHelper.Right).x  + PositionHelper.GetPosition(BottomIcons[i].gameObject, new Vector3(0.2f, 0, 0)).x);

            BottomTexts[i].transform.position += (dotX - iconX) * Vector3.right;
        }

		this.forgePriceValue = forgePrice;
		this.toMeltValue = toMelt;
		this.toMeltSumValue = meltSum;
	}

	private void UpdateParticleColors(int forgePrice, int meltSum, int toMelt)
	{
		// Only the second particle system of each group is recolored, so every group needs at
		// least two. The right dot lights when there is something to melt. The left dot is
		// transparent at price 0, finished when the melt total covers the price, and unfinished
		// otherwise.
		if (toMelt > 0)
		{
			this.DotsParticle[2].Particles[1].startColor = FinishedColor;
		}
		else
		{
			this.DotsParticle[2].Particles[1].startColor = TransparentColor;
		}

		if (forgePrice == 0)
		{
			this.DotsParticle[0].Particles[1].startColor = TransparentColor;
		}
		else
		{
			if (forgePrice <= meltSum)
			{
				this.DotsParticle[0].Particles[1].startColor = FinishedColor;
			}
			else
			{
				this.DotsParticle[0].Particles[1].startColor = NotFinishedColor;
			}
		}

		//	Melt in total
		if (meltSum == 0)
		{
			this.DotsParticle[1].Particles[1].startColor = TransparentColor;
		}
		else
		{
			// The center dot shows finished only when a nonzero price is covered.
			if (forgePrice <= meltSum && forgePrice != 0)
			{
				this.DotsParticle[1].Particles[1].startColor = FinishedColor;
			}
			else
			{
				this.DotsParticle[1].Particles[1].startColor = NotFinishedColor;
			}
		}
	}

	private Color[] GetTargetColors(int forgePrice, int meltSum, int toMelt)
	{
		var result = new Color[8];
		// The bar's side sections follow the same rules as the dots. For example, price 100, total
		// 150 and to-melt 0 give a finished left section and a transparent right section.
		result[5] = result[6] = result[7] = (toMelt > 0) ? FinishedColor : TransparentColor;
		if (forgePrice == 0)
		{
			result[0] = result[1] = result[2] = TransparentColor;
		}
		else
		{
			result[0] = result[1] = result[2] = (forgePrice <= meltSum) ? FinishedColor : NotFinishedColor;
		}

		// Unlike its dot, the center section is never shown as finished, only transparent or
		// unfinished.
		result[3] = result[4] = (meltSum == 0) ? TransparentColor : NotFinishedColor;
		return result;
	}
}
