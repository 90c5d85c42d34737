/*
 * Builds and resolves matchmaking messages for a single search at a time, keeping all state in the
 * static matchmakingParams (game type, callback, roll count, pending timer task, friend UUID) and
 * the duringMatchmakingCancel flag. A start request is queued, and each "waiting" reply arms a
 * timer that later sends a roll request. Every resolved reply to a roll raises rollCounter, so
 * later timers use the roll delay. ResolveMatchmakingCommand turns raw server pushes into incoming
 * requests tagged with the type of the outgoing request currently in flight. The Resolve methods
 * then turn those into callbacks. A reply carrying a server hand-over stores the reconnect data
 * and restarts the same kind of search.
 */
using System;

using System.Linq;

using UnityEngine;

using Sfs2X.Entities;
using Sfs2X.Entities.Data;

/// <summary>
/// All members are static, so only one search can be tracked at a time, and starting any new search
/// replaces matchmakingParams.
/// </summary>
public class SFSAPIExtensionInternalMatchmaking
{
		/// <summary>
		/// The game type picks which action codes are sent and which Start call is repeated after a
		/// hand-over. UNSPECIFIED makes PrepareRequestAfterRollTimeout do nothing and leaves a
		/// cancel request without an ACTION.
		/// </summary>
		public enum MatchmakingGameType {
			MATCHMAKING_GAME_RANKING = 1,
			MATCHMAKING_GAME_CASUAL = 2,
			MATCHMAKING_GAME_EVENT = 3,
			MATCHMAKING_GAME_FRIEND= 4,
			MATCHMAKING_GAME_UNSPECIFIED = 999
		}

	/// <summary>
	/// This is a fresh instance on every start (ranked, casual, event or friend), which returns the
	/// counter, task id and friend UUID to their defaults.
	/// </summary>
	public class MatchmakingParams
	{
		/// <summary>
		/// A value of -1 means no timer is tracked, and every path that cancels the task writes -1
		/// back.
		/// </summary>
		public  int schedulerTaskID = -1;		
		public string friendMatchmakingUUID = string.Empty;
		/// <summary>
		/// This starts at 0 for a new search. A value above 0 makes StartMatchmakingTimer use
		/// RollTime instead of JoinTime, and special-event rolls send rollCounter + 1.
		/// </summary>
		public int rollCounter = 0;
		public MatchmakingGameType gameType = MatchmakingGameType.MATCHMAKING_GAME_UNSPECIFIED;
		/// <summary>
		/// When set, this takes precedence over the onFinish that travels with an incoming request
		/// in ResolveMatchmakingIncomingRequestStart.
		/// </summary>
		public SFSAPIMatchmakingResponseDelegate matchmakingDelegate;
	}

		public const float MATCHMAKING_TIMER_VALUE_FIRST = 15f;
		public const float MATCHMAKING_TIMER_VALUE = 10f;
		/// <summary>
		/// PrepareCancelMatchmaking sets this and ResolveMatchmakingIncomingRequestCancel is the
		/// only place that clears it. While it is true, StartMatchmakingTimer and
		/// PrepareRequestAfterRollTimeout return at once, so no roll or restart is scheduled during
		/// a cancel.
		/// </summary>
		private static bool	duringMatchmakingCancel = false;
		public static MatchmakingParams matchmakingParams = new MatchmakingParams();
		

		/// <summary>
		/// Inspects the request that was sent, not the reply. It returns true when ACTION is 7
		/// (ranked roll), 10 (casual roll) or the event roll code. A null object or a missing
		/// ACTION gives false.
		/// </summary>
		public static bool IsRollMatchmakingRequest(SFSObject parameters)
		{
			Debug.LogError("IsRollMatchmakingRequest = ");

			if(parameters == null)
				return false;
			if(!parameters.ContainsKey(SFSAPIExtensionInternalKeys.ACTION))
				return false;

			if(parameters.GetByte (SFSAPIExtensionInternalKeys.ACTION) == 7 || parameters.GetByte (SFSAPIExtensionInternalKeys.ACTION) == 10 || parameters.GetByte(SFSAPIExtensionInternalKeys.ACTION) == SFSAPIExtensionInternalKeys.MATCHMAKING_USER_ACTION_ROLL_EVENT_GAME)
			{
				Debug.LogError("IsRollMatchmakingRequest YES");
				return true;
			}

			Debug.LogError("IsRollMatchmakingRequest NO");
			return false;
		}
		
		/// <summary>
		/// Building the request is deferred to SmartfoxScheduler's OnSynchronize callback. As a
		/// result, the reset of matchmakingParams in CreateStartMatchmakingRequest happens when
		/// that callback runs, not when this method returns.
		/// </summary>
		public static void PrepareStartMatchmaking(MatchmakingGameType matchmakingGameType, SFSAPIMatchmakingResponseDelegate onFinish)
		{
				Debug.LogError("PrepareStartMatchmaking");
			SmartfoxScheduler.Instance.OnSynchronize(delegate() {	
			    SFSAPIRequestQueue.Instance.AddToRequestQueue(CreateStartMatchmakingRequest (matchmakingGameType , onFinish));
            });
		}

