/*
 * Declares one parameterless void delegate type for completion callbacks.
 */
using UnityEngine;

public class UIEffect  {
    public delegate void ProcessComplete();
    
}
