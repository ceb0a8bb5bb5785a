using System;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine;

/// <summary>
/// One screen. GUIFrameMgr builds every frame once at start and registers its handlers then; each
/// activation instantiates the frame's prefab under "UI Root" as Root, and deactivation destroys
/// it. The view scripts on Root (the wrapper) are reached by name through CallWapperFunction.
/// </summary>
public class GUIFrame
{
    public int ID;
    public GameObject Root;
    public bool IsActive;
    public int CurrentTabIdx;

    public bool isModal;
    public bool haveShowAnimation;
    public bool needBlurScene;
    public bool bFadeBeforeActive;
    public bool needHelpBtn;
    public bool haveFXAfterShown;
    public ENeedResBarType needResBarType = ENeedResBarType.eNotNeed;

    public GUIFrame(int id)
    {
        ID = id;
    }

    internal virtual void RegisterHandlers(GUIMsgMgr mgr)
    {
    }

    internal virtual void UnRegisterHandlers(GUIMsgMgr mgr)
    {
    }

    /// <summary>
    /// Called after Root has been instantiated, so overrides may call the wrapper after
    /// base.Active().
    /// </summary>
    public virtual void Active()
    {
    }

    /// <summary>
    /// Destroys Root; overrides run their own teardown after base.DeActive().
    /// </summary>
    public virtual void DeActive()
    {
        if (Root != null)
        {
            UnityEngine.Object.Destroy(Root);
        }
        Root = null;
    }

    /// <summary>
    /// Called on the frame after Active, once the wrapper has started.
    /// </summary>
    public virtual void OnActivated()
    {
    }

    /// <summary>
    /// Calls the named method, public or not, on a script of Root. A null argument list calls a
    /// method without parameters (or passes null to a method with one). Returns the method's
    /// result, or null when the frame has no Root or no script has the method.
    /// </summary>
    public object CallWapperFunction(string funcName, params object[] args)
    {
        if (Root == null)
        {
            Logger.LogError(GetType().Name + "." + funcName + ": the frame has no view");
            return null;
        }
        int argCount = args == null ? 0 : args.Length;
        foreach (MonoBehaviour script in Root.GetComponents<MonoBehaviour>())
        {
            for (Type t = script.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != funcName)
                    {
                        continue;
                    }
                    ParameterInfo[] ps = m.GetParameters();
                    if (ps.Length == argCount || (args == null && ps.Length == 1))
                    {
                        try
                        {
                            return m.Invoke(script, ConvertArgs(ps, args));
                        }
                        catch (TargetInvocationException e)
                        {
                            ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                        }
                    }
                }
            }
        }
        Logger.LogError(GetType().Name + ": the view has no method " + funcName);
        return null;
    }

    static object[] ConvertArgs(ParameterInfo[] ps, object[] args)
    {
        object[] result = new object[ps.Length];
        for (int i = 0; i < ps.Length; i++)
        {
            object a = args == null ? null : args[i];
            Type pt = ps[i].ParameterType;
            if (a != null && !pt.IsInstanceOfType(a))
            {
                a = pt.IsEnum ? Enum.ToObject(pt, a) : Convert.ChangeType(a, pt);
            }
            result[i] = a;
        }
        return result;
    }
}
