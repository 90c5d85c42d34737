/*
 * Runs a second banner with its own queue of NotiRequest values. requestNotification enqueues a
 * request and, unless locked or busy, dequeues the oldest into showNotification, either at once or
 * after wait seconds. showNotification resets the panel to a fixed start and springs it down. When
 * the spring ends, it schedules Hide after requestTime seconds. Hide slides back, marks nothing
 * active and calls getNextNotification. Lock and unlock hide the current banner and replay it
 * later; a requestTime above zero in activeNotification marks a request still in progress.
 * initializeManager must run first, since it binds the child objects and computes
 * sizeYNotification.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ST;

public class NotificationManagment : MonoBehaviour
{
    public GameObject staticNotification;
    public TextMesh text;
    public tk2dSprite Dot;
    public tk2dSprite BottomBorder;
    public GameObject Gradient1;
    public GameObject Gradient2;
    public GameObject BlackPlane;
    public Camera notiCam;

    private float timeToShowNotification;

    private bool isShowing;
    private float sizeYNotification;

    private bool lockNotification;

    private Vector3 oldPosition;
    private Vector3 oldScale;

    private float timeTest = 2f;

    public float staticAnimationTime = 0.5f;
    
    private float charTextSize = 1.3f;      // Size of font relative to height of screen

    private Queue<NotiRequest> notiQueue = new Queue<NotiRequest>();
    /// <summary>
    /// A requestTime of -1 is the "nothing active" marker that LockNotifications and LastOrNext
    /// test.
    /// </summary>
    private NotiRequest activeNotification = new NotiRequest(-1f, "wow", 0);
    /// <summary>
    /// Ids kept so LockNotifications can cancel the spring and HideForNow the pending hide.
    /// </summary>
    private int hideId = -1;
    private int showId = -1;

    /// <summary>
    /// requestTime is used as the seconds a banner stays after sliding in; waitTime is the delay
    /// before the first display attempt.
    /// </summary>
    public struct NotiRequest
    {
        public float requestTime;
        public float waitTime;
        public string text;

        public NotiRequest(float rTime = 2f, string what = "", float wait = 0)
        {
            requestTime = rTime;
            text = what;
            waitTime = wait;
        }
    }

    public static NotificationManagment Instance { get; private set; }

    public void init()
    {
        Instance = this;
    }

    public void initializeManager(GameObject sN)
    {
        this.staticNotification = sN;
        // The children are found by fixed names; a missing child makes the following GetComponent
        // call fail with a null reference.
        this.BottomBorder = sN.transform.FindChild("BottomBorder").GetComponent<tk2dSprite>();
        Dot = sN.transform.FindChild("Dot").GetComponent<tk2dSprite>();
        this.text = sN.transform.FindChild("Text").GetComponent<TextMesh>();
        Gradient1 = sN.transform.FindChild("notiGradientL").gameObject;
        Gradient2 = sN.transform.FindChild("notiGradientR").gameObject;
        BlackPlane = sN.transform.FindChild("BlackPlane").gameObject;
        // Reparents under the manager so the local positions set later are relative to this camera
        // object.
        sN.transform.parent = transform;
        setPosition();

    }
    /// <summary>
    /// Puts notifications on hold
    /// </summary>
    public void LockNotifications()
    {
        lockNotification = true;
        //If there is active notification in Queue hide it
        if (activeNotification.requestTime > 0f)
        {
            // Stops the spring; HideForNow snaps back and cancels the timed hide while requestTime
            // stays positive, so unlocking replays this request.
            TransformManager.Instance.Cancel(showId);
            HideForNow();
        }
    }
    /// <summary>
    /// Continues notifications that were on hold
    /// </summary>
    public void UnLockNotifications()
    {
        lockNotification = false;
        // Replays the interrupted request, or else takes the next queued one.
        LastOrNext();
    }

    public void requestNotification(float time, String text, float wait = 0)
    {
        notiQueue.Enqueue(new NotiRequest(time, text, wait));
        // While locked, the request stays queued until UnLockNotifications reaches it.
        if (!lockNotification)
        {
            // Dequeues the oldest request, not necessarily this one; if a banner is showing, the
            // request waits for getNextNotification.
            ActionDelegate ad = new ActionDelegate(() =>
            {
                if (!isShowing && !lockNotification && notiQueue.Count > 0)
                {
                    showNotification(notiQueue.Dequeue());
                }
            });
            if (wait > 0)
            {
                Scheduler.Instance.AddTask(wait, ad);
            }
            else
            {
                ad.Invoke();
            }
        }
    }

    /// <summary>
    /// Shows at once when idle; waitTime is not applied here.
    /// </summary>
    public void requestNotification(NotiRequest noti)
    {
        notiQueue.Enqueue(noti);
        if (!isShowing && !lockNotification)
        {
            showNotification(notiQueue.Dequeue());
        }
    }

        /// <summary>
        /// Gets next notification from Queue
        /// </summary>
        void getNextNotification()
        {
            // Clears isShowing first, so an empty queue leaves the manager idle.
            isShowing = false;
            if (!lockNotification && notiQueue.Count > 0)
            {
                showNotification(notiQueue.Dequeue());
            }
        }

        /// <summary>
        /// Shows notification
        /// </summary>
        void showNotification(NotiRequest noti)
        {
            // Dot scale is captured before pulsing starts, so Hide can restore it.
            oldScale = Dot.gameObject.transform.localScale;
            // A fixed local start that overrides setPosition's computed one; Hide and HideForNow
            // also return to it.
            oldPosition = new Vector3(0f, 3.6f, 1f);
            // Local Position
            staticNotification.transform.localPosition = oldPosition;

            Dot.GetComponent<PulsingCounter>().StartTicking(true, 0.5f, 1f);
            activeNotification = noti;
            // The downward move is sizeYNotification less a quarter of the border height: a border
            // 0.4 high gives 0.7 minus 0.1, a drop of 0.6.
            Vector3 targetPos = staticNotification.transform.position + new Vector3(0f, -sizeYNotification + BottomBorder.gameObject.GetSize().y * 0.25f, 0f);
            isShowing = true;
            ITransform transform1 = new SpringPositionTransform(targetPos, staticAnimationTime, staticNotification.transform.position + new Vector3(0f, -sizeYNotification + BottomBorder.gameObject.GetSize().y * 0.25f, 0f), 0.7f);
            text.text = noti.text;
            TextHelper.WrapLines(text, BottomBorder.gameObject.GetSize().x, 2, 100f);
            // The spring's id lets LockNotifications cancel it.
            showId = TransformManager.Instance.AddTransform(staticNotification, (id, obj, transform, t) =>
            {
            if (t.Equals(TransformEventType.OnTransformEnd))
            {
                // The hide fires requestTime seconds after the spring ends; hideId lets HideForNow
                // cancel it.
                hideId = Scheduler.Instance.AddTask(noti.requestTime, Hide);
            }
            }, transform1);
        }

        /// <summary>
        /// Hides notification
        /// </summary>
        void Hide()
        {
            ITransform transform1 = new PositionTransform(oldPosition, 0.3f, true);

            TransformManager.Instance.AddTransform(staticNotification, (id, obj, transform, t) =>
            {
                if (t.Equals(TransformEventType.OnTransformEnd))
                {
                    isShowing = false;
                Dot.GetComponent<PulsingCounter>().StopTicking();
                Dot.gameObject.transform.localScale = oldScale;
                // Deferred to a frame task that resets requestTime to -1, unless locked, and then
                // advances the queue.
                Scheduler.Instance.AddTaskAtFrame(0, ()=> { if (!lockNotification) activeNotification.requestTime = -1f; getNextNotification(); }, Hide);
                }
            }
            , transform1);
        }

        /// <summary>
        /// Hides notification so another one can be showed
        /// </summary>
        void HideForNow()
        {
            // activeNotification is left untouched, so LastOrNext can show it again.
            staticNotification.transform.localPosition = oldPosition;
            isShowing = false;
            Dot.GetComponent<PulsingCounter>().StopTicking();
            Dot.gameObject.transform.localScale = oldScale;
            Scheduler.Instance.CancelTask(hideId);
        }

        /// <summary>
        /// Continues last notification that was in Queue
        /// </summary>
        void LastOrNext()
        {
            if (activeNotification.requestTime > 0f) showNotification(activeNotification);
            else getNextNotification();

        }

        void Awake()
        {
            Instance = this;
        }

    void setPosition()
    {
        FitToResolution();
        // orthographicSize is half the view height, so adding the banner height starts the banner
        // just above the view.
        Vector3 pos = new Vector3(0, GetComponent<Camera>().orthographicSize + sizeYNotification, 1);  //The orthographicSize is the size of the Camera's view.
        staticNotification.transform.localPosition = pos;
    }

    private void FitToResolution()
    {
        text.GetComponent<TextMeshWrapper>().ScreenCharacterSize = charTextSize;
        // Sizes parts as fractions of the camera view along the named axis: text 0.029, dot 0.024,
        // border 0.9.
        PositionHelper.AdjustSizePerserveAspect(text.gameObject, GetComponent<Camera>(), Axis.Y, 0.029f, Axis.X, Axis.Y);
        PositionHelper.AdjustSizePerserveAspect(Dot.gameObject, GetComponent<Camera>(), Axis.X, 0.024f, Axis.X, Axis.Y);
        PositionHelper.AdjustSizePerserveAspect(BottomBorder.gameObject, GetComponent<Camera>(), Axis.X, 0.9f, Axis.X, Axis.Y);

        // Gradient meshes are rebuilt before they are sized.
        Gradient1.GetComponent<GradientPlane>().RecreatePlane();
        Gradient2.GetComponent<GradientPlane>().RecreatePlane();

        PositionHelper.AdjustSize(Gradient1, GetComponent<Camera>(), new Vector3(3, 0.007f, 1), Axis.X, Axis.Y);
        PositionHelper.AdjustSize(Gradient2, GetComponent<Camera>(), new Vector3(3, 0.007f, 1), Axis.X, Axis.Y);

        // The black plane takes 70% of the border width and the gradient's height.
        PositionHelper.AdjustSize(BlackPlane, BottomBorder.gameObject, new Vector3(0.7f, 1, 1), Axis.X);
        PositionHelper.AdjustSize(BlackPlane, Gradient1.gameObject, new Vector3(1, 1, 1), Axis.Y);

        PositionHelper.AdjustElement(BlackPlane, new Vector3(0.5f, 0, 0), BottomBorder.gameObject, new Vector3(0.5f, 0.65f, 0), Axis.X, Axis.Y);
        PositionHelper.AdjustElement(Gradient1.gameObject, new Vector3(0.05f, 0, 0), BlackPlane, new Vector3(1, 0, 0), Axis.X, Axis.Y);
        PositionHelper.AdjustElement(Gradient2.gameObject, new Vector3(0.95f, 0, 0), BlackPlane, new Vector3(0, 0, 0), Axis.X, Axis.Y);

        PositionHelper.AdjustElement(text.gameObject, new Vector3(0.5f, 0.5f, 0.5f), BottomBorder.gameObject, new Vector3(0.5f, 1.42f, 0), Axis.X, Axis.Y);
        PositionHelper.AdjustElement(Dot.gameObject, new Vector3(0.5f, 0.5f, 0.5f), BottomBorder.gameObject, new Vector3(0.504f, 0.7f, 0), Axis.X, Axis.Y);

        // Banner travel height is the border height plus a 0.3 margin; showNotification uses it
        // for the slide.
        sizeYNotification = 0.3f + BottomBorder.gameObject.GetSize().y;
    }
}
