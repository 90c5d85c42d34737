/*
 * Moves a point light in a circle around its parent whose radius swells and shrinks, while its
 * intensity rises and falls between set bounds. Both values bounce between their limits each
 * frame, and the menu can change the limits at any time to switch between a dim glow and a bright
 * one. TurnOff stops this motion and fades the light out.
 */
using UnityEngine;
using ST;

public class FUF_BookPointLight : MonoBehaviour
{
	public float MinRadius = 0f;
	public float MaxRadius = 1f;
	public float RadiusChangeVelocity = 1f;
	public float AngularSpeed = 1f;
	public float MinIntensity = 0.9f;
	public float MaxIntensity = 1.2f;
	public float IntensityChangeVelocity = 1f;

	private float radiusChangeSign;
	private float radius;
	private float angle;
	private float intensityChangeSign;
	private int turnOffTransformID;

	/// <summary>
	/// Each cycle starts at MinRadius and MinIntensity, moving upward.
	/// </summary>
	public void Start()
	{
		radius = MinRadius;
		radiusChangeSign = 1f;
		GetComponent<Light>().intensity = MinIntensity;
		intensityChangeSign = 1f;
	}

	public void Update()
	{
		UpdatePosition();
		UpdateIntensity();
	}

	public void TurnOff()
	{
		// Disabling the component stops Update, so the fade to zero intensity over 0.5 s runs
		// unopposed. The Light is switched off after the fade.
		enabled = false;
		var t = new ST.LinearFloatTransformParam<FUF_BookPointLight>(0f, 0.5f, true, x => x, l => l.GetComponent<Light>().intensity,
			(l, v) => l.GetComponent<Light>().intensity = v);
		TransformManager.Instance.AddTransform(gameObject, (id, obj, transform2, t2) => {
			if (t2 == TransformEventType.OnListFinished)
				GetComponent<Light>().enabled = false;
		}, t);
	}

	private void UpdatePosition()
	{
		// The radius can pass a limit by one frame's step before it turns back. With the defaults,
		// radius 0 to 1 at a speed of 1, a full swell and shrink takes 2 s.
		radius += (radiusChangeSign * RadiusChangeVelocity * Time.deltaTime);
		if (radius >= MaxRadius && radiusChangeSign > 0)
		{
			radiusChangeSign = -1f;
		}
		if (radius <= MinRadius && radiusChangeSign < 0)
		{
			radiusChangeSign = 1f;
		}
		angle += AngularSpeed * Time.deltaTime;
		angle = CircleHelper.ToBaseAngle(angle);
		transform.localPosition = new Vector3(radius * Mathf.Cos(angle), radius * Mathf.Sin(angle), -0.4f);
	}

	private void UpdateIntensity()
	{
		// New bounds apply at once. When the menu raises the range from 0.3–0.4 to 5.5–6.5, a
		// falling intensity below 5.5 turns upward and climbs at 5 per second, reaching the new
		// range in about 1 s.
		GetComponent<Light>().intensity += (intensityChangeSign * IntensityChangeVelocity * Time.deltaTime);
		if (GetComponent<Light>().intensity >= MaxIntensity && intensityChangeSign > 0)
		{
			intensityChangeSign = -1f;
		}
		if (GetComponent<Light>().intensity <= MinIntensity && intensityChangeSign < 0)
		{
			intensityChangeSign = 1f;
		}
	}
}
