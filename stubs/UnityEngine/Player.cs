// Stand-in for the Unity player's frame loop: one static world of objects, scenes that the host
// registers, Start/Update, coroutines, Invoke timers, per-frame ticks (tweens), destroys and scene
// loads. The host drives it: Boot, then Step once per 1/60 s frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    public static class Player
    {
        private static readonly List<GameObject> objects = new List<GameObject>();
        private static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly List<KeyValuePair<double, Action>> timers = new List<KeyValuePair<double, Action>>();
        private static readonly List<KeyValuePair<Object, double>> destroys = new List<KeyValuePair<Object, double>>();
        private static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
        private static string pendingScene;

        /// <summary>
        /// Where each log line goes: Debug output, scene loads and the stand-ins' own lines.
        /// </summary>
        public static Action<string> Print = Console.WriteLine;

        /// <summary>
        /// Runs once a frame after the scripts' Update, coroutines and timers (tweens hook here).
        /// </summary>
        public static event Action Tick;

        public static bool QuitRequested { get; internal set; }

        public static int FrameCount { get; private set; }

        public static void RegisterScene(string name, Action build)
        {
            scenes[name] = build;
        }

        /// <summary>
        /// Points the engine at the folder that holds Assets/ and at the save folder, then builds
        /// the first scene; its scripts start on the first Step.
        /// </summary>
        public static void Boot(string root, string persistentDataPath, string firstScene)
        {
            Application.dataPath = Path.Combine(root, "Assets");
            Application.persistentDataPath = persistentDataPath;
            Directory.CreateDirectory(persistentDataPath);
            PlayerPrefs.Load();
            LoadScene(firstScene);
        }

        internal static void Log(string line)
        {
            Print(line);
        }

        internal static void Register(GameObject go)
        {
            objects.Add(go);
        }

        internal static List<GameObject> Objects()
        {
            return objects;
        }

        /// <summary>
        /// Turns an object the scene builder made into a prefab: an inactive template outside the
        /// scene that Instantiate copies.
        /// </summary>
        public static GameObject MakePrefab(GameObject go)
        {
            foreach (GameObject g in go.GetComponentsInChildren<Transform>().ConvertAll(t => t.gameObject))
            {
                g.isAsset = true;
                objects.Remove(g);
            }
            return go;
        }

        /// <summary>
        /// Every object with that name in the scene, inactive ones too (for the host's commands).
        /// </summary>
        public static List<GameObject> FindAll(string name)
        {
            return objects.FindAll(g => g.name == name && !g.destroyed);
        }

        public static void NextFrame(Action action)
        {
            timers.Add(new KeyValuePair<double, Action>(-(FrameCount + 1), action));
        }

        /// <summary>
        /// One frame: Start, Update, coroutines, Invoke timers, ticks, end-of-frame coroutines,
        /// destroys, then a pending scene load.
        /// </summary>
        public static void Step()
        {
            FrameCount++;
            Time.Advance();
            foreach (MonoBehaviour mb in Live())
            {
                if (!mb.started && mb.enabled && !mb.destroyed && mb.gameObject.activeInHierarchy)
                {
                    mb.started = true;
                    MethodInfo start = FindMethod(mb.GetType(), "Start", false, null);
                    if (start != null)
                    {
                        object result = Call(mb, start, new object[0]);
                        if (result is IEnumerator)
                        {
                            StartCoroutine(mb, (IEnumerator)result);
                        }
                    }
                }
            }
            // Only Start and Update are called in a frame. Unity also calls FixedUpdate and
            // LateUpdate every frame, and scripts never receive those from this loop.
            foreach (MonoBehaviour mb in Live())
            {
                if (mb.started && mb.enabled && !mb.destroyed && mb.gameObject.activeInHierarchy)
                {
                    MethodInfo update = FindMethod(mb.GetType(), "Update", false, null);
                    if (update != null)
                    {
                        Call(mb, update, new object[0]);
                    }
                }
            }
            RunCoroutines(false);
            RunTimers();
            if (Tick != null)
            {
                try
                {
                    Tick();
                }
                catch (Exception e)
                {
                    LogException(e);
                }
            }
            RunCoroutines(true);
            RunDestroys(false);
            Input.EndFrame();
            if (pendingScene != null)
            {
                string scene = pendingScene;
                pendingScene = null;
                LoadScene(scene);
            }
        }

        private static List<MonoBehaviour> Live()
        {
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            foreach (GameObject go in objects.ToArray())
            {
                if (go.destroyed || !go.activeInHierarchy)
                {
                    continue;
                }
                foreach (Component c in go.components)
                {
                    if (c is MonoBehaviour)
                    {
                        list.Add((MonoBehaviour)c);
                    }
                }
            }
            return list;
        }

        internal static void RequestScene(string name)
        {
            pendingScene = name;
        }

        private static void LoadScene(string name)
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (go.transform.parent == null && !go.transform.root.gameObject.persistent)
                {
                    DestroyNow(go);
                }
            }
            RunDestroys(true);
            Action build;
            if (!scenes.TryGetValue(name, out build))
            {
                Debug.LogError("Level '" + name + "' couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            Application.loadedLevelName = name;
            Log("scene: " + name);
            build();
        }

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            destroys.Add(new KeyValuePair<Object, double>(obj, Time.Now + delay));
        }

        private static void RunDestroys(bool all)
        {
            foreach (KeyValuePair<Object, double> d in destroys.ToArray())
            {
                if (all || d.Value <= Time.Now + 1e-6)
                {
                    destroys.Remove(d);
                    DestroyNow(d.Key);
                }
            }
        }

        private static void DestroyNow(Object obj)
        {
            if (obj.destroyed)
            {
                return;
            }
            GameObject go = obj as GameObject;
            Component c = obj as Component;
            if (go != null)
            {
                foreach (Transform child in go.transform.children.ToArray())
                {
                    DestroyNow(child.gameObject);
                }
                foreach (Component part in go.components.ToArray())
                {
                    DestroyComponent(part);
                }
                go.destroyed = true;
                go.transform.SetParentLocal(null);
                objects.Remove(go);
            }
            else if (c != null && !(c is Transform))
            {
                DestroyComponent(c);
                c.gameObject.components.Remove(c);
            }
            else
            {
                // A Transform lands here and is only flagged destroyed. Unity refuses to destroy a
                // Transform, logs an error and leaves it in place.
                obj.destroyed = true;
            }
        }

        private static void DestroyComponent(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null)
            {
                // OnDestroy runs for every script destroyed here, even one whose object never
                // became active, and no OnDisable comes before it. Unity calls OnDisable first and
                // calls OnDestroy only on objects that were once active.
                MethodInfo onDestroy = FindMethod(mb.GetType(), "OnDestroy", false, null);
                if (onDestroy != null)
                {
                    Call(mb, onDestroy, new object[0]);
                }
            }
            c.destroyed = true;
            coroutines.RemoveAll(r => r.owner == c);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine co = new Coroutine(owner, routine);
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine co in coroutines)
            {
                if (co.owner == owner)
                {
                    co.done = true;
                }
            }
        }

        internal static void AddInvoke(MonoBehaviour owner, string methodName, float delay)
        {
            timers.Add(new KeyValuePair<double, Action>(Time.Now + delay, delegate()
            {
                if (!Object.IsNull(owner))
                {
                    MethodInfo m = FindMethod(owner.GetType(), methodName, false, null);
                    if (m != null)
                    {
                        Call(owner, m, new object[0]);
                    }
                }
            }));
        }

        private static void RunTimers()
        {
            foreach (KeyValuePair<double, Action> t in timers.ToArray())
            {
                // A negative key is a frame number (NextFrame); a positive one a time in seconds.
                bool due = t.Key < 0 ? -t.Key <= FrameCount : t.Key <= Time.Now + 1e-6;
                if (due)
                {
                    timers.Remove(t);
                    try
                    {
                        t.Value();
                    }
                    catch (Exception e)
                    {
                        LogException(e);
                    }
                }
            }
        }

        private static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.done)
                {
                    continue;
                }
                if (Object.IsNull(co.owner) || !co.owner.gameObject.activeInHierarchy)
                {
                    co.done = true;
                    continue;
                }
                if ((co.waitingFor is WaitForEndOfFrame) != endOfFrame || !Ready(co))
                {
                    continue;
                }
                Advance(co);
            }
            coroutines.RemoveAll(c => c.done);
        }

        private static bool Ready(Coroutine co)
        {
            object w = co.waitingFor;
            if (w is WaitForSeconds)
            {
                return Time.Now + 1e-6 >= co.resumeTime;
            }
            if (w is AssetBundleCreateRequest)
            {
                return ((AssetBundleCreateRequest)w).isDone && FrameCount >= co.resumeFrame;
            }
            if (w is Coroutine)
            {
                return ((Coroutine)w).done;
            }
            return FrameCount >= co.resumeFrame;
        }

        private static void Advance(Coroutine co)
        {
            while (co.stack.Count > 0)
            {
                IEnumerator top = co.stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    LogException(e);
                    co.done = true;
                    return;
                }
                if (!more)
                {
                    co.stack.Pop();
                    continue;
                }
                object current = top.Current;
                if (current is IEnumerator)
                {
                    co.stack.Push((IEnumerator)current);
                    continue;
                }
                co.waitingFor = current;
                co.resumeFrame = FrameCount + 1;
                if (current is WaitForSeconds)
                {
                    co.resumeTime = Time.Now + ((WaitForSeconds)current).seconds;
                }
                else if (current is WaitForEndOfFrame)
                {
                    co.resumeFrame = FrameCount;
                }
                return;
            }
            co.done = true;
        }

        internal static MethodInfo FindMethod(Type type, string name, bool hasValue, object value)
        {
            string key = type.FullName + "." + name + (hasValue ? "/1" + (value == null ? "" : value.GetType().FullName) : "/0");
            MethodInfo found;
            if (methods.TryGetValue(key, out found))
            {
                return found;
            }
            MethodInfo noArgs = null;
            for (Type t = type; t != null && found == null; t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != name)
                    {
                        continue;
                    }
                    ParameterInfo[] ps = m.GetParameters();
                    if (ps.Length == 0 && noArgs == null)
                    {
                        noArgs = m;
                    }
                    else if (ps.Length == 1 && hasValue && (value == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(value)))
                    {
                        found = m;
                        break;
                    }
                }
            }
            found = found ?? noArgs;
            methods[key] = found;
            return found;
        }

        /// <summary>
        /// Calls a script method; as in Unity, an exception is logged and the frame goes on.
        /// </summary>
        internal static object Call(object target, MethodInfo m, object[] args)
        {
            try
            {
                return m.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                LogException(e.InnerException ?? e);
            }
            return null;
        }

        internal static void LogException(Exception e)
        {
            string where = string.Empty;
            if (e.TargetSite != null && e.TargetSite.DeclaringType != null)
            {
                where = " (at " + e.TargetSite.DeclaringType.Name + "." + e.TargetSite.Name + ")";
            }
            Log("Exception: " + e.GetType().Name + ": " + e.Message + where);
        }
    }

    public static class Time
    {
        private static double now;

        public static float deltaTime
        {
            // This is a fixed 1/60 s per frame, so timing is the same on every run. In Unity,
            // deltaTime is the measured length of the last frame and varies.
            get { return 1f / 60f; }
        }

        public static float time
        {
            get { return (float)now; }
        }

        internal static double Now
        {
            get { return now; }
        }

        internal static void Advance()
        {
            now += 1.0 / 60.0;
        }
    }
}
