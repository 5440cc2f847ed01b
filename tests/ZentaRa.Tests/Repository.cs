using System;
using System.IO;

namespace ZentaRa.Tests
{
    // The checkout the tests run from: the folder holding ZentaRa.sln, above the test output.
    static class Repository
    {
        public static readonly string Root = FindRoot();

        // The game data, where the game reads it.
        public static readonly string StreamingAssets = Path.Combine(Root, "006_ZentaRa", "StreamingAssets");

        static string FindRoot()
        {
            DirectoryInfo d = new DirectoryInfo(AppContext.BaseDirectory);
            while (!File.Exists(Path.Combine(d.FullName, "ZentaRa.sln"))) d = d.Parent;
            return d.FullName;
        }
    }
}
