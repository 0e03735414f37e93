// Stand-in for the Messenger (a global event hub): listeners by event name, broadcasts with zero to
// two arguments. Each broadcast is logged; a listener whose object was destroyed is dropped, and a
// broadcast that nobody hears is harmless.
using System;
using System.Collections.Generic;

public delegate void Callback();
public delegate void Callback<T>(T arg1);
public delegate void Callback<T, U>(T arg1, U arg2);

public static class Messenger
{
    private static readonly Dictionary<string, List<Delegate>> listeners = new Dictionary<string, List<Delegate>>();

    private static void Add(string eventType, Delegate handler)
    {
        List<Delegate> list;
        if (!listeners.TryGetValue(eventType, out list))
        {
            list = new List<Delegate>();
            listeners[eventType] = list;
        }
        list.Add(handler);
    }

    public static void AddListener(string eventType, Callback handler)
    {
        Add(eventType, handler);
    }

    public static void AddListener<T>(string eventType, Callback<T> handler)
    {
        Add(eventType, handler);
    }

    public static void AddListener<T, U>(string eventType, Callback<T, U> handler)
    {
        Add(eventType, handler);
    }

    /// <summary>
    /// The live listeners of that event and delegate type.
    /// </summary>
    private static List<D> Listeners<D>(string eventType, string args) where D : class
    {
        List<D> found = new List<D>();
        List<Delegate> list;
        if (listeners.TryGetValue(eventType, out list))
        {
            list.RemoveAll(d => d.Target is UnityEngine.Object && (UnityEngine.Object)d.Target == null);
            foreach (Delegate d in list)
            {
                if (d is D)
                {
                    found.Add(d as D);
                }
            }
        }
        UnityEngine.Player.Print("broadcast: " + eventType + "(" + args + ")" + (found.Count == 0 ? " no listener" : string.Empty));
        return found;
    }

    public static void Broadcast(string eventType)
    {
        foreach (Callback c in Listeners<Callback>(eventType, string.Empty))
        {
            c();
        }
    }

    public static void Broadcast<T>(string eventType, T arg1)
    {
        foreach (Callback<T> c in Listeners<Callback<T>>(eventType, Convert.ToString(arg1)))
        {
            c(arg1);
        }
    }

    public static void Broadcast<T, U>(string eventType, T arg1, U arg2)
    {
        foreach (Callback<T, U> c in Listeners<Callback<T, U>>(eventType, arg1 + ", " + arg2))
        {
            c(arg1, arg2);
        }
    }
}
