/*
 * A horizontal swipe panel that accumulates drag distance into delta and hands it to subclasses
 * through UpdatePosition. On release it picks snap back, slide left or slide right from drag
 * distance or swipe speed. It then animates delta with DeltaTransform through TransformManager,
 * blocking input via MainManager.EnableInput until the animation list finishes. Subclasses learn
 * of each stage through the SPECIAL_EVENT codes sent with SendSpecialEvent.
 */
using UnityEngine;
using System;
using ST;
using Object = UnityEngine.Object;

public abstract class ZoomScroll : MenuElement
{
 	private enum NextElement
	{
		Left,
		Right,
		TheSame
	}
	
	public const int SPECIAL_EVENT_BEFORE_LEFT = 0;
	public const int SPECIAL_EVENT_BEFORE_RIGHT = 1;
	public const int SPECIAL_EVENT_RENDER_LEFT = 2;
	public const int SPECIAL_EVENT_RENDER_RIGHT = 3;
	public const int SPECIAL_EVENT_AFTER_LEFT = 4;
	public const int SPECIAL_EVENT_AFTER_RIGHT = 5;
	public const int SPECIAL_EVENT_PRESS = 6;
	public const int SPECIAL_EVENT_BEFORE_RETURN = 7;
	
	/// <summary>
	/// Horizontal offset in world units, positive when dragged right; both drags and the transforms
	/// write it.
	/// </summary>
	private float delta;
	private float maxDelta;
	
	private bool isAnimating;
	
	private float initTime;
	private float endTime;
	private Vector3 initScreenPos;
	private Vector3 endScreenPos;
	
	public bool AllowLeft;
	public bool AllowRight;
	
	/// <summary>
	/// Id of the touch being tracked, or -1 when no press is held.
	/// </summary>
	private int pressID = -1;
 	
 	protected abstract void UpdatePosition(float delta, float maxDelta);
 
 	/// <summary>
 	/// When the app pauses mid-drag, the held press is dropped and the panel eases back to zero.
 	/// </summary>
 	public void OnApplicationPause(bool pause)
    {
        if(pause)
        {
            if(!isAnimating)
            {
                pressID = -1;
                ReturnToTheSameElement();
            }
        }
    }
 
	/// <summary>
	/// A new press is claimed only when no other press is tracked and it lands in the touch box.
	/// Move and release are claimed only for the tracked id.
	/// </summary>
	public override bool CheckEvent(MenuEvent e)
	{
		if(e.Type == MenuEventType.Press && pressID == -1)
		{
			if(IsInTouchBox(e.WorldPosition.x, e.WorldPosition.y))
			{
				return true;
			}
		}
		
		if(e.Type == MenuEventType.Release || e.Type == MenuEventType.Move)
		{
			if(pressID != -1 && pressID == e.Id)
			{
				return true;
			}
		}
		
		return false;
	}
	
	public override void ProcessEvent(MenuEvent e)
	{
		if(e.Type == MenuEventType.Press)
		{
			pressID = e.Id;
			
			initTime = Time.realtimeSinceStartup;
			initScreenPos = new Vector3(e.X, e.Y, 0.0f);
			
			maxDelta = 1.3f * MenuCamera.aspect * MenuCamera.orthographicSize;
			SendSpecialEvent(SPECIAL_EVENT_PRESS);
		}
		
		if(e.Type == MenuEventType.Move || e.Type == MenuEventType.Release)
		{
			// Converts the pixel step to world units: 2·aspect·orthographicSize is the view width.
			// With size 5 and aspect 1.6 on 800 pixels, each pixel is 0.02 units.
			float dx = e.DX * 2.0f * (MenuCamera.aspect * MenuCamera.orthographicSize) / MenuCamera.pixelWidth;
			delta += dx;
			
			UpdatePosition(delta, maxDelta);
		}
		
		if(e.Type == MenuEventType.Release)
		{
			endTime = Time.realtimeSinceStartup;
			endScreenPos = new Vector3(e.X, e.Y, 0.0f);
			
			NextElement next = GetNextElement();
			switch(next)
			{
			case NextElement.TheSame:
				ReturnToTheSameElement();
				break;
			case NextElement.Left:
				GoToLeft();
				break;
			case NextElement.Right:
				GoToRight();
				break;
			}
			
			// Cleared after the animation call so the next press can be claimed.
			pressID = -1;
		}
	}
	
	public void ReturnToTheSameElement()
	{
		if(isAnimating)
		{
			return;
		}
		
		SendSpecialEvent(SPECIAL_EVENT_BEFORE_RETURN);
		
		MainManager.EnableInput = false;
		
		// Eases delta back to zero over 0.25 s. Only the input flag is restored on finish;
		// isAnimating is not set here.
		ITransform t0 = new DeltaTransform(0.0f, 0.25f, delegate(float t){return Mathf.Sqrt(t);});
		
		TransformManager.Instance.AddTransform(this.gameObject, delegate(int id, GameObject obj, ITransform transform, TransformEventType t)
		{
			if(t == TransformEventType.OnListFinished)
			{
				MainManager.EnableInput = true;
			}
		}, t0);
	}
	
