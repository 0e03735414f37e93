// Stand-in for the Unity engine (UnityEngine): Object with Unity's null rules, Instantiate, Destroy
// and DontDestroyOnLoad.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    public class Object
    {
        private string objectName = string.Empty;
        internal bool destroyed;

        public virtual string name
        {
            get { return objectName; }
            set { objectName = value; }
        }

        // A destroyed object compares equal to null and is false in a condition, as in Unity.
        internal static bool IsNull(Object o)
        {
            return ReferenceEquals(o, null) || o.destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a);
            bool bn = IsNull(b);
            if (an || bn)
            {
                return an && bn;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return !IsNull(o);
        }

        public override bool Equals(object other)
        {
            return (other == null || other is Object) && this == (Object)other;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override string ToString()
        {
            return name + " (" + GetType().Name + ")";
        }

        /// <summary>
        /// Copies an object: a GameObject (or a component's GameObject) with its whole tree, or a
        /// texture. References between parts of the tree point at the copies.
        /// </summary>
        public static Object Instantiate(Object original)
        {
            if (IsNull(original))
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            if (original is GameObject)
            {
                return CloneTree((GameObject)original, null);
            }
            if (original is Component)
            {
                Dictionary<Object, Object> map = new Dictionary<Object, Object>();
                CloneTree(((Component)original).gameObject, map);
                return map[original];
            }
            if (original is Texture2D)
            {
                return ((Texture2D)original).Copy();
            }
            // Any other kind of object, such as a ScriptableObject or a Material, throws here,
            // while Unity can instantiate those too.
            throw new NotSupportedException("Instantiate of " + original.GetType().Name);
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Instantiate((Object)original);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            Object copy = Instantiate(original);
            Transform t = copy is GameObject ? ((GameObject)copy).transform : ((Component)copy).transform;
            t.position = position;
            t.rotation = rotation;
            return copy;
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)Instantiate((Object)original, position, rotation);
        }

        public static void Destroy(Object obj)
        {
            Destroy(obj, 0f);
        }

        /// <summary>
        /// Takes effect at the end of the frame, or after t seconds.
        /// </summary>
        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj))
            {
                return;
            }
            Player.ScheduleDestroy(obj, t);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            if (IsNull(target))
            {
                return;
            }
            GameObject go = target is Component ? ((Component)target).gameObject : target as GameObject;
            if (go != null)
            {
                go.transform.root.gameObject.persistent = true;
            }
        }

        internal static GameObject CloneTree(GameObject original, Dictionary<Object, Object> map)
        {
            if (map == null)
            {
                map = new Dictionary<Object, Object>();
            }
            List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
            GameObject copy = CloneNode(original, null, map, pairs);
            copy.name = original.name + "(Clone)";
            foreach (KeyValuePair<Component, Component> pair in pairs)
            {
                pair.Value.CopyFrom(pair.Key, delegate(object v) { return MapValue(v, map); });
            }
            return copy;
        }

        private static GameObject CloneNode(GameObject src, Transform parent, Dictionary<Object, Object> map,
            List<KeyValuePair<Component, Component>> pairs)
        {
            GameObject go = new GameObject(src.name);
            go.tag = src.tag;
            go.SetActive(src.activeSelf);
            Transform t = go.transform;
            if (parent != null)
            {
                t.SetParentLocal(parent);
            }
            t.localPosition = src.transform.localPosition;
            t.localRotation = src.transform.localRotation;
            t.localScale = src.transform.localScale;
            map[src] = go;
            map[src.transform] = t;
            foreach (Component c in src.components)
            {
                if (c is Transform)
                {
                    continue;
                }
                Component nc = go.AddComponent(c.GetType());
                map[c] = nc;
                pairs.Add(new KeyValuePair<Component, Component>(c, nc));
            }
            foreach (Transform child in src.transform.children)
            {
                CloneNode(child.gameObject, t, map, pairs);
            }
            return go;
        }

        private static object MapValue(object v, Dictionary<Object, Object> map)
        {
            Object o = v as Object;
            if (!ReferenceEquals(o, null))
            {
                Object mapped;
                return map.TryGetValue(o, out mapped) ? mapped : v;
            }
            Array array = v as Array;
            if (array != null)
            {
                Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    copy.SetValue(MapValue(array.GetValue(i), map), i);
                }
                return copy;
            }
            IList list = v as IList;
            if (list != null && v.GetType().IsGenericType)
            {
                IList copy = (IList)Activator.CreateInstance(v.GetType());
                foreach (object item in list)
                {
                    copy.Add(MapValue(item, map));
                }
                return copy;
            }
            return v;
        }

        /// <summary>
        /// Copies the serialized fields (public, or marked SerializeField) declared below the
        /// engine's base classes, as Unity does when it copies a component.
        /// </summary>
        internal static void CopySerializedFields(Component from, Component to, Type stopAt, Func<object, object> map)
        {
            for (Type t = from.GetType(); t != null && t != stopAt; t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false))
                    {
                        continue;
                    }
                    if (f.IsInitOnly || typeof(Delegate).IsAssignableFrom(f.FieldType))
                    {
                        continue;
                    }
                    // Each public or SerializeField value is copied as it is. Only Object
                    // references, arrays and generic lists are remapped, so a plain class instance
                    // or a Dictionary ends up shared by both components. Unity deep-copies
                    // serializable class instances and leaves fields it cannot serialize at their
                    // initial values in the copy.
                    f.SetValue(to, map(f.GetValue(from)));
                }
            }
        }
    }
}
