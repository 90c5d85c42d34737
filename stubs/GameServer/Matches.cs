// Stand-in for the game server's matchmaking and match rooms: searches, friend invitations, and the relay of a match between two clients.
using System;
using System.Collections.Generic;
using System.Linq;
using Sfs2X.Entities.Data;

namespace GameServer
{
    public partial class Server
    {
        /// <summary>Every session opened, in order; a closed one stays, marked Closed.</summary>
        public readonly List<Session> Sessions = new List<Session>();

        public Matches Matches { get { return matches ?? (matches = new Matches(this)); } }
        private Matches matches;

        /// <summary>The open session where the account is logged in, or null.</summary>
        public Session SessionOf(string uuid)
        {
            return Sessions.LastOrDefault(s => !s.Closed && s.User != null && s.User.Uuid == uuid);
        }
    }

    public partial class Session
    {
        /// <summary>Sends the client a push, a message that answers no request of its own.</summary>
        public void Push(string cmd, SFSObject parameters)
        {
            if (!Closed) reply(cmd, parameters);
        }
    }

    /// <summary>
    /// Matchmaking ("multi_random", the action under "a"): a search waits in the pool of its kind (ranked, casual, or
    /// the special event's) until another player's search or roll finds it, and both get the start. A friend game
    /// starts when the invited friend confirms. Every answer is a push under "multi_random" with its action. Then the
    /// match's room relays each side's batches of messages to the other, keeps them to send again what a side reports
    /// missing, keeps the timer, and records the result once both sides report the same one (or one side does while
    /// the other is gone), with a ranked match's MMR and an event match's points ("rp", "pp" of each side's report) in
    /// the event entries of the players whose reports name an event.
    /// </summary>
    public class Matches
    {
        public const string Command = "multi_random";
        public const int CancelGame = 20;

        // Actions of the client.
        const int JoinRanked = 0, CancelRanked = 1, RollRanked = 7, JoinCasual = 8, CancelCasual = 9, RollCasual = 10;
        const int Invite = 11, CancelInvite = 12, Confirm = 13, Refuse = 14, JoinEvent = 30, RollEvent = 31, CancelEvent = 32;
        // Actions of the server.
        const byte Waiting = 0, Starting = 1, Cancelled = 6, CancelError = 11, FriendBusy = 12, ConfirmFailed = 13, InviteFailed = 14;
        const byte Invited = 15, InvitationCancelled = 16, Refused = 17;
        /// <summary>The error that a ConfirmFailed push carries: the client's MATCHMAKING_INVITE_FAILED.</summary>
        const int InviteFailedError = 125;

        private readonly Server server;
        private readonly Random random = new Random();

        public readonly List<Search> Searches = new List<Search>();
        public readonly List<Invitation> Invitations = new List<Invitation>();
        public readonly List<Match> Games = new List<Match>();
        /// <summary>Each player's rating in ranked matches (MMR, from 1000): a ranked result moves the winner's up and the loser's down.</summary>
        public readonly Dictionary<string, int> Mmr = new Dictionary<string, int>();
        public const int StartMmr = 1000, MmrStep = 25;

        public Matches(Server server)
        {
            this.server = server;
        }

        /// <summary>True when the command is matchmaking's or a match's; a logged-out session gets NotLoggedIn.</summary>
        public bool Handle(Session session, string cmd, SFSObject request)
        {
            if (cmd != Command && !cmd.StartsWith("gameplay_")) return false;
            if (session.User == null)
            {
                SFSObject refused = new SFSObject();
                refused.PutInt("errorCode", Session.NotLoggedIn);
                session.Push(cmd, refused);
                return true;
            }
            if (cmd == Command) Matchmaking(session, request);
            else Gameplay(session, cmd, request);
            return true;
        }

