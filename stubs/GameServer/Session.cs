// Stand-in for one client's session on the game's server: answers each extension command from its parameters and the server's state.
using System;
using System.Collections.Generic;
using System.Linq;
using Sfs2X.Entities.Data;
using UnityEngine;

namespace GameServer
{
    /// <summary>
    /// Each command gets one reply under the same command, with "errorCode" (0 for success). Login commands, the
    /// server time and logout are answered to anyone; the others need a logged-in account. A command the server
    /// does not know gets no reply.
    /// </summary>
    public partial class Session
    {
        public const int OK = 0;
        public const int UnknownUser = 1;
        public const int WrongPassword = 2;
        public const int UserExists = 3;
        public const int NotLoggedIn = 4;

        private readonly Server server;
        private readonly Action<string, SFSObject> reply;

        public Session(Server server, Action<string, SFSObject> reply)
        {
            this.server = server;
            this.reply = reply;
        }

        /// <summary>The logged-in account, or null.</summary>
        public Account User { get; private set; }

        public bool Closed { get; private set; }

        public void Close()
        {
            lock (server)
            {
                server.Matches.Leave(this);
                Closed = true;
                User = null;
            }
        }

        /// <summary>One request at a time on the whole server; the accounts are saved after each (Host.cs).</summary>
        public void Handle(string cmd, SFSObject request)
        {
            lock (server)
            {
                if (Closed) return;
                if (server.Matches.Handle(this, cmd, request)) return;
                SFSObject answer = new SFSObject();
                int? errorCode = Answer(cmd, request, answer);
                if (errorCode == null)
                {
                    Debug.LogWarning("GameServer: unknown command " + cmd);
                    return;
                }
                answer.PutInt("errorCode", errorCode.Value);
                reply(cmd, answer);
                server.Save();
            }
        }

        private int? Answer(string cmd, SFSObject request, SFSObject answer)
        {
            switch (cmd)
            {
                case "server_time":
                    answer.PutLong("t", (long)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalMilliseconds);
                    return OK;
                case "auto_login":
                    return AutoLogin(request, answer);
                case "login_email":
                    return Login(request, answer, "email", a => a.Email);
                case "login_nick":
                    return Login(request, answer, "nick", a => a.Nick);
                case "logout":
                    if (User != null && request.GetBool("forget")) User.DeviceId = null;
                    User = null;
                    return OK;
            }
            switch (cmd)
            {
                case "player_info_get":
                case "player_info_set":
                case "friend_list":
                case "options":
                case "event_sign_up":
                case "event_data":
                case "vassals_get":
                case "vassals_remove":
                case "vassals_claim":
                case "iap_verify":
                    return User == null ? NotLoggedIn : AnswerUser(cmd, request, answer);
            }
            return null;
        }

        private int AnswerUser(string cmd, SFSObject request, SFSObject answer)
        {
            switch (cmd)
            {
                case "player_info_get":
                    answer.PutUtfString("uuid", User.Uuid);
                    answer.PutUtfString("nick", User.Nick);
                    answer.PutSFSObject("pi", User.Profile);
                    // The player's rating and the server's players, each "uuid;mmr;experience;avatar;faction;nick", for the league's ranking.
                    answer.PutInt("mmr", server.Matches.MmrOf(User.Uuid));
                    answer.PutUtfStringArray("league", server.Accounts.Select(a => string.Join(";", a.Uuid, server.Matches.MmrOf(a.Uuid), a.Experience, a.AvatarId, a.Faction, a.Nick)).ToArray());
                    break;
                case "player_info_set":
                    User.Profile = (SFSObject)request.GetSFSObject("pi");
                    // The profile's experience (UserParser's "u_x"), which event rows, vassal rows and match data carry.
                    User.Experience = User.Profile.GetLong("u_x");
                    break;
                case "friend_list":
                    answer.PutUtfStringArray("fl", User.Friends.Select(server.FindByUuid).Where(f => f != null).Select(f => f.Uuid + "|" + f.Nick).ToArray());
                    break;
                case "options":
                    return Options(request);
                case "event_sign_up":
                    if (!SignedUp(request.GetInt("evtid"))) Entries(request.GetInt("evtid")).Add(new EventEntry { Uuid = User.Uuid });
                    answer.PutSFSObject("ud", EventUser(request.GetInt("evtid")));
                    break;
                case "event_data":
                    List<EventEntry> ranking = Ranking(request.GetInt("evtid"));
                    answer.PutUtfStringArray("r", ranking.Select(EventRow).ToArray());
                    answer.PutSFSObject("ud", EventUser(request.GetInt("evtid")));
                    answer.PutInt("c", ranking.Count);
                    break;
                case "vassals_get":
                    answer.PutUtfStringArray("vl", User.Vassals.Where(v => server.FindByUuid(v.Uuid) != null).Select(VassalRow).ToArray());
                    break;
                case "vassals_remove":
                    string[] removed = request.GetUtfStringArray("vu");
                    User.Vassals.RemoveAll(v => removed.Contains(v.Uuid));
                    break;
                case "vassals_claim":
                    foreach (ISFSObject claim in request.GetSFSArray("vc"))
                    {
                        VassalLink link = User.Vassals.FirstOrDefault(v => v.Uuid == claim.GetUtfString("vu"));
                        if (link != null) link.LastClaimExp = claim.GetLong("cev");
                    }
                    break;
                case "iap_verify":
                    // No store signs purchases here, so no receipt is good: the status is NEGATIVE (0).
                    answer.PutInt("status", 0);
                    break;
            }
            return OK;
        }