	/// <summary>
	/// Resets the shared search state, drops queued start requests so only the new one remains, and
	/// fills parameters per game type. A friend or unspecified type gets no ACTION here.
	/// </summary>
	public static OutgoingRequest CreateStartMatchmakingRequest(MatchmakingGameType matchmakingGameType, SFSAPIMatchmakingResponseDelegate onFinish)
		{
			Scheduler.Instance.CancelTask (matchmakingParams.schedulerTaskID);
			matchmakingParams = new MatchmakingParams();
					matchmakingParams.rollCounter = 0;
			matchmakingParams.matchmakingDelegate = onFinish;
			matchmakingParams.gameType = matchmakingGameType;

			// Without this removal, repeated start calls (for example a restart after a roll
			// timeout) would stack several start requests in the queue.
			SFSAPIRequestQueue.Instance.RemoveRequestsFromQueue(
					new int[] { (int)RequestType.REQUEST_START_MATCHMAKING }
			);

			Scheduler.Instance.CancelTask (matchmakingParams.schedulerTaskID);
			matchmakingParams.schedulerTaskID = -1;

			SFSObject parameters = new SFSObject();
			parameters.PutUtfString(SFSAPIExtensionInternalKeys.COMMAND, SFSAPIExtensionInternalKeys.MULTIPLAYER_COMMAND);

			// KEY_REAL_LEVEL is sent for every game type whenever a user is present. Casual and
			// event requests also send the same level under KEY_LEVEL.
			if(UserInterface.CurrentUser != null)
				parameters.PutInt(SFSAPIExtensionInternalKeys.KEY_REAL_LEVEL, UserInterface.CurrentUser.Level);

		
			// This is still set only after a hand-over reply, and it echoes that reply's reconnect
			// data back to the server.
			if(SFSAPICoreInternal.Instance.reconnectParams != null )
				parameters.PutSFSObject (SFSAPIExtensionInternalKeys.KEY_RECONNECT_SERVER_PARAMS, SFSAPICoreInternal.Instance.reconnectParams);

			Debug.LogError("matchmakingGameType " + matchmakingGameType);
			if(matchmakingGameType == MatchmakingGameType.MATCHMAKING_GAME_RANKING)
			{
				// League and division are both split out of the one combined value from
				// CalculateDivisionAndLeagueToMatch.
				int leagueToMatch = RankingInterface.MatchmakingHelper.GetLeagueFromSingleValue(RankingInterface.MatchmakingHelper.CalculateDivisionAndLeagueToMatch());
			
				int divisionToMatch =RankingInterface.MatchmakingHelper.GetDivisionFromSingleValue(RankingInterface.MatchmakingHelper.CalculateDivisionAndLeagueToMatch());

				// The sl and sd keys are sent only when the target differs from the player's
				// current league or division, so they are absent when the target is the player's
				// own rank.
				if(leagueToMatch !=RankingInterface.CurrentLeagueNumber || divisionToMatch != RankingInterface.CurrentDivisionNumber)
				{
					parameters.PutInt (SFSAPIExtensionInternalKeys.KEY_MATCHMAKING_STREAK_LEAGUE, leagueToMatch);				
					parameters.PutInt (SFSAPIExtensionInternalKeys.KEY_MATCHMAKING_STREAK_DIVISION, divisionToMatch);				
				}
				parameters.PutByte(SFSAPIExtensionInternalKeys.ACTION, (byte)SFSAPIExtensionInternalKeys.MATCHMAKING_USER_ACTION_JOIN_AUTOMATCH_GAME );
			} else if(matchmakingGameType == MatchmakingGameType.MATCHMAKING_GAME_CASUAL)
			{
			
			if(UserInterface.CurrentUser != null)
				parameters.PutInt ( SFSAPIExtensionInternalKeys.KEY_LEVEL, UserInterface.CurrentUser.Level);
				parameters.PutByte(SFSAPIExtensionInternalKeys.ACTION, (byte)SFSAPIExtensionInternalKeys.MATCHMAKING_USER_ACTION_JOIN_AUTOMATCH_GAME_CASUAL );
			} else if(matchmakingGameType == MatchmakingGameType.MATCHMAKING_GAME_EVENT)
			{
				if(UserInterface.CurrentUser != null)
					parameters.PutInt ( SFSAPIExtensionInternalKeys.KEY_LEVEL, UserInterface.CurrentUser.Level);

				// Special events use the dedicated event join code plus the event ID. Ordinary
				// events join exactly like a casual search.
				if(EventHelper.GetEventToShow().IsSpecial)
				{
					parameters.PutByte(SFSAPIExtensionInternalKeys.ACTION, (byte)SFSAPIExtensionInternalKeys.MATCHMAKING_USER_ACTION_JOIN_EVENT_GAME );
					parameters.PutInt(SFSAPIExtensionInternalKeys.KEY_EVENT_ID, EventHelper.GetEventToShow().ID);
				}
				else
				{
					parameters.PutByte(SFSAPIExtensionInternalKeys.ACTION, (byte)SFSAPIExtensionInternalKeys.MATCHMAKING_USER_ACTION_JOIN_AUTOMATCH_GAME_CASUAL );
				}
			}

                
				Debug.LogError("REQUEST_START_MATCHMAKING matchmakingGameType " + matchmakingGameType);
				return new OutgoingRequest(RequestType.REQUEST_START_MATCHMAKING, parameters, onFinish);
		}
		
