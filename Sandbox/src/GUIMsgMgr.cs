using System.Collections.Generic;

/// <summary>
/// Multicasts GUI messages: every handler registered under a message's hash receives it, in the
/// order of registration. A handler is registered once; unregistering removes it by delegate
/// equality, so a new delegate of the same method removes the registered one.
/// </summary>
public class GUIMsgMgr
{
    public delegate void GUIMsgHandler(GUIMsg msg);

    Dictionary<int, List<GUIMsgHandler>> handlers = new Dictionary<int, List<GUIMsgHandler>>();

    public void RegisterHandler(int msgId, GUIMsgHandler handler)
    {
        List<GUIMsgHandler> list;
        if (!handlers.TryGetValue(msgId, out list))
        {
            list = new List<GUIMsgHandler>();
            handlers[msgId] = list;
        }
        if (!list.Contains(handler))
        {
            list.Add(handler);
        }
    }

    public void UnRegisterHandler(int msgId, GUIMsgHandler handler)
    {
        List<GUIMsgHandler> list;
        if (handlers.TryGetValue(msgId, out list))
        {
            list.Remove(handler);
        }
    }

    public void SendMsg(GUIMsg msg)
    {
        List<GUIMsgHandler> list;
        if (!handlers.TryGetValue(SysUtil.StringToHash(msg.name), out list))
        {
            Logger.Log("GUIMsg " + msg.name + " has no handler");
            return;
        }
        // A handler may register or unregister others while the message is delivered.
        foreach (GUIMsgHandler handler in list.ToArray())
        {
            handler(msg);
        }
    }

    public void Clear()
    {
        handlers.Clear();
    }
}
