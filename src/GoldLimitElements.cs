/*
 * Drives a gold-limit panel that can show one of three layouts inside a reference box: a timer
 * with a watch-ad button, a gold increase with a timer, or a row of other ways to gain gold. SetUp
 * must run first, because it creates the timer and the ad button once and reuses them on later
 * calls; then it hides everything and fills the shared texts. FitToBox sizes the timer frame and
 * then builds one layout. Each layout activates its elements at zero alpha and fades them in.
 * HideLastAndShowNext fades out the current layout, then rebuilds the next one after a delay, and
 * representedState links the two steps.
 */
using UnityEngine;
using ST;
using System.Xml.Serialization;
using UnityEngine.UI;

public class GoldLimitElements : MonoBehaviour
{
    /// <summary>
    /// Layouts the panel can show; SetState builds one and HideState fades out the one last
    /// recorded.
    /// </summary>
    public enum State
    {
        GoldLimitX,
        Increase,
        GoldLimitY
    }

    /// <summary>
    /// Written only by SetState and read by HideState, so HideState fades out the layout that was
    /// built last.
    /// </summary>
    private State representedState;

    public GameObject TimerObj;

    public TextMeshWrapper topText;
    /// <summary>
    /// The charSize fields are screen character sizes, and each one is applied to its text by
    /// SetText, SetUpTimer or SetStateY.
    /// </summary>
    private float charSizeTopText = 2.0f;

    private TimerComponent timer;
    public tk2dSprite timerOrnamentLeft;
    public tk2dSprite timerOrnamentRight;
    public tk2dSprite videoIcon;

    public TextMeshWrapper description;
    private float charSizeDescription = 2.0f;


    RectangleButton watchAdButon;

    GameRewardsCreator gameRewardCreator;

    /// <summary>
    /// Filled with four reward visuals by SetStateY and destroyed by DeactivateAllElements; slot 0
    /// holds the gold doubler visual.
    /// </summary>
    private GameObject[] otherWaysToGainGold = new GameObject[4];
    public class OtherWayElement
    {
        public GameObject thing;
        public TextMeshWrapper description;
    }

    public TextMeshWrapper titleText;
    private float charSizeTitleText = 4.0f;

    public TextMeshWrapper subtitleText;
    private float charSizeSubtitleText = 2.0f;

    public tk2dSprite GoldIcon;
    public TextMeshWrapper increaseGain;
    private float charSizeIncreaseGain = 2.5f;

    public GameObject goldParent;

    private float charSizeTimer = 2.0f;
    private float charSizeDescriptionY = 1.9f;
    /// <summary>
    /// Interpolates between 1.5 and 1.8 across aspect ratios from 3:4 to 9:16, so these labels are
    /// sized to fit the screen shape.
    /// </summary>
    private float charSizeElementDescription
    {
        get
        {
            return ConvertHelper.LerpBetween(1.5f, 1.8f, ConvertHelper.AspectRatio.ar3_4, ConvertHelper.AspectRatio.ar9_16);
        }
    }

    /// <summary>
    /// Sizes are assigned before texts. noAd picks other entries for the title and subtitle only;
    /// the other texts stay the same.
    /// </summary>
    public void SetText(bool noAd = false)
    {
        topText.ScreenCharacterSize = charSizeTopText;
        description.ScreenCharacterSize = charSizeDescription;
        titleText.ScreenCharacterSize = charSizeTitleText;
        subtitleText.ScreenCharacterSize = charSizeSubtitleText;
        increaseGain.ScreenCharacterSize = charSizeIncreaseGain;

        topText.Text = LanguageManager.Instance.Text[Sheet.Interface, 789];
        description.Text = LanguageManager.Instance.Text[Sheet.Interface, 791];
        titleText.Text = LanguageManager.Instance.Text[Sheet.Interface, noAd ? 882 : 793];
        subtitleText.Text = LanguageManager.Instance.Text[Sheet.Interface, noAd ? 883 : 794];
        // Shows the value of GetCapsXYDiffrence from the current user's goldCap as plain text next
        // to the gold icon in the Increase layout.
        increaseGain.Text = UserInterface.CurrentUser.goldCap.GetCapsXYDiffrence().ToString();
        topText.DefinedColor = TextMeshWrapper.ColorTable.DarkLight;
        description.DefinedColor = TextMeshWrapper.ColorTable.Light;
        titleText.DefinedColor = TextMeshWrapper.ColorTable.Light;
        subtitleText.DefinedColor = TextMeshWrapper.ColorTable.Light;
        increaseGain.DefinedColor = TextMeshWrapper.ColorTable.Light;

        // Each text is given a Z of -0.1 so it draws in front of the panel background.
        topText.transform.localPosition = topText.transform.localPosition.getWithZ(-0.1f);
        description.transform.localPosition = topText.transform.localPosition.getWithZ(-0.1f);
        titleText.transform.localPosition = topText.transform.localPosition.getWithZ(-0.1f);
        subtitleText.transform.localPosition = topText.transform.localPosition.getWithZ(-0.1f);
        increaseGain.transform.localPosition = topText.transform.localPosition.getWithZ(-0.1f);
    }

