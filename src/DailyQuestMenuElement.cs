/*
 * Tracks a single press on a quest menu area. CheckEvent accepts a press only while idle and
 * inside the touch box, but accepts every move and release. ProcessEvent records the press
 * position and restarts the timer, and a release, a pause or AfterClear returns the state to None.
 */
using System;
using UnityEngine;

public class DailyQuestMenuElement : MenuElement
{
    public enum State
    {
        None,
        Pressed,
    }

    public Vector3 PressDelta { get; private set; }
    public State state = State.None;

    /// <summary>
    /// Seconds since the last press; Update advances it each frame, and a press or CancelPress
    /// zeroes it.
    /// </summary>
    float pressTime;
    Vector3 savedPosition = Vector3.zero;    

    public void Update()
    {
        pressTime += Time.deltaTime;
    }

    public void OnApplicationPause(bool pause)
    {
        // Pausing cancels the press so the state is not left as Pressed.
        if (pause)
        {
            CancelPress();
        }
    }

    public override bool CheckEvent(MenuEvent e)
    {
        if (e.Type == MenuEventType.Press && state == State.None)
        {
            if (IsInTouchBox(e.WorldPosition.x, e.WorldPosition.y))
            {
                return true;
            }
        }

        if (e.Type == MenuEventType.Move || e.Type == MenuEventType.Release)
        {
            return true;
        }

        return false;
    }

    public override void ProcessEvent(MenuEvent e)
    {
        if (e.Type == MenuEventType.Press)
        {
            state = State.Pressed;
            pressTime = 0;
            savedPosition = e.WorldPosition;
        }

        if (e.Type == MenuEventType.Move)
        {
            
        }

        if (e.Type == MenuEventType.Release)
        {
            float delta = savedPosition.magnitude - e.WorldPosition.magnitude;
            CancelPress();
        }
    }

    public void AfterInitialize()
    {
        IsTransparent = true;
    }

    public void AfterClear()
    {
        CancelPress();
    }

    public void CancelPress()
    {
        pressTime = 0;
        state = State.None;
    }
}
