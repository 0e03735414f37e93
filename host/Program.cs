// The host example: it plays the Unity player's part. It builds the first scene, runs frames at
// 1/60 s and reads commands (one a line) from a script file or stdin, printing the log.
using System;
using System.IO;

namespace Host
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length == 3 && args[0] == "pack")
            {
                Pack.Make(args[1], args[2]);
                Console.WriteLine("packed " + args[1] + " into " + args[2]);
                return 0;
            }
            string data = Path.Combine(Directory.GetCurrentDirectory(), "save");
            string script = null;
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--data" && i + 1 < args.Length)
                {
                    data = Path.GetFullPath(args[++i]);
                }
                else
                {
                    script = args[i];
                }
            }
            Runner.Start(Runner.FindRoot(), data);
            TextReader input = script != null ? new StreamReader(script) : Console.In;
            string line;
            while (!UnityEngine.Player.QuitRequested && (line = input.ReadLine()) != null)
            {
                Runner.Run(line);
            }
            return 0;
        }
    }
}
