/*
 * Drives a glowing placement slot. Each frame it scrolls the glow's noise texture and bounces its
 * _Intensity between two limits. SetColor and FadeOut fade the slot's colour through
 * TransformManager and switch the renderer off once alpha is effectively zero. Only one colour
 * fade runs at a time, because each new one first cancels the stored ID.
 */
using UnityEngine;
using ST;

public class CardSlotSelection : MonoBehaviour
{
	public static Color ColorCanPutCard = new Color32(0, 255, 204, 255);
	public static Color ColorCanNotPutCard = new Color32(255, 0, 0, 255);
	public static float AlphaTransitionTime = 0.5f;
	
	public float scrollSpeed;
	public bool oneScrollSpeed = true;
	public float scrollSpeedY;
	public float minIntensity = 0.5f;
	public float maxIntensity = 2f;
	public float pulseSpeed;

	private float aniTime;
	private float aniDir;
	private float intensityOffset;

	private Vector3 noiseOffset;
	private int colorTransformID;

	private Renderer thisRenderer;
	
	void Awake()
	{
		// When oneScrollSpeed is set, a single speed drives both scroll axes.
		if (oneScrollSpeed) {
			scrollSpeedY = scrollSpeed;
		}
		thisRenderer = GetComponent<Renderer>();
		// The slot starts hidden if its shared material is already nearly transparent.
		if (thisRenderer.sharedMaterial.color.a <= 1f / 256f) {
			thisRenderer.enabled = false;
		} else {
			thisRenderer.enabled = true;
		}
	}
	
	void Start()
	{
		this.thisRenderer.material.shader = Shader.Find("Custom/GlowSlot");
		
		aniDir = 0.1f;
		intensityOffset = pulseSpeed;

	}

	void Update() 
	{
		// aniDir eases from 0.1 toward 1 (0.1, 0.19, 0.271, and so on), so scrolling ramps up
		// after Start.
		aniDir = aniDir * 0.9f + 0.1f;
		this.noiseOffset = (Vector3)(this.thisRenderer.material.GetTextureOffset ("_NoiseTex") + new Vector2(Time.deltaTime * aniDir * scrollSpeed * 1.1f, -Time.deltaTime * aniDir * scrollSpeedY * 1.1f));
		// Keeps the offsets in [0, 1): 1.25 becomes 0.25 and −0.1 becomes 0.9.
		this.noiseOffset.x = this.noiseOffset.x - Mathf.Floor(this.noiseOffset.x);
		this.noiseOffset.y = this.noiseOffset.y - Mathf.Floor(this.noiseOffset.y);

		float intensity = thisRenderer.material.GetFloat("_Intensity");
		// Below min the step turns positive and above max it turns negative, so intensity swings
		// between the two limits by pulseSpeed per frame.
		if (intensity < minIntensity)
		{
			intensityOffset = pulseSpeed;
			intensity = minIntensity;
		}

		if (intensity > maxIntensity)
		{
			intensityOffset = -1 * pulseSpeed;
			intensity = maxIntensity;
		}
		intensity += intensityOffset;
		this.thisRenderer.material.SetFloat("_Intensity", intensity);
		this.thisRenderer.material.SetTextureOffset ("_NoiseTex", (Vector2)this.noiseOffset);
	}

	public void SetColor(bool fadeOut, Color color, float time = 0.5f)
	{
		// The RGB changes at once while the current alpha is kept; only alpha then fades, to 0
		// when fadeOut is set and to 1 otherwise.
		SetColorWithoutAlphaImmediately(color);
		
		Color targetColor = color;
		targetColor.a = fadeOut ? 0f : 1f;
		TransformManager.Instance.Cancel(colorTransformID);
		
		// The renderer is enabled before the fade so a fade-in from alpha 0 is visible. The finish
		// callback disables it again when the target alpha is 0.
		GetComponent<Renderer>().enabled = true;
		
		ST.LinearColorTransformParam targetTransform = new LinearColorTransformParam(targetColor, time, true, (float t) => t);
		colorTransformID = TransformManager.Instance.AddTransform(gameObject, delegate(int ID, GameObject obj, ITransform animation, TransformEventType type)
		{
			if (type == TransformEventType.OnListFinished)
			{
				thisRenderer.enabled = targetColor.a > 1f / 255;
			}
		}, targetTransform);

		if (!fadeOut) {
			SoundManager.Instance.PlaySfx("slot_light22", 0.35f);
		} else {
			SoundManager.Instance.PlaySfx("slot_fade22", 0.35f);
		}
	}
	
	/// <summary>
	/// Works like a fade-out SetColor but keeps the current colour, goes through material.color
	/// explicitly and plays no sound.
	/// </summary>
	public void FadeOut(float time = 0.5f)
	{
		Color color = thisRenderer.material.GetColor("_Color");
		Color targetColor = color;
		targetColor.a = 0f;
		TransformManager.Instance.Cancel(colorTransformID);
		
		ST.LinearColorTransformParam targetTransform = new LinearColorTransformParam(targetColor, time, true, (float t) => t, () => thisRenderer.material.color, (Color c) => thisRenderer.material.color = c);
		colorTransformID = TransformManager.Instance.AddTransform(gameObject, delegate(int ID, GameObject obj, ITransform animation, TransformEventType type)
		{
			if (type == TransformEventType.OnListFinished)
			{
				thisRenderer.enabled = targetColor.a > 1f / 255;
			}
		}, targetTransform);
	}
	
	public void SetColorImmediately(Color color)
	{
		// Does nothing if the renderer or material is missing or the material has no _Color.
		// Otherwise the renderer is shown only when alpha is above 1/255.
		if (thisRenderer != null && thisRenderer.material != null && thisRenderer.material.HasProperty("_Color")) 
		{
			thisRenderer.material.SetColor("_Color", color);
			thisRenderer.enabled = color.a > 1f / 255;
		}
	}
	
	private void SetColorWithoutAlphaImmediately(Color color)
	{
		Color stayOnScreenColor = gameObject.GetColor();
		SetColorImmediately(new Color(color.r, color.g, color.b, stayOnScreenColor.a));
	}
}
