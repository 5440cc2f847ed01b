// Stand-in for the game's server (not rebuilt): starts it on 127.0.0.1 at the port given as the
// first argument (5080 when none) and serves until the process is stopped.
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
            server.Start();
            Console.WriteLine("Stand-in game server on http://127.0.0.1:" + port + " (client: APIZentaRa.ServerURL or ZENTARA_SERVER_URL)");
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
