using System;
using System.IO;

namespace ZentaRa.Start
{
    /// <summary>
    /// dotnet run --project examples/Host [-- commands.txt]: the client from 00_splash, taking commands from the
    /// file or from standard input. The game server's address comes from ZENTARA_SERVER_URL; ZENTARA_PERSISTENT, if set,
    /// is the folder of the local state (persistentDataPath), e.g. a second host's own.
    /// </summary>
    static class Program
    {
        static void Main(string[] args)
        {
            UnityEngine.Headless.Host.PersistentDataPath = Environment.GetEnvironmentVariable("ZENTARA_PERSISTENT");
            Start start = new Start(Console.Out);
            start.Begin();
            using (TextReader commands = args.Length > 0 ? File.OpenText(args[0]) : Console.In)
                start.Run(commands);
        }
    }
}