    /// <summary>
    /// Calling this more than once reuses the timer and button because of the null checks. It also
    /// ends by hiding every element, so nothing shows until FitToBox or HideLastAndShowNext builds
    /// a layout.
    /// </summary>
    public void SetUp(GameRewardsCreator gameReward, bool noAd = false)
    {
        if (timer == null)
        {
            // The timer counts toward the goldCap expiration time, which is decoded from its
            // stored string form.
            timer = TimerComponent.Create(TimerObj.transform, charSizeTimer, StringEncoder.DecodeDateTime(UserInterface.CurrentUser.goldCap.ExpirationTime));

        }
        gameRewardCreator = gameReward;

        if (watchAdButon == null)
        {
            watchAdButon = RectangleButton.Create(transform, ProcedurallyColoredButton.ColorSet.Red, RectangleButton.Size.M);
        }
        watchAdButon.name = "GoldLimitElement";
        watchAdButon.transform.localPosition = watchAdButon.transform.localPosition.getWithZ(-0.1f);
        // The three leading spaces start the label a little in from the button's left edge, where
        // SetStateX later places the video icon.
        var watchNow = "   ";
        watchAdButon.SetText(watchNow + LanguageManager.Instance.Text[Sheet.Interface, 792]);

        // SetText runs after this, so the texts are filled while hidden, and each layout method
        // then turns on only its own elements.
        DeactivateAllElements();
        SetText(noAd); 

    }

    /// <summary>
    /// Needs watchAdButon, so SetUp must have run first. The reward visuals from SetStateY are
    /// destroyed rather than hidden, because SetStateY creates new ones each time it runs.
    /// </summary>
    private void DeactivateAllElements()
    {
        TimerObj.SetActive(false);
        topText.gameObject.SetActive(false);
        if (timer != null)
        {
            timer.gameObject.SetActive(false);
        }
        
        timerOrnamentLeft.gameObject.SetActive(false);
        timerOrnamentRight.gameObject.SetActive(false);
        
        description.gameObject.SetActive(false);
        watchAdButon.gameObject.SetActive(false);
        titleText.gameObject.SetActive(false);
        subtitleText.gameObject.SetActive(false);
        GoldIcon.gameObject.SetActive(false);
        increaseGain.gameObject.SetActive(false);
        videoIcon.gameObject.SetActive(false);
        foreach (GameObject other in otherWaysToGainGold)
        {
            if (other != null)
                Destroy(other);
        }
    }

    /// <summary>
    /// The timer frame is sized before the layout is built, because each layout positions the frame
    /// and its ornaments using those sizes.
    /// </summary>
    public void FitToBox(State state, GameObject refObj)
    {
        SetUpTimer(refObj);
        SetState(state, refObj);
    }

    private void SetState(State state, GameObject representedObj)
    {
        representedState = state;
        switch (state)
        {
            case State.GoldLimitX:
                SetStateX(representedObj);
                break;

            case State.Increase:
                SetStateIncrease(representedObj);
                break;

            case State.GoldLimitY:
                SetStateY(representedObj);
                break;
        }
    }
    /// <summary>
    /// These positions are relative points inside refObj, given as x then y; an x of 0.5 centres an
    /// element horizontally.
    /// </summary>
    Vector3 timerPosition
    {
        get
        {
            return new Vector3(0.5f, 0.455f);
        }
    }
    Vector3 topTextPosition
    {
        get
        {
            return new Vector3(0.5f, 0.55f);
        }
    }
    Vector3 descriptionPosition
    {
        get
        {
            return new Vector3(0.5f, 0.347f);
        }
    }
    Vector3 buttonPosition
    {
        get
        {
            return new Vector3(0.5f, 0.24f);
        }
    }

