/*
 * Stages the menu book's life. AnimateShow hides the book, then runs a scheduled chain: creation
 * particles, a sound, the creation clip and a looping hover clip built in Awake, and finally a
 * glow fade-in. SetPerspective tweens a shared 0-to-1 value that UpdatePerspective maps to the
 * book's local position and rotation. Open crossfades the opening clip, eases the book to its open
 * position, fades the glow out and reports completion. Each tween's ID is kept so that a newer
 * request cancels the running one.
 */
using UnityEngine;
using ST;

public class FUF_Book : MonoBehaviour {

    /// <summary>
    /// Handle of the running perspective tween, cancelled before any new perspective change starts.
    /// </summary>
    private int perspectiveTransformID;
    /// <summary>
    /// 0 means flat with no rotation and 1 means tilted 30 degrees about x; values in between blend
    /// the two poses.
    /// </summary>
    private float perspectivePercent;
    
    /// <summary>
    /// Handle of the running glow fade, cancelled by every AnimateGlow call.
    /// </summary>
    private int glowTransformID;

	public GameObject BookModel;
    public FUF_BookSlot Slot;
	public tk2dSprite Glow;
	public ParticleGroup CreateParticles;
	public ParticleGroup LeviateParticles;
	/// <summary>
	/// Spawn anchor for the levitate particles before they are moved under the menu.
	/// </summary>
	public GameObject LevitateParticleParent;
    
    private Vector3 BookPerspectiveLocalPosition {
        get {
            return new Vector3(-2.235779f, 2.236412f, 5.38472f);
        }
    }
    
    private Vector3 BookNonperspectiveLocalPosition {
        get {
            return new Vector3(-2.235779f, 2.236412f, 5.38472f);
        }
    }
    
    private Vector3 BookOpenLocalPosition {
        get {
            return new Vector3(-0.03720093f, 2.838036f, 6.870193f);
        }
    }
    
    private Quaternion BookPerspectiveRotation {
        get {
            return Quaternion.Euler(30f, 0f, 0f);
        }
    }
    
    private Quaternion BookNonperspectiveRotation {
        get {
            return Quaternion.Euler(0f, 0f, 0f);
        }
    }

    private Vector3 GlowShift {
        get {
            return new Vector3(2.3f, 0.4f, 1.806107f);
        }
    }
    
    private Vector3 GlowSize {
        get {
            return new Vector3(2f, 2.2f, 1f);
        }
    }
    
	/// <summary>
	/// Must run before AnimateShow, because the queued Levitate clip only exists once
	/// CreateLevitateAnimation has added it.
	/// </summary>
	public void Awake() {
        Glow.transform.localPosition = BookNonperspectiveLocalPosition + GlowShift;
        Glow.scale = GlowSize;
		
		CreateLevitateAnimation();
	}

    public void SetPerspectiveImmediately(bool perspective) {
        // Cancelling first stops a running tween from overwriting the value set here on its next
        // step.
        TransformManager.Instance.Cancel(perspectiveTransformID);
        
        perspectivePercent = perspective ? 1f : 0f;
        UpdatePerspective();
    }
    
    public void SetPerspective(bool perspective) {
        float Time = 0.25f;

        float TargetPerspectivePercent = perspective ? 1f : 0f;
        float TotalStep = Mathf.Abs(TargetPerspectivePercent - perspectivePercent);
        // Duration scales with the distance left, so a full flip takes 0.25 s; going from 0.4 to 1
        // takes 0.6 * 0.25 = 0.15 s.
        float ActualTime = TotalStep * Time;

        TransformManager.Instance.Cancel(perspectiveTransformID);
        
        LinearFloatTransformParam<FUF_Book> tp = new LinearFloatTransformParam<FUF_Book>(TargetPerspectivePercent, ActualTime, true,
            delegate(float t) {
                // Ease-out curve: it starts fast and has zero slope at t = 1; t = 0.5 gives 0.75.
                return -t*t + 2f*t; // bezier
            },
            delegate(FUF_Book book) {
                return book.perspectivePercent;
            },
            delegate(FUF_Book book, float v) {
                book.perspectivePercent = v;
                book.UpdatePerspective();
            }
        );
        
        perspectiveTransformID = TransformManager.Instance.AddTransform(gameObject, tp);
    }
    
    public void Open(ActionDelegate onFinish) {
        // Book model
        BookModel.GetComponent<Animation>().CrossFade("Take 001");
        BookModel.GetComponent<Animation>().PlayQueued("BookAfterOpen", QueueMode.CompleteOthers);

        // Book Transform
        var openInterpolation = new BezierIntepolation2D(new Vector2(0f, 0f), new Vector2(0.2009254f, 0.5638685f), new Vector2(0.3909672f, 0.9766356f), new Vector2(1f, 1f));
        // Uses the y of a cubic Bezier running from (0,0) to (1,1) as the eased value for
        // parameter t.
        var openBezierFunction = new UnitFunction(
            delegate(float t) {
                return openInterpolation.GetValue(t).y;
            });
        LinearPositionTransformParam tp = new LinearPositionTransformParam(BookOpenLocalPosition, 0.7f, true, openBezierFunction);
        TransformManager.Instance.AddTransform(gameObject,
            delegate(int id, GameObject obj, ITransform transform, TransformEventType t) {
                // onFinish fires when the move list ends, about 0.7 s after the call, not when the
                // model clips end.
                if (t == TransformEventType.OnListFinished) {
                    if (onFinish != null) {
                        onFinish();
                    }
                }   
            },
            tp
        );
    
        AnimateGlow(false);
        
        Vector3 shift = new Vector3(1.75f, 0.3f, 0.8f);
        // Expects the levitate group to hold at least two particles; both get the same world-space
        // offset over 0.33 s with the open easing.
        TransformManagerHelper.MoveTo(LeviateParticles.Particles[0].gameObject, LeviateParticles.Particles[0].transform.position + shift, 0.33f, false, openBezierFunction, null);
        TransformManagerHelper.MoveTo(LeviateParticles.Particles[1].gameObject, LeviateParticles.Particles[1].transform.position + shift, 0.33f, false, openBezierFunction, null);
    }
    
