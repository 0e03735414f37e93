// Runs the world for the host and for the tests: start-up, frames, and the commands of a script
// (wait, tap, drag, key, send, sdk, quit), reporting files the game writes.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;

namespace Host
{
    public static class Runner
    {
        private static readonly Dictionary<string, DateTime> files = new Dictionary<string, DateTime>();

        /// <summary>
        /// The folder that holds Assets/, looked for upwards from the program and the current
        /// folder.
        /// </summary>
        public static string FindRoot()
        {
            foreach (string start in new string[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
            {
                for (DirectoryInfo d = new DirectoryInfo(start); d != null; d = d.Parent)
                {
                    if (Directory.Exists(Path.Combine(d.FullName, "Assets", "StreamingAssets")))
                    {
                        return d.FullName;
                    }
                }
            }
            throw new DirectoryNotFoundException("No Assets/StreamingAssets folder above " + Directory.GetCurrentDirectory());
        }

        /// <summary>
        /// Builds the first scene and runs frames until it has handed over to the next scene and
        /// that scene has started (at most ten seconds).
        /// </summary>
        public static void Start(string root, string data)
        {
            Scenes.Register();
            Player.Boot(root, data, "start");
            Scan(false);
            for (int i = 0; i < 600 && Application.loadedLevelName == "start" && !Player.QuitRequested; i++)
            {
                Frames(1);
            }
            Frames(1);
        }

        public static void Frames(int count)
        {
            for (int i = 0; i < count && !Player.QuitRequested; i++)
            {
                Player.Step();
                Scan(true);
            }
        }

        public static void Wait(float seconds)
        {
            Frames((int)Math.Round(seconds * 60f));
        }

        /// <summary>
        /// Reports each file under persistentDataPath that is new or changed since the last look.
        /// </summary>
        private static void Scan(bool report)
        {
            string dir = Application.persistentDataPath;
            if (!Directory.Exists(dir))
            {
                return;
            }
            foreach (string file in Directory.GetFiles(dir, "*", SearchOption.AllDirectories))
            {
                if (Path.GetFileName(file) == "PlayerPrefs.txt")
                {
                    continue;
                }
                DateTime written = File.GetLastWriteTimeUtc(file);
                DateTime seen;
                if (!files.TryGetValue(file, out seen) || seen != written)
                {
                    files[file] = written;
                    if (report)
                    {
                        Player.Print("file written: " + Path.GetRelativePath(dir, file) + " (" + new FileInfo(file).Length + " bytes)");
                    }
                }
            }
        }

        private static float Number(string s)
        {
            return float.Parse(s, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The screen point of an active object with that name (its collider's centre if it has
        /// one), preferring one that is on the screen.
        /// </summary>
        public static Vector3? ScreenPoint(string name)
        {
            Vector3? found = null;
            foreach (GameObject go in Player.FindAll(name))
            {
                if (!go.activeInHierarchy)
                {
                    continue;
                }
                BoxCollider box = go.GetComponent<BoxCollider>();
                Vector3 world = box != null ? go.transform.TransformPoint(box.center) : go.transform.position;
                Vector3 p = Camera.main.WorldToScreenPoint(world);
                p.z = 0f;
                if (p.x >= 0 && p.y >= 0 && p.x < Screen.width && p.y < Screen.height)
                {
                    return p;
                }
                found = found ?? p;
            }
            return found;
        }

        public static void Tap(Vector3 p)
        {
            Input.SimulateMouse(p, true, false);
            Frames(1);
            Input.SimulateMouse(p, false, true);
            Frames(1);
        }

        public static void Drag(Vector3 from, Vector3 to)
        {
            Input.SimulateMouse(from, true, false);
            Frames(1);
            const int steps = 20;
            for (int i = 1; i <= steps; i++)
            {
                Input.SimulateMouse(from + (to - from) * ((float)i / steps), false, false);
                Frames(1);
            }
            Input.SimulateMouse(to, false, true);
            Frames(1);
        }

        public static void Run(string line)
        {
            string[] w = line.Trim().Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
            if (w.Length == 0 || w[0].StartsWith("#"))
            {
                return;
            }
            Player.Print("> " + line.Trim());
            try
            {
                Execute(w);
            }
            catch (Exception e)
            {
                Player.Print("command failed: " + e.Message);
            }
        }

        private static void Execute(string[] w)
        {
            switch (w[0])
            {
                case "wait":
                    Wait(Number(w[1]));
                    break;
                case "tap":
                    if (w.Length == 3)
                    {
                        Tap(new Vector3(Number(w[1]), Number(w[2]), 0f));
                    }
                    else
                    {
                        Vector3? p = ScreenPoint(w[1]);
                        if (p == null)
                        {
                            Player.Print("tap: no active object named " + w[1]);
                            return;
                        }
                        Tap(p.Value);
                    }
                    break;
                case "drag":
                    Drag(new Vector3(Number(w[1]), Number(w[2]), 0f), new Vector3(Number(w[3]), Number(w[4]), 0f));
                    break;
                case "key":
                    Input.SimulateKey(KeyCode.Escape);
                    Frames(1);
                    break;
                case "send":
                    Send(w[1], w[2], w.Length > 3 ? string.Join(" ", w, 3, w.Length - 3) : null);
                    break;
                case "sdk":
                    Sdk(w);
                    break;
                case "scene":
                    // The part of the missing controllers that open a scene (paintGameLine,
                    // inventory).
                    Application.LoadLevel(w[1]);
                    Frames(1);
                    break;
                case "quit":
                    Player.Print("host: quit");
                    Application.Quit();
                    break;
                default:
                    Player.Print("unknown command: " + w[0]);
                    break;
            }
        }

        /// <summary>
        /// The Android side's UnitySendMessage; it also plays the missing paint controllers' part,
        /// so an inactive target is activated first, as they do before onUp.
        /// </summary>
        private static void Send(string target, string method, string arg)
        {
            List<GameObject> all = Player.FindAll(target);
            if (all.Count == 0)
            {
                Player.Print("send: no object named " + target);
                return;
            }
            GameObject go = all.Find(g => g.activeInHierarchy) ?? all[0];
            go.SetActive(true);
            if (arg == null)
            {
                go.SendMessage(method);
            }
            else
            {
                go.SendMessage(method, arg);
            }
        }

        private static void Sdk(string[] w)
        {
            ADControl ad = ADControl.getInstance();
            if (w[1] == "rest")
            {
                ad.RaiseRest();
            }
            else if (w[1] == "minigame")
            {
                ad.RaiseMiniGame(w[2]);
            }
            else if (w[1] == "homebutton")
            {
                object[] obs = null;
                if (w.Length > 3 && w[2] == "leftBottom")
                {
                    // The SDK hands a sprite for the icon; the stand-in makes a plain one.
                    Texture2D icon = new Texture2D(150, 150);
                    obs = new object[] { Sprite.Create(icon, new Rect(0, 0, 150, 150), new Vector2(0.5f, 0.5f)) };
                }
                else if (w.Length > 3)
                {
                    obs = new object[] { w[3] };
                }
                ad.RaiseHomeButton(w[2], obs);
            }
            else
            {
                Player.Print("sdk: unknown " + w[1]);
            }
        }
    }
}
