// Stand-in for NGUI's EventDelegate: a call that a button, toggle, tween or input fires. It is
// either a C# callback, or a target MonoBehaviour and the name of one of its methods (public or
// not), which is how a prefab description wires a button to a script. A method whose parameters
// all have default values is called with those values.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

[Serializable]
public class EventDelegate
{
    public delegate void Callback();

    /// <summary>The script whose method is called (set by a prefab description, or taken from a callback).</summary>
    public MonoBehaviour target;

    /// <summary>The name of the method called on target; it takes no arguments.</summary>
    public string methodName;

    [NonSerialized] Callback mCachedCallback;

    public EventDelegate() { }

    public EventDelegate(Callback call) { Set(call); }

    public bool isValid
    {
        get { return mCachedCallback != null || (target != null && !string.IsNullOrEmpty(methodName)); }
    }

    void Set(Callback call)
    {
        mCachedCallback = call;
        if (call == null) return;
        target = call.Target as MonoBehaviour;
        methodName = call.Method.Name;
    }

    /// <summary>Calls the callback, or the target's method by name. Returns whether anything was called.</summary>
    public bool Execute()
    {
        if (mCachedCallback != null)
        {
            mCachedCallback();
            return true;
        }
        if (target == null || string.IsNullOrEmpty(methodName)) return false;
        MethodInfo m = FindMethod(target.GetType(), methodName);
        if (m == null)
        {
            Debug.LogError("EventDelegate: " + target.GetType().Name + " has no method " + methodName + "()");
            return false;
        }
        try
        {
            object[] args = Array.ConvertAll(m.GetParameters(), p => p.DefaultValue);
            object r = m.Invoke(target, args.Length == 0 ? null : args);
            System.Collections.IEnumerator e = r as System.Collections.IEnumerator;
            if (e != null) target.StartCoroutine(e);
        }
        catch (TargetInvocationException ex)
        {
            System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(ex.InnerException ?? ex).Throw();
        }
        return true;
    }

    static MethodInfo FindMethod(Type type, string name)
    {
        for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
        {
            MethodInfo m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
            if (m != null) return m;
            foreach (MethodInfo o in t.GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                if (o.Name == name && Array.TrueForAll(o.GetParameters(), p => p.IsOptional)) return o;
        }
        return null;
    }

    bool Same(Callback call)
    {
        if (call == null) return false;
        if (mCachedCallback != null) return mCachedCallback.Equals(call);
        return ReferenceEquals(target, call.Target) && methodName == call.Method.Name;
    }

    /// <summary>Runs every delegate of the list in order; a script's exception is reported and the rest still run.</summary>
    public static void Execute(List<EventDelegate> list)
    {
        if (list == null) return;
        for (int i = 0; i < list.Count; )
        {
            EventDelegate del = list[i];
            if (del != null)
            {
                try { del.Execute(); }
                catch (Exception ex) { EngineHost.Report(ex); }
                if (i >= list.Count) break;
                if (list[i] != del) continue;
            }
            ++i;
        }
    }

    public static bool IsValid(List<EventDelegate> list)
    {
        if (list == null) return false;
        foreach (EventDelegate del in list)
            if (del != null && del.isValid) return true;
        return false;
    }

    /// <summary>Replaces the list's contents with the callback.</summary>
    public static EventDelegate Set(List<EventDelegate> list, Callback callback)
    {
        if (list == null) return null;
        EventDelegate del = new EventDelegate(callback);
        list.Clear();
        list.Add(del);
        return del;
    }

    /// <summary>Adds the callback unless the list already holds it.</summary>
    public static EventDelegate Add(List<EventDelegate> list, Callback callback)
    {
        if (list == null) return null;
        foreach (EventDelegate d in list)
            if (d != null && d.Same(callback)) return d;
        EventDelegate del = new EventDelegate(callback);
        list.Add(del);
        return del;
    }

    /// <summary>Adds the delegate unless the list already holds it or one calling the same method of the same target.</summary>
    public static void Add(List<EventDelegate> list, EventDelegate ev)
    {
        if (list == null || ev == null) return;
        if (list.Contains(ev)) return;
        foreach (EventDelegate d in list)
            if (d != null && d.mCachedCallback == null && ev.mCachedCallback == null && ReferenceEquals(d.target, ev.target) && d.methodName == ev.methodName) return;
        list.Add(ev);
    }
}
