/*
 * Pulses its object's scale: each pulse swells the object to PulseScale times its scale and back
 * over pulseTime seconds, and with repeat a new pulse starts every interval seconds. StopTicking
 * stops at the scale of the moment; callers restore the scale they saved.
 */
using UnityEngine;

public class PulsingCounter : MonoBehaviour
{
	/// <summary>Scale factor at the height of a pulse.</summary>
	public float PulseScale = 1.3f;

	private bool ticking;
	private bool repeat;
	private float pulseTime;
	private float interval;
	private float time;
	private Vector3 baseScale;

	public void StartTicking(bool repeat, float pulseTime, float interval)
	{
		this.repeat = repeat;
		this.pulseTime = pulseTime;
		this.interval = interval;
		time = 0;
		baseScale = transform.localScale;
		ticking = true;
	}

	public void StopTicking()
	{
		ticking = false;
	}

	void Update()
	{
		if (!ticking)
		{
			return;
		}
		time += Time.deltaTime;
		if (time >= pulseTime)
		{
			transform.localScale = baseScale;
			if (!repeat)
			{
				ticking = false;
				return;
			}
			if (time < Mathf.Max(interval, pulseTime))
			{
				return;
			}
			time -= Mathf.Max(interval, pulseTime);
		}
		// Swells and shrinks back along half a sine wave.
		transform.localScale = baseScale * (1 + (PulseScale - 1) * Mathf.Sin(Mathf.PI * time / pulseTime));
	}
}
