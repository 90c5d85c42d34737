/*
 * Lets the player drag a skill icon on a card up or down between a resting position and a raised
 * one, and shows a lock for a blocked skill. A single factor t describes the drag: 1 means the
 * icon is at rest and 0 means it is fully raised. UpdateSubstate turns t into arrow, icon and
 * colour changes. AttachToSkillObject and then AfterInitialize must run before any input. The menu
 * routes events through CheckEvent and ProcessEvent, which drive OnPress, OnMove and OnRelease;
 * OnRelease snaps to the nearer end, sets the state and sends SPECIAL_EVENT_CHOOSE_CHANGED.
 */
using System;
using UnityEngine;

public class DecraftSkillWrapper : MenuElement
{

    /// <summary>
    /// Normal matches t = 1, with the icon at rest. Choosen matches t = 0, with the icon raised by
    /// IconShift. Blocked shows the lock and ignores input.
    /// </summary>
    public enum State
    {
        Normal,
        Blocked,
        Choosen
    }
    public const int SPECIAL_EVENT_CHOOSE_CHANGED = 0;

    public  State CurrentState { get { return state; } }

    private State state;

    /// <summary>
    /// World y of the icon at rest, which is the lower end of the drag range; the raised end is
    /// this plus IconShift.
    /// </summary>
    private float initSkillPositionY;

    public ZoomSkill SkillObject;
    public tk2dSprite LockIcon;
    public tk2dSprite CrossIcon;

    public tk2dSprite BottomArrow;
    public tk2dSprite TopArrow;

    private bool isPressed;
    private Vector3 pressScreenPosition;
    private Vector3 lastEvtPosition;

    private float pressTime;

    private Vector3 topArrowVisiblePosition;
    private Vector3 topArrowInvisiblePosition;
    private Vector3 bottomArrowVisiblePosition;
    private Vector3 bottomArrowInvisiblePosition;

    /// <summary>
    /// These offsets are fractions of the menu camera's visible height, so the layout keeps its
    /// proportions at any screen size; for example, a height of 5 gives 0.15.
    /// </summary>
    private float TopArrowToIconDistance { get { return 0.03f * PositionHelper.GetSize(MainMenuManager.Instance.MenuCamera).y; } }
    private float BottomArrowToIconDistance { get { return 0.03f * PositionHelper.GetSize(MainMenuManager.Instance.MenuCamera).y; } }
    private float IconShift { get { return 0.04f * PositionHelper.GetSize(MainMenuManager.Instance.MenuCamera).y; } }

    private float MinVelocityForSwitchMark { get { return 60f; } }

    /// <summary>
    /// Cancel handle returned by AnimateFloat for the running snap animation, called on the next
    /// press.
    /// </summary>
    private ActionDelegate cancelCurrentAnimation;

    /// <summary>
    /// If the app pauses mid-drag, the drag is finished as a release so the icon does not stay
    /// half-moved.
    /// </summary>
    public void OnApplicationPause(bool isPaused)
    {
        if (isPaused)
        {
            if (isPressed)
            {
                OnRelease(0, true);
            }
        }
    }

    #region MenuElement

    /// <summary>
    /// A press is claimed only inside the touch box and only when no drag is active. Move and
    /// release events are claimed whenever a drag is active, so the drag stays in control after the
    /// finger leaves the box.
    /// </summary>
    public override bool CheckEvent(MenuEvent e)
    {
        if (e.Type == MenuEventType.Press && !isPressed)
        {
            if (IsInTouchBox(e.WorldPosition.x, e.WorldPosition.y))
            {
                return true;
            }
        }

        if (e.Type == MenuEventType.Move || e.Type == MenuEventType.Release)
        {
            if (isPressed)
            {
                return true;
            }            
        }

        return false;
    }

    

