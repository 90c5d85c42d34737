/*
 * Makes a light and a darkening object pulse together: each frame, Update moves the light
 * intensity and the object scale along one sine wave, around the values StartAnimation captured.
 * Enlight pauses this by disabling the component, then chains a fade to a target intensity, a wait
 * and a fade back. It re-enables Update when that list finishes.
 */
using UnityEngine;
using ST;

public class FUF_BookLightAnimation : MonoBehaviour
{
	public float LightIntensityAmplitude = 1;
	/// <summary>
	/// A fraction of the captured scale, so 0.03 makes the object swing by plus or minus 3 percent.
	/// </summary>
	public float DarkPercentSizeAmplitude = 0.03f;
	public float AnimationVelocity = 1;
	public float Phase;
	
	public Light WorldLight;
	public GameObject Darken;
	
	private float initLightIntensity;
	private Vector3 initDarkSize;
	
	public void Update()
	{
		// With a velocity of 1, one full cycle takes about 6.28 seconds.
		Phase += AnimationVelocity * Time.deltaTime;
		float v = Mathf.Sin(Phase);
		WorldLight.intensity = initLightIntensity + LightIntensityAmplitude * v;
		Darken.transform.localScale = initDarkSize + DarkPercentSizeAmplitude * v * initDarkSize;
	}	
	
	public void StartAnimation()
	{
		// Baselines for Update; they must be captured here before enabling, or the oscillation
		// centres on zero.
		initLightIntensity = WorldLight.intensity;
		initDarkSize = Darken.transform.localScale;
		enabled = true;
	}
	
	public void Enlight(float targetIntensity, float fadeInTime, UnitFunction fadeInDynamic,
		float delayTime, float fadeOutTime, UnitFunction fadeOutDynamic)
	{
		enabled = false;
		LinearFloatTransformParam<FUF_BookLightAnimation>.FloatGetter getter = delegate(FUF_BookLightAnimation light)
		{
			return WorldLight.intensity;
		};
		LinearFloatTransformParam<FUF_BookLightAnimation>.FloatSetter setter = delegate(FUF_BookLightAnimation light, float v)
		{
			WorldLight.intensity = v;
		};
		LinearFloatTransformParam<FUF_BookLightAnimation> animation1 = new LinearFloatTransformParam<FUF_BookLightAnimation>(targetIntensity,
		                                                                                                              fadeInTime,
			true, fadeInDynamic, getter, setter);

		Wait wait = new Wait(delayTime);

		
		// The fade-back target is read now, at call time, so the intensity returns to its value
		// from before Enlight was called.
		LinearFloatTransformParam<FUF_BookLightAnimation> animation2 = new LinearFloatTransformParam<FUF_BookLightAnimation>(getter(this),
		                                                                                                                     fadeOutTime,
		                                                                                                                     true, fadeOutDynamic, getter, setter);

		TransformManager.Instance.AddTransform(this.gameObject, delegate(int id, GameObject obj, ITransform transform, TransformEventType t)
		{
			if (t == TransformEventType.OnListFinished)
			{
				enabled = true;
			}
		}, animation1, wait, animation2);

	}
}
