using UnityEngine;

/// <summary>
/// Base of the view scripts that sit on a frame's prefab root; the frame reaches their methods by
/// name through GUIFrame.CallWapperFunction.
/// </summary>
public class GUIFrameWrapper : MonoBehaviour
{
}