		/// <summary>
		/// Runs when the wait timer fires and queues the roll immediately. It uses the stored
		/// delegate because no caller supplies one. Any type other than casual or event, including
		/// friend and unspecified, falls to the last branch and sends the ranked roll code.
		/// </summary>
		public static void PrepareRollMatchmaking(MatchmakingGameType matchmakingGameType)
		{
				Debug.LogError("PrepareRollMatchmaking");
					SFSObject parameters = new SFSObject();
					parameters.PutUtfString(SFSAPIExtensionInternalKeys.COMMAND, SFSAPIExtensionInternalKeys.MULTIPLAYER_COMMAND);

					if(UserInterface.CurrentUser != null)
						parameters.PutInt ( SFSAPIExtensionInternalKeys.KEY_REAL_LEVEL, UserInterface.CurrentUser.Level);

			if(SFSAPICoreInternal.Instance.reconnectParams != null )
				parameters.PutSFSObject (SFSAPIExtensionInternalKeys.KEY_RECONNECT_SERVER_PARAMS, SFSAPICoreInternal.Instance.reconnectParams);

			if(matchmakingGameType == MatchmakingGameType.MATCHMAKING_GAME_CASUAL)
			{
					parameters.PutByte(SFSAPIExtensionInternalKeys.ACTION, (byte)SFSAPIExtensionInternalKeys.MATCHMAKING_USER_ACTION_ROLL_AUTOMATCH_GAME_CASUAL );
			} else if(matchmakingGameType == MatchmakingGameType.MATCHMAKING_GAME_EVENT)
			{
				if(EventHelper.GetEventToShow().IsSpecial)
				{
					parameters.PutByte(SFSAPIExtensionInternalKeys.ACTION, (byte)SFSAPIExtensionInternalKeys.MATCHMAKING_USER_ACTION_ROLL_EVENT_GAME );
					parameters.PutInt(SFSAPIExtensionInternalKeys.KEY_EVENT_ID, EventHelper.GetEventToShow().ID);
					// rollCounter only rises once a roll reply is resolved, so the first roll
					// after a start sends 1 and the second sends 2.
					parameters.PutInt(SFSAPIExtensionInternalKeys.KEY_EVENT_ROLL_COUNT, matchmakingParams.rollCounter+1);
				}
				else
				{
					parameters.PutByte(SFSAPIExtensionInternalKeys.ACTION, (byte)SFSAPIExtensionInternalKeys.MATCHMAKING_USER_ACTION_ROLL_AUTOMATCH_GAME_CASUAL);
				}
			}
			else
			{
				parameters.PutByte(SFSAPIExtensionInternalKeys.ACTION, (byte)SFSAPIExtensionInternalKeys.MATCHMAKING_USER_ACTION_ROLL_AUTOMATCH_GAME );
			}

					OutgoingRequest request = new OutgoingRequest(RequestType.REQUEST_ROLL_MATCHMAKING, parameters, matchmakingParams.matchmakingDelegate);
					SFSAPIRequestQueue.Instance.AddToRequestQueue(request);
		}
		
		/// <summary>
		/// Arms a single timer whose expiry sends a roll. The delay is the balance JoinTime before
		/// any roll has been answered and RollTime afterwards. Because
		/// ResolveMatchmakingIncomingRequestStart raises rollCounter before calling this, the timer
		/// armed after the first roll's waiting reply already uses RollTime.
		/// </summary>
		public static void StartMatchmakingTimer(MatchmakingGameType gameType)
		{
			if(duringMatchmakingCancel)
			{
				return;
			}
	        Debug.LogError("will StartMatchmakingTimer");

			float timer =  BalanceInterface.GetCurrentBalance().JoinTime;

			if(matchmakingParams.rollCounter > 0)
			{
				timer =  BalanceInterface.GetCurrentBalance().RollTime;
			}


			// If the stored task still has time left to run, the existing timer is kept. This
			// stops repeated waiting replies from stacking several timers.
			if(Scheduler.Instance.GetTimeToRun(matchmakingParams.schedulerTaskID) > 0)
			{
				Debug.LogError("Task already set");
				return;
			}
			
			 Debug.LogError("StartMatchmakingTimer "+timer);
			 // The stored id is what lets PrepareCancelMatchmaking, PrepareRequestAfterRollTimeout
			 // and a final reply cancel this task. The callback hops through OnSynchronize before
			 // building the roll, just as PrepareStartMatchmaking does for a start.
			 matchmakingParams.schedulerTaskID =  Scheduler.Instance.AddTask(timer , delegate() {
				SmartfoxScheduler.Instance.OnSynchronize(delegate() {			
					PrepareRollMatchmaking(gameType);
				});	
			 });
			
		}

		/// <summary>
		/// Starts a friend search by inviting friendUUID through a start-type request. It differs
		/// from CreateStartMatchmakingRequest in that it neither removes queued start requests nor
		/// defers through OnSynchronize. The UUID is stored so a cancel or a hand-over restart can
		/// name the same friend.
		/// </summary>
		public static void PrepareStartFriendMatchmaking(string friendUUID, SFSAPIMatchmakingResponseDelegate onFinish)
		{
				Scheduler.Instance.CancelTask (matchmakingParams.schedulerTaskID);
				matchmakingParams = new MatchmakingParams();

				SFSObject parameters = new SFSObject();
				parameters.PutUtfString(SFSAPIExtensionInternalKeys.COMMAND, SFSAPIExtensionInternalKeys.MULTIPLAYER_COMMAND);
			   	parameters.PutUtfString (SFSAPIExtensionInternalKeys.UUID, friendUUID);
				parameters.PutByte(SFSAPIExtensionInternalKeys.ACTION, (byte)SFSAPIExtensionInternalKeys.MATCHMAKING_USER_ACTION_INVITE_MULTI_WITH_FRIEND );
		
			if(SFSAPICoreInternal.Instance.reconnectParams != null )
				parameters.PutSFSObject (SFSAPIExtensionInternalKeys.KEY_RECONNECT_SERVER_PARAMS, SFSAPICoreInternal.Instance.reconnectParams);
				// With gameType set to FRIEND, waiting replies never arm a roll timer.
				matchmakingParams.friendMatchmakingUUID = friendUUID;
				matchmakingParams.gameType = MatchmakingGameType.MATCHMAKING_GAME_FRIEND;
				matchmakingParams.matchmakingDelegate = onFinish;
			if(UserInterface.CurrentUser != null)
				parameters.PutInt ( SFSAPIExtensionInternalKeys.KEY_REAL_LEVEL, UserInterface.CurrentUser.Level);
					
					OutgoingRequest request = new OutgoingRequest(RequestType.REQUEST_START_MATCHMAKING, parameters, onFinish);					
					
					SFSAPIRequestQueue.Instance.AddToRequestQueue(request);
		}
		
