using UnityEngine;

/// <summary>
/// A button whose face is coloured in code from a colour set: the set's colour when active, brighter when
/// highlighted (HiperActive), darker while pressed and grey when not active. State changes fade to the new
/// colour over the given time.
/// </summary>
public class ProcedurallyColoredButton : Button
{
	public enum ColorSet
	{
		Red,
		Green
	}

	/// <summary>The renderer that takes the colour.</summary>
	public Renderer Face;

	[SerializeField]
	private ColorSet colorSet;

	private Color fadeFrom;
	private Color fadeTo;
	private float fadeTime;
	private float fadeElapsed;

	void Update()
	{
		if (fadeElapsed >= fadeTime)
		{
			return;
		}
		fadeElapsed += Time.deltaTime;
		Face.material.color = Color.Lerp(fadeFrom, fadeTo, Mathf.Clamp01(fadeElapsed / fadeTime));
	}

	public void SetColor(ColorSet colorSet)
	{
		this.colorSet = colorSet;
		AnimateStateChange(state, 0f);
	}

	public override void AnimateStateChange(ButtonState state, float time)
	{
		fadeFrom = Face.material.color;
		fadeTo = GetColor(colorSet, state);
		fadeTime = time;
		fadeElapsed = 0f;
		if (time <= 0f)
		{
			Face.material.color = fadeTo;
		}
	}

	private static Color GetColor(ColorSet colorSet, ButtonState state)
	{
		Color color = colorSet == ColorSet.Green ? new Color(0.24f, 0.55f, 0.16f) : new Color(0.66f, 0.15f, 0.1f);
		switch (state)
		{
			case ButtonState.HiperActive:
				return Color.Lerp(color, Color.white, 0.25f);
			case ButtonState.Pressed:
				return Color.Lerp(color, Color.black, 0.3f);
			case ButtonState.Nonactive:
				float grey = 0.3f * color.r + 0.59f * color.g + 0.11f * color.b;
				return new Color(grey, grey, grey);
			default:
				return color;
		}
	}
}
