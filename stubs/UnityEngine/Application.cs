// Stand-in for the Unity engine (UnityEngine): Application, Screen, Input, Debug, PlayerPrefs and the
// Android bridge. The platform is Android, the game's build, so its Android paths are the ones used.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        WindowsEditor,
        IPhonePlayer,
        Android
    }

    public enum SystemLanguage
    {
        Chinese,
        ChineseSimplified,
        ChineseTraditional,
        English
    }

    public enum ScreenOrientation
    {
        LandscapeLeft
    }

    public enum KeyCode
    {
        A,
        Escape
    }

    public static class Application
    {
        public static string dataPath { get; internal set; }

        public static string persistentDataPath { get; internal set; }

        public static string streamingAssetsPath
        {
            get { return Path.Combine(dataPath, "StreamingAssets"); }
        }

        public static RuntimePlatform platform
        {
            // This stub always answers Android. Unity reports the platform the player is actually
            // running on.
            get { return RuntimePlatform.Android; }
        }

        /// <summary>
        /// This is a settable field fixed at English in this stub. In Unity it is a read-only
        /// property that reports the device's language.
        /// </summary>
        public static SystemLanguage systemLanguage = SystemLanguage.English;

        public static int targetFrameRate = -1;

        public static string loadedLevelName { get; internal set; }

        /// <summary>
        /// Loads the scene at the end of the frame.
        /// </summary>
        public static void LoadLevel(string name)
        {
            Player.RequestScene(name);
        }

        public static void Quit()
        {
            Player.Log("application: quit");
            Player.QuitRequested = true;
        }
    }

    public static class Screen
    {
        /// <summary>
        /// The resolution is fixed at 1280 x 720 here unless a caller assigns it. In Unity,
        /// Screen.width and Screen.height report the real window or display size and are read-only.
        /// </summary>
        public static int width = 1280;
        public static int height = 720;
        public static ScreenOrientation orientation = ScreenOrientation.LandscapeLeft;
    }

    public static class Input
    {
        private static Vector3 mouse;
        private static bool down;
        private static bool up;
        private static readonly List<KeyCode> keys = new List<KeyCode>();

        public static Vector3 mousePosition
        {
            get { return mouse; }
        }

        public static bool GetMouseButtonDown(int button)
        {
            return button == 0 && down;
        }

        public static bool GetMouseButtonUp(int button)
        {
            return button == 0 && up;
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return keys.Contains(key);
        }

        /// <summary>
        /// Sets the pointer for the next frame: where it is, and whether it goes down or up.
        /// </summary>
        public static void SimulateMouse(Vector3 position, bool press, bool release)
        {
            mouse = position;
            down = press;
            up = release;
        }

        public static void SimulateKey(KeyCode key)
        {
            keys.Add(key);
        }

        internal static void EndFrame()
        {
            down = false;
            up = false;
            keys.Clear();
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Player.Log(Convert.ToString(message, CultureInfo.InvariantCulture));
        }

        public static void LogWarning(object message)
        {
            Player.Log("Warning: " + message);
        }

        public static void LogError(object message)
        {
            Player.Log("Error: " + message);
        }
    }

    /// <summary>
    /// Preferences kept in a file in persistentDataPath, written each time a key is set.
    /// </summary>
    public static class PlayerPrefs
    {
        private static readonly Dictionary<string, string> values = new Dictionary<string, string>();

        private static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); }
        }

        internal static void Load()
        {
            values.Clear();
            if (!File.Exists(FilePath))
            {
                return;
            }
            foreach (string line in File.ReadAllLines(FilePath))
            {
                int tab = line.IndexOf('\t');
                if (tab > 0)
                {
                    values[line.Substring(0, tab)] = line.Substring(tab + 1);
                }
            }
        }

        private static void Save()
        {
            StringBuilder sb = new StringBuilder();
            foreach (KeyValuePair<string, string> kv in values)
            {
                sb.Append(kv.Key).Append('\t').Append(kv.Value).Append('\n');
            }
            File.WriteAllText(FilePath, sb.ToString());
        }

        public static string GetString(string key, string defaultValue)
        {
            string v;
            return values.TryGetValue(key, out v) ? v : defaultValue;
        }

        public static int GetInt(string key, int defaultValue)
        {
            string v;
            int i;
            return values.TryGetValue(key, out v) && int.TryParse(v, out i) ? i : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            values[key] = value;
            Save();
            Player.Log("prefs: " + key + "=" + value);
        }

        public static void SetInt(string key, int value)
        {
            SetString(key, value.ToString(CultureInfo.InvariantCulture));
        }

        public static void DeleteAll()
        {
            values.Clear();
            Save();
        }
    }

    public class AndroidJavaObject : IDisposable
    {
        /// <summary>
        /// The stand-in holds no Java reference, so there is nothing to release.
        /// </summary>
        public void Dispose()
        {
        }

        /// <summary>
        /// The activity stand-in (a device) logs each call. createBmPath answers on the next frame
        /// with getBmPath and a pictures folder, sent to the object it names.
        /// </summary>
        public void Call(string methodName, params object[] args)
        {
            Player.Log("activity: " + methodName + "(" + string.Join(", ", args) + ")");
            if (methodName == "createBmPath" && args.Length == 1)
            {
                string target = Convert.ToString(args[0]);
                string dir = Path.Combine(Application.persistentDataPath, "Pictures");
                Directory.CreateDirectory(dir);
                Player.NextFrame(delegate()
                {
                    GameObject go = GameObject.Find(target);
                    if (go != null)
                    {
                        go.SendMessage("getBmPath", dir);
                    }
                });
            }
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        private readonly string className;

        public AndroidJavaClass(string className)
        {
            this.className = className;
        }

        public T GetStatic<T>(string fieldName) where T : AndroidJavaObject, new()
        {
            if (className == "com.unity3d.player.UnityPlayer" && fieldName == "currentActivity")
            {
                return new T();
            }
            throw new InvalidOperationException("No static field " + fieldName + " in " + className);
        }
    }
}
