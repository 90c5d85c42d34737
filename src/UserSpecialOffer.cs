/*
 * Manages one limited-time purchase offer per player. SetNextAvailableOffer waits for
 * server-synchronized time. It checks that no offer is active and that enough time has passed
 * since the last one, picks an unseen offer with GetNextAvailableOffer and passes it to
 * SetCurrentOffer. SetCurrentOffer stamps the start and expiry and calls ScheduleTimerTask, which
 * schedules two reminder notifications and a scheduler task under taskID. At expiry that task runs
 * FinishStarterOffer, which clears the state, cancels the reminders and, once player info is
 * synchronized, fires onOfferFinished. The public fields StartTime, ExpirationTime,
 * LastSpecialOfferExpirationTime, UsedOffersIds and IsStarterOfferSeen carry state between these
 * steps.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/*
 * Class designated to take care of the StartersOffer logic
 */ 
public class UserSpecialOffer
{
	/// <summary>
	/// Cooldown measured from LastSpecialOfferExpirationTime; CanNextOfferBeSet refuses a new offer
	/// until this much synchronized time has passed.
	/// </summary>
	public static TimeSpan MIN_TIME_BETWEEN_OFFERS = TimeSpan.FromDays(1);
	public 	bool IsStarterOfferSeen = false;

	public DateTime StartTime = default(DateTime);
	public DateTime ExpirationTime  = default(DateTime);
	public DateTime LastSpecialOfferExpirationTime = default(DateTime);
	/// <summary>
	/// Ids of every offer ever set; GetNextAvailableOffer skips them and SetCurrentOffer refuses to
	/// set one twice, so each offer is set at most once.
	/// </summary>
	public List<int> UsedOffersIds = new List<int>();

	/// <summary>
	/// Scheduler key of the expiry task; GetRemainingTime reads that task back and
	/// FinishStarterOffer cancels it.
	/// </summary>
	private const string taskID = "special_offer_task";

	/// <summary>
	/// Key/value pairs put in each reminder's payload and reused to cancel that reminder before
	/// rescheduling or when the offer ends.
	/// </summary>
	public const string pushKey = "starter_offer_push_1";
	public const string pushValue = "starting_offer_push_1";

	public const string pushKeySecond = "starter_offer_push_2";
	public const string pushValueSecond = "starting_offer_push_2";

	/// <summary>
	/// Null whenever no offer is set; IsOfferActive, CanNextOfferBeSet and IsInAppAvailable all
	/// branch on it.
	/// </summary>
	private SpecialOfferData currentOffer;

	public ActionDelegate onOfferFinished;

	public void ShowOfferWindow(SpecialOfferData offer)
	{
		if (offer != null)
		{
			var window = OfferWindow.Create(null, offer);
			if (window != null)
			{
				window.Show();
			}
		}
	}

	public void SetNextAvailableOffer(SpecialOfferTrigger.CheckConditions conditionChecker, ActionDelegate onFinish = null)
	{
		SetNextAvailableOffer(new List<SpecialOfferTrigger.CheckConditions>() { conditionChecker }, onFinish);
	}

	public void SetNextAvailableOffer(ActionDelegate onFinish = null)
	{
		SetNextAvailableOffer(SpecialOfferTrigger.GetAllCheckConditions() , onFinish);
	}

	/// <summary>
	/// onFinish is invoked whether or not an offer gets set, but only once synchronized time is
	/// available. SetCurrentOffer does its own work after further synchronization, so the new offer
	/// may still be pending when onFinish runs.
	/// </summary>
	public void SetNextAvailableOffer(List<SpecialOfferTrigger.CheckConditions> conditionCheckers, ActionDelegate onFinish = null)
	{
		SmartfoxScheduler.Instance.CallWithSynchronizedTime (() => {
			if(!IsOfferActive() && CanNextOfferBeSet())
			{
				//Find next offer Data
				SpecialOfferData nextOffer = GetNextAvailableOffer(SpecialOfferInterface.GetMatchingOffers(conditionCheckers));
				if(nextOffer != null)
				{
					SetCurrentOffer(nextOffer);
				}

				if(onFinish != null)
				{
					onFinish.Invoke();
				}
			}
			else
			{
				if(onFinish != null)
				{
					onFinish.Invoke();
				}
			}
		});
	}