        /// <summary>
        /// A closed session's search and its player's invitations end (an inviter waiting for this player gets
        /// InviteFailed); so does a match that all of its players have left (each one's session in it closed), whose
        /// result no one can report.
        /// </summary>
        public void Leave(Session session)
        {
            Searches.RemoveAll(s => s.Session == session);
            if (session.User == null) return;
            string me = session.User.Uuid;
            foreach (Invitation invitation in Invitations.Where(i => i.To == me)) Push(server.SessionOf(invitation.From), InviteFailed);
            Invitations.RemoveAll(i => i.From == me || i.To == me);
            Games.RemoveAll(g => g.Result == null && g.IndexOf(me) >= 0 && g.Sessions.All(s => s == session || s.Closed));
        }

        public class Search
        {
            public Session Session;
            /// <summary>Searches of one pool meet: "ranked", "casual" or "event" and its id.</summary>
            public string Pool;
        }

        public class Invitation
        {
            public string From, To;
        }

        public class Match
        {
            /// <summary>The players' UUIDs; index 0 is player 0.</summary>
            public readonly string[] Players = new string[2];
            /// <summary>Each player's session in the match: the one it started on, or that last sent a request of it.</summary>
            public readonly Session[] Sessions = new Session[2];
            public int Seed;
            /// <summary>The pool of the searches that made it ("ranked", "casual", "event" and its id), or null for a friend game.</summary>
            public string Pool;
            /// <summary>When the match was made, in milliseconds since 1970.</summary>
            public long Made;
            /// <summary>Each player's SYNC_FLIPCOIN_SET_CARDS message, once set.</summary>
            public readonly string[] Cards = new string[2];
            /// <summary>Each player's batches by their number: "id:data" as sent.</summary>
            public readonly SortedDictionary<int, string>[] Batches = { new SortedDictionary<int, string>(), new SortedDictionary<int, string>() };
            public byte TimerPlayer;
            public long TimerStart;
            public bool TimerCancelled = true;
            /// <summary>Each player's report of the result and its reason, once made.</summary>
            public readonly byte?[] Claims = new byte?[2];
            public readonly byte[] ClaimReasons = new byte[2];
            /// <summary>
            /// The event that each player's report names ("evtid"; an ordinary event's game is searched as a casual one),
            /// with the player's ranking and participation points.
            /// </summary>
            public readonly int?[] EventIds = new int?[2];
            public readonly int[] RankingPoints = new int[2], ParticipationPoints = new int[2];
            /// <summary>The result recorded, or null while the match goes on.</summary>
            public byte? Result;
            public byte Reason;

            public int IndexOf(string uuid) { return Array.IndexOf(Players, uuid); }
        }

        private void Matchmaking(Session session, SFSObject request)
        {
            string me = session.User.Uuid;
            string friend = request.GetUtfString("u");
            switch (request.GetByte("a"))
            {
                case JoinRanked: case RollRanked: Join(session, "ranked"); break;
                case JoinCasual: case RollCasual: Join(session, "casual"); break;
                case JoinEvent: case RollEvent: Join(session, "event" + request.GetInt("evtid")); break;
                case CancelRanked: case CancelCasual: case CancelEvent:
                    Push(session, Searches.RemoveAll(s => s.Session.User == session.User) > 0 ? Cancelled : CancelError);
                    break;
                case Invite:
                    Session invited = server.SessionOf(friend);
                    if (invited == null || friend == me || !session.User.Friends.Contains(friend)) Push(session, InviteFailed);
                    else if (Busy(friend)) Push(session, FriendBusy);
                    else
                    {
                        Invitations.Add(new Invitation { From = me, To = friend });
                        Push(invited, Invited, PlayerData(session.User));
                        Push(session, Waiting);
                    }
                    break;
                case CancelInvite:
                    if (Invitations.RemoveAll(i => i.From == me && i.To == friend) == 0) Push(session, CancelError);
                    else
                    {
                        Push(server.SessionOf(friend), InvitationCancelled, PlayerData(session.User));
                        Push(session, Cancelled);
                    }
                    break;
                case Confirm:
                    Session inviter = server.SessionOf(friend);
                    if (Invitations.RemoveAll(i => i.From == friend && i.To == me) == 0 || inviter == null) Push(session, ConfirmFailed);
                    else Start(inviter, session);
                    break;
                case Refuse:
                    Invitations.RemoveAll(i => i.From == friend && i.To == me);
                    SFSObject refusal = PlayerData(session.User);
                    refusal.PutInt("r", request.GetInt("r"));
                    if (request.ContainsKey("w")) refusal.PutBool("w", true);
                    Push(server.SessionOf(friend), Refused, refusal);
                    Push(session, Refused);
                    break;
            }
        }

