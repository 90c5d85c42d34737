using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Entities.Data;
using UnityEngine;

/// <summary>
/// The core of the connection to the game server: the SmartFox client, whose events it processes each frame and
/// turns into replies for SFSAPIRequestQueue, the state of the connection, and the reconnection.
/// </summary>
public class SFSAPICoreInternal : MonoBehaviour
{
	private static SFSAPICoreInternal instance;

	/// <summary>The server that the balancer chose, as a hand-over reply names it; sent with each login.</summary>
	public string balancerServerID;

	/// <summary>The parameters of a hand-over reply, which the next matchmaking request sends back.</summary>
	public SFSObject reconnectParams;

	private bool shouldReconnect;

	/// <summary>
	/// Created with its own object on first use, and kept across scenes.
	/// </summary>
	public static SFSAPICoreInternal Instance
	{
		get
		{
			if (instance == null)
			{
				GameObject host = new GameObject("SFSAPICoreInternal");
				DontDestroyOnLoad(host);
				instance = host.AddComponent<SFSAPICoreInternal>();
			}
			return instance;
		}
	}

	public SmartFox SmartFox { get; private set; }

	/// <summary>From InitConnection until the attempt's reply (SetConnected).</summary>
	public bool IsConnecting { get; private set; }

	public bool IsConnected { get; private set; }

	/// <summary>Whether a connection dropped by SetShouldReconnect is made again. On at start.</summary>
	public bool AllowReconnect { get; set; }

	void Awake()
	{
		AllowReconnect = true;
	}

	/// <summary>
	/// The part of the configuration key that the client holds. It stays hidden, as the other key parts do.
	/// </summary>
	public string KPart()
	{
		return "<AES_KEY_PART>";
	}

	/// <summary>A new SmartFox client for a connection attempt, listened to by this core.</summary>
	public void InitConnection()
	{
		if (SmartFox != null)
		{
			SmartFox.RemoveAllEventListeners();
			SmartFox.Disconnect();
		}
		SmartFox = new SmartFox();
		SmartFox.AddEventListener(SFSEvent.CONNECTION, OnConnection);
		SmartFox.AddEventListener(SFSEvent.CONNECTION_LOST, OnConnectionLost);
		SmartFox.AddEventListener(SFSEvent.EXTENSION_RESPONSE, OnExtensionResponse);
		IsConnecting = true;
		IsConnected = false;
	}

	/// <summary>The connection attempt has ended: connected is what the client says.</summary>
	public void SetConnected()
	{
		IsConnecting = false;
		IsConnected = SmartFox != null && SmartFox.IsConnected;
	}

	/// <summary>
	/// With shouldReconnect the connection is dropped (reason says why) and, if AllowReconnect, made again: the
	/// queue then connects, logs in again and sends the request that was waiting.
	/// </summary>
	public void SetShouldReconnect(string reason, bool shouldReconnect)
	{
		this.shouldReconnect = shouldReconnect;
		if (shouldReconnect && SmartFox != null && SmartFox.IsConnected)
		{
			Debug.Log("SFSAPICoreInternal: " + reason);
			SmartFox.Disconnect();
		}
	}

	void Update()
	{
		if (SmartFox != null)
		{
			SmartFox.ProcessEvents();
		}
	}

	private void OnConnection(BaseEvent evt)
	{
		SFSObject parameters = new SFSObject();
		parameters.PutBool("success", (bool)evt.Params["success"]);
		if (evt.Params.Contains("errorMessage"))
		{
			parameters.PutUtfString("error_message", (string)evt.Params["errorMessage"]);
		}
		SFSAPIRequestQueue.Instance.AddIncomingRequest(new IncomingRequest(RequestType.REQUEST_CONNECT, parameters));
	}

	private void OnConnectionLost(BaseEvent evt)
	{
		IsConnecting = false;
		IsConnected = false;
		bool reconnect = shouldReconnect && AllowReconnect;
		shouldReconnect = false;
		if (SFSAPIResponses.ConnectionLost != null)
		{
			SFSAPIResponses.ConnectionLost((string)evt.Params["reason"]);
		}
		SFSAPIRequestQueue.Instance.OnConnectionLost(reconnect);
	}

	private void OnExtensionResponse(BaseEvent evt)
	{
		SFSAPIExtensionInternal.OnExtensionResponse((string)evt.Params["cmd"], (SFSObject)evt.Params["params"]);
	}
}
