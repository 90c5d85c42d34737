// Stand-in for the game server's network and storage: the TCP listener on this machine, the clients' connections, the accounts' file and the bundles of its folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Sfs2X.Entities.Data;
using Sfs2X.Protocol.Serialization;

namespace GameServer
{
    /// <summary>
    /// Listens on 127.0.0.1 only. Each connection is a session: its frames {"c": command, "p": parameters} are handled in
    /// turn, and after each the server sends a frame without "c" that ends its answers (see Sfs2X.SmartFox). A closed
    /// connection closes its session. With a folder, the accounts (with their ranked MMR) and event entries are kept in its accounts.sfs
    /// (an SFSObject as SFSDataSerializer writes it), read at the start and written after each request; its bundles
    /// folder's bundles (N.zip with its description N.txt, N the bundle version) are listed with each login.
    /// </summary>
    public partial class Server
    {
        /// <summary>The folder of the accounts' file and the bundles, or null to keep everything in memory.</summary>
        public string Folder { get; private set; }

        public int Port { get; private set; }

        private TcpListener listener;
        private readonly List<TcpClient> clients = new List<TcpClient>();
        private bool stopped;

        private string AccountsFile { get { return Path.Combine(Folder, "accounts.sfs"); } }

        private void Listen(int port)
        {
            listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            new Thread(Accept) { IsBackground = true }.Start();
        }

        /// <summary>Stops listening and closes every connection.</summary>
        public void Stop()
        {
            listener.Stop();
            lock (clients)
            {
                stopped = true;
                foreach (TcpClient client in clients) client.Close();
            }
        }

        private void Accept()
        {
            try
            {
                while (true)
                {
                    TcpClient client = listener.AcceptTcpClient();
                    client.NoDelay = true;
                    lock (clients)
                    {
                        if (stopped) client.Close();
                        clients.Add(client);
                    }
                    new Thread(() => Serve(client)) { IsBackground = true }.Start();
                }
            }
            catch (Exception e) when (e is SocketException || e is ObjectDisposedException || e is InvalidOperationException)
            {
                // Stopped.
            }
        }

        private void Serve(TcpClient client)
        {
            Session session = null;
            try
            {
                NetworkStream stream = client.GetStream();
                Action<SFSObject> send = frame =>
                {
                    lock (stream) SFSDataSerializer.WriteFrame(stream, frame);
                };
                session = Connect((cmd, parameters) =>
                {
                    SFSObject frame = new SFSObject();
                    frame.PutUtfString("c", cmd);
                    frame.PutSFSObject("p", parameters);
                    try { send(frame); }
                    catch (Exception e) when (e is IOException || e is ObjectDisposedException) { }
                });
                SFSObject request;
                while ((request = SFSDataSerializer.ReadFrame(stream)) != null)
                {
                    session.Handle(request.GetUtfString("c"), (SFSObject)request.GetSFSObject("p"));
                    send(new SFSObject());
                }
            }
            catch (Exception e)
            {
                // The connection dropped, or a request the server could not handle ends it.
                if (!(e is IOException || e is ObjectDisposedException || e is SocketException)) UnityEngine.Debug.LogError("GameServer: " + e);
            }
            if (session != null) session.Close();
            client.Close();
            lock (clients) clients.Remove(client);
        }

        /// <summary>Reads the accounts' file and lists the bundles, when the server has a folder.</summary>
        private void Load()
        {
            if (Folder == null) return;
            Directory.CreateDirectory(Path.Combine(Folder, "bundles"));
            Bundles = ListBundles(Path.Combine(Folder, "bundles"));
            if (!File.Exists(AccountsFile)) return;
            SFSObject data = SFSDataSerializer.Read(new Sfs2X.Util.ByteArray(File.ReadAllBytes(AccountsFile)));
            foreach (SFSObject a in data.GetSFSArray("accounts"))
            {
                Account account = new Account
                {
                    Uuid = a.GetUtfString("uuid"), Nick = a.GetUtfString("nick"), Email = a.GetUtfString("email"), Password = a.GetUtfString("password"),
                    DeviceId = a.GetUtfString("device"), Profile = (SFSObject)a.GetSFSObject("profile"), Language = a.GetUtfString("lang"),
                    AvatarId = a.GetInt("ava"), Faction = a.GetInt("fac"), Experience = a.GetLong("exp")
                };
                account.Friends.AddRange(a.GetUtfStringArray("friends"));
                foreach (SFSObject v in a.GetSFSArray("vassals")) account.Vassals.Add(new VassalLink { Uuid = v.GetUtfString("uuid"), LastClaimExp = v.GetLong("cev") });
                if (a.ContainsKey("mmr")) Matches.Mmr[account.Uuid] = a.GetInt("mmr");
                Accounts.Add(account);
            }
            foreach (SFSObject e in data.GetSFSArray("events"))
            {
                Events[e.GetInt("id")] = e.GetSFSArray("entries").Cast<SFSObject>().Select(x => new EventEntry
                {
                    Uuid = x.GetUtfString("uuid"), Win = x.GetInt("w"), Lost = x.GetInt("l"), Matches = x.GetInt("m"), Ratio = x.GetInt("r"),
                    RankingPoints = x.GetInt("rp"), ParticipationPoints = x.GetInt("pp")
                }).ToList();
            }
        }

