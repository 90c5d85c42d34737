/*
 * Animates a glowing card-slot highlight. Update scrolls a noise texture and pulses an _Intensity
 * value, while SetColor and FadeOut fade the colour's alpha through TransformManager. Only one
 * colour fade runs at a time, because each new fade cancels the one whose id is kept in
 * colorTransformID. The renderer is switched off when the colour ends fully transparent.
 */
using ST;
using UnityEngine;

public class CardSlotSelection : MonoBehaviour
{
    public static Color ColorCanPutCard = new Color32(0, 255, 204, 255);
    public static Color ColorCanNotPutCard = new Color32(255, 0, 0, 255);
    public static float AlphaTransitionTime = 0.5f;

    public float scrollSpeed;
    public float scrollSpeedY;
    public float pulseSpeed;
    public bool oneScrollSpeed = true;
    public float minIntensity = 0.5f, maxIntensity = 2.0f;

    private float aniTime;
    private float aniDir;
    private float intensityOffset;	
    Vector3 noiseOffset;
    
    int colorTransformID;
    private Renderer thisRenderer;

    /// <summary>
    /// With oneScrollSpeed set, Y scrolling copies the X speed. The renderer starts enabled only if
    /// the shared material's alpha is above a small threshold.
    /// </summary>
    private void Awake()
    {
        if (oneScrollSpeed){ scrollSpeedY = scrollSpeed; }
        thisRenderer = GetComponent<Renderer>();

        // intermediate solution: correctly set the visibility state according to the shader's color alpha channel
        thisRenderer.enabled = (thisRenderer.sharedMaterial.color.a > 0.00390625f);
    }
    
    void Start ()
    {
        thisRenderer.material.shader = Shader.Find("Custom/GlowSlot");
        aniDir = 0.1f;
        intensityOffset = pulseSpeed;
    }
   
    void Update ()
    {   
	    // aniDir eases toward 1: starting at 0.1 it goes 0.19, 0.271 and so on, so the scrolling
	    // ramps up over the first frames.
	    aniDir = aniDir * 0.9f + 0.1f;
        
        noiseOffset = thisRenderer.material.GetTextureOffset("_NoiseTex")
            + new Vector2(Time.deltaTime * aniDir * scrollSpeed * 1.1f, -Time.deltaTime * aniDir * scrollSpeedY * 1.1f);
        noiseOffset.x -= Mathf.Floor(noiseOffset.x); // changes only fractional part, otherwise jumps on noise texture are observable for slow scroll speed
        noiseOffset.y -= Mathf.Floor(noiseOffset.y);
        
        float intensity = thisRenderer.material.GetFloat("_Intensity");

        // Intensity bounces between minIntensity and maxIntensity, changing by pulseSpeed per
        // frame rather than per second. For example, with 0.5, 2.0 and a pulseSpeed of 0.1, each
        // sweep takes about 15 frames. The direction flips only after the value has passed a
        // bound.
        if (intensity < minIntensity)
        {
            intensityOffset = pulseSpeed;
            intensity = minIntensity;
        }
        if (intensity > maxIntensity)
        {
            intensityOffset = -1.0f * pulseSpeed;
            intensity = maxIntensity;
        }
        intensity += intensityOffset;

        thisRenderer.material.SetFloat("_Intensity", intensity);
        thisRenderer.material.SetTextureOffset("_NoiseTex", noiseOffset);
    }

    /// <summary>
    /// Applies the new RGB at once but keeps the current alpha, then fades alpha linearly to 0 when
    /// fadeOut is true, or to 1 otherwise. The renderer is enabled first so a fade-in can be seen,
    /// and the completion callback disables it again if the target alpha is 0. Each call also plays
    /// a sound.
    /// </summary>
    public void SetColor(bool fadeOut, Color color, float time = 0.5f)
    {
        SetColorWithoutAlphaImmediately(color);

        Color targetColor = color;
        targetColor.a = fadeOut ? 0f : 1f;

        TransformManager.Instance.Cancel(colorTransformID);

        GetComponent<Renderer>().enabled = true;

        LinearColorTransformParam colorTransform = new LinearColorTransformParam(targetColor, time, true, delegate (float t) { return t; });

        colorTransformID = TransformManager.Instance.AddTransform(this.gameObject, delegate (int id, GameObject obj, ITransform transform, TransformEventType t)
        {
            if (t == TransformEventType.OnListFinished)
            {
                thisRenderer.enabled = (targetColor.a > 0.003921569f);
            }
        }, colorTransform);

        if (!fadeOut) SoundManager.Instance.PlaySfx("slot_light22", 0.35f);
        else          SoundManager.Instance.PlaySfx("slot_fade22", 0.35f);
    }

    /// <summary>
    /// Fades only the alpha and keeps the current RGB, reading and writing material.color through
    /// delegates. Unlike SetColor, it neither enables the renderer nor plays a sound.
    /// </summary>
    public void FadeOut(float time = 0.5f )
    {
        Color startColor = thisRenderer.material.GetColor("_Color");
        Color targetColor = startColor;
        targetColor.a = 0f;

        TransformManager.Instance.Cancel(colorTransformID);

        LinearColorTransformParam colorTransform = new LinearColorTransformParam(targetColor, time, true, delegate (float t) { return t; }
            , delegate() { return thisRenderer.material.color; }
            , delegate(Color c) { thisRenderer.material.color = c; } );

        colorTransformID = TransformManager.Instance.AddTransform(this.gameObject, delegate (int id, GameObject obj, ITransform transform, TransformEventType t)
        {
            if (t == TransformEventType.OnListFinished)
            {
                thisRenderer.enabled = (targetColor.a > 0.003921569f);
            }
        }, colorTransform);

    }

    /// <summary>
    /// Does nothing when there is no renderer, no material or no _Color property; otherwise
    /// visibility follows the new alpha.
    /// </summary>
    public void SetColorImmediately(Color color)
    {
        if (thisRenderer != null && thisRenderer.material != null && thisRenderer.material.HasProperty("_Color"))
        {
            thisRenderer.material.SetColor("_Color", color);
            thisRenderer.enabled = (color.a > 0.003921569f);
        }
    }

    private void SetColorWithoutAlphaImmediately(Color color)
    {
        Color origColor = ColorHelper.GetColor(gameObject);
        SetColorImmediately(new Color(color.r, color.g, color.b, origColor.a));
    }
}
