/*
 * Holds the state of a one-time, timed starter offer and drives its lifecycle.
 * InitializeStarterOffer runs once, guarded by OfferInitialized. It stamps start and expiry from
 * server time, marks the offer available, registers a scheduler task for the expiry, schedules two
 * local notifications before the end and synchronizes player info. When the task fires,
 * FinishStarterOffer marks the offer finished, cancels the notifications, synchronizes, invokes
 * onOfferFinished and hides the avatar's special timer. ScheduleStarterOffer can also be called on
 * its own to re-register the task for an offer that is initialized but not yet finished. The
 * remaining-time queries read that task.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class UserStarterOffer : MonoBehaviour
{
    /// <summary>
    /// Each notification is tagged with its own key/value pair so it can be cancelled separately.
    /// </summary>
    public const string pushKey = "starter_offer_push_1";
    public const string pushValue = "starting_offer_push_1";

    public const string pushKeySecond = "starter_offer_push_2";
    public const string pushValueSecond = "starting_offer_push_2";

    private const string STARTER_OFFER_EXPIRATION_TIME_NONE = "-1";
    private const string taskID = "starter_offer_task";

    public string ExpirationTime = "-1";
    public string StartingTime = "-1";

    /// <summary>
    /// 0.1 h is 6 minutes. The first push goes 0.07 h (4.2 min) before the end, 1.8 min after the
    /// start. The second goes 0.03 h (1.8 min) before the end, 4.2 min after the start.
    /// </summary>
    public static float OFFER_TIME_HOURS = 0.1f;
    public static float FIRST_PUSH_TIME_BEFORE_FINISH_HOURS = 0.07f;
    public static float SECOND_PUSH_TIME_BEFORE_FINISH_HOURS = 0.03f;
    public static string IAP_STARTER_OFFFER = "com.oblenex.elementsfree.diamonds.xxx";
    /// <summary>
    /// GetOfferData copies this list for each offer, so changes to an offer's AwardIds leave this
    /// list untouched.
    /// </summary>
    public static List<int> REWARDS_TO_PURHASE_IDS = new List<int>() { 23, 12, 4, 2, 34, 6, 7 };

    public ActionDelegate onOfferFinished;

    private bool offerInitialized;
    private bool offerAvailable;
    private bool offerFinished;

    public bool IsOfferAvailable()
    {
        // Both the flag and a sellable product in the offer window are required.
        return (OfferAvailable && OfferWindow.IsThereProductToSell());
    }

    public TimeSpan TimeRemaining()
    {
        return TimeSpan.FromSeconds(SmartfoxScheduler.Instance.GetTask(taskID).TimeToNextRun);
    }

    /// <summary>
    /// Returns the fraction of the window already elapsed, 1 - remaining/total: with a total of 360
    /// s and 90 s left, it gives 0.75. It returns 1 when either time is unset or the duration is
    /// not positive.
    /// </summary>
    public float TimePercentageRemaining()
    {
        if(StartingTime == STARTER_OFFER_EXPIRATION_TIME_NONE || ExpirationTime== STARTER_OFFER_EXPIRATION_TIME_NONE)
        {
            return 1;
        }

        TimeSpan initTimerDiff = StringEncoder.DecodeDateTime(ExpirationTime)  - StringEncoder.DecodeDateTime(StartingTime);
        TimeSpan remainTimerDiff = TimeRemaining();
        if (initTimerDiff.TotalSeconds > 0)
        {
            return (1 - ((float)remainTimerDiff.TotalSeconds / (float)initTimerDiff.TotalSeconds));
        }
        return 1;
    }

    public void InitializeStarterOffer()
    {
        UnityEngine.Debug.LogError("Trying to InitializeStarterOffer...");
        // Later calls do nothing, so the start time is never moved.
        if (OfferInitialized == false)
        {
            UnityEngine.Debug.LogError("InitializeStarterOffer");
            StartingTime = StringEncoder.EncodeDateTime(SFSAPIData.ServerTime);
            ExpirationTime = StringEncoder.EncodeDateTime(SFSAPIData.ServerTime.AddHours(OFFER_TIME_HOURS));
            OfferInitialized = true;
            OfferAvailable = true;
            UnityEngine.Debug.LogError("ScheduleStarterOffer");
            // OfferInitialized is already true here, which ScheduleStarterOffer requires; the task
            // reads the ExpirationTime set above.
            ScheduleStarterOffer();
            UnityEngine.Debug.LogError("SchedulePushNotifications");
            // The decoded duration (6 minutes) is passed on, and the notification times are
            // computed from the local clock.
            SchedulePushNotifications(StringEncoder.DecodeDateTime(ExpirationTime) - StringEncoder.DecodeDateTime(StartingTime));
            UnityEngine.Debug.LogError("PlayerInfoSynchronizer.Synchronize");
            PlayerInfoSynchronizer.Synchronize(()=> { return; }, null);
        }
    }

    /// <summary>The starter offer as its window shows it: its product, rewards, time and the starter's texts.</summary>
    public SpecialOfferData GetOfferData()
    {
        SpecialOfferData offer = new SpecialOfferData(0, SpecialOfferData.OfferType.Starter);
        offer.InAppId = IAP_STARTER_OFFFER;
        offer.AwardIds = new List<int>(REWARDS_TO_PURHASE_IDS);
        offer.Duration = TimeSpan.FromHours(OFFER_TIME_HOURS);
        offer.FillWithStarterOfferDefaultTexts();
        return offer;
    }

    public void FinishStarterOffer()
    {
        UnityEngine.Debug.LogError("FinishStarterOffer");
        OfferAvailable = false;
        OfferFinished = true;
        CancelPushNotifications();
        // onOfferFinished runs only inside the callback handed to Synchronize, and only if it is
        // assigned.
        PlayerInfoSynchronizer.Synchronize(() => { if (onOfferFinished != null) onOfferFinished();; }, null);
        if (AvatarPart.MainAvatar.specialTimer != null)
        {
            AvatarPart.MainAvatar.specialTimer.Hide();
        }
    }
    public bool OfferInitialized { get { return offerInitialized; } set { offerInitialized = value; } }
    public bool OfferAvailable { get { return offerAvailable; } set { offerAvailable = value; } }
    public bool OfferFinished { get { return offerFinished; } set { offerFinished = value; } }

    public void ScheduleStarterOffer()
    {
        // A finished or uninitialized offer is never rescheduled; the task is added only after the
        // scheduler synchronizes.
        if (OfferInitialized && OfferFinished==false)
        {
            SmartfoxScheduler.Instance.OnSynchronize(() =>
            {
                SmartfoxScheduler.Instance.AddTask(taskID, StringEncoder.DecodeDateTime(ExpirationTime), () => {FinishStarterOffer();}, null, null);
            });
        }
    }

    private void SchedulePushNotifications(TimeSpan timetoExpire)
    {
        Hashtable additionalData = new Hashtable();
        additionalData[pushKey] = pushValue;
        // Any pending notification with the same tag is cancelled first, so repeated calls don't
        // stack duplicates.
        PushNotificationManager.Instance.CancelScheduledNotification(pushKey, pushValue);
        // The expiry is rebuilt on local time from the duration, not from the stored server-time
        // string.
        DateTime expireTime = DateTime.Now + timetoExpire;

        DateTime firstPushTime = expireTime.AddHours(-FIRST_PUSH_TIME_BEFORE_FINISH_HOURS);
        UnityEngine.Debug.LogError("First push time = " + firstPushTime);

        string message = LanguageManager.Instance.Text[Sheet.Notifications, LanguageNotificationsName.STARTER_OFFER_FIRST_START].ToString();
        string title = LanguageManager.Instance.Text[Sheet.Notifications, LanguageNotificationsName.STARTER_OFFER_FIRST_MSG].ToString();
        PushNotificationManager.Instance.ScheduleLocalNotification(firstPushTime, title, message, additionalData);

        Hashtable additionalDataSecond = new Hashtable();
        additionalDataSecond[pushKeySecond] = pushValueSecond;
        PushNotificationManager.Instance.CancelScheduledNotification(pushKeySecond, pushValueSecond);
        DateTime secondPushTime = expireTime.AddHours(-SECOND_PUSH_TIME_BEFORE_FINISH_HOURS);
        UnityEngine.Debug.LogError("Second push time = " + secondPushTime);
        string messageSecond = LanguageManager.Instance.Text[Sheet.Notifications, LanguageNotificationsName.STARTER_OFFER_SECOND_START].ToString();
        string titleSecond = LanguageManager.Instance.Text[Sheet.Notifications, LanguageNotificationsName.STARTER_OFFER_SECOND_MSG].ToString();
        PushNotificationManager.Instance.ScheduleLocalNotification(secondPushTime, titleSecond, messageSecond, additionalDataSecond);
    }

    private void CancelPushNotifications()
    {
        // Both pending notifications are cancelled by the same key/value pairs used when
        // scheduling them.
        PushNotificationManager.Instance.CancelScheduledNotification(pushKey, pushValue);
        PushNotificationManager.Instance.CancelScheduledNotification(pushKeySecond, pushValueSecond);
    }
}