	public SpecialOfferData GetNextAvailableOffer(List<SpecialOfferData> offersList)
	{
		SpecialOfferData nextOffer = null;
		// Drop offers already used; if every candidate was used the method returns null.
		List<SpecialOfferData> notShownOffersList = offersList.FindAll(offer => !UsedOffersIds.Contains(offer.Id));
        if (notShownOffersList.Count > 0){

			Dictionary<SpecialOfferData.OfferType,List<SpecialOfferData>> notShownOffersListByType = SpecialOfferInterface.GetOffersByType(notShownOffersList);

			// First priority is the first unseen Starter offer, as long as no Starter has been set
			// for this player before.
			bool starterOfferWindowShown = !IsStarterOfferSeen && notShownOffersListByType.ContainsKey(SpecialOfferData.OfferType.Starter) && notShownOffersListByType[SpecialOfferData.OfferType.Starter].Count > 0;
			if(starterOfferWindowShown)
			{
				nextOffer = notShownOffersListByType[SpecialOfferData.OfferType.Starter][0];
			}
			else
			{
				// Any recorded in-app purchase counts as having paid.
				bool hasBeenPayingUser = UserInterface.CurrentUser.Actions.GetValue(UserAction.PurchaseInApp) > 0;

				int upsellcount = notShownOffersListByType.ContainsKey(SpecialOfferData.OfferType.UpSell) ? notShownOffersListByType[SpecialOfferData.OfferType.UpSell].Count : 0;
				int downsellcount = notShownOffersListByType.ContainsKey(SpecialOfferData.OfferType.DownSell) ? notShownOffersListByType[SpecialOfferData.OfferType.DownSell].Count : 0;
				int notPaidSpecialOffersCount = notShownOffersListByType.ContainsKey(SpecialOfferData.OfferType.Other) ? notShownOffersListByType[SpecialOfferData.OfferType.Other].Count : 0;
				int hereAndNowOffersCount = notShownOffersListByType.ContainsKey(SpecialOfferData.OfferType.HereAndNow) ? notShownOffersListByType[SpecialOfferData.OfferType.HereAndNow].Count : 0;

				// Payers get UpSell, non-payers get DownSell, and either falls back to Other. For
				// example, a payer with only DownSell and Other left receives the first Other
				// offer; with only DownSell left the result is null.
				if(hasBeenPayingUser && upsellcount > 0)
				{
					nextOffer = notShownOffersListByType[SpecialOfferData.OfferType.UpSell][0];
				}
				else if(!hasBeenPayingUser && downsellcount > 0)
				{
					nextOffer = notShownOffersListByType[SpecialOfferData.OfferType.DownSell][0];
				}
				else if(notPaidSpecialOffersCount > 0)
				{
					nextOffer = notShownOffersListByType[SpecialOfferData.OfferType.Other][0];
				}
                
            }
        }
		return nextOffer;
	}

	/// <summary>
	/// True only when a current offer exists and the billing plugin returns info for its InAppId.
	/// </summary>
	public bool IsInAppAvailable()
    {
		if (GetCurrentSpecialOffer() != null)
		{
			string inAppId = GetCurrentSpecialOffer().InAppId;
			GoogleSkuInfo plugData = InAppBillingAND.Instance.GetInfoById(inAppId);
			return plugData != null;
        }
        return false;
    }

    /// <summary>
    /// Sets the offer without touching StartTime or ExpirationTime, so it relies on those fields
    /// already holding stored values; with a default ExpirationTime no timer or reminders are
    /// scheduled.
    /// </summary>
    public void SetSpecialOfferById(int specialOfferId)
    {
        currentOffer = SpecialOfferInterface.GetSpecialOfferById(specialOfferId);
        ScheduleTimerTask();
    }