		/// <summary>
		/// Sets the cancel flag first so the timer and retry paths stop. It then removes queued
		/// cancel and start requests, cancels the roll timer, and sends the cancel code that
		/// matches the stored gameType. Queued roll requests are not in the removal list. Special
		/// events add the event ID, and friend searches add the stored friend UUID.
		/// </summary>
		public static void PrepareCancelMatchmaking(SFSAPIRequestResponseDelegate onFinish)
		{
			duringMatchmakingCancel = true;
			SFSAPIRequestQueue.Instance.RemoveRequestsFromQueue(
				new int[] { (int)RequestType.REQUEST_CANCEL_MATCHMAKING,(int)RequestType.REQUEST_START_MATCHMAKING }
			);
				
	        Scheduler.Instance.CancelTask (matchmakingParams.schedulerTaskID);		
			matchmakingParams.schedulerTaskID = -1;
				
			SFSObject parameters = new SFSObject();
			parameters.PutUtfString(SFSAPIExtensionInternalKeys.COMMAND, SFSAPIExtensionInternalKeys.MULTIPLAYER_COMMAND);			
			
			// An UNSPECIFIED gameType matches no branch, so the cancel is sent without an ACTION.
			if(matchmakingParams.gameType == MatchmakingGameType.MATCHMAKING_GAME_RANKING)
			{
				parameters.PutByte(SFSAPIExtensionInternalKeys.ACTION, (byte)SFSAPIExtensionInternalKeys.MATCHMAKING_USER_ACTION_CANCEL_AUTOMATCH_GAME );
			}else if(matchmakingParams.gameType == MatchmakingGameType.MATCHMAKING_GAME_CASUAL)
			{
				parameters.PutByte(SFSAPIExtensionInternalKeys.ACTION, (byte)SFSAPIExtensionInternalKeys.MATCHMAKING_USER_ACTION_CANCEL_AUTOMATCH_GAME_CASUAL );
			}else if(matchmakingParams.gameType == MatchmakingGameType.MATCHMAKING_GAME_EVENT)
			{
				if(EventHelper.GetEventToShow().IsSpecial)
				{
					parameters.PutByte(SFSAPIExtensionInternalKeys.ACTION, (byte)SFSAPIExtensionInternalKeys.MATCHMAKING_USER_ACTION_CANCEL_EVENT_GAME );
					parameters.PutInt(SFSAPIExtensionInternalKeys.KEY_EVENT_ID, EventHelper.GetEventToShow().ID);
				}
				else
				{
					parameters.PutByte(SFSAPIExtensionInternalKeys.ACTION, (byte)SFSAPIExtensionInternalKeys.MATCHMAKING_USER_ACTION_CANCEL_AUTOMATCH_GAME_CASUAL );
				}
			}
			else if(matchmakingParams.gameType == MatchmakingGameType.MATCHMAKING_GAME_FRIEND)
			{
				parameters.PutByte(SFSAPIExtensionInternalKeys.ACTION, (byte)SFSAPIExtensionInternalKeys.MATCHMAKING_USER_ACTION_CANCEL_MULTI_WITH_FRIEND );
				parameters.PutUtfString (SFSAPIExtensionInternalKeys.UUID, matchmakingParams.friendMatchmakingUUID);
			}
			
			if(UserInterface.CurrentUser != null)
				parameters.PutInt ( SFSAPIExtensionInternalKeys.KEY_REAL_LEVEL, UserInterface.CurrentUser.Level);
								
				OutgoingRequest request = new OutgoingRequest(RequestType.REQUEST_CANCEL_MATCHMAKING, parameters, onFinish);
				SFSAPIRequestQueue.Instance.AddToRequestQueue(request);
		}		
				
		/// <summary>
		/// Restarts the stored search from scratch with the same type and delegate, and does
		/// nothing during a cancel or when no search type is set. The new start replaces
		/// matchmakingParams, so rollCounter drops back to 0 and the next timer uses JoinTime
		/// again.
		/// </summary>
		public static void PrepareRequestAfterRollTimeout()
		{
				if(duringMatchmakingCancel || matchmakingParams.gameType == MatchmakingGameType.MATCHMAKING_GAME_UNSPECIFIED)
				{
					return;
				}
				
				TDebug.LogError("PrepareRequestAfterRollTimeout...");
				Scheduler.Instance.CancelTask (matchmakingParams.schedulerTaskID);
				matchmakingParams.schedulerTaskID = -1;

				PrepareStartMatchmaking (matchmakingParams.gameType, matchmakingParams.matchmakingDelegate);
		}
				
		/// <summary>
		/// Answers a friend invitation. Accept sends the confirm code. Reject and wait both send
		/// the refuse code, and wait also adds w = true. Any other response value leaves action at
		/// 0. The answer goes out as a start-type request, so its reply is resolved by
		/// ResolveMatchmakingIncomingRequestStart. matchmakingParams is not replaced; only the
		/// delegate is overwritten.
		/// </summary>
		public static void PrepareRespondFriendMatchmaking(string friendUUID, SFSAPIRequests.FriendMatchmakingResponse friendMatchmakingResponse,int reason,  SFSAPIMatchmakingResponseDelegate onFinish)
		{
			byte action = 0;
			Debug.Log("PrepareRespondFriendMatchmaking on finish respond = "+onFinish);
			matchmakingParams.matchmakingDelegate = onFinish;
				SFSObject parameters = new SFSObject();
				parameters.PutUtfString(SFSAPIExtensionInternalKeys.COMMAND, SFSAPIExtensionInternalKeys.MULTIPLAYER_COMMAND);
				
				if(friendMatchmakingResponse == SFSAPIRequests.FriendMatchmakingResponse.FRIEND_MATCHMAKING_RESPONSE_ACCEPT)
				{
				
					action = (byte)SFSAPIExtensionInternalKeys.MATCHMAKING_USER_ACTION_CONFIRM_INVITATION_MULTI_WITH_FRIEND;
				} else if(friendMatchmakingResponse == SFSAPIRequests.FriendMatchmakingResponse.FRIEND_MATCHMAKING_RESPONSE_REJECT)
				{
               		action = (byte)SFSAPIExtensionInternalKeys.MATCHMAKING_USER_ACTION_REFUSE_INVITATION_MULTI_WITH_FRIEND;
				}
				else if(friendMatchmakingResponse == SFSAPIRequests.FriendMatchmakingResponse.FRIEND_MATCHMAKING_RESPONSE_WAIT)
				{
				
					 action = (byte)SFSAPIExtensionInternalKeys.MATCHMAKING_USER_ACTION_REFUSE_INVITATION_MULTI_WITH_FRIEND;
				parameters.PutBool(SFSAPIExtensionInternalKeys.KEY_MATCHMAKING_REFUSE_WAIT, true); //WAIT
				}
				
				parameters.PutByte(SFSAPIExtensionInternalKeys.ACTION, action);
				parameters.PutUtfString (SFSAPIExtensionInternalKeys.UUID, friendUUID);
			   // The reason is sent with every answer, including an accept.
			   parameters.PutInt (SFSAPIExtensionInternalKeys.FRIEND_INVITATION_REJECT_REASON, reason);
            	
				OutgoingRequest request = new OutgoingRequest(RequestType.REQUEST_START_MATCHMAKING, parameters, onFinish);
				SFSAPIRequestQueue.Instance.AddToRequestQueue(request);
		}
		
