// Stand-in for the Swrve SDK, continued: what the SDK was given (events' names, user updates) and the buttons of an
// in-app message format with their actions.
using System.Collections.Generic;

public partial class SwrveSDK
{
    /// <summary>The names of the events posted, in order.</summary>
    public readonly List<string> NamedEvents = new List<string>();

    /// <summary>The attributes of each UserUpdate call, in order.</summary>
    public readonly List<Dictionary<string, string>> UserUpdates = new List<Dictionary<string, string>>();
}

namespace Swrve.Messaging
{
    public enum SwrveActionType { Dismiss, Custom, Install }

    public partial class SwrveMessageFormat
    {
        public List<SwrveButton> Buttons = new List<SwrveButton>();
    }

    public class SwrveButton
    {
        public SwrveActionType ActionType;
        /// <summary>The custom action's text (a deep link) or the app to install.</summary>
        public string Action;
    }
}
