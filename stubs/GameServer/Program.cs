// Stand-in for the game server process: `GameServer [--port N] [--seed file.json]`, serving until stdin closes or Ctrl+C.
using System;
using System.IO;
using System.Threading;

namespace GameServer
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int port = 0;
            string seed = null;
            for (int i = 0; i + 1 < args.Length; i++)
            {
                if (args[i] == "--port") int.TryParse(args[++i], out port);
                else if (args[i] == "--seed") seed = args[++i];
            }
            if (port == 0) int.TryParse(Environment.GetEnvironmentVariable("GAME_SERVER_PORT"), out port);
            if (port == 0) port = PlatformPort();
            using (GameServerHost host = new GameServerHost(port, seed))
            {
                host.Start();
                Console.WriteLine("GameServer listening on " + host.Url);
                ManualResetEventSlim stop = new ManualResetEventSlim();
                Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
                new Thread(() => { while (Console.In.ReadLine() != null) { } stop.Set(); }) { IsBackground = true }.Start();
                stop.Wait();
            }
            return 0;
        }

        // The port of server_url in Resources/platform.txt (the address the game's PlatformDefine reads), else 5080.
        static int PlatformPort()
        {
            string dir = GameServerHost.FindResources();
            string file = dir == null ? null : Path.Combine(dir, "platform.txt");
            if (file != null && File.Exists(file))
                foreach (string line in File.ReadAllLines(file))
                    if (line.Trim().StartsWith("server_url=") && Uri.TryCreate(line.Trim().Substring("server_url=".Length), UriKind.Absolute, out Uri u)) return u.Port;
            return GameServerHost.DefaultPort;
        }
    }
}