    public void AnimateShow(float delay, ActionDelegate onFinish) {
        var oldScale = BookModel.transform.localScale;
        // Zero scale keeps the book invisible until the 3 s task restores its scale.
        BookModel.transform.localScale = Vector3.zero;
        // Starting at alpha 0 makes the later glow fade run its full 0.5 s.
        Glow.color = new Color(1f, 1f, 1f, 0f);

        // After the delay, creation particles start at once, the book appears with sound at +3 s,
        // and hover particles and glow follow at +3.7 s, while onFinish already runs at +1.5 s.
        Scheduler.Instance.AddTask(delay, delegate {
            ShowCreateParticles();

            Scheduler.Instance.AddTask(3f, delegate {
                SoundManager.Instance.PlaySfx("magic");

                BookModel.transform.localScale = oldScale;
                BookModel.GetComponent<Animation>().Play("BookCreate");
                // Levitate waits for BookCreate to finish, then loops.
                BookModel.GetComponent<Animation>().PlayQueued("Levitate", QueueMode.CompleteOthers);

                Scheduler.Instance.AddTask(0.7f, delegate() {
                    CreateLevitateParticles();
                    AnimateGlow(true);
                });
            });

            Scheduler.Instance.AddTask(1.5f, onFinish);
        });
    }
    
    public void AnimateGlow(bool show) {
        TransformManager.Instance.Cancel(glowTransformID);
        float FadeTime = 0.5f;
        var target = show ? new Color(1f, 1f, 1f, 0.5f) : new Color(1f, 1f, 1f, 0f);
        float step = Mathf.Abs(0.5f);
        float totalStep = Mathf.Abs(target.a - Glow.color.a);
        // Time is proportional to the alpha change: 0 to 0.5 takes 0.5 / 0.5 * 0.5 = 0.5 s, while
        // 0.25 to 0 takes 0.25 s.
        float actualTime = totalStep / step * FadeTime;
        
        var tp = new LinearColorTransformParam(target, actualTime, true, 
            delegate(float t) {
                return -t*t + 2f*t; // bezier
            }
        );
        // The empty callback ignores tween events; only the ID is kept for cancelling.
        glowTransformID = TransformManager.Instance.AddTransform(Glow.gameObject, delegate(int id, GameObject obj, ITransform transform, TransformEventType t){}, tp);
    }
    
    private void UpdatePerspective() {
        transform.localPosition = Vector3.Lerp(BookNonperspectiveLocalPosition, BookPerspectiveLocalPosition, perspectivePercent);
        transform.localRotation = Quaternion.Lerp(BookNonperspectiveRotation, BookPerspectiveRotation, perspectivePercent);
    }
    
    private void CreateLevitateAnimation() {
        int frames = 50;
        float periodTime = 12f;
        // Maps theta 0..2π onto a 12 s period, about 1.91 s per radian.
        float animationClipTimeFactor = periodTime / (2f * Mathf.PI);
        
        var lemniscate = new LemniscateOfBernoulli(0.023f);

        AnimationCurve x = new AnimationCurve();
        AnimationCurve y = new AnimationCurve();
        // 50 keys with theta stepping by 2π/50, so the last key sits at 49/50 of the period, about
        // 11.76 s.
        for(int i=0; i<frames; i++) {
            float theta = i * 2f * Mathf.PI / frames;
            var p = lemniscate.GetValue(theta);
            // The curve's x is narrowed to 45%, and its y drives localPosition.z, so the book
            // traces the loop in its local x–z plane.
            x.AddKey(new Keyframe(animationClipTimeFactor * theta, 0.45f * p.x));
            y.AddKey(new Keyframe(animationClipTimeFactor * theta, p.y));
        }
        
        AnimationClip clip = new AnimationClip();
        // An empty path targets the Transform of BookModel itself.
        clip.SetCurve(string.Empty, typeof(Transform), "localPosition.x", x);
        clip.SetCurve(string.Empty, typeof(Transform), "localPosition.z", y);
        clip.wrapMode = WrapMode.Loop;
        BookModel.GetComponent<Animation>().AddClip(clip, "Levitate");
    }
    
	private void ShowCreateParticles() {
		CreateParticles.ReloadShaders();
		CreateParticles.gameObject.SetActive(true);
		CreateParticles.SetLayer("Game");
	}
	
	private void CreateLevitateParticles() {
		GameObject prefab = ParticleManager.Instance.FUF_Leviatate;
		// Replaces whatever group LeviateParticles held with a fresh instance, which Open later
		// moves.
		LeviateParticles = (Instantiate(prefab) as GameObject).GetComponent<ParticleGroup>();
		LeviateParticles.transform.parent = LevitateParticleParent.transform;
		LeviateParticles.transform.localPosition = Vector3.zero;
		LeviateParticles.SetLayer("Game");
		// Reparenting after zeroing keeps the particles at the anchor's world position but
		// detaches them from the book, so they no longer follow its moves.
		LeviateParticles.transform.parent = MainMenuManager.Instance.Menus["FUF_BookMenu"].transform;
	}
}