    /// <summary>
    /// A release also goes through OnMove first, so the icon takes its final finger position before
    /// OnRelease reads it.
    /// </summary>
    public override void ProcessEvent(MenuEvent e)
    {
        if (e.Type == MenuEventType.Press)
        {
            OnPress(e);
        }
        else
        {
            OnMove(e);
        }

        if (e.Type == MenuEventType.Release)
        {
            OnRelease((e.Y - pressScreenPosition.y) / (Time.timeSinceLevelLoad - pressTime), false);
        }
    }
    #endregion
    /// <summary>
    /// The lock and cross icons are parented to the skill icon so they move with it while it is
    /// dragged.
    /// </summary>
    public void AttachToSkillObject(ZoomSkill skillObject)
    {
        transform.parent = skillObject.transform;
        transform.localPosition = Vector3.zero;
        SkillObject = skillObject;
        LockIcon.transform.parent = SkillObject.Icon.transform;
        LockIcon.transform.localPosition = new Vector3(0f, 0f, -0.1f);
        LockIcon.transform.localScale = 0.49f * Vector3.one;

        CrossIcon.transform.parent = SkillObject.Icon.transform;
        CrossIcon.transform.localPosition = new Vector3(0f, 0f, -0.1f);
        CrossIcon.transform.localScale = 0.16f * Vector3.one;
    }

    /// <summary>
    /// Must run after AttachToSkillObject while the icon is at rest, because it records the rest y
    /// and places the arrows around the lock icon once in world space.
    /// </summary>
    public void AfterInitialize()
    {
        initSkillPositionY = SkillObject.Icon.transform.position.y;
        TopArrow.scale = 0.7f * Vector3.one / CardDynamicAssets.GetAssetResolutionFactor();
        // The -1 on y flips the bottom arrow to point the other way.
        BottomArrow.scale = 0.7f * new Vector3(1, -1, 0) / CardDynamicAssets.GetAssetResolutionFactor();
        topArrowVisiblePosition = PositionHelper.GetPosition(LockIcon.gameObject, PositionHelper.Top) + TopArrowToIconDistance * Vector3.up + new Vector3(0, 0, 0.03f);
        bottomArrowVisiblePosition = PositionHelper.GetPosition(LockIcon.gameObject, PositionHelper.Bottom) + BottomArrowToIconDistance * Vector3.down + IconShift * Vector3.up + new Vector3(0, 0, 0.03f);
        // Both hidden arrow positions sit on the lock icon, so a fading arrow slides into it.
        topArrowInvisiblePosition = bottomArrowInvisiblePosition = PositionHelper.GetPosition(LockIcon.gameObject) + new Vector3(0, 0, 0.03f);

        SkillObject.CircleLeft.transform.parent = SkillObject.Icon.transform;
        // The touch box is based on the icon's bounds and enlarged, with double height, so there
        // is room to grab it.
        GenerateTouchbox(SkillObject.Icon.GetComponent<Renderer>().bounds);
        TouchBoxWidth *= 1.2f;
        TouchBoxHeight *= 2.0f;

    }
    /// <summary>
    /// Applies a state with no animation and no change event. Blocked also turns off event
    /// response, so the skill cannot be dragged.
    /// </summary>
    public void SetStateImmediately(State state)
    {
        this.state = state;
        if (state == State.Normal)
        {
            UpdateSubstate(1f, false);
            ResponseForEvents = true;
        }
        else if (state == State.Blocked)
        {
            UpdateSubstate(0f, true);
            ResponseForEvents = false;
        }
        else
        {
            UpdateSubstate(0f, false);
            ResponseForEvents = true;
        }
    }

    private void OnPress(MenuEvent evt)
    {
        // Stops any snap still animating, so it does not fight the new drag.
        if(cancelCurrentAnimation != null)
        {
            cancelCurrentAnimation();
        }
        isPressed = true;
        pressTime = Time.timeSinceLevelLoad;
        pressScreenPosition = evt.Position3D;
        lastEvtPosition = evt.WorldPosition;
        SoundManager.Instance.PlaySfx("sfx_wykladanie_karty_ID10");

    }

