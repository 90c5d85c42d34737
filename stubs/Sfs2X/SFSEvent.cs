// Stand-in for the SmartFoxServer 2X client's events (Sfs2X.Core): BaseEvent, SFSEvent and the listener delegate.
using System.Collections;

namespace Sfs2X.Core
{
    public delegate void EventListenerDelegate(BaseEvent evt);

    public class BaseEvent
    {
        public BaseEvent(string type, IDictionary parameters)
        {
            Type = type;
            Params = parameters ?? new Hashtable();
        }

        public string Type { get; private set; }

        /// <summary>The event's arguments by name, as SFSEvent lists them for each type.</summary>
        public IDictionary Params { get; private set; }
    }

    public class SFSEvent : BaseEvent
    {
        /// <summary>Params: "success" (bool), "errorMessage" (string, on failure).</summary>
        public const string CONNECTION = "connection";
        /// <summary>Params: "reason" (string).</summary>
        public const string CONNECTION_LOST = "connectionLost";
        /// <summary>Params: "cmd" (string), "params" (SFSObject).</summary>
        public const string EXTENSION_RESPONSE = "extensionResponse";

        public SFSEvent(string type, IDictionary parameters) : base(type, parameters) { }
    }
}