    /// <summary>
    /// Unlike FitToBox, this does not call SetUpTimer, so the timer frame keeps its earlier sizing.
    /// The 0.6 delay is longer than the 0.5 passed to each fade transform in AddVisiTransform.
    /// DeactivateAllElements then runs before the next layout is built.
    /// </summary>
    public void HideLastAndShowNext(State state, GameObject box)
    {
        HideState();
        Scheduler.Instance.AddTask(0.6f, () =>
        {
            DeactivateAllElements();
            SetState(state, box);
        });
    }

    /// <summary>
    /// Fades the recorded layout's elements to alpha 0. AddVisiTransform deactivates each element
    /// once its fade list finishes.
    /// </summary>
    public void HideState()
    {
        switch (representedState)
        {
            case State.GoldLimitX:
                AnimStateX(0);
                break;

            case State.Increase:
                AnimStateIncrease(0);
                break;

            case State.GoldLimitY:
                AnimStateY(0);
                break;
        }
    }

    /// <summary>
    /// Reparenting the ornaments under TimerObj makes them move and scale with the frame. Column 1
    /// of the grid texture is set to 0.25, and Recreate rebuilds the texture so the new width takes
    /// effect.
    /// </summary>
    public void SetUpTimer(GameObject refObj)
    {
        TimerObj.SetActive(true);
        timer.gameObject.SetActive(true);

        timerOrnamentLeft.gameObject.SetActive(true);
        timerOrnamentRight.gameObject.SetActive(true);
        timerOrnamentLeft.transform.parent = TimerObj.transform;
        timerOrnamentRight.transform.parent = TimerObj.transform;
        TimerObj.transform.localPosition = TimerObj.transform.localPosition.getWithZ(-0.1f);
        timerOrnamentLeft.transform.localPosition = TimerObj.transform.localPosition.getWithZ(-0.1f);
        timerOrnamentRight.transform.localPosition = TimerObj.transform.localPosition.getWithZ(-0.1f);
        TimerObj.GetComponent<GridTexture>().ColumnWidths[1] = 0.25f;
        TimerObj.GetComponent<GridTexture>().Recreate();

        //sizes and positions
        //_____________________________________________________________________________________________________________
        PositionHelper.AdjustSizePerserveAspect(TimerObj, refObj, Axis.Y, 0.094f);
        // The timer, a child of the frame, takes its size again under the frame's new scale.
        timer.SetSize(charSizeTimer);
        // Each ornament is sized to 0.21 of refObj along X. Its inner edge is then placed 0.08 of
        // the frame's width outside the frame, at x -0.08 on the left and x 1.08 on the right.
        PositionHelper.AdjustSizePerserveAspect(timerOrnamentLeft.gameObject, refObj, Axis.X, 0.21f);
        PositionHelper.AdjustSizePerserveAspect(timerOrnamentRight.gameObject, refObj, Axis.X, 0.21f);
        PositionHelper.AdjustElement(timerOrnamentLeft.gameObject, PositionHelper.Right, TimerObj, new Vector3(-0.08f, 0.5f));
        PositionHelper.AdjustElement(timerOrnamentRight.gameObject, PositionHelper.Left, TimerObj, new Vector3(1.08f, 0.5f));
        // This offset is set again in SetStateIncrease, because the timer's position does not
        // depend on the layout.
        timer.transform.localPosition = new Vector3(0, 0.067f);

    }

