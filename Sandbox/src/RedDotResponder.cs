/*
 * Forwards a click to the linked RedDotItem's OnRead, and does nothing when no dot is assigned.
 */
using UnityEngine;

public class RedDotResponder : MonoBehaviour
{
    public RedDotItem dot;

    void OnClick()
    {
        if (dot != null)
        {
            dot.OnRead();
        }
    }
}