        /// <summary>Writes the accounts' file, when the server has a folder.</summary>
        public void Save()
        {
            if (Folder == null) return;
            SFSArray accounts = new SFSArray();
            foreach (Account account in Accounts)
            {
                SFSObject a = new SFSObject();
                a.PutUtfString("uuid", account.Uuid);
                a.PutUtfString("nick", account.Nick);
                a.PutUtfString("email", account.Email);
                a.PutUtfString("password", account.Password);
                a.PutUtfString("device", account.DeviceId);
                a.PutSFSObject("profile", account.Profile);
                a.PutUtfString("lang", account.Language);
                a.PutInt("ava", account.AvatarId);
                a.PutInt("fac", account.Faction);
                a.PutLong("exp", account.Experience);
                a.PutUtfStringArray("friends", account.Friends.ToArray());
                SFSArray vassals = new SFSArray();
                foreach (VassalLink link in account.Vassals)
                {
                    SFSObject v = new SFSObject();
                    v.PutUtfString("uuid", link.Uuid);
                    v.PutLong("cev", link.LastClaimExp);
                    vassals.AddSFSObject(v);
                }
                a.PutSFSArray("vassals", vassals);
                if (Matches.Mmr.ContainsKey(account.Uuid)) a.PutInt("mmr", Matches.Mmr[account.Uuid]);
                accounts.AddSFSObject(a);
            }
            SFSArray events = new SFSArray();
            foreach (KeyValuePair<int, List<EventEntry>> entries in Events)
            {
                SFSArray list = new SFSArray();
                foreach (EventEntry entry in entries.Value)
                {
                    SFSObject x = new SFSObject();
                    x.PutUtfString("uuid", entry.Uuid);
                    x.PutInt("w", entry.Win);
                    x.PutInt("l", entry.Lost);
                    x.PutInt("m", entry.Matches);
                    x.PutInt("r", entry.Ratio);
                    x.PutInt("rp", entry.RankingPoints);
                    x.PutInt("pp", entry.ParticipationPoints);
                    list.AddSFSObject(x);
                }
                SFSObject e = new SFSObject();
                e.PutInt("id", entries.Key);
                e.PutSFSArray("entries", list);
                events.AddSFSObject(e);
            }
            SFSObject data = new SFSObject();
            data.PutSFSArray("accounts", accounts);
            data.PutSFSArray("events", events);
            File.WriteAllBytes(AccountsFile + ".new", SFSDataSerializer.Write(data).Bytes);
            File.Move(AccountsFile + ".new", AccountsFile, true);
        }

        /// <summary>
        /// The login's "new-bundles-new": each N.zip of the folder that has its N.txt, by N, as file addresses (the game
        /// downloads them from this machine), with the highest N as the version; null when the folder holds none.
        /// </summary>
        private static SFSObject ListBundles(string folder)
        {
            SFSArray bundles = new SFSArray();
            int version = 0;
            foreach (string zip in Directory.GetFiles(folder, "*.zip").OrderBy(f => f))
            {
                string description = Path.ChangeExtension(zip, ".txt");
                if (!int.TryParse(Path.GetFileNameWithoutExtension(zip), out int number) || !File.Exists(description)) continue;
                SFSObject bundle = new SFSObject();
                bundle.PutUtfStringArray("b_a", new[] { new Uri(description).AbsoluteUri, new Uri(zip).AbsoluteUri });
                bundle.PutLong("s_a", new FileInfo(zip).Length);
                bundles.AddSFSObject(bundle);
                version = Math.Max(version, number);
            }
            if (bundles.Size() == 0) return null;
            SFSObject list = new SFSObject();
            list.PutSFSArray("ba", bundles);
            list.PutInt("v", version);
            return list;
        }

        /// <summary>Gives the account (named by its nick or UUID) an email and password to log in with, and saves.</summary>
        public void SetLogin(string account, string email, string password)
        {
            Account a = Accounts.FirstOrDefault(x => x.Nick == account || x.Uuid == account);
            if (a == null) throw new ArgumentException("GameServer: no account " + account);
            a.Email = email;
            a.Password = password;
            Save();
        }

        /// <summary>Makes the two accounts (each named by its nick or UUID) friends of each other, and saves.</summary>
        public void MakeFriends(string first, string second)
        {
            Account a = Accounts.FirstOrDefault(x => x.Nick == first || x.Uuid == first), b = Accounts.FirstOrDefault(x => x.Nick == second || x.Uuid == second);
            if (a == null || b == null) throw new ArgumentException("GameServer: no account " + (a == null ? first : second));
            if (!a.Friends.Contains(b.Uuid)) a.Friends.Add(b.Uuid);
            if (!b.Friends.Contains(a.Uuid)) b.Friends.Add(a.Uuid);
            Save();
        }
    }
}
