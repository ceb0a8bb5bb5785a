using UnityEngine;

/// <summary>
/// Keeps the object and everything below it on layerId, also what is added later.
/// </summary>
public class KeepLayer : MonoBehaviour
{
    public int layerId;

    void LateUpdate()
    {
        NGUITools.SetLayer(gameObject, layerId);
    }
}
