// Stand-in for the game's server (not rebuilt): starts it on 127.0.0.1 at the port given as the
// first argument (5080 when none), its match server at the second (7777 when none), with the testers'
// nicknames of the third (comma-separated, none when none), and serves until the process is stopped.
using System;
using System.Threading;

namespace ZentaRa.Server
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 5080;
            GameServer server = new GameServer(port);
            if (args.Length > 2) server.Testers.UnionWith(args[2].Split(','));
            server.Start();
            int matchPort = server.StartMatches(args.Length > 1 ? int.Parse(args[1]) : 7777);
            Console.WriteLine("Stand-in game server on http://127.0.0.1:" + port + " (client: APIZentaRa.ServerURL or ZENTARA_SERVER_URL)");
            Console.WriteLine("Stand-in match server on 127.0.0.1:" + matchPort + " (client: UnetClient.MatchServer or ZENTARA_MATCH_SERVER)");
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
