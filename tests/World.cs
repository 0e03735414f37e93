// One world per test run, booted from the first scene on a copy of Assets/ (so a test can add its
// own pack and regions) with a temporary save folder. Tests run one at a time.
using System;
using System.Collections.Generic;
using System.IO;
using Host;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class World
{
    public static readonly List<string> Log = new List<string>();
    public static readonly string Root;
    public static readonly string Data;

    static World()
    {
        string dir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
        Root = Path.Combine(dir, "root");
        Data = Path.Combine(dir, "save");
        Copy(Path.Combine(Runner.FindRoot(), "Assets"), Path.Combine(Root, "Assets"));
        Player.Print = line => Log.Add(line);
        Runner.Start(Root, Data);
    }

    private static void Copy(string from, string to)
    {
        Directory.CreateDirectory(to);
        foreach (string file in Directory.GetFiles(from))
        {
            File.Copy(file, Path.Combine(to, Path.GetFileName(file)));
        }
        foreach (string dir in Directory.GetDirectories(from))
        {
            Copy(dir, Path.Combine(to, Path.GetFileName(dir)));
        }
    }

    /// <summary>
    /// Runs host commands and returns what they printed.
    /// </summary>
    public static List<string> Run(params string[] commands)
    {
        int from = Log.Count;
        foreach (string c in commands)
        {
            Runner.Run(c);
        }
        return Log.GetRange(from, Log.Count - from);
    }

    public static GameObject Find(string name)
    {
        List<GameObject> all = Player.FindAll(name);
        return all.Find(g => g.activeInHierarchy) ?? (all.Count > 0 ? all[0] : null);
    }
}