	public SpecialOfferData GetCurrentSpecialOffer()
    {
        return currentOffer;
    }

    public bool IsOfferAvailable()
    {
        return (GetCurrentSpecialOffer() != null) && IsInAppAvailable();
    }

    /// <summary>
    /// Needs both an offer and synchronized time before ExpirationTime; an offer whose expiry task
    /// hasn't run yet still counts as set but not active.
    /// </summary>
    public bool IsOfferActive()
    {
		bool isNotExpired = SmartfoxScheduler.Instance.GetSynchronizedTime() < ExpirationTime; 
        return (GetCurrentSpecialOffer() != null) && isNotExpired;
    }

    public bool CanNextOfferBeSet()
    {
		// A default LastSpecialOfferExpirationTime means no offer has ended yet, so the cooldown
		// is skipped. Example: the last offer ended 20 hours ago, 20h < 1 day, so false; at 25
		// hours it is true, provided currentOffer is null.
		TimeSpan TimeAfterLastOffer = SmartfoxScheduler.Instance.GetSynchronizedTime().Subtract(LastSpecialOfferExpirationTime);
        bool hasBeenAnOfferBefore = LastSpecialOfferExpirationTime != new DateTime();
        return GetCurrentSpecialOffer() == null && ((hasBeenAnOfferBefore && TimeAfterLastOffer >= MIN_TIME_BETWEEN_OFFERS) || !hasBeenAnOfferBefore);
    }

    public TimeSpan GetRemainingTime()
    {
		return TimeSpan.FromSeconds(SmartfoxScheduler.Instance.GetTask(taskID).TimeToNextRun);
    }

    /// <summary>
    /// Returns 1 minus remaining over total: a 10-hour offer with 2.5 hours left gives 1 - 2.5/10 =
    /// 0.75; unset times or a non-positive duration give 1.
    /// </summary>
    public float GetRemainingTimePercentage()
    {
        if (StartTime == default(DateTime)    || ExpirationTime == default(DateTime))
            return 1f;
        
        TimeSpan totalOfferTime = ExpirationTime.Subtract(StartTime);
        TimeSpan remainingOfferTime = GetRemainingTime();
        if(totalOfferTime.TotalSeconds > 0)
            return 1 - (float)remainingOfferTime.TotalSeconds / (float)totalOfferTime.TotalSeconds;
        return 1;
    }

	/// <summary>
	/// Calls onFinish right away if an offer of offerType is running. Otherwise, when a new offer
	/// may be set, it previews the next pick from all offers and starts SetNextAvailableOffer only
	/// if that pick has the wanted type; in every other case onFinish is never called.
	/// </summary>
	public void CallOnOfferOfTypeIfActive(SpecialOfferData.OfferType offerType, ActionDelegate onFinish)
	{
		//If there is a currently active offer of the requested type, call back right away
		if(IsOfferActive() && GetCurrentSpecialOffer().Type == offerType)
		{
			if(onFinish != null) onFinish.Invoke ();
		}  
		//If there is no active offer
		else if(!IsOfferActive() && CanNextOfferBeSet())
		{
			//Check if the next offer that is available is the offer we want (if Starter then check if not already seen offer)
			SpecialOfferData nextAvailableOffer = GetNextAvailableOffer(SpecialOfferInterface.GetAllSpecialOffers());
			if(nextAvailableOffer != null && nextAvailableOffer.Type == offerType)
			{
				//If yes try to set next available offer
				SetNextAvailableOffer(onFinish);
			}
		}
	}

	public void InitializeStarterOffer()
	{
		Debug.LogError("Trying to InitializeStarterOffer...");
	}

