/*
 * Tracks how much gold has been earned in a timed window and checks it against two caps read from
 * the current balance: a base cap X and a higher cap Y. Cap Y only applies once GoldCapExtended is
 * set, which PlayVideo does. AddEarnedGold accepts gold against whichever cap is in force.
 * SetLimitedGoldExpirationTime registers a scheduler task under taskID that, at expiry, clears the
 * earned gold and the extension and then opens the next window. TimeRemaining reads that task, so
 * it depends on SetLimitedGoldExpirationTime having run first.
 */
using System;

public class UserGoldCap
{
    public const string taskID = "gold_cap_task";
    /// <summary>
    /// Sentinel stored in ExpirationTime when no window is running; it is compared by string
    /// equality.
    /// </summary>
    public static string LIMITED_GOLD_EXPIRATION_TIME_NONE = "-1";

    public string ExpirationTime = LIMITED_GOLD_EXPIRATION_TIME_NONE;
    private int goldEarned;
    private bool goldCapExtended = false;

    public bool HasReachedLimitedGoldCapX()
    {
        if (GoldEarned >= BalanceInterface.GetCurrentBalance().LimitedGoldCapX)
        {
            return true;
        }
        return false;
    }

    public bool HasReachedLimitedGoldCapY()
    {
        if (GoldEarned >= BalanceInterface.GetCurrentBalance().LimitedGoldCapY)
        {
            return true;
        }
        return false;
    }

    public bool GoldCapExtended { get { return goldCapExtended; } set { goldCapExtended = value; } }

    /// <summary>
    /// The whole amount is added even if it crosses the cap: with X=100 and 90 earned, adding 50
    /// gives 140 and returns true; later calls return false and leave GoldEarned unchanged unless
    /// extended and still below Y.
    /// </summary>
    public bool AddEarnedGold(int earned)
    {
        if (!HasReachedLimitedGoldCapX())
        {
            GoldEarned += earned;
            return true;
        }
        else if (!HasReachedLimitedGoldCapY() && GoldCapExtended)
        {
            GoldEarned += earned;
            return true;
        }
        return false;
    }

    public TimeSpan TimeRemaining()
    {
        // The task's TimeToNextRun is taken as seconds.
        return TimeSpan.FromSeconds((float)SmartfoxScheduler.Instance.GetTask(taskID).TimeToNextRun);
    }

    public bool IsVideoAdLoaded()
    {
        // A daily limit of zero reports no ad as loaded, whatever the SDK's own state.
        if (BalanceInterface.GetCurrentBalance().AdDailyGoldLimit == 0)
        {
            return false;
        }
        return SponsorPayInitializer.isLoaded;
    }

    public void PlayVideo()
    {
        SponsorPayInitializer.StartVideo(null);
        // The extension is granted as soon as the video is started, without waiting for any result
        // of it.
        GoldCapExtended = true;
    }

    public int GetCapsXYDiffrence()
    {
        // The extra gold the extension allows, e.g. Y=150 and X=100 give 50.
        return BalanceInterface.GetCurrentBalance().LimitedGoldCapY - BalanceInterface.GetCurrentBalance().LimitedGoldCapX;
    }

    public void SetLimitedGoldExpirationTime(ActionDelegate onFinish)
    {
        UnityEngine.Debug.LogError("SetLimitedGoldExpirationTime");
        SmartfoxScheduler.Instance.OnSynchronize(() =>
        {
            // A new expiry is stamped only when none is stored, so an existing window is
            // rescheduled rather than restarted.
            if (ExpirationTime == LIMITED_GOLD_EXPIRATION_TIME_NONE)
            {
                ExpirationTime = StringEncoder.EncodeDateTime(SFSAPIData.ServerTime.AddHours(BalanceInterface.GetCurrentBalance().LimitedGoldTimeHours));
                UnityEngine.Debug.LogError("LIMITED_GOLD_EXPIRATION_TIME_NONE, Time set");
            }

            // When this fires, the state is cleared and the method calls itself with no callback,
            // which stamps a fresh expiry from server time.
            SmartfoxScheduler.Instance.AddTask(taskID, StringEncoder.DecodeDateTime(ExpirationTime), () =>
            {
                UnityEngine.Debug.LogError(" CheckLimitedGoldExpiration : EXPIRED, CAP RESET, goldearned = 0 ");
                ExpirationTime = LIMITED_GOLD_EXPIRATION_TIME_NONE;
                GoldEarned = 0;
                GoldCapExtended = false;
                SetLimitedGoldExpirationTime(null);
            }, null, null);

            // The report and onFinish run two frames later through the frame scheduler, after the
            // task has been added above.
            Scheduler.Instance.AddTaskAtFrame(2, () =>
            {
                UnityEngine.Debug.LogError("Time to reset (sec) : " + SmartfoxScheduler.Instance.GetTask(taskID).TimeToNextRun);
                DateTime val = StringEncoder.DecodeDateTime(ExpirationTime);
                UnityEngine.Debug.LogError("Reset time: " + val);
                if (onFinish != null)
                {
                    onFinish();
                }
            });
        });
    }

    public int GoldEarned { get { return goldEarned; } set { goldEarned = value; } }

    public bool HasReachedLimitedGoldCap()
    {
        // The cap in force is Y when extended, otherwise X.
        if (GoldEarned >= (GoldCapExtended ? BalanceInterface.GetCurrentBalance().LimitedGoldCapY : BalanceInterface.GetCurrentBalance().LimitedGoldCapX))
        {
            return true;
        }
        return false;
    }

    public int GoldLeftToCapX ()
    {
        // The result is clamped at zero, e.g. cap 100 with 140 earned gives -40, which becomes 0.
        int val = (GoldCapExtended ? BalanceInterface.GetCurrentBalance().LimitedGoldCapY : BalanceInterface.GetCurrentBalance().LimitedGoldCapX) -  GoldEarned;
        if (val < 0)
            return 0;
        else
        {
            UnityEngine.Debug.LogError("GoldLeftToCap = " + val);
            return val;
        }
    }

    public void PrintDebugData()
    {
        UnityEngine.Debug.LogError("ExpirationTime = " + StringEncoder.DecodeDateTime(ExpirationTime) + " GoldEarned = " + GoldEarned + " Gold left to cap X = " + GoldLeftToCapX() + " GoldCapExtended= " + GoldCapExtended);
    }

}