    private void OnMove(MenuEvent evt)
    {
        Vector3 worldPosition = evt.WorldPosition;
        // Only the vertical finger movement since the last event is used. Subtracting last minus
        // current moves the icon up when the finger moves up.
        Vector3 diff = lastEvtPosition - worldPosition;
        diff.z = diff.x = 0;
        Vector3 iconPos = SkillObject.Icon.transform.position;
        iconPos -= diff;
        // Keeps the icon between the rest and raised positions; the x and z of the current icon
        // position are kept.
        Vector3 bottomInIconPos = GetSkillPosition(false);
        if(iconPos.y < bottomInIconPos.y)
        {
            iconPos.y = bottomInIconPos.y;
        }
        Vector3 markedInIconPos = GetSkillPosition(true);
        if (iconPos.y > markedInIconPos.y)
        {
            iconPos.y = markedInIconPos.y;
        }
        SkillObject.Icon.transform.position = iconPos;

        // Example: rest y 1.0, IconShift 0.2, icon at 1.15 gives 1 - 0.15 / 0.2 = 0.25.
        float chooseFactor = 1f - (iconPos.y - bottomInIconPos.y) / (markedInIconPos.y - bottomInIconPos.y);
        lastEvtPosition = worldPosition;
        UpdateSubstate(chooseFactor, false);
    }

    private void OnRelease(float velocity, bool canceled)    
    {
        
        isPressed = false;
        

        Vector3 bottomSkillPosition = GetSkillPosition(false);
        Vector3 markedSkillPosition = GetSkillPosition(true);

        float newChooseFactor = 1 - (SkillObject.Icon.transform.position.y - bottomSkillPosition.y) / (markedSkillPosition.y - bottomSkillPosition.y);

        // The item snaps to the nearer end. A factor below 0.5, meaning the icon is more than
        // halfway up, becomes Choosen and animates to 0; otherwise it becomes Normal and animates
        // to 1.
        bool hideItem = newChooseFactor < 0.5f;
        float targetFactor = hideItem ? 0f : 1f;
     
        // The duration is proportional to the distance left; releasing at 0.25 takes 0.025 s to
        // reach 0.
        float animationTime = Mathf.Abs(targetFactor - newChooseFactor) * 0.1f;
        // The state and the event are set at release time, before the snap animation finishes.
        state = hideItem ? State.Choosen : State.Normal;
        cancelCurrentAnimation =  TransformManagerHelper.AnimateFloat(newChooseFactor, targetFactor, animationTime, (_t) => { UpdateSubstate(_t, false); });
        SendSpecialEvent(SPECIAL_EVENT_CHOOSE_CHANGED);
    }

    /// <summary>
    /// Returns the current icon position with y replaced by the rest y, or by the raised y when
    /// marked is true.
    /// </summary>
    private Vector3 GetSkillPosition(bool marked)
    {
        if(marked)
        {
            return SkillObject.Icon.transform.position.getWithY( initSkillPositionY + IconShift );
        }        
        return SkillObject.Icon.transform.position.getWithY( initSkillPositionY );
    }

