/*
 * Shows banner notices one at a time from a queue. HandleNotification either enqueues a notice at
 * once or, when it has a DisplayTime, registers a server-synchronized task that enqueues it later;
 * for gold doubler and fusion notices it also replaces a pending phone reminder. Next dequeues
 * into activeNotification and sets isShown. Show waits the notice's Delay and fills the text, then
 * StartShowAnimation slides the panel down with a pulsing dot. When the slide ends, a task waits
 * Duration seconds and starts StartHideAnimation, whose end calls Next again, so the queue drains
 * as a chain. Every reset path restores notificationInitPos and dotInitScale, which
 * FitToResolution captures.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ST;

public class NotificationManager : MonoBehaviour
{
    public GameObject staticNotification;
    public TextMesh text;
    public tk2dSprite Dot;
    public tk2dSprite BottomBorder;
    public GameObject GradientLeft;
    public GameObject GradientRight;
    public GameObject Background;

    /// <summary>
    /// Seconds the slide-in takes; set in the inspector.
    /// </summary>
    [SerializeField]
    private float staticAnimationTime;
    /// <summary>
    /// Chosen by ConvertHelper.LerpBetween from 2.25 and 1.87, paired with the 3:4 and 9:16 aspect
    /// ratios; FitToResolution pushes it to the text wrapper.
    /// </summary>
    public float charTextSize = ConvertHelper.LerpBetween(2.25f, 1.87f, ConvertHelper.AspectRatio.ar3_4, ConvertHelper.AspectRatio.ar9_16);

    private Queue<Notification> notificationQueue = new Queue<Notification>();

    /// <summary>
    /// World position of the hidden panel above the view; the slide-out targets it, and every reset
    /// snaps the panel back to it.
    /// </summary>
    private Vector3 notificationInitPos;
    private Vector3 dotInitScale;
    private float sizeYNotification;
    /// <summary>
    /// Set by Next and cleared once the slide-in finishes, so Resume replays a notice only if it
    /// was interrupted before fully appearing.
    /// </summary>
    private Notification activeNotification = null;
    /// <summary>
    /// True from dequeue until the slide-out ends or a reset; HandleNotification and scheduled
    /// tasks call Next only while it is false.
    /// </summary>
    private bool isShown = false;
    private bool lockNotification = false;


    private static UnitFunction gpf;
    public static NotificationManager Instance { get; private set; }

    /// <summary>
    /// The Camera on this same GameObject, looked up on every access.
    /// </summary>
    [HideInInspector]
    public Camera NotificationCamera
    {
        get
        {
            return GetComponent<Camera>();
        }
    }

    /// <summary>
    /// Captures rest position and dot scale before any notice can be shown.
    /// </summary>
    void Awake()
    {
        Instance = this;
        FitToResolution();
    }

    /// <summary>
    /// Lock all tasks
    /// </summary>
    public void LockNotifications()
    {
        // Pause cancels running work but keeps activeNotification, so unlocking can replay it.
        lockNotification = true;
        Pause();
    }

    /// <summary>
    /// Unlock all tasks
    /// </summary>
    public void UnlockNotifications()
    {
        lockNotification = false;
        Resume();
    }

    public void HandleNotification(Notification requestedNotification)
    {
        // No DisplayTime means the notice waits only for the queue.
        if (requestedNotification.DisplayTime == null)
        {
            AddToQueue(requestedNotification);
        }
        else
        {
            // The id names the synchronized task so CancelNotification can remove it by the same
            // string; all unlisted types share one id.
            string schedulerID = string.Empty;

            if (requestedNotification.Type == NotificationType.GoldDoubler)
            {
                schedulerID = "golddoubler_notification";

                Hashtable phoneNotifInfo = new Hashtable();
                var key = "playerbar";
                var value = "golddoubler";
                phoneNotifInfo[key] = value;
                // Removes any reminder with the same key and value first, so at most one gold
                // doubler reminder stays pending.
                PushNotificationManager.Instance.CancelScheduledNotification(key, value);
                // Due time is now plus the seconds until the scheduler's golddoubler task runs,
                // moved earlier by MinutesToNotification; with 3600 seconds left and a value of 5,
                // the reminder fires in 55 minutes.
                DateTime goldDoublerTimeNotification = DateTime.Now.AddSeconds(SmartfoxScheduler.Instance.GetTask("golddoubler").TimeToNextRun);
                if (goldDoublerTimeNotification != DateTime.MinValue)
                    goldDoublerTimeNotification = goldDoublerTimeNotification.AddMinutes(-1 * GoldDoublerItem.MinutesToNotification);
                PushNotificationManager.Instance.ScheduleLocalNotification(goldDoublerTimeNotification, LanguageManager.Instance.Text[Sheet.Events, 12].ToString(), LanguageManager.Instance.Text[Sheet.Events, 13].ToString(), phoneNotifInfo);
            }
            else if (requestedNotification.Type == NotificationType.Fusion)
            {
                schedulerID = AnimatedFusionMenu.notificationTaskID;

                string pushKey = AnimatedFusionMenu.pushKey;
                string pushValue = AnimatedFusionMenu.pushValue;
                Hashtable hashtable1 = new Hashtable();
                hashtable1[pushKey] = pushValue;

                PushNotificationManager.Instance.CancelScheduledNotification(pushKey, pushValue);
                // The fusion reminder fires when the fusion task runs, with no offset.
                PushNotificationManager.Instance.ScheduleLocalNotification(DateTime.Now.AddSeconds(SmartfoxScheduler.Instance.GetTask(AnimatedFusionMenu.taskName).TimeToNextRun), LanguageManager.Instance.Text[Sheet.Events, 1].ToString(), LanguageManager.Instance.Text[Sheet.Events, 2].ToString(), hashtable1);
            }
            else if (requestedNotification.Type == NotificationType.Mine)
            {
                schedulerID = "goldmine_notification";
            }
            else if (requestedNotification.Type == NotificationType.DailyQuestCycleEnd)
            {
                schedulerID = "daily_quest_end_notif_task_id";
            }
            else if (requestedNotification.Type == NotificationType.DailyQuestRewardCycleEnd)
            {
                schedulerID = "daily_quest_reward_cycle_notif_id";
            }
            else
            {
                schedulerID = "unknown_notification";
            }

            // Registration waits for OnSynchronize, so the due time of DisplayTime plus Delay
            // seconds is read against the synchronized clock; when due, the task enqueues the
            // notice and starts display if idle.
            SmartfoxScheduler.Instance.OnSynchronize(() => ((SynchronizedScheduler)SmartfoxScheduler.Instance).AddTask(schedulerID, requestedNotification.DisplayTime.Value.AddSeconds(requestedNotification.Delay), () => {
                AddToQueue(requestedNotification);
                if (!isShown)
                    Next();
            }, null, null));
        }

        // For an immediate notice this starts display when nothing is shown; while a notice is
        // shown, the chain of hides picks it up later.
        if (!isShown)
            Next();
    }

    public void CancelNotification(string schedulerID)
    {
        SmartfoxScheduler.Instance.Cancel(schedulerID);
    }

    /// <summary>
    /// Hides the notification immediately.
    /// </summary>
    public void HideImmediately()
    {
        // Snaps the panel and dot back to rest and moves straight to the next notice; used when a
        // slide is cancelled and handed to Show's delay task.
        isShown = false;
        staticNotification.transform.position = notificationInitPos;
        Dot.GetComponent<PulsingCounter>().StopTicking();
        Dot.gameObject.transform.localScale = dotInitScale;
        Next();
    }

    public void Hide()
    {
        StartHideAnimation();
    }

    private void AddToQueue(Notification notification)
    {
        notificationQueue.Enqueue(notification);
    }

    private void Show()
    {
        // Refits on every show, so resolution changes apply, and recaptures the rest position.
        FitToResolution();
        // The message is copied now; OnDisplayAction is still read from activeNotification when
        // the delayed task runs.
        string notificationManagerText = activeNotification.Message;
        // The task is owned by this GameObject, so Pause's CancelTasksFromOwner removes it.
        Scheduler.Instance.AddTask(activeNotification.Delay, gameObject, () =>
        {
            text.text = notificationManagerText;
            PositionHelper.AdjustElement(text.gameObject, PositionHelper.Center, Background, PositionHelper.Center, Axis.X, Axis.Y);
            // Wraps lines to 85% of the background width.
            TextHelper.WrapLines(text, Background.gameObject.GetSize().x * 0.85f, 0);
            StartShowAnimation(activeNotification.OnDisplayAction);
        }, HideImmediately);
    }

    /// <summary>
    /// Gets next notification in the queue and shows it.
    /// </summary>
    private void Next()
    {
        // An empty queue changes nothing; callers clear isShown beforehand.
        if (!lockNotification && notificationQueue.Count > 0)
        {
            isShown = true;
            activeNotification = notificationQueue.Dequeue();
            Show();
        }
    }

    /// <summary>
    /// Stop all the tasks.
    /// </summary>
    private void Pause()
    {
        // Cancels both transforms and delayed tasks owned by this GameObject, then resets the
        // panel exactly as HideImmediately does, but without advancing the queue.
        TransformManager.Instance.CancelTransformsFromOwner(this.gameObject);
        Scheduler.Instance.CancelTasksFromOwner(this.gameObject);
        isShown = false;
        staticNotification.transform.position = notificationInitPos;
        Dot.GetComponent<PulsingCounter>().StopTicking();
        Dot.gameObject.transform.localScale = dotInitScale;
    }

    private void Resume()
    {
        // A notice that had already slid in fully (active is null) is not replayed; display moves
        // on to the queue.
        if (activeNotification != null) { isShown = true; Show(); }
        else Next();
    }

    /// <summary>
    /// Resizes and repositions notification depending on the camera aspect ratio.
    /// </summary>
    private void FitToResolution()
    {
        text.GetComponent<TextMeshWrapper>().ScreenCharacterSize = charTextSize;
        // The background spans the full camera width; its height is lerped between 0.082 and 0.067
        // by aspect ratio.
        PositionHelper.AdjustSize(Background, NotificationCamera, new Vector3(1, ConvertHelper.LerpBetween(0.082f, 0.067f, ConvertHelper.AspectRatio.ar3_4, ConvertHelper.AspectRatio.ar9_16)), Axis.X, Axis.Y);

        // Anchors the background's bottom center to a point 62% up the bottom border.
        PositionHelper.AdjustElement(Background, new Vector3(0.5f, 0, 0), BottomBorder.gameObject, new Vector3(0.5f, 0.62f, 0), Axis.X, Axis.Y);

        sizeYNotification = PositionHelper.GetSize(Background).y;
        // orthographicSize is half the view height, so this local y puts the panel one panel
        // height above the top edge, off screen.
        staticNotification.transform.localPosition = new Vector3(0, NotificationCamera.orthographicSize + sizeYNotification, 1);

        dotInitScale = Dot.gameObject.transform.localScale;

        // Read after placement, so the rest position is in world space.
        notificationInitPos = staticNotification.transform.position;
    }

    private void StartShowAnimation(ActionDelegate onFinish = null)
    {
        SoundManager.Instance.PlaySfx("notification");

        var pulse = Dot.GetComponent<PulsingCounter>();
    
        pulse.StartTicking(true, 0.5f, 1f);

        // Moves down by 1.4 panel heights over staticAnimationTime with sqrt easing: at t = 0.25,
        // half the distance is covered.
        ITransform transform1 = new LinearPositionTransformParam(notificationInitPos.addToY(-sizeYNotification * 1.4f), staticAnimationTime, false, (t) => { return Mathf.Sqrt(t); });

        TransformManager.Instance.AddTransform(staticNotification, (id, obj, transform, t) =>
        {
            if (t == TransformEventType.OnListFinished)
            {
                if (onFinish != null) onFinish();
                // After the display action runs, the hide is scheduled Duration seconds later;
                // clearing activeNotification marks the notice as fully shown.
                if (activeNotification != null) Scheduler.Instance.AddTask(activeNotification.Duration, this.gameObject, () => StartHideAnimation());
                activeNotification = null;
            }

            if (t == TransformEventType.OnTransformCancel)
            {
                // A cancelled slide snaps back and advances the queue.
                HideImmediately();
            }
        }, gameObject, transform1); ;
    }
    
    private void StartHideAnimation()
    {
        // Returns to rest linearly in 0.3 seconds.
        ITransform transform1 = new LinearPositionTransform(notificationInitPos, 0.3f);

        TransformManager.Instance.AddTransform(staticNotification, (id, obj, transform, t) =>
        {
            if (t == TransformEventType.OnListFinished)
            {
                // The queue advances only once the slide-out completes.
                isShown = false;
                /* Dot should be back in its initial condition */
                Dot.GetComponent<PulsingCounter>().StopTicking();
                Dot.gameObject.transform.localScale = dotInitScale;
                Next();
            }

            if (t == TransformEventType.OnTransformCancel)
            {
                HideImmediately();
            }
        }, gameObject, transform1);
    }
}