        /// <summary>Another player's search of the pool starts a match with this one; otherwise this one waits.</summary>
        private void Join(Session session, string pool)
        {
            Searches.RemoveAll(s => s.Session.User == session.User);
            Search other = Searches.FirstOrDefault(s => s.Pool == pool && !s.Session.Closed);
            if (other == null)
            {
                Searches.Add(new Search { Session = session, Pool = pool });
                Push(session, Waiting);
                return;
            }
            Searches.Remove(other);
            Start(other.Session, session, pool);
        }

        public int MmrOf(string uuid)
        {
            return Mmr.TryGetValue(uuid, out int mmr) ? mmr : StartMmr;
        }

        private bool Busy(string uuid)
        {
            return Searches.Any(s => s.Session.User.Uuid == uuid) || Invitations.Any(i => i.From == uuid || i.To == uuid)
                || Games.Any(g => g.Result == null && g.IndexOf(uuid) >= 0);
        }

        /// <summary>A new match: first is player 0. Each side gets the other's data, its number and the seed.</summary>
        private void Start(Session first, Session second, string pool = null)
        {
            Match match = new Match { Pool = pool, Seed = random.Next(), Made = (long)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalMilliseconds };
            match.Players[0] = first.User.Uuid;
            match.Players[1] = second.User.Uuid;
            match.Sessions[0] = first;
            match.Sessions[1] = second;
            Games.Add(match);
            for (int player = 0; player < 2; player++)
            {
                SFSObject start = PlayerData((player == 0 ? second : first).User);
                start.PutByte("t", (byte)player);
                start.PutLong("s", match.Seed);
                start.PutLong("mt", match.Made);
                Push(player == 0 ? first : second, Starting, start);
            }
        }

        private static SFSObject PlayerData(Account account)
        {
            SFSObject data = new SFSObject();
            data.PutUtfString("u", account.Uuid);
            data.PutUtfString("n", account.Nick);
            data.PutLong("exp", account.Experience);
            data.PutInt("ava", account.AvatarId);
            data.PutInt("fac", account.Faction);
            return data;
        }

        private static void Push(Session session, byte action, SFSObject parameters = null)
        {
            if (session == null) return;
            parameters = parameters ?? new SFSObject();
            parameters.PutByte("a", action);
            parameters.PutInt("errorCode", action == ConfirmFailed ? InviteFailedError : 0);
            session.Push(Command, parameters);
        }