	public void GoToLeft()
	{
		GoToOther(1.0f);
	}
	
	public void GoToRight()
	{
		GoToOther(-1.0f);
	}
	
	
	private void GoToOther(float sign)
	{
		if(isAnimating)
		{
			return;
		}
		
		isAnimating = true;
		SoundManager.Instance.PlaySound("sfx_miasto_przelot_ID1");
		
		maxDelta = 0.78f * PositionHelper.GetSize(MenuCamera).x;
		
		// Duration scales with the distance left. With sign 1 and delta at half of maxDelta, time
		// is 0.5 × 0.5 = 0.25 s.
		float time = 0.5f * Mathf.Abs(delta - sign * maxDelta) / maxDelta;
		
		ITransform t0 = new DeltaTransform(sign * maxDelta, time, delegate(float t){return t * t;});
		ITransform t1 = new DeltaTransform(0.0f, time, delegate(float t){return Mathf.Sqrt(t);});
		
		MainManager.EnableInput = false;
		
		if(sign > 0.0f)
		{
			SendSpecialEvent(SPECIAL_EVENT_BEFORE_LEFT);
		}
		else
		{
			SendSpecialEvent(SPECIAL_EVENT_BEFORE_RIGHT);
		}
		
		TransformManager.Instance.AddTransform(this.gameObject, delegate(int id, GameObject obj, ITransform transform, TransformEventType t)
		{
			if(t == TransformEventType.OnTransformEnd)
			{
				// After the outgoing slide, delta jumps to the opposite side so t1 brings the new
				// content in from there to zero.
				if(transform == t0)
				{
					if(sign > 0.0f)
					{
						SendSpecialEvent(SPECIAL_EVENT_RENDER_LEFT);
					}
					else
					{
						SendSpecialEvent(SPECIAL_EVENT_RENDER_RIGHT);
					}
					
					delta = -sign * maxDelta;
					UpdatePosition(delta, maxDelta);
					
				}
			}
			
			if(t == TransformEventType.OnListFinished)
			{
				isAnimating = false;
				MainManager.EnableInput = true;
				
				if(sign > 0.0f)
				{
					SendSpecialEvent(SPECIAL_EVENT_AFTER_LEFT);
				}
				else
				{
					SendSpecialEvent(SPECIAL_EVENT_AFTER_RIGHT);
				}
			}
		}, t0, t1);
	}
	
	private NextElement GetNextElement()
	{
		float x = PositionHelper.GetSize(this.MenuCamera).x;
		
		// Dragging past a quarter of the camera width decides by direction, if that side is
		// allowed. Otherwise the swipe speed is checked.
		if(Mathf.Abs(delta) > x / 4.0f)
		{
			if(delta > 0.0f && AllowLeft)
			{
				return NextElement.Left;
			}
			
			if(delta < 0.0f && AllowRight)
			{
				return NextElement.Right;
			}
		}
		
		float timeElapsed = endTime - initTime;
		float dx = endScreenPos.x - initScreenPos.x;
		
		float preclear = dx / timeElapsed;
		
		// Speed is in pixels per second. On a 1200-pixel screen, a flick slower than 1000 px/s
		// snaps back.
		if(Mathf.Abs(preclear) < Screen.width / 1.2f)
		{
			return NextElement.TheSame;
		}
		
		if(preclear < 0.0f && AllowRight)
		{
			return NextElement.Right;
		}
		
		if(preclear > 0.0f && AllowLeft)
		{
			return NextElement.Left;
		}
		
		return NextElement.TheSame;
	}
	
	private class DeltaTransform : LinearFloatTransformParam<ZoomScroll>
	{
 		/// <summary>
 		/// The true flag and the GetValue/SetValue pair passed to the base class tie the tween to
 		/// the scroll's delta.
 		/// </summary>
 		public DeltaTransform(float target, float time, UnitFunction function) :
			base
			(
				target, time, true,
				function,
				GetValue, SetValue
			)
		{
		}
		
		private static float GetValue(ZoomScroll scroll)
		{
			return scroll.delta;
		}
		
		private static void SetValue(ZoomScroll scroll, float v)
		{
			scroll.delta = v;
			// Every tween step redraws through the subclass.
			scroll.UpdatePosition(scroll.delta, scroll.maxDelta);
		}
		
		protected override void DoInit(GameObject obj)
		{
			base.DoInit(obj);
		}
	}
}