		/// <summary>
		/// Resolves replies to start and roll requests in a fixed order: server hand-over, roll
		/// counting, waiting, and then the final result. outgoingParameters are the parameters of
		/// the request that was sent, and parameters is the server reply.
		/// </summary>
		public static void ResolveMatchmakingIncomingRequestStart(Delegate onFinish, SFSObject parameters, SFSObject outgoingParameters, RequestType type)
		{
			Debug.LogError("ResolveMatchmakingIncomingRequestStart ");
			MatchmakingGameType	matchmakingGameType = matchmakingParams.gameType;

			// Hand-over branch. It stores the new server ID and reconnect data, asks the core to
			// reconnect, and repeats the same kind of search through SFSAPIRequests. It returns
			// without calling any callback, and an UNSPECIFIED type matches no case, so nothing
			// restarts in that case.
			if(parameters.ContainsKey (SFSAPIExtensionInternalKeys.KEY_RECONNECT_SERVER_ID))
			{
				SFSAPICoreInternal.Instance.balancerServerID = parameters.GetUtfString (SFSAPIExtensionInternalKeys.KEY_RECONNECT_SERVER_ID);
				SFSAPICoreInternal.Instance.reconnectParams = (SFSObject)parameters.GetSFSObject (SFSAPIExtensionInternalKeys.KEY_RECONNECT_SERVER_PARAMS);
				
				SFSAPICoreInternal.Instance.SetShouldReconnect ("New server info, disconnecting from current server.", true);
				SFSAPICoreInternal.Instance.AllowReconnect = true;
				switch (matchmakingParams.gameType) {
					
				  case MatchmakingGameType.MATCHMAKING_GAME_RANKING:
						SFSAPIRequests.StartRankingMatchmaking (matchmakingParams.matchmakingDelegate);
				    break;

				  case MatchmakingGameType.MATCHMAKING_GAME_CASUAL:
						SFSAPIRequests.StartCasualMatchmaking (matchmakingParams.matchmakingDelegate, -1);
				    break;

				  case MatchmakingGameType.MATCHMAKING_GAME_EVENT:
						SFSAPIRequests.StartEventMatchmaking (matchmakingParams.matchmakingDelegate);
				    break;

				  case MatchmakingGameType.MATCHMAKING_GAME_FRIEND:
						SFSAPIRequests.StartFriendMatchmaking (matchmakingParams.friendMatchmakingUUID,matchmakingParams.matchmakingDelegate);
				    break;
				}
				SFSAPICoreInternal.Instance.reconnectParams = null;
				return;
			}



			// Counting happens for every reply to a roll, waiting or final, and before the wait
			// check. After the first roll reply rollCounter is 1, so the timer armed below uses
			// RollTime.
			if(IsRollMatchmakingRequest(outgoingParameters))
			{
				matchmakingParams.rollCounter ++;
			}

			// ResolveMatchmakingCommand adds the wait flag for "join waiting" pushes. The search
			// stays open with no callback, and a new roll timer is armed unless this is a friend
			// search.
			if(parameters.ContainsKey (SFSAPIExtensionInternalKeys.KEY_MATCHMAKING_PARAM_WAIT))
			{
			Debug.LogError("ContainsKey(SFSAPIExtensionInternalKeys.KEY_MATCHMAKING_PARAM_WAIT)");
				if(matchmakingGameType != MatchmakingGameType.MATCHMAKING_GAME_FRIEND)
				{
					StartMatchmakingTimer (matchmakingGameType);
				}
				return;
			}
			
			// From here on the reply is final, so any pending roll timer is cancelled and
			// forgotten.
			Scheduler.Instance.CancelTask (matchmakingParams.schedulerTaskID);
			matchmakingParams.schedulerTaskID = -1;
			
			SFSAPIResponses.SFSAPIResponseErrorCode responseErrorCode = SFSAPIResponses.SFSAPIResponseErrorCode.NO_ERROR;

			int action = parameters.GetByte (SFSAPIExtensionInternalKeys.ACTION);

			// Action 13 on its own marks an invite failure. An errorCode in the reply, checked
			// next, overrides it.
			if(action == (int)SFSAPIExtensionInternalKeys.MATCHMAKING_ACTION_FAILED_FRIEND)
			{
				responseErrorCode = SFSAPIResponses.SFSAPIResponseErrorCode.MATCHMAKING_INVITE_FAILED;
			}
			

			// ResolveMatchmakingCommand inserts errorCode for invite-failed (14) and friend-busy
			// (12) pushes. Otherwise it comes from the server.
			if(parameters.ContainsKey ("errorCode"))
			{
				int extErrorCode = parameters.GetInt ("errorCode");
				responseErrorCode = (SFSAPIResponses.SFSAPIResponseErrorCode)extErrorCode;
			}
			
			// The global listener receives the raw reply and code before the matchmaking callback
			// runs.
			if(SFSAPIResponses.onRequestResponse != null)
			{
				SFSAPIResponses.onRequestResponse (type, responseErrorCode, parameters);
			}
			
			// The stored delegate replaces the onFinish passed in. If none is stored, onFinish is
			// cast below to SFSAPIMatchmakingResponseDelegate, and a delegate of another type
			// would throw InvalidCastException.
			if(matchmakingParams.matchmakingDelegate != null)
			{
				onFinish = matchmakingParams.matchmakingDelegate;
			}
			
			
			
			// This flag is set when a refusal (17) arrives while no start request is in flight.
			// Adding the w key turns the result into FRIEND_WAIT instead of FRIEND_REFUSED.
			bool matchmakingRefusedFriend = parameters.ContainsKey (SFSAPIExtensionInternalKeys.KEY_MATCHMAKING_PARAM_REFUSED_OPPONENT);
			
			if(matchmakingRefusedFriend)
			{
				responseErrorCode = SFSAPIResponses.SFSAPIResponseErrorCode.MATCHMAKING_FRIEND_REFUSED;
				
				if(parameters.ContainsKey (SFSAPIExtensionInternalKeys.KEY_MATCHMAKING_REFUSE_WAIT))
				{
					responseErrorCode = SFSAPIResponses.SFSAPIResponseErrorCode.MATCHMAKING_FRIEND_WAIT;
				}
			}

			bool matchmakingRefusedPlayer = parameters.ContainsKey (SFSAPIExtensionInternalKeys.KEY_MATCHMAKING_PARAM_REFUSED_PLAYER);
			
			// Friend-busy and opponent-gone errors are folded into the refused path, so the
			// callback gets no opponent data for them.
			if(responseErrorCode == SFSAPIResponses.SFSAPIResponseErrorCode.MATCHMAKING_FRIEND_BUSY || responseErrorCode == SFSAPIResponses.SFSAPIResponseErrorCode.GAMEPLAY_OPPONENT_GONE)
			{
				matchmakingRefusedFriend = true;
			}
			
			bool matchmakingInviteFailed = (responseErrorCode == SFSAPIResponses.SFSAPIResponseErrorCode.MATCHMAKING_INVITE_FAILED);
			
			// The reason defaults to CANCEL when the reply carries no r key.
			int rejectReason = (int)SFSAPIResponses.SFSMatchmakingRejectReason.SFS_MATCHMAKING_REJECT_REASON_CANCEL;
			if(parameters.ContainsKey (SFSAPIExtensionInternalKeys.FRIEND_INVITATION_REJECT_REASON))
			{
				rejectReason = parameters.GetInt (SFSAPIExtensionInternalKeys.FRIEND_INVITATION_REJECT_REASON);
			}
			
			if(onFinish != null)
			{
				SFSAPIMatchmakingResponseDelegate matchmakingResponseDelegate = (SFSAPIMatchmakingResponseDelegate)onFinish;
				
				SFSMatchmakingResponseData matchmakingResponseData = new SFSMatchmakingResponseData();
				
				// Success path: opponent data is read from fixed short keys only when no refusal
				// or failure flag holds.
				if(!matchmakingRefusedFriend && !matchmakingRefusedPlayer && !matchmakingInviteFailed)
				{
					matchmakingResponseData.ErrorCode = responseErrorCode;
					matchmakingResponseData.Parameters = parameters;
					matchmakingResponseData.UUID = parameters.GetUtfString (SFSAPIExtensionInternalKeys.UUID);
					matchmakingResponseData.Nick = parameters.GetUtfString ("n");					
					matchmakingResponseData.Experience = parameters.GetLong ("exp");
					matchmakingResponseData.Avatar = parameters.GetInt ("ava");
					matchmakingResponseData.Faction = (CardFraction)parameters.GetInt ("fac");
					matchmakingResponseData.MMR = parameters.GetInt ("mmr");
					matchmakingResponseData.PlayerNumber = parameters.GetByte ("t");
					// The explicit cast keeps only the low 32 bits of the long seed, because C#
					// casts are unchecked by default.
					matchmakingResponseData.Seed = (int)parameters.GetLong ("s");
					matchmakingResponseData.RejectReason = rejectReason;
					// The timestamp is read as milliseconds since the Unix epoch, so 1500 becomes
					// 1970-01-01 00:00:01.5. The resulting DateTime has an unspecified Kind.
					matchmakingResponseData.MatchingTime = new DateTime (1970, 1, 1, 0, 0, 0, 0).AddMilliseconds (parameters.GetLong (SFSAPIExtensionInternal.MATCHMAKING_TIMESTAMP));
					matchmakingResponseDelegate (matchmakingResponseData);
				}
				else
				{
					// Failure path: only the raw reply, the reject reason and the error code are
					// filled in.
					matchmakingResponseData.Parameters = parameters;
					matchmakingResponseData.RejectReason = rejectReason;
					matchmakingResponseData.ErrorCode = responseErrorCode;
					matchmakingResponseDelegate (matchmakingResponseData);
				}
				
			}
			
		}
		