    public void FinishStarterOffer()
    {
        // The expiry task is cancelled and the end time recorded before SetDefaultValues clears
        // StartTime and ExpirationTime, so the cooldown in CanNextOfferBeSet starts from now.
        SmartfoxScheduler.Instance.CallWithSynchronizedTime (() => {
            SmartfoxScheduler.Instance.Cancel(taskID);
            LastSpecialOfferExpirationTime = SmartfoxScheduler.Instance.GetSynchronizedTime();
            SetDefaultValues();
            CancelPushNotifications();
            currentOffer = null;

            // Listeners and the next-offer attempt run only after player info is synchronized.
            // Because LastSpecialOfferExpirationTime was just set to now, CanNextOfferBeSet blocks
            // that attempt until MIN_TIME_BETWEEN_OFFERS has passed.
            PlayerInfoSynchronizer.Synchronize(() => { 
                if (onOfferFinished != null)
                {
                    onOfferFinished.Invoke();
                }
                
                SetNextAvailableOffer();
                
            });

            if(AvatarPart.MainAvatar != null && AvatarPart.MainAvatar.specialTimer != null)
            {
                AvatarPart.MainAvatar.specialTimer.Hide();
            }
        });
    }

    public void ScheduleTimerTask()
    {
        // A default ExpirationTime means no offer is timed, so nothing is scheduled.
        if (ExpirationTime!= default(DateTime))
        {
            // Deferred until the scheduler has synchronized, so IsOfferActive and the task's due
            // time use server time. Reminders are scheduled only for an offer still running, while
            // the expiry task that calls FinishStarterOffer is added either way.
            SmartfoxScheduler.Instance.OnSynchronize(() =>
            {
                if (IsOfferActive())
                    SchedulePushNotifications(GetCurrentSpecialOffer());
                SmartfoxScheduler.Instance.AddTask(taskID,
                                             ExpirationTime,
                                             () => { FinishStarterOffer(); },
                                             null,
                                             null);
            });
        }
    }

	/*Debug stuff*/
	public override string ToString ()
	{
		string offersids = "{";
		for(int i = 0; i < UsedOffersIds.Count; i++)
		{
			offersids += UsedOffersIds[i] + ",";
		}
		offersids += "}";

		return string.Format("[UserSpecialOffer]StartTime:{0},ExpTime{1},LastExpTime:{2},OfferIds:{3},StarterOffer:{4},IsOfferAvail:{5},IsOfferActv:{6},IsInaAppAvil:{7},CanNextOfferBSet:{8},Current:{9},TimeRemaining:{10},Percentage:{11}",
		                     StartTime,
		                     ExpirationTime,
		                     LastSpecialOfferExpirationTime,
		                     offersids,
		                     IsStarterOfferSeen,
			                 IsOfferAvailable(),
			                 IsOfferActive(),
			                 IsInAppAvailable(),
			                 CanNextOfferBeSet(),
			                 GetCurrentSpecialOffer(),
			                 GetRemainingTime(),
			                 GetRemainingTimePercentage());
	}

    private void SetDefaultValues()
    {
        StartTime = default(DateTime);
        ExpirationTime = default(DateTime);
        currentOffer = null;
    }


	private void SetCurrentOffer(SpecialOfferData specialOffer)
	{
		// A duplicate id only logs an error and leaves all state untouched.
		if(UsedOffersIds.Contains(specialOffer.Id)==false)
		{
			// Waits for both player info and synchronized time before changing any field.
			PlayerInfoSynchronizer.CallWithPlayerInfoSynch(() => {
				SmartfoxScheduler.Instance.CallWithSynchronizedTime (() => {

					//Set Starter Offer variables
					if(specialOffer.Type == SpecialOfferData.OfferType.Starter)
					{			
						IsStarterOfferSeen = true;
					}

					//Set basic offer variables
					currentOffer = specialOffer;
					StartTime = SmartfoxScheduler.Instance.GetSynchronizedTime();

					// An ExpirationTime still left from an earlier offer becomes the last
					// expiration before it is replaced.
					if(ExpirationTime != new DateTime ())
					{
						LastSpecialOfferExpirationTime = ExpirationTime;
					}

					// Example: a start of 12:00 with a Duration of 6 hours gives an expiry of
					// 18:00.
					ExpirationTime = StartTime.Add(specialOffer.Duration);
					UsedOffersIds.Add(specialOffer.Id);
					ScheduleTimerTask();
				});
			}, null, true);
		}
		else
		{
			TDebug.LogError("SpecialOffer::SetCurrentOffer used offers already contain id:"+specialOffer.Id);
		}
	}

