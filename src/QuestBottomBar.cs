/*
 * Drives a bottom bar with one quest button that slides between a shown and a hidden position and
 * switches between two looks. SetPositions must give both positions before Show or Hide, since
 * they start at zero. SetState stores the state and restyles the button. Show reapplies the stored
 * state, while Hide resets only the button's look to GoToButton and leaves CurrentState alone.
 * Every move goes through AnimateMovement, which cancels the previous one first.
 */
using ST;
using UnityEngine;

public class QuestBottomBar : MonoBehaviour {

    public RectangleButton QuestButton;
    public GameObject Background;

    public State CurrentState = State.GoToButton;

    /// <summary>
    /// Changes only when a move finishes, so during a slide it still holds the previous value.
    /// </summary>
    public bool IsShown = false;
    private Vector3 showPosition;
    private Vector3 hidePosition;

    /// <summary>
    /// Both ends are (0.5, 1), so the aspect ratio never changes the result.
    /// </summary>
    private Vector3 buttonPosition {
        get {
            return ConvertHelper.LerpBetween(
                new Vector2(0.5f, 1f), 
                new Vector2(0.5f, 1f), ConvertHelper.AspectRatio.ar3_4, ConvertHelper.AspectRatio.ar9_16);
        }
    }

    /// <summary>
    /// Id of the running slide, kept so the next slide can cancel it.
    /// </summary>
    private int animateTransformId;

    private void Awake() {
        CreateButton();

        // The button must exist before SetState can style it.
        SetState(State.GoToButton);
    }

    /// <summary>
    /// Scales the background to width along the camera's X, keeping aspect. The button is then
    /// centered at (0.5, 0.9) of the background and set to local z -0.05.
    /// </summary>
    public void FitToResolution(float width) {
        PositionHelper.AdjustSizePerserveAspect(Background, PositionHelper.GetCompoundSize, MainMenuManager.Instance.MenuCamera.gameObject, PositionHelper.GetSizeFromCamera, Axis.X, width, PositionHelper.Resize, Axis.X, Axis.Y);
        PositionHelper.AdjustElement(QuestButton.gameObject, PositionHelper.Center, PositionHelper.GetSizeFromTouchbox, PositionHelper.GetCenterFromTouchbox, Background, new Vector3(0.5f, 0.9f, 0f), PositionHelper.GetCompoundSize, PositionHelper.GetCompoundCenter, PositionHelper.Move, Axis.X, Axis.Y);

        QuestButton.transform.localPosition = QuestButton.transform.localPosition.getWithZ(-0.05f);
    }

    public void Show(float time = 0.1f, ActionDelegate onFinish = null) {
        SetButtonState(CurrentState);
        AnimateMovement(this.gameObject, showPosition, time, delegate {
            IsShown = true;
            if (onFinish != null) {
                onFinish();
            }
        });
    }

    /// <summary>
    /// Unlike Hide, this skips the animation and leaves the button's look untouched.
    /// </summary>
    public void HideImmediately(ActionDelegate onFinish = null) {
        TransformManager.Instance.Cancel(animateTransformId);
        gameObject.transform.localPosition = hidePosition;
        IsShown = false;
        if (onFinish != null) {
            onFinish();
        }
    }

    public void Hide(float time = 0.05f, ActionDelegate onFinish = null) {
        AnimateMovement(this.gameObject, hidePosition, time, delegate {
            IsShown = false;
            SetButtonState(State.GoToButton);
            if (onFinish != null) {
                onFinish();
            }
        });
    }

    public void SetPositions(Vector3 showPosition, Vector3 hidePosition) {
        this.showPosition = showPosition;
        this.hidePosition = hidePosition;
    }

    public void Translate(Language language) {
        SetTexts();
    }

    public void SetState(State state) {
        CurrentState = state;
        SetButtonState(state);
    }

    /// <summary>
    /// ClaimButton gives a green, HiperActive button and GoToButton a red, Active one. The label
    /// comes from CurrentState rather than from the state argument.
    /// </summary>
    private void SetButtonState(State state) {
        if (state == State.ClaimButton) {
            QuestButton.SetColor(ProcedurallyColoredButton.ColorSet.Green);
            QuestButton.ChangeState(ButtonState.HiperActive);
        } else if (state == State.GoToButton) {
            QuestButton.SetColor(ProcedurallyColoredButton.ColorSet.Red);
            QuestButton.ChangeState(ButtonState.Active);
        }

        SetTexts();
    }

    private void CreateButton() {
        QuestButton = RectangleButton.Create(transform, ProcedurallyColoredButton.ColorSet.Red, RectangleButton.Size.M);
        QuestButton.name = "QuestButton";
        QuestButton.transform.parent = transform;
    }

    private void SetTexts() {
        if (CurrentState == State.ClaimButton) {
            QuestButton.SetText(LanguageManager.Instance.Text[Sheet.Interface, 173]);
        } else if (CurrentState == State.GoToButton) {
            QuestButton.SetText(LanguageManager.Instance.Text[Sheet.Interface, 310]);
        }
    }

    /// <summary>
    /// Cancels any running slide so only one moves the bar at a time. onFinish runs when the
    /// transform list reports it has finished.
    /// </summary>
    private void AnimateMovement(GameObject gObj, Vector3 targetPosition, float animationSpeed = 0.5f, ActionDelegate onFinish = null) {
        TransformManager.Instance.Cancel(animateTransformId);

        ST.UnitFunction linear = delegate(float t) { return t; };

        ST.LinearPositionTransformParam pm = new ST.LinearPositionTransformParam(targetPosition, animationSpeed, true, linear);
        animateTransformId = TransformManager.Instance.AddTransform(gObj,
        delegate(int id, GameObject obj, ITransform transform, TransformEventType t) {
            if (t == TransformEventType.OnListFinished) {
                if (onFinish != null) {
                    onFinish();
                }
            }
        }, pm);
    }

    public enum State {
        GoToButton,
        ClaimButton,
    }
}
