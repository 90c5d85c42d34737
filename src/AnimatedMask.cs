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
	/// <summary>Starts the colour from transparent instead of InitColor.</summary>
	public bool AnimateFromTransparent;

	public Color InitColor = Color.white;
	public Color TargetColor = Color.white;
	public Vector2 Direction = Vector2.up;

	public float MinIntensity = 1f;
	public float MaxIntensity = 1f;
	public float IntensityVelocity = 1f;
	public float Velocity = 1f;
	public float ColorVelocity = 1f;

	private float time;

	void Start()
	{
		Material material = GetComponent<Renderer>().material;
		material.SetColor("_Color", AnimateFromTransparent ? new Color(InitColor.r, InitColor.g, InitColor.b, 0f) : InitColor);
	}

	void Update()
	{
		time += Time.deltaTime;
		Material material = GetComponent<Renderer>().material;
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
