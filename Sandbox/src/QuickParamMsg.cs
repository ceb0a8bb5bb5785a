/*
 * Named GUI message with one slot per basic type. Senders fill only what the receiving handler
 * reads, as with _int holding an ID.
 */
using UnityEngine;

public class QuickParamMsg : GUIMsg
{
    public int _int
    {
        get;
        set;
    }

    public long _long
    {
        get;
        set;
    }

    public float _float
    {
        get;
        set;
    }

    public string _string
    {
        get;
        set;
    }

    public bool _bool
    {
        get;
        set;
    }

    public QuickParamMsg(string name)
        : base(name)
    {
 
    }
}
