/*
 * Fades a renderer's material colour to a target over a fixed time, at a constant rate per second.
 */
using ST;
using UnityEngine;

public class CardColorTransform : ITransform
{
	
	private Color target;
	private float time;
	private Color velocity;
	
	Material material;
	private bool useParent;
	
	public CardColorTransform(Color target, float time, bool useParent, bool sprite = true)
	{
		this.target = target;
		this.time = time;
		this.useParent = useParent;
	}
	
	protected override bool DoTransform(GameObject obj, float dt)
	{
		// dt is clamped to the time left, so the last step lands exactly on the target.
		dt = Mathf.Min(dt, time);
		Color newColor = Color.black;
		
		if (material != null)
		{
			newColor = material.color;
		}
		else
		{
			return true;
		}
	
		newColor = newColor + velocity * dt;
		
		time -= dt;
		if (time <= 0f)
		{
			SetColor(target);
			return true;
		}
		else
		{
			SetColor(newColor);
		}
		
		return false;
	}
	
	/// <summary>
	/// Uses the parent's renderer when useParent is set. The rate is (target − current) / time, so
	/// red going from 0 to 1 over 0.5 s changes by 2 per second. Times of 0.05 s or less get no
	/// rate and snap to the target at the end.
	/// </summary>
	protected override void DoActivate(GameObject obj)
	{
		if (useParent)
			obj = obj.transform.parent.gameObject;
		
		material = obj.GetComponent<Renderer>().material;
		
		if (material != null)
		{
			if (Mathf.Abs(time) > 0.05f)
				velocity = (target - material.color) / time;
			else
				velocity = Color.black;
		}
	}
	
	private void SetColor(Color color)
	{
		if (material != null)
		{
			material.color = color;
		}
	}
	
}