		/// <summary>
		/// Resolves the reply to a cancel. It clears the cancel flag, which lets timers and
		/// restarts run again. Unless the server reports GAMEPLAY_CANCEL_GAME, it tells the stored
		/// search callback the user cancelled and removes the current outgoing request. The global
		/// listener and the cancel's own callback then receive the raw error code.
		/// matchmakingParams is left as it is.
		/// </summary>
		public static void ResolveMatchmakingIncomingRequestCancel(Delegate onFinish, SFSObject parameters, SFSObject outgoingParameters, RequestType type)
		{
				int errorCode = parameters.GetInt ("errorCode");

				duringMatchmakingCancel = false;
			if((SFSAPIResponses.SFSAPIResponseErrorCode)errorCode != SFSAPIResponses.SFSAPIResponseErrorCode.GAMEPLAY_CANCEL_GAME && matchmakingParams.matchmakingDelegate!=null)				
			{
		    	SFSAPIMatchmakingResponseDelegate matchmakingResponseDelegate = matchmakingParams.matchmakingDelegate;
		    	SFSMatchmakingResponseData matchmakingResponseData = new SFSMatchmakingResponseData();
		    	matchmakingResponseData.ErrorCode = SFSAPIResponses.SFSAPIResponseErrorCode.MATCHMAKING_CANCELED_BY_USER;
		        matchmakingResponseData.RejectReason = (int)SFSAPIResponses.SFSMatchmakingRejectReason.SFS_MATCHMAKING_REJECT_REASON_CANCEL;
		    	matchmakingResponseDelegate (matchmakingResponseData);
				SFSAPIRequestQueue.Instance.RemoveCurrentOutgoingRequest ();
			}
						
			if(SFSAPIResponses.onRequestResponse != null)
			{
				SFSAPIResponses.onRequestResponse (type, (SFSAPIResponses.SFSAPIResponseErrorCode)errorCode, parameters);
			}
				
			if(onFinish != null)
			{
				SFSAPIRequestResponseDelegate requestResponseDelegate = (SFSAPIRequestResponseDelegate)onFinish;
				requestResponseDelegate (type, (SFSAPIResponses.SFSAPIResponseErrorCode)errorCode, parameters);
			}
		}
		
