// Stand-in for the Unity engine (UnityEngine): GameObject, Component, Behaviour and MonoBehaviour.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        private readonly Transform ownTransform;
        private bool active = true;
        private string ownTag = "Untagged";
        internal bool persistent;
        internal bool isAsset;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name)
        {
            this.name = name;
            ownTransform = new Transform();
            Attach(ownTransform);
            Player.Register(this);
        }

        public Transform transform
        {
            get { return ownTransform; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public string tag
        {
            get { return ownTag; }
            set { ownTag = value; }
        }

        public bool activeSelf
        {
            get { return active; }
        }

        public bool activeInHierarchy
        {
            get
            {
                Transform p = ownTransform.parent;
                return active && !isAsset && (p == null || p.gameObject.activeInHierarchy);
            }
        }

        public void SetActive(bool value)
        {
            // Only sets the flag: unlike Unity, no OnEnable or OnDisable is sent to the object's
            // scripts.
            active = value;
        }

        private void Attach(Component c)
        {
            c.owner = this;
            components.Add(c);
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (c is T && !c.destroyed)
                {
                    return (T)(object)c;
                }
            }
            return default(T);
        }

        internal List<T> GetComponentsInChildren<T>() where T : Component
        {
            List<T> found = new List<T>();
            T own = GetComponent<T>();
            if (own != null)
            {
                found.Add(own);
            }
            foreach (Transform child in ownTransform.children)
            {
                found.AddRange(child.gameObject.GetComponentsInChildren<T>());
            }
            return found;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            return c;
        }

        public void SendMessage(string methodName)
        {
            Send(methodName, false, null);
        }

        public void SendMessage(string methodName, object value)
        {
            Send(methodName, true, value);
        }

        /// <summary>
        /// Calls the method of that name, private too, on each script of the object. With no
        /// receiver, or on an inactive object, it logs an error as Unity does.
        /// </summary>
        private void Send(string methodName, bool hasValue, object value)
        {
            bool received = false;
            if (activeInHierarchy)
            {
                foreach (Component c in components.ToArray())
                {
                    MonoBehaviour mb = c as MonoBehaviour;
                    if (mb == null)
                    {
                        continue;
                    }
                    MethodInfo m = Player.FindMethod(mb.GetType(), methodName, hasValue, value);
                    if (m == null)
                    {
                        continue;
                    }
                    received = true;
                    object[] args = m.GetParameters().Length == 1 ? new object[] { value } : new object[0];
                    Player.Call(mb, m, args);
                }
            }
            if (!received)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver! (" + name + ")");
            }
        }

        /// <summary>
        /// Compares whole names only; Unity also takes a slash-separated path through the
        /// hierarchy, which matches nothing here.
        /// </summary>
        public static GameObject Find(string name)
        {
            foreach (GameObject go in Player.Objects())
            {
                if (go.name == name && go.activeInHierarchy)
                {
                    return go;
                }
            }
            return null;
        }

        /// <summary>
        /// A tag that is not defined gives null in this stub, unlike Unity, which throws for a tag
        /// missing from the project's tag list.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag)
        {
            foreach (GameObject go in Player.Objects())
            {
                if (go.tag == tag && go.activeInHierarchy)
                {
                    return go;
                }
            }
            return null;
        }
    }

    public class Component : Object
    {
        internal GameObject owner;

        public GameObject gameObject
        {
            get { return owner; }
        }

        public Transform transform
        {
            get { return owner.transform; }
        }

        public override string name
        {
            get { return owner.name; }
            set { owner.name = value; }
        }

        public string tag
        {
            get { return owner.tag; }
        }

        public T GetComponent<T>()
        {
            return owner.GetComponent<T>();
        }

        /// <summary>
        /// Called on a new copy made by Instantiate; map turns references into the copied tree
        /// into references to the copies.
        /// </summary>
        internal virtual void CopyFrom(Component source, Func<object, object> map)
        {
            CopySerializedFields(source, this, typeof(MonoBehaviour), map);
        }
    }

    public class Behaviour : Component
    {
        [SerializeField]
        private bool isEnabled = true;

        public bool enabled
        {
            get { return isEnabled; }
            set { isEnabled = value; }
        }

        internal override void CopyFrom(Component source, Func<object, object> map)
        {
            enabled = ((Behaviour)source).enabled;
            base.CopyFrom(source, map);
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Player.StartCoroutine(this, routine);
        }

        public void StopAllCoroutines()
        {
            Player.StopCoroutines(this);
        }

        public void Invoke(string methodName, float time)
        {
            Player.AddInvoke(this, methodName, time);
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        internal object waitingFor;
        internal int resumeFrame;
        internal double resumeTime;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            stack.Push(routine);
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class AddComponentMenu : Attribute
    {
        /// <summary>
        /// The menu name is dropped; in Unity it only places the script in the editor's Add
        /// Component menu, so play is unaffected.
        /// </summary>
        public AddComponentMenu(string menuName)
        {
        }
    }
}
