/*
 * Command-line entry run from the mod folder: it loads the mod, the JSON map named by the first
 * argument and the script named by the second, and exits with 2 on a wrong argument count.
 */
using System;
using System.IO;

namespace Celeste.Mod.EllaFen.Example {
    //dotnet run --project example -- MAP.json SCRIPT.txt, from the mod folder
    internal static class Program {
        private static int Main(string[] args) {
            if (args.Length != 2) {
                Console.Error.WriteLine("usage: dotnet run --project example -- MAP.json SCRIPT.txt");
                return 2;
            }
            Host host = new Host(Directory.GetCurrentDirectory(), Console.Out);
            host.LoadMod();
            host.LoadMap(File.ReadAllText(args[0]));
            host.Run(File.ReadAllText(args[1]));
            return 0;
        }
    }
}