		/// <summary>
		/// Entry point for matchmaking pushes from the server, in two stages. The first stage runs
		/// only while an outgoing request is in flight and matches the action against that
		/// request's type. The second stage runs in every case except the early return for a
		/// refusal during a start.
		/// </summary>
		public static void ResolveMatchmakingCommand(SFSObject parameters)
		{
				int action = parameters.GetByte (SFSAPIExtensionInternalKeys.ACTION);
				
			Debug.LogError("ResolveMatchmakingCommand  = ");
				if(SFSAPIRequestQueue.Instance.GetCurrentOutgoingRequest () != null)
				{
					Debug.LogError("SFSAPIRequestQueue.Instance.GetCurrentOutgoingRequest () != null  = ");
				// Waiting code 0 covers both ranked and casual. It is marked as a wait and routed
				// to whichever start or roll request is current, and it is dropped if a cancel is
				// current.
				if(action == (int)SFSAPIExtensionInternalKeys.MATCHMAKING_ACTION_JOIN_WAITING ||  action == (int)SFSAPIExtensionInternalKeys.MATCHMAKING_ACTION_JOIN_WAITING_CASUAL)
				{
					if(SFSAPIRequestQueue.Instance.GetCurrentOutgoingRequest ().type == RequestType.REQUEST_START_MATCHMAKING)
					{
						parameters.PutBool (SFSAPIExtensionInternalKeys.KEY_MATCHMAKING_PARAM_WAIT, true);	
						SFSAPIRequestQueue.Instance.AddIncomingRequest (new IncomingRequest(RequestType.REQUEST_START_MATCHMAKING, parameters));
		    			Debug.LogError("ResolveMatchmakingCommand REQUEST_START_MATCHMAKING");
					} else if(SFSAPIRequestQueue.Instance.GetCurrentOutgoingRequest ().type == RequestType.REQUEST_ROLL_MATCHMAKING)
					{
						parameters.PutBool (SFSAPIExtensionInternalKeys.KEY_MATCHMAKING_PARAM_WAIT, true);
						SFSAPIRequestQueue.Instance.AddIncomingRequest (new IncomingRequest(RequestType.REQUEST_ROLL_MATCHMAKING, parameters));	
		    			Debug.LogError("ResolveMatchmakingCommand REQUEST_ROLL_MATCHMAKING");
					}
				}
				// A plain cancel is delivered only when a cancel request is in flight. Otherwise
				// it is dropped.
				if(action == (int)SFSAPIExtensionInternalKeys.MATCHMAKING_ACTION_CANCEL ||  action == (int)SFSAPIExtensionInternalKeys.MATCHMAKING_ACTION_CANCEL_CASUAL || action == (int)SFSAPIExtensionInternalKeys.MATCHMAKING_ACTION_CANCEL_FRIEND)
				{
					if(SFSAPIRequestQueue.Instance.GetCurrentOutgoingRequest ().type == RequestType.REQUEST_CANCEL_MATCHMAKING)
					{
						SFSAPIRequestQueue.Instance.AddIncomingRequest (new IncomingRequest(RequestType.REQUEST_CANCEL_MATCHMAKING, parameters));						
					}
				}
				
				// Cancel-with-error is delivered with MATCHMAKING_CANCEL_ERROR when a cancel is in
				// flight. When a start or roll is in flight instead, the request is closed with no
				// callback at all.
				if(action == (int)SFSAPIExtensionInternalKeys.MATCHMAKING_ACTION_CANCEL_ERROR ||  action == (int)SFSAPIExtensionInternalKeys.MATCHMAKING_ACTION_CANCEL_ERROR_CASUAL) //cancel with error
				{
					if(SFSAPIRequestQueue.Instance.GetCurrentOutgoingRequest ().type == RequestType.REQUEST_CANCEL_MATCHMAKING)
					{
						SFSAPIResponses.SFSAPIResponseErrorCode errorCode = SFSAPIResponses.SFSAPIResponseErrorCode.MATCHMAKING_CANCEL_ERROR;
						parameters.PutInt ("errorCode", (int)errorCode);
						
						SFSAPIRequestQueue.Instance.AddIncomingRequest (new IncomingRequest (RequestType.REQUEST_CANCEL_MATCHMAKING, parameters));
					}
					if(SFSAPIRequestQueue.Instance.GetCurrentOutgoingRequest ().type == RequestType.REQUEST_START_MATCHMAKING || SFSAPIRequestQueue.Instance.GetCurrentOutgoingRequest ().type == RequestType.REQUEST_ROLL_MATCHMAKING)
					{
						SFSAPIRequestQueue.Instance.UnlockOutgoing ();
						// The timeout is cleared before ClearCurrent because it is reached through
						// the current request, which ClearCurrent takes away.
						SFSAPIRequestQueue.Instance.GetCurrentOutgoingRequest ().ClearTimeout ();
						SFSAPIRequestQueue.Instance.ClearCurrent ();
					}
				}

				if(action == (int)SFSAPIExtensionInternalKeys.MATCHMAKING_ACTION_FRIEND_GAME_STATUS_INVITATION_REFUSED )
				{
					if(SFSAPIRequestQueue.Instance.GetCurrentOutgoingRequest ().type == RequestType.REQUEST_START_MATCHMAKING)
					{
			
						// This is marked as a refusal of the player's own invitation. The return
						// keeps the later branch from also queuing it as an opponent refusal.
						parameters.PutBool (SFSAPIExtensionInternalKeys.KEY_MATCHMAKING_PARAM_REFUSED_PLAYER, true);
						SFSAPIRequestQueue.Instance.AddIncomingRequest (new IncomingRequest(RequestType.REQUEST_START_MATCHMAKING, parameters));
						return;
						
					}
				}
				
			}

		Debug.LogError("SFSAPIRequestQueue.Instance.GetCurrentOutgoingRequest () == null  = action = "+action);
		// Starting code 1 is shared by ranked, casual and friend. It is routed to the current
		// roll request; otherwise (a start, another request or nothing in flight) it is queued as
		// a start, so the reply still reaches ResolveMatchmakingIncomingRequestStart.
		if(action == (int)SFSAPIExtensionInternalKeys.MATCHMAKING_ACTION_JOIN_STARTING ||  action == (int)SFSAPIExtensionInternalKeys.MATCHMAKING_ACTION_JOIN_STARTING_CASUAL || action == (int)SFSAPIExtensionInternalKeys.MATCHMAKING_ACTION_JOIN_STARTING_FRIEND ) 
		{
			if (SFSAPIRequestQueue.Instance.GetCurrentOutgoingRequest () != null && SFSAPIRequestQueue.Instance.GetCurrentOutgoingRequest ().type == RequestType.REQUEST_ROLL_MATCHMAKING)
			{
			        SFSAPIRequestQueue.Instance.AddIncomingRequest (new IncomingRequest (RequestType.REQUEST_ROLL_MATCHMAKING, parameters));
			}
			else
			{
				SFSAPIRequestQueue.Instance.AddIncomingRequest (new IncomingRequest (RequestType.REQUEST_START_MATCHMAKING, parameters));
			}
		}
		// A refusal reaches this point only when no start request is in flight, and it is marked
		// as an opponent refusal.
		if(action == (int)SFSAPIExtensionInternalKeys.MATCHMAKING_ACTION_FRIEND_GAME_STATUS_INVITATION_REFUSED )
		{
			parameters.PutBool (SFSAPIExtensionInternalKeys.KEY_MATCHMAKING_PARAM_REFUSED_OPPONENT, true);
			SFSAPIRequestQueue.Instance.AddIncomingRequest (new IncomingRequest (RequestType.REQUEST_START_MATCHMAKING, parameters));
		}
		
		// Action 13 is queued as a start reply, and the resolver maps it to
		// MATCHMAKING_INVITE_FAILED.
		if(action == (int)SFSAPIExtensionInternalKeys.MATCHMAKING_ACTION_FAILED_FRIEND)
		{
			SFSAPIRequestQueue.Instance.AddIncomingRequest (new IncomingRequest (RequestType.REQUEST_START_MATCHMAKING, parameters));
		}
		
		
		if(action == (int)SFSAPIExtensionInternalKeys.MATCHMAKING_ACTION_FRIEND_GAME_STATUS_INVITE_FAILED)
		{
			SFSAPIResponses.SFSAPIResponseErrorCode errorCode = SFSAPIResponses.SFSAPIResponseErrorCode.MATCHMAKING_INVITE_FAILED;
			parameters.PutInt ("errorCode", (int)errorCode);
			SFSAPIRequestQueue.Instance.AddIncomingRequest (new IncomingRequest (RequestType.REQUEST_START_MATCHMAKING, parameters));
		}
		
		// Friend-busy is turned into an error code here, and the resolver folds it into the
		// refused path.
		if(action == (int)SFSAPIExtensionInternalKeys.MATCHMAKING_ACTION_FRIEND_GAME_STATUS_INVITE_FAILED_FRIEND_BUSY)
		{
			SFSAPIResponses.SFSAPIResponseErrorCode errorCode = SFSAPIResponses.SFSAPIResponseErrorCode.MATCHMAKING_FRIEND_BUSY;
			parameters.PutInt ("errorCode", (int)errorCode);
			SFSAPIRequestQueue.Instance.AddIncomingRequest (new IncomingRequest (RequestType.REQUEST_START_MATCHMAKING, parameters));
		}
		
		// Invitation, notify and canceled pushes all become REQUEST_FRIEND_INVITATION with the raw
		// parameters, so the handler of that type must read ACTION to tell them apart.
		if(action == (int)SFSAPIExtensionInternalKeys.MATCHMAKING_ACTION_FRIEND_GAME_STATUS_INVITATION)
		{
			SFSAPIRequestQueue.Instance.AddIncomingRequest (new IncomingRequest (RequestType.REQUEST_FRIEND_INVITATION, parameters));
		}

		if(action == (int)SFSAPIExtensionInternalKeys.MATCHMAKING_ACTION_FRIEND_GAME_STATUS_INVITATION_NOTIFY)
		{
		    SFSAPIRequestQueue.Instance.AddIncomingRequest (new IncomingRequest (RequestType.REQUEST_FRIEND_INVITATION, parameters));
		}

		if(action == (int)SFSAPIExtensionInternalKeys.MATCHMAKING_ACTION_FRIEND_GAME_STATUS_INVITATION_CANCELED)
		{
		    SFSAPIRequestQueue.Instance.AddIncomingRequest (new IncomingRequest (RequestType.REQUEST_FRIEND_INVITATION, parameters));
		}

	}
}
