// Stand-in for the game's SmartFox server and its zone extension: accounts, stored profiles and the answers to the game's requests.
using System;
using System.Collections.Generic;
using System.Linq;
using Sfs2X.Entities.Data;

namespace GameServer
{
    /// <summary>
    /// The server of this machine: Start opens it on a port of 127.0.0.1 (Host.cs), where the SmartFox client stand-in
    /// reaches it, and closes the one started before. Fields are public so that a test can read and arrange the
    /// server's state.
    /// </summary>
    public partial class Server
    {
        private static Server instance;

        /// <summary>
        /// A fresh server on a free port of 127.0.0.1: in memory with no accounts, or with those of folder. GAME_SERVER_PORT
        /// names that port in this process, so that the clients of the process (the tests' games) reach it.
        /// </summary>
        public static Server Start(string folder = null)
        {
            Server server = Start(folder, 0);
            Environment.SetEnvironmentVariable(Sfs2X.SmartFox.PortVariable, server.Port.ToString());
            return server;
        }

        /// <summary>A server whose accounts are kept in folder (none: in memory), listening at port (0: a free one).</summary>
        public static Server Start(string folder, int port)
        {
            if (instance != null) instance.Stop();
            instance = new Server { Folder = folder };
            instance.Load();
            instance.Listen(port);
            return instance;
        }

        public readonly List<Account> Accounts = new List<Account>();

        /// <summary>The players signed up for each tournament event, by event id.</summary>
        public readonly Dictionary<int, List<EventEntry>> Events = new Dictionary<int, List<EventEntry>>();

        /// <summary>The addresses that a password recovery mail went to, in order.</summary>
        public readonly List<string> RecoveryMails = new List<string>();

        /// <summary>The client version the server serves; null serves the version that each client reports.</summary>
        public string ClientVersion;

        /// <summary>Sent as "new-bundles-new" with each login when set (from the folder's bundles at the start, Host.cs): the bundles a client must download.</summary>
        public SFSObject Bundles;

        /// <summary>Opens a session; the server answers it through reply (command, parameters).</summary>
        public Session Connect(Action<string, SFSObject> reply)
        {
            Session session = new Session(this, reply);
            lock (this) Sessions.Add(session);
            return session;
        }

        public Account FindByUuid(string uuid) { return Accounts.FirstOrDefault(a => a.Uuid == uuid); }

        /// <summary>A new account with a guest nick ("Player" and its number) and an empty profile.</summary>
        public Account CreateAccount()
        {
            Account account = new Account { Uuid = Guid.NewGuid().ToString(), Nick = "Player" + (Accounts.Count + 1) };
            Accounts.Add(account);
            return account;
        }
    }

    public class Account
    {
        public string Uuid;
        public string Nick;
        public string Email;
        public string Password;
        /// <summary>The device whose auto login enters this account.</summary>
        public string DeviceId;
        /// <summary>The player's profile as the client last synchronized it; empty for a new account.</summary>
        public SFSObject Profile = new SFSObject();
        public string Language;
        public int AvatarId;
        public int Faction;
        public long Experience;
        /// <summary>UUIDs of the friends.</summary>
        public readonly List<string> Friends = new List<string>();
        public readonly List<VassalLink> Vassals = new List<VassalLink>();
    }

    /// <summary>A vassal of an account: another account, with the experience it had at the last claim.</summary>
    public class VassalLink
    {
        public string Uuid;
        public long LastClaimExp;
    }

    public class EventEntry
    {
        public string Uuid;
        public int Win, Lost, Matches, Ratio, RankingPoints, ParticipationPoints;
    }
}