    /// <summary>
    /// Every element starts active at alpha 0 and is placed while invisible; AnimStateX(1) then
    /// fades all of them in together.
    /// </summary>
    private void SetStateX(GameObject refObj)
    {
        //load elements
        //_____________________________________________________________________________________________________________
        ActivateAndSetAlpha(TimerObj, true, 0);
        ActivateAndSetAlpha(timerOrnamentLeft.gameObject, true, 0);
        ActivateAndSetAlpha(timerOrnamentRight.gameObject, true, 0);
        ActivateAndSetAlpha(description.gameObject, true, 0);
        ActivateAndSetAlpha(videoIcon.gameObject, true, 0);
        ActivateAndSetAlpha(watchAdButon.gameObject, true, 0);
        ActivateAndSetAlpha(topText.gameObject, true, 0);
        ActivateAndSetAlpha(timer.gameObject, true, 0);
        //Set the position to make it visible on the button
        videoIcon.gameObject.transform.localPosition = videoIcon.gameObject.transform.localPosition.getWithZ(watchAdButon.transform.localPosition.z - 0.01f);
        // The icon is scaled to 1.2 times the height of the button's foreground.
        PositionHelper.AdjustSizePerserveAspect(videoIcon.gameObject, watchAdButon.EditorDebugForeground.gameObject, Axis.Y, 1.2f);

        //sizes and positions
        //_____________________________________________________________________________________________________________
        PositionHelper.AdjustElement(TimerObj, PositionHelper.Center, refObj, timerPosition);
        PositionHelper.AdjustElement(topText.gameObject, PositionHelper.Center, refObj, topTextPosition);
        // The description is wrapped to 85% of the reference box width before it is centred, so
        // centring uses the wrapped size.
        TextHelper.WrapLines(description.GetComponent<TextMesh>(), PositionHelper.GetSize(refObj).x * 0.85f, 10, 10.0f);
        PositionHelper.AdjustElement(description.gameObject, PositionHelper.Center, refObj, descriptionPosition);
        PositionHelper.AdjustElement(watchAdButon.gameObject, PositionHelper.Center, refObj, buttonPosition);
        //hchange videoiconposition
        PositionHelper.Move(watchAdButon.gameObject, PositionHelper.GetSize(videoIcon.gameObject) * 0.2f, Axis.X);
        PositionHelper.AdjustElement(videoIcon.gameObject, PositionHelper.Center, watchAdButon.EditorDebugForeground.gameObject, PositionHelper.Left, Axis.X, Axis.Y);
        // A Z of -0.2 sits in front of the button's -0.1, so the icon draws over the button.
        videoIcon.transform.localPosition = videoIcon.transform.localPosition.getWithZ(-0.2f);
        
        //animate
        //_____________________________________________________________________________________________________________
        AnimStateX(1.0f);

    }
    float descriptionElementPosition
    {
        get
        {
            return 0.2f;
        }
    }
    float otherElementsY
    {
        get
        {
            return 0.27f;
        }
    }
    float goldDoublerY
    {
        get
        {
            return 0.26f;
        }
    }
    Vector3 descriptionYPosition
    {
        get
        {
            return new Vector3(0.5f, 0.36f);
        }
    }
    /// <summary>
    /// Replaces the top text and description that SetText filled with this layout's own entries.
    /// </summary>
    private void SetStateY(GameObject refObj)
    {
        topText.Text = LanguageManager.Instance.Text[Sheet.Interface, 795];
        description.Text = LanguageManager.Instance.Text[Sheet.Interface, 796];

        //GameRewardButton
        //_____________________________________________________________________________________________________
        //make button that shows item
        Award award2 = new Award(AwardType.GoldDoubler);
        // Each reward visual is built from a single-award AwardData. The three Feature awards
        // differ only in the parameter they carry.
        otherWaysToGainGold[0] = gameRewardCreator.GetAward(new AwardData(new Award[] { award2 }), 0);
        Award award3 = new Award(AwardType.Feature);
        award3.parameters.Add(10);
        otherWaysToGainGold[1] = gameRewardCreator.GetAward(new AwardData(new Award[] { award3 }), 0);
        Award award4 = new Award(AwardType.Feature);
        award4.parameters.Add(7);
        otherWaysToGainGold[2] = gameRewardCreator.GetAward(new AwardData(new Award[] { award4 }), 0);
        Award award5 = new Award(AwardType.Feature);
        award5.parameters.Add(4);
        otherWaysToGainGold[3] = gameRewardCreator.GetAward(new AwardData(new Award[] { award5 }), 0);

        // Slots are spread across the box at x = 0.2 * (i + 1), which gives 0.2, 0.4, 0.6 and 0.8
        // for slots 0 to 3.
        for (int i = 0; i < otherWaysToGainGold.Length; i++)
        {
            if (i != 0)
            {
                //make button that shows item
                otherWaysToGainGold[i].transform.localScale = new Vector3(0.45f, 0.45f, 0.45f) / CardDynamicAssets.GetAssetResolutionFactor();
                otherWaysToGainGold[i].GetComponentInChildren<TextMeshWrapper>().Text = LanguageManager.Instance.Text[Sheet.Interface, 797+i];
                otherWaysToGainGold[i].GetComponentInChildren<TextMeshWrapper>().ScreenCharacterSize = charSizeElementDescription;
                PositionHelper.AdjustElement(otherWaysToGainGold[i], PositionHelper.Center, refObj, new Vector3(0.2f * (i+1), otherElementsY));
                PositionHelper.AdjustElement(otherWaysToGainGold[i].GetComponentInChildren<TextMeshWrapper>().gameObject, PositionHelper.Center, refObj, new Vector3(0.2f * (i+1), descriptionElementPosition));

                // Reward visuals appear at full alpha at once, while the timer and texts below
                // start at alpha 0 and fade in.
                ActivateAndSetAlpha(otherWaysToGainGold[i], true, 1.0f);
            }
            else
            {
                //show goldDoubler
                otherWaysToGainGold[i].transform.localScale = new Vector3(0.25f, 0.25f, 0.25f);
                PositionHelper.AdjustElement(otherWaysToGainGold[i], PositionHelper.Center, refObj, new Vector3(0.2f * (i + 1), goldDoublerY));
                subtitleText.Text = LanguageManager.Instance.Text[Sheet.Interface, 797];
                subtitleText.ScreenCharacterSize = charSizeElementDescription;
                PositionHelper.AdjustElement(subtitleText.gameObject, PositionHelper.Center, refObj, new Vector3(0.2f * (i + 1), descriptionElementPosition));
                ActivateAndSetAlpha(subtitleText.gameObject, true, 1.0f);
                ActivateAndSetAlpha(otherWaysToGainGold[i], true, 1.0f);
            }
            
        }

        TextHelper.WrapLines(description.GetComponent<TextMesh>(), PositionHelper.GetSize(refObj).x * 0.85f, 10, 10.0f);

        // The timer size is applied again here, because this layout does not call SetUpTimer when
        // it is reached through HideLastAndShowNext.
        timer.SetSize(charSizeTimer);

        ActivateAndSetAlpha(TimerObj, true, 0);
        ActivateAndSetAlpha(timerOrnamentLeft.gameObject, true, 0);
        ActivateAndSetAlpha(timerOrnamentRight.gameObject, true, 0);
        ActivateAndSetAlpha(description.gameObject, true, 0);
        ActivateAndSetAlpha(topText.gameObject, true, 0);
        ActivateAndSetAlpha(timer.gameObject, true, 0);

        PositionHelper.AdjustElement(TimerObj, PositionHelper.Center, refObj, timerPosition);
        PositionHelper.AdjustElement(topText.gameObject, PositionHelper.Center, refObj, topTextPosition);
        PositionHelper.AdjustElement(description.gameObject, PositionHelper.Center, refObj, descriptionYPosition);



        //animate
        //_____________________________________________________________________________________________________________
        AnimStateY(1.0f);

    }