    private void SchedulePushNotifications(SpecialOfferData specialOfferData)
    {
        if(specialOfferData != null){
            SmartfoxScheduler.Instance.CallWithSynchronizedTime(() => {
                var firstPush = new Hashtable();
                firstPush[pushKey] = pushValue;

                // Cancelling by the same key/value first keeps at most one reminder of each kind
                // pending when scheduling repeats.
                PushNotificationManager.Instance.CancelScheduledNotification(pushKey, pushValue, PushNotificationManager.LocalNotifGroup.DontGroup);
                // Reminders run on the device clock, so the remaining offer time in synchronized
                // time is added to DateTime.Now. Example: the offer ends in 3 hours and
                // Notification1Minutes is 60, so the first reminder fires 2 hours from now.
                TimeSpan remainingTimeInOffer = ExpirationTime.Subtract(SmartfoxScheduler.Instance.GetSynchronizedTime());
				DateTime offerEndTime = DateTime.Now + remainingTimeInOffer;
                DateTime time1 = offerEndTime.AddMinutes(-specialOfferData.Notification1Minutes);

                var text1 = LanguageManager.Instance.Text[Sheet.Notifications, 7].ToString();
                var text11 = LanguageManager.Instance.Text[Sheet.Notifications, 8].ToString();

                // HereAndNow offers that award GoldDoublerForLife use their own notification
                // texts.
                if (specialOfferData.Type == SpecialOfferData.OfferType.HereAndNow
                    && specialOfferData.AwardType == SpecialOfferData.OfferAwardType.GoldDoublerForLife)
                {
                    text1 = LanguageManager.Instance.Text[Sheet.Notifications, 31].ToString();
                    text11 = LanguageManager.Instance.Text[Sheet.Notifications, 32].ToString();
                }

                PushNotificationManager.Instance.ScheduleLocalNotification(time1, text1, text11, firstPush, PushNotificationManager.LocalNotifGroup.DontGroup);

                var secondPush = new Hashtable();
                secondPush[pushKeySecond] = pushValueSecond;

                PushNotificationManager.Instance.CancelScheduledNotification(pushKeySecond, pushValueSecond, PushNotificationManager.LocalNotifGroup.DontGroup);
                DateTime time2 = offerEndTime.AddMinutes(-specialOfferData.Notification2Minutes);

                var text2 = LanguageManager.Instance.Text[Sheet.Notifications, 9].ToString();
                var text22 = LanguageManager.Instance.Text[Sheet.Notifications, 10].ToString();

                if (specialOfferData.Type == SpecialOfferData.OfferType.HereAndNow
                    && specialOfferData.AwardType == SpecialOfferData.OfferAwardType.GoldDoublerForLife)
                {
                    text2 = LanguageManager.Instance.Text[Sheet.Notifications, 31].ToString();
                    text22 = LanguageManager.Instance.Text[Sheet.Notifications, 33].ToString();
                }

                PushNotificationManager.Instance.ScheduleLocalNotification(time2, text2, text22, secondPush, PushNotificationManager.LocalNotifGroup.DontGroup);
            });
        }
    }

    /// <summary>
    /// Cancels both reminders by their payload key/value.
    /// </summary>
    private void CancelPushNotifications()
    {
        PushNotificationManager.Instance.CancelScheduledNotification(pushKey, pushValue, PushNotificationManager.LocalNotifGroup.DontGroup);
        PushNotificationManager.Instance.CancelScheduledNotification(pushKeySecond, pushValueSecond, PushNotificationManager.LocalNotifGroup.DontGroup);
    }
}