        /// <summary>The requests of a match; the player's match is the last one made with it.</summary>
        private void Gameplay(Session session, string cmd, SFSObject request)
        {
            SFSObject answer = new SFSObject();
            string me = session.User.Uuid;
            Match match = Games.LastOrDefault(g => g.IndexOf(me) >= 0);
            if (cmd == "gameplay_rejoin")
            {
                answer.PutByte("s", (byte)(match != null && match.Result == null && match.IndexOf(request.GetUtfString("u")) >= 0 ? 0 : 1));
                Reply(session, cmd, answer, 0);
                return;
            }
            if (match == null)
            {
                Reply(session, cmd, answer, CancelGame);
                return;
            }
            int player = match.IndexOf(me), opponent = 1 - player;
            match.Sessions[player] = session;
            Session other = match.Sessions[opponent].Closed ? null : match.Sessions[opponent];
            switch (cmd)
            {
                case "gameplay_try_game":
                    for (int i = 0; i < 2; i++)
                    {
                        if (match.Cards[i] == null) continue;
                        SFSObject status = new SFSObject();
                        status.PutUtfString("cd", match.Cards[i]);
                        status.PutLong("mt", match.Made);
                        answer.PutSFSObject(match.Players[i], status);
                    }
                    break;
                case "gameplay_set_cards":
                    match.Cards[player] = request.GetUtfString("cd");
                    SFSObject cards = new SFSObject();
                    cards.PutUtfString("cd", match.Cards[player]);
                    if (other != null) other.Push("gameplay_cards", cards);
                    break;
                case "gameplay_set_timer":
                    SetTimer(match, request);
                    answer.PutByte("p", match.TimerPlayer);
                    answer.PutBool("c", match.TimerCancelled);
                    answer.PutLong("t", match.TimerStart);
                    if (other != null) other.Push("gameplay_timer", Sfs2X.Protocol.Serialization.SFSDataSerializer.Read(Sfs2X.Protocol.Serialization.SFSDataSerializer.Write(answer)));
                    break;
                case "gameplay_send_message":
                    match.Batches[player][request.GetInt("id")] = request.GetUtfString("d");
                    SFSObject batch = new SFSObject();
                    batch.PutUtfString("d", request.GetUtfString("d"));
                    if (other != null) other.Push("gameplay_message", batch);
                    break;
                case "gameplay_game_over":
                    match.Claims[player] = request.GetByte("w");
                    match.ClaimReasons[player] = request.GetByte("s");
                    if (request.ContainsKey("evtid")) match.EventIds[player] = request.GetInt("evtid");
                    match.RankingPoints[player] = request.GetInt("rp");
                    match.ParticipationPoints[player] = request.GetInt("pp");
                    if (match.Result == null && (match.Claims[opponent] == match.Claims[player] || other == null))
                    {
                        match.Result = match.Claims[player];
                        match.Reason = match.ClaimReasons[player];
                        if (match.Pool == "ranked" && match.Result < 2)
                            for (int i = 0; i < 2; i++)
                                Mmr[match.Players[i]] = MmrOf(match.Players[i]) + (match.Result == i ? MmrStep : -MmrStep);
                        RecordEvent(match);
                        server.Save();
                    }
                    break;
            }
            if (request.ContainsKey("lm")) answer.PutUtfStringArray("dl", Missing(match.Batches[opponent], request.GetInt("lm"), request.GetIntArray("ml")));
            if (match.Result != null)
            {
                answer.PutByte("w", match.Result.Value);
                answer.PutByte("s", match.Reason);
                if (match.Pool == "ranked") answer.PutInt("mmr", MmrOf(me));
            }
            Reply(session, cmd, answer, 0);
        }

        /// <summary>The entry of each player who signed up for the event its report names counts the match, its win or loss and the points reported.</summary>
        private void RecordEvent(Match match)
        {
            for (int i = 0; i < 2; i++)
            {
                EventEntry entry = match.EventIds[i] != null && server.Events.ContainsKey(match.EventIds[i].Value)
                    ? server.Events[match.EventIds[i].Value].FirstOrDefault(e => e.Uuid == match.Players[i]) : null;
                if (entry == null) continue;
                entry.Matches++;
                if (match.Result == i) entry.Win++;
                else if (match.Result == 1 - i) entry.Lost++;
                entry.Ratio = 100 * entry.Win / entry.Matches;
                entry.RankingPoints += match.RankingPoints[i];
                entry.ParticipationPoints += match.ParticipationPoints[i];
            }
        }

        /// <summary>A cancel stops the timer; a new start replaces it, except that without force a running timer of the same player stays.</summary>
        private static void SetTimer(Match match, SFSObject request)
        {
            byte player = request.GetByte("p");
            if (request.GetBool("c"))
            {
                if (match.TimerPlayer == player) match.TimerCancelled = true;
                return;
            }
            if (!request.GetBool("f") && !match.TimerCancelled && match.TimerPlayer == player) return;
            match.TimerPlayer = player;
            match.TimerStart = request.GetLong("t");
            match.TimerCancelled = false;
        }

        /// <summary>The batches after last and those of missing.</summary>
        private static string[] Missing(SortedDictionary<int, string> batches, int last, int[] missing)
        {
            return batches.Where(b => b.Key > last || (missing != null && missing.Contains(b.Key))).Select(b => b.Value).ToArray();
        }

        private static void Reply(Session session, string cmd, SFSObject answer, int errorCode)
        {
            answer.PutInt("errorCode", errorCode);
            session.Push(cmd, answer);
        }
    }
}