    /// <summary>
    /// Visibility is set before activation, so the object never shows for a frame at its old alpha.
    /// </summary>
    private void ActivateAndSetAlpha(GameObject obj, bool acitve, float alpha)
    {
        GameObjectHelper.SetVisibility(obj, alpha);
        obj.SetActive(acitve);
    }

    Vector3 timerIncreasePosition
    {
        get
        {
            return new Vector3(0.5f, 0.27f);
        }
    }

    Vector3 titlePosition
    {
        get
        {
            return new Vector3(0.5f, 0.505f);
        }
    }

    Vector3 subtitlePosition
    {
        get
        {
            return new Vector3(0.5f, 0.436f);
        }
    }
    Vector3 goldAndTextPosition
    {
        get
        {
            return new Vector3(0.53f, 0.38f);
        }
    }
    /// <summary>
    /// Like the other layouts, it activates its elements at alpha 0 and fades them in at the end.
    /// </summary>
    private void SetStateIncrease(GameObject refObj)
    {
        //load elements
        //_____________________________________________________________________________________________________________
        ActivateAndSetAlpha(TimerObj, true, 0);
        ActivateAndSetAlpha(timerOrnamentLeft.gameObject, true, 0);
        ActivateAndSetAlpha(timerOrnamentRight.gameObject, true, 0);
        ActivateAndSetAlpha(titleText.gameObject, true, 0);
        ActivateAndSetAlpha(GoldIcon.gameObject, true, 0);
        ActivateAndSetAlpha(increaseGain.gameObject, true, 0);
        ActivateAndSetAlpha(subtitleText.gameObject, true, 0);
        ActivateAndSetAlpha(timer.gameObject, true, 0);
        // Restarts the countdown from the current expiration time, because the cap may have
        // changed since SetUp created the timer.
        timer.ChangeTime(StringEncoder.DecodeDateTime(UserInterface.CurrentUser.goldCap.ExpirationTime));
        timer.transform.localPosition = new Vector3(0, 0.067f);
        // goldParent is detached during placement. It is then reparented under this panel and
        // given a fixed local position, and that fixed position is the one that remains.
        goldParent.transform.parent = null;

        //sizes and positions
        //_____________________________________________________________________________________________________________
        PositionHelper.AdjustSizePerserveAspect(GoldIcon.gameObject, refObj, Axis.X, 0.0455f);
        PositionHelper.AdjustElement(TimerObj, PositionHelper.Center, refObj, timerIncreasePosition);
        PositionHelper.AdjustElement(titleText.gameObject, PositionHelper.Center, refObj, titlePosition);
        PositionHelper.AdjustElement(GoldIcon.gameObject, PositionHelper.Center, refObj, goldAndTextPosition);
        PositionHelper.AdjustElement(increaseGain.gameObject, PositionHelper.Center, refObj, goldAndTextPosition);
        PositionHelper.AdjustElement(subtitleText.gameObject, PositionHelper.Center, refObj, subtitlePosition);
        // After both are centred at goldAndTextPosition, the icon is realigned against
        // increaseGain's left side using the point (1.2, 0.5), so it sits next to the number.
        PositionHelper.AdjustElement(GoldIcon.gameObject, new Vector3(1.2f, 0.5f), increaseGain.gameObject, PositionHelper.Left);
        //set gold reward on gameobject
        PositionHelper.AdjustButton(goldParent.gameObject, PositionHelper.Center, refObj, goldAndTextPosition);
        goldParent.transform.parent = this.transform;
        goldParent.transform.localPosition = new Vector3(-1.01f, -2.77f, -0.1f);

        //animate
        //_____________________________________________________________________________________________________________
        AnimStateIncrease(1.0f);


    }

