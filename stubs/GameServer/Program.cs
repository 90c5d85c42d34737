// The game server stand-in as its own program: dotnet run --project stubs/GameServer -- [--data DIR] [--friends NICK1 NICK2] [--login NICK EMAIL PASSWORD]
using System;
using System.IO;
using System.Threading;

namespace GameServer
{
    /// <summary>
    /// Listens on 127.0.0.1 at the SmartFox port that the game's configuration names (SFSAPIAdditionalConfig.SERVER_PORT,
    /// 9933), or at GAME_SERVER_PORT when set, until it is stopped. --data DIR keeps the accounts (and the bundles to
    /// list) in DIR, by default a folder in the system's temporary folder; --friends A B makes the accounts A and B
    /// (nicks or UUIDs) friends before it serves; --login A EMAIL PASSWORD gives the account A an email and password to
    /// log in with (nothing in the game registers one).
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            string data = Path.Combine(Path.GetTempPath(), "game-server");
            string[] friends = null, login = null;
            for (int i = 0; i < args.Length - 1; i++)
            {
                if (args[i] == "--data") data = args[i + 1];
                if (args[i] == "--friends" && i + 2 < args.Length) friends = new[] { args[i + 1], args[i + 2] };
                if (args[i] == "--login" && i + 3 < args.Length) login = new[] { args[i + 1], args[i + 2], args[i + 3] };
            }
            string variable = Environment.GetEnvironmentVariable(Sfs2X.SmartFox.PortVariable);
            Server server = Server.Start(data, string.IsNullOrEmpty(variable) ? 9933 : int.Parse(variable));
            if (friends != null) server.MakeFriends(friends[0], friends[1]);
            if (login != null) server.SetLogin(login[0], login[1], login[2]);
            Console.WriteLine("GameServer: listening on 127.0.0.1:" + server.Port + ", accounts in " + data + " (" + server.Accounts.Count + ")");
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }
    }
}
