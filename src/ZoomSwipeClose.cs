/*
 * Watches one touch from press to release and, if it was a fast, mostly vertical swipe, sends a
 * special event whose kind depends on the direction. CheckEvent claims a press only when no touch
 * is tracked and the press lands in the touch box; after that it claims only moves and releases
 * with the same id. ProcessEvent records the start and end times and positions, and ConfirmClose
 * judges the swipe.
 */
using UnityEngine;

public class ZoomSwipeClose : MenuElement
{
    public const int SPECIAL_EVENT_SWIPE_CLOSE = 0;
    public const int SPECIAL_EVENT_SWIPE_CLOSE_AVATAR = 1;

    /// <summary>
    /// -1 means no touch is being tracked.
    /// </summary>
    int pressID = -1;
    float deltaY = 0f;
    
    bool isAnimating = false;

    float initTime;
    float endTime;
    Vector3 initScreenPos;
    Vector3 endScreenPos;



    public void OnApplicationPause(bool pause)
    {
        if (pause)
        {
            // A pause drops the tracked touch unless isAnimating is set, so a release lost during
            // the pause does not block the next press.
            if (isAnimating == false)
            {
                pressID = -1;
            }
        }
    }


    public override bool CheckEvent(MenuEvent e)
    {

        if (e.Type == MenuEventType.Press && pressID == -1)
        {
            if (IsInTouchBox(e.WorldPosition.x, e.WorldPosition.y))
            {
                return true;
            }
        }
        if (e.Type == MenuEventType.Release || e.Type == MenuEventType.Move)
        {
            if (pressID != -1 && pressID == e.Id)
                return true;
        }

        return false;
    }

    public override void ProcessEvent(MenuEvent e)
    {
        if (e.Type == MenuEventType.Press)
        {
            pressID = e.Id;

            initTime = Time.realtimeSinceStartup;
            initScreenPos = new Vector3(e.X, e.Y, 0);
        }

        if (e.Type == MenuEventType.Move || e.Type == MenuEventType.Release)
        {
            // Pixel DY is scaled by 2 × aspect × orthographicSize over pixelHeight and added to
            // deltaY.
            float dy = e.DY * 2 * (MenuCamera.aspect * MenuCamera.orthographicSize) / MenuCamera.pixelHeight;
            deltaY += dy;
        }

        if (e.Type == MenuEventType.Release)
        {
            endTime = Time.realtimeSinceStartup;
            endScreenPos = new Vector3(e.X, e.Y, 0);

            ConfirmClose();
            pressID = -1;
        }
    }

    public bool ConfirmClose()
    {
        float deltaTime = endTime - initTime;
        float deltaScreenY = endScreenPos.y - initScreenPos.y;

        float speedY = deltaScreenY / (deltaTime);
        float deltaScreenX = Mathf.Abs(endScreenPos.x - initScreenPos.x);

        // Speed is in screen pixels per second. With height 1000 and width 600, a 300-pixel drop
        // in y over 0.1 s gives speedY -3000; since 3000 > 1500, 300 > 150 and the X drift is
        // small, this sends SWIPE_CLOSE. Upward travel that meets the same limits sends
        // SWIPE_CLOSE_AVATAR.
        if (-speedY > Screen.height * 1.5f && deltaScreenX < Screen.width * 0.50f && Mathf.Abs(deltaScreenY) > Screen.height * 0.15f)
        {
            SendSpecialEvent(SPECIAL_EVENT_SWIPE_CLOSE);
            return true;
        }

        if (speedY > Screen.height * 1.5f && deltaScreenX < Screen.width * 0.50f && Mathf.Abs(deltaScreenY) > Screen.height * 0.15f)
        {
            SendSpecialEvent(SPECIAL_EVENT_SWIPE_CLOSE_AVATAR);
            return true;
        }

        return false;
    }


}
