/*
 * Tracks expiry deadlines for in-app messages, keyed by message name and measured against Unity's
 * Time.time. A timeout comes from the format's "timeout" deep-link action if there is one,
 * otherwise from the in-app timeouts user resource. Callers poll isTimerFinished, which removes an
 * expired entry.
 */
using System.Collections.Generic;
using Swrve.Messaging;
using UnityEngine;

public class SwrveTimer
{
    public const string INAPP_MESSAGE_TIMEOUT_RESOURCE_ID = "in_app_timeouts";
	public const string DEEP_LINK_MESSAGE_ID = "timeout";
    private IDictionary<string, float> timers = new Dictionary<string, float>();

    public SwrveTimer()
    {
    }

	public void add(SwrveMessageFormat format)
	{
		string deepLinkValue = SwrveWrapperGlobalMessageListener.findValueForActionInDeepLinks(format, DEEP_LINK_MESSAGE_ID);
		if (deepLinkValue != null)
		{
			try
			{
				// Only positive values start a timer. If the text does not parse, the catch
				// swallows the error and no timer is set.
				float value = float.Parse(deepLinkValue, System.Globalization.CultureInfo.InvariantCulture);
				if (value > 0.0)
					this.timers.Add(format.Message.Name, Time.time + value);
			}
			catch (System.Exception)
			{
			}
		}
		else
		{
			this.add(format.Message.Name);
		}
	}

    public void add(string name)
    {
        if (SwrveComponent.Instance.SDK.ResourceManager.UserResources.ContainsKey(INAPP_MESSAGE_TIMEOUT_RESOURCE_ID))
        {
            // Reads the message's timeout as an int, defaulting to -1, so a missing entry sets no
            // timer.
            float result = SwrveComponent.Instance.SDK.ResourceManager.GetResourceAttribute<int>(INAPP_MESSAGE_TIMEOUT_RESOURCE_ID, name, -1);
            if (result > 0)
            {
                timers.Add(name, Time.time + result);
            }
        }
        Debug.Log("OnShow inApp MSG named: "+ name);
    }

    public bool isTimerFinished(string name)
    {
        if (timers.ContainsKey(name))
        {
            // Expiry needs Time.time to be strictly past the deadline. Removing the entry means a
            // second call returns false.
            if (Time.time > timers[name])
            {
                timers.Remove(name);
                return true;
            }
            else
            {
                return false;
            }
        }
        else
        {
            return false;
        }
    }

    public void remove(string name)
    {
        if (timers.ContainsKey(name))
        {
            timers.Remove(name);
        }
    }
}