    /// <summary>
    /// Called with 1 to fade the X layout in and with 0 from HideState to fade it out. The element
    /// list must match what SetStateX activates, or some elements would be missed.
    /// </summary>
    private void AnimStateX(float value)
    {

        AddVisiTransform(value, topText.gameObject);
        AddVisiTransform(value, TimerObj);
        AddVisiTransform(value, timerOrnamentLeft.gameObject);
        AddVisiTransform(value, timerOrnamentRight.gameObject);
        AddVisiTransform(value, description.gameObject);
        AddVisiTransform(value, watchAdButon.gameObject);
        AddVisiTransform(value, videoIcon.gameObject);

    }
    /// <summary>
    /// The loop covers all four reward visuals from SetStateY.
    /// </summary>
    private void AnimStateY(float value)
    {

        AddVisiTransform(value, topText.gameObject);
        AddVisiTransform(value, TimerObj);
        AddVisiTransform(value, timerOrnamentLeft.gameObject);
        AddVisiTransform(value, timerOrnamentRight.gameObject);
        AddVisiTransform(value, description.gameObject);
        foreach (GameObject other in otherWaysToGainGold)
            AddVisiTransform(value, other);
    }

    private void AnimStateIncrease(float value)
    {

        AddVisiTransform(value, increaseGain.gameObject);
        AddVisiTransform(value, titleText.gameObject);
        AddVisiTransform(value, subtitleText.gameObject);
        AddVisiTransform(value, GoldIcon.gameObject);
        AddVisiTransform(value, TimerObj);
        AddVisiTransform(value, timerOrnamentLeft.gameObject);
        AddVisiTransform(value, timerOrnamentRight.gameObject);
    }
    /// <summary>
    /// Each call queues one RecursiveVisibilityTransform with the target alpha and 0.5 on obj,
    /// owned by this component's gameObject. When the fade list finishes and the target was near
    /// zero (below 0.01), obj is deactivated. A fade to 1 leaves obj active.
    /// </summary>
    private void AddVisiTransform(float alpha, GameObject obj)
    {
        ST.RecursiveVisibilityTransform transform = new ST.RecursiveVisibilityTransform(alpha, 0.5f);
        TransformManager.Instance.AddTransform(obj, (id, obj2, transform2, t) =>
        {
            if (t == TransformEventType.OnListFinished)
            {
                if (Mathf.Abs(alpha) < 0.01f)
                {
                    obj.SetActive(false);
                }
            }
        }, gameObject, transform);
    }

    

}
