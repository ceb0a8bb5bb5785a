using UnityEngine;

/// <summary>
/// Small helpers for game objects.
/// </summary>
public static class CommonFunc
{
    /// <summary>
    /// The object's component of that type, added if it has none.
    /// </summary>
    public static T AddSingleComponent<T>(GameObject go) where T : Component
    {
        T comp = go.GetComponent<T>();
        return comp != null ? comp : go.AddComponent<T>();
    }
}
