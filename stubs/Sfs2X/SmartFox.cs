// Stand-in for the SmartFoxServer 2X client (Sfs2X.SmartFox): talks over TCP to the game server stand-in (stubs/GameServer).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using Sfs2X.Core;
using Sfs2X.Entities.Data;
using Sfs2X.Protocol.Serialization;
using Sfs2X.Requests;

namespace Sfs2X
{
    /// <summary>
    /// Only this machine has a game server: Connect succeeds for 127.0.0.1 and localhost when the server stand-in
    /// listens at the port (GAME_SERVER_PORT when set replaces it), and fails for any other host. Each request goes as
    /// a frame {"c": command, "p": parameters}; the server answers with frames of the same form (replies and pushes)
    /// and ends each request's answers with a frame without "c". Events (connection, connection lost, extension
    /// responses) are queued and reach the listeners in ProcessEvents, which the game calls each frame; it first
    /// reads what has arrived, waiting for the end of the answers to the requests sent so far, so that a run repeats.
    /// </summary>
    public class SmartFox
    {
        /// <summary>When set, the port of the game server instead of the one that Connect is given.</summary>
        public const string PortVariable = "GAME_SERVER_PORT";

        private readonly Dictionary<string, List<EventListenerDelegate>> listeners = new Dictionary<string, List<EventListenerDelegate>>();
        private readonly Queue<BaseEvent> events = new Queue<BaseEvent>();
        private TcpClient client;
        private NetworkStream stream;
        /// <summary>Requests sent whose answers have not all come.</summary>
        private int pending;

        public bool IsConnected { get { return client != null; } }

        public void AddEventListener(string eventType, EventListenerDelegate listener)
        {
            if (!listeners.ContainsKey(eventType)) listeners[eventType] = new List<EventListenerDelegate>();
            listeners[eventType].Add(listener);
        }

        public void RemoveAllEventListeners() { listeners.Clear(); }

        public void Connect(string host, int port)
        {
            if (client != null) return;
            string variable = Environment.GetEnvironmentVariable(PortVariable);
            if (!string.IsNullOrEmpty(variable)) port = int.Parse(variable);
            string error = "the game server answers only on this machine (127.0.0.1, localhost)";
            if (host == "127.0.0.1" || host == "localhost")
            {
                try
                {
                    client = new TcpClient("127.0.0.1", port) { NoDelay = true, ReceiveTimeout = 10000 };
                    stream = client.GetStream();
                    pending = 0;
                    Enqueue(SFSEvent.CONNECTION, "success", true);
                    return;
                }
                catch (SocketException e)
                {
                    client = null;
                    error = e.Message + " (is the server stand-in running? dotnet run --project stubs/GameServer)";
                }
            }
            Enqueue(SFSEvent.CONNECTION, "success", false, "errorMessage", "Connection to " + host + ":" + port + " failed: " + error);
        }

        public void Disconnect()
        {
            if (client == null) return;
            Close("manual");
        }

        private void Close(string reason)
        {
            client.Close();
            client = null;
            stream = null;
            Enqueue(SFSEvent.CONNECTION_LOST, "reason", reason);
        }

        /// <summary>Sends an extension request to the server; without a connection nothing is sent.</summary>
        public void Send(IRequest request)
        {
            ExtensionRequest extension = request as ExtensionRequest;
            if (client == null || extension == null) return;
            SFSObject frame = new SFSObject();
            frame.PutUtfString("c", extension.ExtCmd);
            frame.PutSFSObject("p", extension.Parameters);
            try
            {
                SFSDataSerializer.WriteFrame(stream, frame);
                pending++;
            }
            catch (IOException)
            {
                Close("unknown");
            }
        }

        /// <summary>Reads the frames that have come, and those that the requests sent still wait for.</summary>
        private void Receive()
        {
            try
            {
                while (client != null && (pending > 0 || client.Client.Poll(0, SelectMode.SelectRead)))
                {
                    SFSObject frame = SFSDataSerializer.ReadFrame(stream);
                    if (frame == null) Close("unknown");
                    else if (!frame.ContainsKey("c")) pending--;
                    else Enqueue(SFSEvent.EXTENSION_RESPONSE, "cmd", frame.GetUtfString("c"), "params", frame.GetSFSObject("p"));
                }
            }
            catch (Exception e) when (e is IOException || e is SocketException || e is ObjectDisposedException)
            {
                Close("unknown");
            }
        }

        /// <summary>Dispatches the events queued so far; events raised meanwhile wait for the next call.</summary>
        public void ProcessEvents()
        {
            Receive();
            for (int count = events.Count; count > 0; count--)
            {
                BaseEvent evt = events.Dequeue();
                List<EventListenerDelegate> list;
                if (!listeners.TryGetValue(evt.Type, out list)) continue;
                foreach (EventListenerDelegate listener in list.ToArray()) listener(evt);
            }
        }

        private void Enqueue(string type, params object[] keysAndValues)
        {
            Hashtable parameters = new Hashtable();
            for (int i = 0; i < keysAndValues.Length; i += 2) parameters[keysAndValues[i]] = keysAndValues[i + 1];
            events.Enqueue(new SFSEvent(type, parameters));
        }
    }
}
