using UnityEngine;

/// <summary>
/// Animates the mask of a card's material (a glow over the card): its offset moves along Direction, its
/// intensity swings between MinIntensity and MaxIntensity, and its colour goes from InitColor to TargetColor.
/// </summary>
public class AnimatedMask : MonoBehaviour
{
	public bool AnimateColor = true;
	public bool AnimateOffset = true;
	public bool AnimateAlpha;

	public Color InitColor = Color.white;
	public Color TargetColor = Color.white;
	public Vector2 Direction = Vector2.up;

	public float MinIntensity = 1f;
	public float MaxIntensity = 1f;
	public float IntensityVelocity = 1f;
	public float Velocity = 1f;
	public float ColorVelocity = 1f;

	private float time;

	/// <summary>The fade in from transparent that AnimateFromTransparent starts: its delay, its length (negative when none runs) and the time since it started.</summary>
	private float fadeDelay;
	private float fadeTime = -1f;
	private float fadeElapsed;

	void Start()
	{
		Material material = GetComponent<Renderer>().material;
		material.SetColor("_Color", fadeTime >= 0f ? new Color(InitColor.r, InitColor.g, InitColor.b, 0f) : InitColor);
	}

	/// <summary>Makes the mask transparent, then fades it in to InitColor over time seconds, after delay seconds.</summary>
	public void AnimateFromTransparent(float delay, float time)
	{
		fadeDelay = delay;
		fadeTime = time;
		fadeElapsed = 0f;
		GetComponent<Renderer>().material.SetColor("_Color", new Color(InitColor.r, InitColor.g, InitColor.b, 0f));
	}

	void Update()
	{
		time += Time.deltaTime;
		Material material = GetComponent<Renderer>().material;
		if (fadeTime >= 0f)
		{
			fadeElapsed += Time.deltaTime;
			float alpha = fadeTime > 0f ? Mathf.Clamp01((fadeElapsed - fadeDelay) / fadeTime) : 1f;
			material.SetColor("_Color", new Color(InitColor.r, InitColor.g, InitColor.b, alpha * InitColor.a));
			if (alpha >= 1f)
			{
				fadeTime = -1f;
			}
			return;
		}
		if (AnimateOffset)
		{
			material.SetTextureOffset("_MainTex", Direction * Velocity * time);
		}
		float swing = 0.5f + 0.5f * Mathf.Sin(time * IntensityVelocity);
		material.SetFloat("_Intensity", Mathf.Lerp(MinIntensity, MaxIntensity, swing));
		if (AnimateColor || AnimateAlpha)
		{
			Color color = Color.Lerp(InitColor, TargetColor, Mathf.Clamp01(time * ColorVelocity / 10f));
			material.SetColor("_Color", AnimateColor ? color : new Color(InitColor.r, InitColor.g, InitColor.b, color.a));
		}
	}
}
