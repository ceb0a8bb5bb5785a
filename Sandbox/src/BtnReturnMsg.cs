/*
 * GUI message type for the return button, carrying only the name given to its base.
 */
using UnityEngine;

public class BtnReturnMsg : GUIMsg 
{
    public BtnReturnMsg(string name)
        : base(name)
    {

    }
}
