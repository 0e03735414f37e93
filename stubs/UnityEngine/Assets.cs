// Stand-in for the Unity engine (UnityEngine): Resources from Assets/Resources, WWW on local files,
// AssetBundle as a zip (NAME.png a texture, NAME.prefab.png a sprite prefab, NAME.wav a clip), and
// audio that keeps its state with no device.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        public byte[] bytes { get; private set; }

        public string text
        {
            get { return Encoding.UTF8.GetString(bytes); }
        }

        internal TextAsset(byte[] bytes)
        {
            this.bytes = bytes;
        }
    }

    public static class Resources
    {
        private static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        /// <summary>
        /// Assets/Resources/PATH with .png (a texture), .txt or .json (text), or .bytes.
        /// </summary>
        public static Object Load(string path)
        {
            Object found;
            if (loaded.TryGetValue(path, out found) && !found.destroyed)
            {
                return found;
            }
            string file = Path.Combine(Application.dataPath, "Resources", path);
            if (File.Exists(file + ".png"))
            {
                found = Texture2D.FromBytes(File.ReadAllBytes(file + ".png"), Path.GetFileName(path));
            }
            else
            {
                found = null;
                foreach (string ext in new string[] { ".txt", ".json", ".bytes" })
                {
                    if (File.Exists(file + ext))
                    {
                        found = new TextAsset(File.ReadAllBytes(file + ext));
                        found.name = Path.GetFileName(path);
                        break;
                    }
                }
            }
            if (found != null)
            {
                loaded[path] = found;
            }
            Player.Log("resources: " + path + (found == null ? " (missing)" : string.Empty));
            return found;
        }

        public static T Load<T>(string path) where T : Object
        {
            return Load(path) as T;
        }

        /// <summary>
        /// Only empties the path cache and returns nothing, where Unity returns an AsyncOperation
        /// and frees unused assets; objects already handed out stay as they were, and the next Load
        /// of a path reads the file again into a new object.
        /// </summary>
        public static void UnloadUnusedAssets()
        {
            loaded.Clear();
        }
    }

    public class AssetBundle : Object
    {
        private readonly Dictionary<string, byte[]> entries = new Dictionary<string, byte[]>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, Object> assets = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
        private bool unloaded;

        /// <summary>
        /// Bytes that are no zip give null and an error line.
        /// </summary>
        internal static AssetBundle FromBytes(byte[] data)
        {
            AssetBundle bundle = new AssetBundle();
            try
            {
                using (ZipArchive zip = new ZipArchive(new MemoryStream(data), ZipArchiveMode.Read))
                {
                    foreach (ZipArchiveEntry entry in zip.Entries)
                    {
                        using (Stream s = entry.Open())
                        using (MemoryStream ms = new MemoryStream())
                        {
                            s.CopyTo(ms);
                            bundle.entries[entry.FullName] = ms.ToArray();
                        }
                    }
                }
            }
            catch (InvalidDataException)
            {
                Debug.LogError("Failed to read data for the AssetBundle.");
                return null;
            }
            List<string> names = new List<string>(bundle.entries.Keys);
            names.Sort(StringComparer.Ordinal);
            Player.Log("assetbundle: " + names.Count + " assets (" + string.Join(", ", names) + ")");
            return bundle;
        }

        public static AssetBundleCreateRequest LoadFromMemoryAsync(byte[] binary)
        {
            return new AssetBundleCreateRequest(FromBytes(binary));
        }

        public Object LoadAsset(string name)
        {
            if (unloaded)
            {
                Debug.LogError("AssetBundle was unloaded; cannot load " + name);
                return null;
            }
            Object asset;
            if (assets.TryGetValue(name, out asset))
            {
                return asset;
            }
            byte[] data;
            if (entries.TryGetValue(name + ".prefab.png", out data))
            {
                Texture2D texture = Texture2D.FromBytes(data, name);
                GameObject prefab = new GameObject(name);
                prefab.AddComponent<SpriteRenderer>().sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
                asset = Player.MakePrefab(prefab);
            }
            else if (entries.TryGetValue(name + ".png", out data))
            {
                asset = Texture2D.FromBytes(data, name);
            }
            else if (entries.TryGetValue(name + ".wav", out data))
            {
                asset = AudioClip.FromWav(data, name);
            }
            if (asset != null)
            {
                assets[name] = asset;
            }
            return asset;
        }

        public T LoadAsset<T>(string name) where T : Object
        {
            return LoadAsset(name) as T;
        }

        public void Unload(bool unloadAllLoadedObjects)
        {
            unloaded = true;
            entries.Clear();
            if (unloadAllLoadedObjects)
            {
                foreach (Object asset in assets.Values)
                {
                    asset.destroyed = true;
                }
            }
            assets.Clear();
        }
    }

    /// <summary>
    /// Completes on the frame after it was made.
    /// </summary>
    public class AssetBundleCreateRequest : YieldInstruction
    {
        private readonly AssetBundle bundle;
        private readonly int frame;

        internal AssetBundleCreateRequest(AssetBundle bundle)
        {
            this.bundle = bundle;
            frame = Player.FrameCount;
        }

        public bool isDone
        {
            get { return Player.FrameCount > frame; }
        }

        public AssetBundle assetBundle
        {
            get { return isDone ? bundle : null; }
        }
    }

    /// <summary>
    /// Reads a local path or a file:// URL at once; error is null when it worked.
    /// </summary>
    public class WWW : IDisposable
    {
        private readonly byte[] data;

        public string error { get; private set; }

        public WWW(string url)
        {
            string path = url;
            if (path.StartsWith("file://"))
            {
                path = path.Substring("file://".Length);
                if (path.StartsWith("//"))
                {
                    path = path.Substring(1);
                }
            }
            if (path.Length == 0)
            {
                error = "<url> malformed";
            }
            else if (!File.Exists(path))
            {
                error = "Couldn't open file " + path;
            }
            else
            {
                data = File.ReadAllBytes(path);
            }
            Player.Log("www: " + url + " (" + (error ?? data.Length + " bytes") + ")");
        }

        public bool isDone
        {
            // Always true because the constructor reads the file at once, unlike Unity's WWW,
            // which stays false until the download finishes; code that waits on it never waits
            // here.
            get { return true; }
        }

        public byte[] bytes
        {
            get { return data ?? new byte[0]; }
        }

        public Texture2D texture
        {
            get { return data == null ? null : Texture2D.FromBytes(data, "www"); }
        }

        public AssetBundle assetBundle
        {
            get { return data == null ? null : AssetBundle.FromBytes(data); }
        }

        /// <summary>
        /// Does nothing here since the file was read whole in the constructor and nothing stays
        /// open; Unity's Dispose releases the request and aborts a download still running.
        /// </summary>
        public void Dispose()
        {
        }
    }

    public class AudioClip : Object
    {
        public float length { get; private set; }

        internal static AudioClip FromWav(byte[] data, string name)
        {
            AudioClip clip = new AudioClip();
            clip.name = name;
            // A PCM WAV: byte rate at 28, then the "data" chunk's size gives the length.
            if (data.Length >= 44 && Encoding.ASCII.GetString(data, 0, 4) == "RIFF")
            {
                int byteRate = BitConverter.ToInt32(data, 28);
                int pos = 12;
                while (pos + 8 <= data.Length)
                {
                    string id = Encoding.ASCII.GetString(data, pos, 4);
                    int size = BitConverter.ToInt32(data, pos + 4);
                    if (id == "data")
                    {
                        clip.length = byteRate > 0 ? (float)size / byteRate : 0f;
                        break;
                    }
                    pos += 8 + size;
                }
            }
            return clip;
        }
    }

    /// <summary>
    /// No device: it keeps clip, loop and mute, and plays for the clip's length (or for ever when
    /// looping) until stopped.
    /// </summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public bool mute;
        private bool playing;
        private double startTime;

        public bool isPlaying
        {
            get { return playing && clip != null && (loop || Time.Now - startTime < clip.length); }
        }

        public void Play()
        {
            playing = true;
            startTime = Time.Now;
            Player.Log("audio: " + name + " plays " + (clip != null ? clip.name : "nothing") + (loop ? " (loop)" : string.Empty));
        }

        public void Stop()
        {
            if (isPlaying)
            {
                Player.Log("audio: " + name + " stops");
            }
            playing = false;
        }
    }
}
