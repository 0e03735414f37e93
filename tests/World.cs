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
        // A free drawing and a line drawing saved by an earlier run, for the start-up to restore.
        Directory.CreateDirectory(Path.Combine(Data, "paintGame", "25"));
        File.WriteAllBytes(Path.Combine(Data, "paintGame", "save.png"), Build.Plain(1080, 720, Color.black).EncodeToPNG());
        File.WriteAllBytes(Path.Combine(Data, "paintGame", "25", "saveLine.png"), Build.Plain(1080, 720, Color.white).EncodeToPNG());
        MakePicture();
        Player.Print = line => Log.Add(line);
        Runner.Start(Root, Data);
    }

    public static readonly Color32 RegionA = new Color32(200, 0, 0, 255);
    public static readonly Color32 RegionB = new Color32(0, 200, 0, 255);

    /// <summary>
    /// Picture 07 becomes a picture of our own: region A (red, box 100..500 x 100..600), region B
    /// (green, box 600..1000 x 100..600), a patch of A's colour outside A's box, and nothing
    /// (alpha 0) elsewhere; its regions go into colorGame/json.
    /// </summary>
    private static void MakePicture()
    {
        string dir = Path.Combine(Path.GetDirectoryName(Root), "picture07");
        Directory.CreateDirectory(dir);
        Texture2D check = Build.Plain(1080, 720, Color.clear);
        Fill(check, 100, 100, 400, 500, RegionA);
        Fill(check, 600, 100, 400, 500, RegionB);
        Fill(check, 1020, 20, 40, 40, RegionA);
        File.WriteAllBytes(Path.Combine(dir, "check.png"), check.EncodeToPNG());
        File.WriteAllBytes(Path.Combine(dir, "lineGO.prefab.png"), Build.Plain(1080, 720, Color.clear).EncodeToPNG());
        File.WriteAllBytes(Path.Combine(dir, "normalGO.prefab.png"), Build.Plain(1080, 720, Color.white).EncodeToPNG());
        Pack.Make(dir, Path.Combine(Root, "Assets", "StreamingAssets", "sytatraFiles", "colorGame07B.sytatra"));
        string json = Path.Combine(Root, "Assets", "Resources", "colorGame", "json.txt");
        LitJson.JsonData regions = LitJson.JsonMapper.ToObject(File.ReadAllText(json));
        regions["check07"] = LitJson.JsonMapper.ToObject(
            "[{\"r\":200,\"g\":0,\"b\":0,\"sx\":100,\"sy\":100,\"ex\":500,\"ey\":600},"
            + "{\"r\":0,\"g\":200,\"b\":0,\"sx\":600,\"sy\":100,\"ex\":1000,\"ey\":600}]");
        File.WriteAllText(json, regions.ToJson());
    }

    private static void Fill(Texture2D t, int x, int y, int w, int h, Color c)
    {
        Color[] block = new Color[w * h];
        for (int i = 0; i < block.Length; i++)
        {
            block[i] = c;
        }
        t.SetPixels(x, y, w, h, block);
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

    /// <summary>
    /// Opens a scene afresh, unlocked, and lets its scripts start.
    /// </summary>
    public static void Load(string scene)
    {
        LockScreen.getInstance().unlockAll();
        Application.LoadLevel(scene);
        Runner.Frames(2);
    }

    /// <summary>
    /// Boots the world, if no test has yet.
    /// </summary>
    public static void Ready()
    {
    }

    public static GameObject Find(string name)
    {
        List<GameObject> all = Player.FindAll(name);
        return all.Find(g => g.activeInHierarchy) ?? (all.Count > 0 ? all[0] : null);
    }
}

/// <summary>
/// Base of the test classes: the world is up before a test starts.
/// </summary>
public abstract class WorldTest
{
    protected WorldTest()
    {
        World.Ready();
    }
}