    /// <summary>
    /// At t = 1 the top arrow and the icon are fully shown, the icon is at rest, and the text and
    /// lines keep the Light colour. At t = 0 the bottom arrow and the cross are fully shown, the
    /// icon is raised and grey, and the colours become Red. Values in between blend linearly. When
    /// isBlocked is true, t is ignored.
    /// </summary>
    private void UpdateSubstate(float t, bool isBlocked)
    {
        if(isBlocked)
        {
            LockIcon.GetComponent<Renderer>().enabled = true;
            CrossIcon.GetComponent<Renderer>().enabled = false;
            SkillObject.Icon.GetComponent<Renderer>().material.color = Color.white;
            SkillObject.CircleLeft.color = SkillObject.CircleRight.color = ColorHelper.WhiteTransparent;
            // The blocked state puts the icon back at rest and hides both arrows, so only the lock
            // indicates it.
            SkillObject.Icon.transform.position = GetSkillPosition(false);
            BottomArrow.GetComponent<Renderer>().enabled = TopArrow.GetComponent<Renderer>().enabled = false;
            SkillObject.DescriptionText.DefinedColor = TextMeshWrapper.ColorTable.Light;
            SkillObject.NameText.DefinedColor = TextMeshWrapper.ColorTable.Light;
            SkillObject.TypeText.DefinedColor = TextMeshWrapper.ColorTable.Light;
            SkillObject.LeftLine.color = Color.white;
            SkillObject.RightLine.color = Color.white;
            SkillObject.CircleLeft.color = Color.white;
            SkillObject.CircleRight.color = Color.white;
            SkillObject.SkillType.color = Color.white;
        }
        else
        {
            LockIcon.GetComponent<Renderer>().enabled = false;
            CrossIcon.GetComponent<Renderer>().enabled = true;
            BottomArrow.GetComponent<Renderer>().enabled = TopArrow.GetComponent<Renderer>().enabled = true;

            // Arrows follow the lock icon's current x, since the lock moves with the dragged icon.
            TopArrow.transform.position = Vector3.Lerp(topArrowVisiblePosition, topArrowInvisiblePosition, 1 - t).getWithX(LockIcon.transform.position.x);
            BottomArrow.transform.position = Vector3.Lerp(bottomArrowVisiblePosition, bottomArrowInvisiblePosition, t).getWithX(LockIcon.transform.position.x);

            TopArrow.color = Color.white.getColorWithAlpha(t);
            BottomArrow.color = Color.white.getColorWithAlpha(1 - t);
            CrossIcon.color = Color.white.getColorWithAlpha(1 - t);
            SkillObject.CircleLeft.color = Color.Lerp(Color.red, Color.white, t);
            SkillObject.CircleRight.color = Color.Lerp(Color.red, Color.white, t);

            SkillObject.Icon.GetComponent<Renderer>().material.color = Color.Lerp(Color.white, new Color(0.5f, 0.5f, 0.5f, 1), 1 - t);
            SkillObject.Icon.transform.position = Vector3.Lerp(GetSkillPosition(true), GetSkillPosition(false), t);



            // All text, lines and circles blend between the Light and Red colours from
            // DescriptionText's colour table.
            SkillObject.DescriptionText.GetComponent<Renderer>().material.color = Color.Lerp(SkillObject.DescriptionText.GetColor(TextMeshWrapper.ColorTable.Light), SkillObject.DescriptionText.GetColor(TextMeshWrapper.ColorTable.Red), 1 - t);
            SkillObject.NameText.GetComponent<Renderer>().material.color = Color.Lerp(SkillObject.DescriptionText.GetColor(TextMeshWrapper.ColorTable.Light), SkillObject.DescriptionText.GetColor(TextMeshWrapper.ColorTable.Red), 1 - t);
            SkillObject.TypeText.GetComponent<Renderer>().material.color = Color.Lerp(SkillObject.DescriptionText.GetColor(TextMeshWrapper.ColorTable.Light), SkillObject.DescriptionText.GetColor(TextMeshWrapper.ColorTable.Red), 1 - t);
            SkillObject.LeftLine.color = Color.Lerp(SkillObject.DescriptionText.GetColor(TextMeshWrapper.ColorTable.Light), SkillObject.DescriptionText.GetColor(TextMeshWrapper.ColorTable.Red), 1 - t);
            SkillObject.RightLine.color = Color.Lerp(SkillObject.DescriptionText.GetColor(TextMeshWrapper.ColorTable.Light), SkillObject.DescriptionText.GetColor(TextMeshWrapper.ColorTable.Red), 1 - t);
            SkillObject.CircleLeft.color = Color.Lerp(SkillObject.DescriptionText.GetColor(TextMeshWrapper.ColorTable.Light), SkillObject.DescriptionText.GetColor(TextMeshWrapper.ColorTable.Red), 1 - t);
            SkillObject.CircleRight.color = Color.Lerp(SkillObject.DescriptionText.GetColor(TextMeshWrapper.ColorTable.Light), SkillObject.DescriptionText.GetColor(TextMeshWrapper.ColorTable.Red), 1 - t);
            SkillObject.SkillType.color = Color.Lerp(SkillObject.DescriptionText.GetColor(TextMeshWrapper.ColorTable.Light), SkillObject.DescriptionText.GetColor(TextMeshWrapper.ColorTable.Red), 1 - t); ;
        }
        
    }
}
