// Stand-in for the SmartFoxServer 2X client (Sfs2X.SmartFox): connects to the in-process game server stand-in (stubs/GameServer).
using System;
using System.Collections;
using System.Collections.Generic;
using Sfs2X.Core;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;

namespace Sfs2X
{
    /// <summary>
    /// Only this machine has a game server: Connect succeeds for 127.0.0.1 and localhost, where it opens a session
    /// on GameServer.Server.Instance, and fails for any other host. Events (connection, connection lost, extension
    /// responses) are queued and reach the listeners in ProcessEvents, which the game calls each frame. Data crosses
    /// the connection as a copy, as it would over the wire.
    /// </summary>
    public class SmartFox
    {
        private readonly Dictionary<string, List<EventListenerDelegate>> listeners = new Dictionary<string, List<EventListenerDelegate>>();
        private readonly Queue<BaseEvent> events = new Queue<BaseEvent>();
        private GameServer.Session session;

        public bool IsConnected { get { return session != null; } }

        public void AddEventListener(string eventType, EventListenerDelegate listener)
        {
            if (!listeners.ContainsKey(eventType)) listeners[eventType] = new List<EventListenerDelegate>();
            listeners[eventType].Add(listener);
        }

        public void RemoveAllEventListeners() { listeners.Clear(); }

        public void Connect(string host, int port)
        {
            if (session != null) return;
            if (host == "127.0.0.1" || host == "localhost")
            {
                session = GameServer.Server.Instance.Connect(Receive);
                Enqueue(SFSEvent.CONNECTION, "success", true);
            }
            else
            {
                Enqueue(SFSEvent.CONNECTION, "success", false, "errorMessage", "Connection to " + host + ":" + port + " failed: the game server answers only on this machine (127.0.0.1, localhost)");
            }
        }

        public void Disconnect()
        {
            if (session == null) return;
            session.Close();
            session = null;
            Enqueue(SFSEvent.CONNECTION_LOST, "reason", "manual");
        }

        /// <summary>Sends an extension request to the server; without a connection nothing is sent.</summary>
        public void Send(IRequest request)
        {
            ExtensionRequest extension = request as ExtensionRequest;
            if (session == null || extension == null) return;
            session.Handle(extension.ExtCmd, Copy(extension.Parameters));
        }

        /// <summary>Dispatches the events queued so far; events raised meanwhile wait for the next call.</summary>
        public void ProcessEvents()
        {
            for (int count = events.Count; count > 0; count--)
            {
                BaseEvent evt = events.Dequeue();
                List<EventListenerDelegate> list;
                if (!listeners.TryGetValue(evt.Type, out list)) continue;
                foreach (EventListenerDelegate listener in list.ToArray()) listener(evt);
            }
        }

        private void Receive(string cmd, SFSObject parameters)
        {
            Enqueue(SFSEvent.EXTENSION_RESPONSE, "cmd", cmd, "params", Copy(parameters));
        }

        private void Enqueue(string type, params object[] keysAndValues)
        {
            Hashtable parameters = new Hashtable();
            for (int i = 0; i < keysAndValues.Length; i += 2) parameters[keysAndValues[i]] = keysAndValues[i + 1];
            events.Enqueue(new SFSEvent(type, parameters));
        }

        /// <summary>A deep copy: nested objects and arrays are copied, arrays of numbers and strings too.</summary>
        public static SFSObject Copy(ISFSObject source)
        {
            SFSObject copy = new SFSObject();
            foreach (string key in source.GetKeys())
            {
                SFSDataWrapper value = source.GetData(key);
                copy.Put(key, new SFSDataWrapper(value.Type, CopyValue(value.Data)));
            }
            return copy;
        }

        private static object CopyValue(object value)
        {
            if (value is ISFSObject obj) return Copy(obj);
            if (value is ISFSArray array)
            {
                SFSArray copy = new SFSArray();
                for (int i = 0; i < array.Size(); i++)
                {
                    SFSDataWrapper element = array.GetWrappedElementAt(i);
                    copy.Add(new SFSDataWrapper(element.Type, CopyValue(element.Data)));
                }
                return copy;
            }
            if (value is Array plain) return plain.Clone();
            return value;
        }
    }
}
