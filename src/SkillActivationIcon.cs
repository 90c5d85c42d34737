/*
 * Drives one skill icon drawn over a sprite frame. Awake takes an ImageObject from
 * SkillImageManager, parents it under this object and starts both fully transparent. SetUp or
 * InitializeWithSkill then places the icon or sets its image. Fade runs a linear alpha change and
 * a spring scale change through TransformManager, keeping their ids so later calls can cancel
 * them. The alpha field is the one value for the colour of both sprite and icon, and UpdateAlpha
 * pushes it to both.
 */
using UnityEngine;
using ST;

public class SkillActivationIcon : MonoBehaviour {

    Skill skill;

    private const float usedSkillAlpha = 0.3137255f; // 80/255
    public ImageObject Icon;
    private float alpha;
    /// <summary>
    /// Ids returned by TransformManager.AddTransform. Fade cancels both before starting new
    /// transforms; FadeImmediately cancels only transformID.
    /// </summary>
    private int transformID;
    private int transformScaleID;
    /// <summary>
    /// Spring end points: showing heads for target through subPoint, hiding for targetS through
    /// subPointS. Awake assigns all four, replacing any values set on the component beforehand.
    /// </summary>
    public Vector3 target;
    public Vector3 targetS;
    public Vector3 subPoint;
    public Vector3 subPointS;

    void Awake() {

        GetComponent<tk2dSprite>().scale = new Vector3(2.2f, 2.2f, 2.2f);

        target = new Vector3(1.5f,1.5f,1.5f);
        targetS = new Vector3(0.5f, 0.5f, 0.5f);
        subPoint = new Vector3(1.2f, 1.2f, 1.2f);
        subPointS = Vector3.one;

        Icon = SkillImageManager.Instance.Pop();
        Icon.transform.parent = transform;
        Icon.Scale = 4.8f * Vector2.one;
        // With alpha 0 both renderers stay invisible until Fade or FadeImmediately raises it.
        alpha = 0;
        UpdateAlpha();

        // The frame uses render queue 3004 and SetUp gives the icon 3005, so the icon is drawn
        // after the frame.
        gameObject.GetComponent<Renderer>().material.renderQueue = 3004;
    }

    /// <summary>
    /// Connects the alpha field to LinearFloatTransform through a getter and a setter. The setter
    /// calls UpdateAlpha, so every step reaches both the sprite and the icon.
    /// </summary>
    private class VisibilityTransform : LinearFloatTransform<SkillActivationIcon> {
        public VisibilityTransform(float target, float velocity) : base(target, velocity, GetValue, SetValue) { }

        static float GetValue(SkillActivationIcon window) {
            return window.alpha;
        }

        static void SetValue(SkillActivationIcon window, float alpha) {
            window.alpha = alpha;
            window.UpdateAlpha();
        }
    }

    public void SetUp(Vector3 pos,Vector3 rot,string Layer,string name) {
        Icon.gameObject.layer = LayerMask.NameToLayer(Layer);
        gameObject.layer = LayerMask.NameToLayer(Layer);

        transform.position = pos;
        transform.rotation = Quaternion.Euler(rot);

        // pos is a Vector3 copy, so the 0.02 z shift moves only the icon; this object already
        // received the unshifted position.
        pos.z += 0.02f;
        Icon.transform.position = pos;
        Icon.transform.rotation = Quaternion.Euler(rot);

        Icon.Initialize(name);
        Icon.GetComponent<Renderer>().material.renderQueue = 3005;
    }

    public void InitializeWithSkill(Skill skill) {
        this.skill = skill;
        Icon.Initialize(skill.IconName);
        // Reapplies the current alpha to the frame sprite only; the icon's colour is set only
        // through UpdateAlpha.
        Color color = new Color(1, 1, 1, alpha);
        this.GetComponent<tk2dSprite>().color = color;
    }

    public void SetVisibleImmediately(bool visible) {
        // Clears the stored skill and switches the renderers without touching alpha, so a later
        // Fade starts from the last alpha set.
        skill = null;

        ActiveSkillAnimationVisible(visible);
        GetComponent<Renderer>().enabled = visible;
        Icon.GetComponent<Renderer>().enabled = visible;
    }

    public void FadeImmediately(bool visible) {
        // Stops the running alpha transform so that its next step cannot overwrite the value set
        // here.
        TransformManager.Instance.Cancel(transformID);

        alpha = visible ? 1 : 0;
        UpdateAlpha();
        ActiveSkillAnimationVisible(visible);
    }

    public void Fade(bool visible, ActionDelegate onFinish) {

        if (visible) {
            // Showing restarts from scale 0.5, so the spring grows toward target (1.5) by way of
            // subPoint (1.2). Hiding keeps the current scale and heads for targetS (0.5) by way of
            // subPointS (1).
            transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
        }
       
        TransformManager.Instance.Cancel(transformID);
        TransformManager.Instance.Cancel(transformScaleID);
        ActiveSkillAnimationVisible(visible);

        ITransform alphaTransform = new VisibilityTransform(visible ? 1f : 0f, 2f);
        ITransform scaleTransform = new SpringScaleTransform(visible ? target : targetS, 0.4f, visible ? subPoint : subPointS, 0.1f, true);

        // Each registration calls onFinish when its own list finishes. A non-null onFinish
        // therefore runs once for each list that completes, up to twice per Fade.
        transformID = TransformManager.Instance.AddTransform(gameObject,
                        delegate(int id, GameObject obj, ITransform transform, TransformEventType t) {
                            if (t == TransformEventType.OnListFinished && onFinish != null) {
                                onFinish();
                            } }, alphaTransform);

        transformScaleID = TransformManager.Instance.AddTransform(gameObject,
                       delegate(int id, GameObject obj, ITransform transform, TransformEventType t) {
                           if (t == TransformEventType.OnListFinished && onFinish != null) {
                               onFinish();
                           } }, scaleTransform);
    }

    public void StopActiveSkillAnimation() {
        // GetComponentInChildren also searches this object and returns the first match. Only that
        // one animation stops emitting and has its GameObject destroyed.
        if (transform.GetComponentInChildren<ActiveSkillAnimation>() != null) {
            transform.GetComponentInChildren<ActiveSkillAnimation>().StopEmission();
            Destroy(transform.GetComponentInChildren<ActiveSkillAnimation>().gameObject, 0f);
        }
    }

    /// <summary>
    /// Switches the Renderer of each direct child of the first ActiveSkillAnimation found; does
    /// nothing when none is found.
    /// </summary>
    public void ActiveSkillAnimationVisible(bool visible) {
        if (transform.GetComponentInChildren<ActiveSkillAnimation>() != null) {
            for(int i=0;i< transform.GetComponentInChildren<ActiveSkillAnimation>().transform.GetChildCount(); i++) {
                transform.GetComponentInChildren<ActiveSkillAnimation>().transform.GetChild(i).gameObject.GetComponent<Renderer>().enabled = visible;
            }
        }
    }

    void UpdateAlpha() {
        ColorHelper.SetColor(Icon.gameObject, new Color(1, 1, 1, alpha));
        this.GetComponent<tk2dSprite>().color = new Color(1, 1, 1, alpha);
       
    }

}