        /// <summary>The device's account; a device that has none gets a new one.</summary>
        private int AutoLogin(SFSObject request, SFSObject answer)
        {
            string device = request.GetUtfString("device");
            Account account = server.Accounts.FirstOrDefault(a => a.DeviceId == device);
            if (account == null)
            {
                account = server.CreateAccount();
                account.DeviceId = device;
            }
            return LogIn(account, request, answer);
        }

        /// <summary>
        /// By email or nick: with "recovery" the password goes by mail to that address and no one logs in; with
        /// "register" a new account takes the name and password; otherwise the password must match. The device then
        /// auto logs in to this account.
        /// </summary>
        private int Login(SFSObject request, SFSObject answer, string key, Func<Account, string> name)
        {
            string value = request.GetUtfString(key);
            Account account = server.Accounts.FirstOrDefault(a => name(a) != null && string.Equals(name(a), value, StringComparison.OrdinalIgnoreCase));
            if (request.ContainsKey("recovery"))
            {
                if (account == null) return UnknownUser;
                server.RecoveryMails.Add(request.GetUtfString("recovery"));
                return OK;
            }
            if (request.GetBool("register"))
            {
                if (account != null) return UserExists;
                account = server.CreateAccount();
                if (key == "email") account.Email = value;
                else account.Nick = value;
                account.Password = request.GetUtfString("password");
            }
            if (account == null) return UnknownUser;
            if (account.Password != request.GetUtfString("password")) return WrongPassword;
            foreach (Account other in server.Accounts.Where(a => a.DeviceId == request.GetUtfString("device"))) other.DeviceId = null;
            account.DeviceId = request.GetUtfString("device");
            return LogIn(account, request, answer);
        }

        private int LogIn(Account account, SFSObject request, SFSObject answer)
        {
            User = account;
            answer.PutUtfString("uuid", account.Uuid);
            answer.PutUtfString("nick", account.Nick);
            if (account.Language != null) answer.PutUtfString("lang", account.Language);
            answer.PutUtfString("cv", server.ClientVersion ?? request.GetUtfString("cv"));
            if (server.Bundles != null) answer.PutSFSObject("new-bundles-new", server.Bundles);
            return OK;
        }

        /// <summary>
        /// Stores the options that are given; the avatar and faction always come. A registering nick or email that
        /// another account has is refused.
        /// </summary>
        private int Options(SFSObject request)
        {
            string nick = request.GetUtfString("nick"), email = request.GetUtfString("email");
            if (request.GetBool("register") && server.Accounts.Any(a => a != User && ((nick != null && a.Nick == nick) || (email != null && a.Email == email))))
                return UserExists;
            if (nick != null) User.Nick = nick;
            if (email != null) User.Email = email;
            if (request.GetUtfString("password") != null) User.Password = request.GetUtfString("password");
            if (request.GetUtfString("lang") != null) User.Language = request.GetUtfString("lang");
            User.AvatarId = request.GetInt("ava");
            User.Faction = request.GetInt("fac");
            return OK;
        }

        private List<EventEntry> Entries(int eventId)
        {
            if (!server.Events.ContainsKey(eventId)) server.Events[eventId] = new List<EventEntry>();
            return server.Events[eventId];
        }

        private bool SignedUp(int eventId) { return Entries(eventId).Any(e => e.Uuid == User.Uuid); }

        /// <summary>Highest ranking points first.</summary>
        private List<EventEntry> Ranking(int eventId)
        {
            return Entries(eventId).Where(e => server.FindByUuid(e.Uuid) != null).OrderByDescending(e => e.RankingPoints).ToList();
        }

        /// <summary>uuid|experience|avatar|faction|wins|losses|matches|ratio|ranking points|participation points|nick</summary>
        private string EventRow(EventEntry e)
        {
            Account a = server.FindByUuid(e.Uuid);
            return string.Join("|", a.Uuid, a.Experience, a.AvatarId, a.Faction, e.Win, e.Lost, e.Matches, e.Ratio, e.RankingPoints, e.ParticipationPoints, a.Nick);
        }

        /// <summary>The player's own standing; p is the place in the ranking, 0 when not signed up.</summary>
        private SFSObject EventUser(int eventId)
        {
            EventEntry entry = Entries(eventId).FirstOrDefault(e => e.Uuid == User.Uuid) ?? new EventEntry();
            SFSObject user = new SFSObject();
            user.PutInt("w", entry.Win);
            user.PutInt("l", entry.Lost);
            user.PutInt("m", entry.Matches);
            user.PutInt("r", entry.Ratio);
            user.PutInt("p", Ranking(eventId).IndexOf(entry) + 1);
            user.PutInt("rp", entry.RankingPoints);
            user.PutInt("pp", entry.ParticipationPoints);
            return user;
        }

        /// <summary>uuid|experience at the last claim|experience|avatar|faction|||nick (URL-escaped)</summary>
        private string VassalRow(VassalLink link)
        {
            Account a = server.FindByUuid(link.Uuid);
            return string.Join("|", a.Uuid, link.LastClaimExp, a.Experience, a.AvatarId, a.Faction, "", "", Uri.EscapeDataString(a.Nick));
        }
    }
}
