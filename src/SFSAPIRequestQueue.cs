using System;
using System.Collections.Generic;
using Sfs2X.Entities.Data;
using UnityEngine;

/// <summary>
/// Sends the game's requests one at a time, in the order they were queued, and hands each reply to its request's
/// callback. Each frame the replies that came are resolved first; then, when no request waits for its reply, the
/// next one goes out. A request sent without a connection is answered NOT_CONNECTED; one whose reply does not come
/// in time makes the layer reconnect and send it again (SFSAPIAdditionalConfig.RECONNECT_AFTER_TIMEOUT), or is
/// answered REQUEST_TIMEOUT.
/// </summary>
public class SFSAPIRequestQueue : MonoBehaviour
{
	private static SFSAPIRequestQueue instance;

	private readonly List<OutgoingRequest> outgoing = new List<OutgoingRequest>();
	private readonly List<IncomingRequest> incoming = new List<IncomingRequest>();
	private OutgoingRequest current;
	private bool outgoingLocked;

	/// <summary>
	/// Created with its own object on first use, and kept across scenes.
	/// </summary>
	public static SFSAPIRequestQueue Instance
	{
		get
		{
			if (instance == null)
			{
				GameObject host = new GameObject("SFSAPIRequestQueue");
				DontDestroyOnLoad(host);
				instance = host.AddComponent<SFSAPIRequestQueue>();
			}
			return instance;
		}
	}

	public void AddToRequestQueue(OutgoingRequest request)
	{
		outgoing.Add(request);
	}

	/// <summary>Drops the queued requests of the given types; the one already sent stays.</summary>
	public void RemoveRequestsFromQueue(int[] types)
	{
		outgoing.RemoveAll(request => Array.IndexOf(types, (int)request.type) >= 0);
	}

	/// <summary>The request sent and waiting for its reply, or null.</summary>
	public OutgoingRequest GetCurrentOutgoingRequest()
	{
		return current;
	}

	public void AddIncomingRequest(IncomingRequest request)
	{
		incoming.Add(request);
	}

	/// <summary>Lets the next request go out without waiting for the current one's reply.</summary>
	public void UnlockOutgoing()
	{
		outgoingLocked = false;
	}

	/// <summary>Forgets the current request; a reply to it then reaches no callback.</summary>
	public void ClearCurrent()
	{
		current = null;
	}

	public void RemoveCurrentOutgoingRequest()
	{
		if (current != null)
		{
			current.ClearTimeout();
		}
		current = null;
		outgoingLocked = false;
	}

	/// <summary>
	/// The connection is gone: with reconnect, a connection and the last login go first in the queue, then the
	/// rejoin of a match in progress (SFSAPIData.UUIDToRejoin), then the request that was waiting for its reply;
	/// without, that request is answered NOT_CONNECTED.
	/// </summary>
	public void OnConnectionLost(bool reconnect)
	{
		OutgoingRequest lost = current != null && current.type != RequestType.REQUEST_CONNECT ? current : null;
		RemoveCurrentOutgoingRequest();
		if (!reconnect)
		{
			if (lost != null)
			{
				Fail(lost, SFSAPIResponses.SFSAPIResponseErrorCode.NOT_CONNECTED);
			}
			return;
		}
		if (lost != null)
		{
			outgoing.Insert(0, lost);
		}
		if (SFSAPIData.UUIDToRejoin != null)
		{
			outgoing.Insert(0, SFSAPIRequests.GameplayRejoin(SFSAPIData.UUIDToRejoin));
		}
		OutgoingRequest login = SFSAPIExtensionInternal.RepeatLastLogin();
		if (login != null)
		{
			outgoing.Insert(0, login);
		}
		outgoing.Insert(0, SFSAPIConnectionInternal.ConnectPrepare(true));
	}

	void Update()
	{
		while (incoming.Count > 0)
		{
			IncomingRequest reply = incoming[0];
			incoming.RemoveAt(0);
			Resolve(reply);
		}
		if (!outgoingLocked && outgoing.Count > 0)
		{
			Send();
		}
	}

	/// <summary>The reply goes to the current request when it is of the same type, and then that request is done.</summary>
	private void Resolve(IncomingRequest reply)
	{
		OutgoingRequest request = current != null && current.type == reply.type ? current : null;
		if (request != null)
		{
			RemoveCurrentOutgoingRequest();
		}
		if (reply.type == RequestType.REQUEST_CONNECT)
		{
			SFSAPIConnectionInternal.ConnectResponse(reply.parameters);
			return;
		}
		SFSAPIExtensionInternal.ResolveIncomingRequest(request != null ? request.onFinish : null, reply.parameters, request != null ? request.parameters : null, reply.type);
	}

	private void Send()
	{
		current = outgoing[0];
		outgoing.RemoveAt(0);
		outgoingLocked = true;
		SFSAPICoreInternal core = SFSAPICoreInternal.Instance;
		if (current.type == RequestType.REQUEST_CONNECT)
		{
			if (core.SmartFox != null && (core.IsConnected || core.IsConnecting))
			{
				// Already connected, or connecting: no new attempt and so no reply.
				RemoveCurrentOutgoingRequest();
				return;
			}
			current.SetTimeout(SFSAPIAdditionalConfig.SMARTFOX_ADDRESS_CONNECTION_TIMEOUT, OnConnectTimeout);
			SFSAPIConnectionInternal.ConnectSend(current.parameters);
			return;
		}
		if (!core.IsConnected)
		{
			OutgoingRequest request = current;
			RemoveCurrentOutgoingRequest();
			Fail(request, SFSAPIResponses.SFSAPIResponseErrorCode.NOT_CONNECTED);
			return;
		}
		current.SetTimeout(SFSAPIAdditionalConfig.TIMEOUT_RETRY_TIME, OnTimeout);
		SFSAPIExtensionInternal.Send(current);
	}

	private void OnConnectTimeout()
	{
		SFSObject parameters = new SFSObject();
		parameters.PutBool("success", false);
		parameters.PutUtfString("error_message", "Connection timeout");
		AddIncomingRequest(new IncomingRequest(RequestType.REQUEST_CONNECT, parameters));
	}

	private void OnTimeout()
	{
		if (SFSAPIAdditionalConfig.RECONNECT_AFTER_TIMEOUT)
		{
			SFSAPICoreInternal.Instance.SetShouldReconnect("No reply to " + current.type + ", reconnecting.", true);
			return;
		}
		OutgoingRequest request = current;
		RemoveCurrentOutgoingRequest();
		Fail(request, SFSAPIResponses.SFSAPIResponseErrorCode.REQUEST_TIMEOUT);
	}

	/// <summary>Answers the request with the error code, as a reply of the server would.</summary>
	private static void Fail(OutgoingRequest request, SFSAPIResponses.SFSAPIResponseErrorCode errorCode)
	{
		SFSObject parameters = new SFSObject();
		parameters.PutInt("errorCode", (int)errorCode);
		SFSAPIExtensionInternal.ResolveIncomingRequest(request.onFinish, parameters, request.parameters, request.type);
	}
}
