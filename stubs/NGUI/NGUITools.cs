// Stand-in for NGUI's NGUITools: adding children, active checks, layers, finding a component above
// an object, the UI root, and this project's addition GetLocalPositionRelavtiveToPanel.
using UnityEngine;

public static class NGUITools
{
    /// <summary>Instantiates the prefab under the parent, at the parent's origin, on the parent's layer.</summary>
    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        GameObject go = parent != null
            ? Object.Instantiate(prefab, parent.transform, false)
            : Object.Instantiate(prefab);
        if (go != null && parent != null)
        {
            Transform t = go.transform;
            t.localPosition = Vector3.zero;
            t.localRotation = Quaternion.identity;
            t.localScale = Vector3.one;
            go.layer = parent.layer;
        }
        return go;
    }

    public static bool GetActive(Behaviour mb)
    {
        return mb != null && mb.enabled && mb.gameObject.activeInHierarchy;
    }

    public static bool GetActive(GameObject go)
    {
        return go != null && go.activeInHierarchy;
    }

    /// <summary>Puts the object and everything below it on the layer.</summary>
    public static void SetLayer(GameObject go, int layer)
    {
        go.layer = layer;
        Transform t = go.transform;
        for (int i = 0, imax = t.childCount; i < imax; ++i) SetLayer(t.GetChild(i).gameObject, layer);
    }

    /// <summary>The T on the object or on the nearest object above it.</summary>
    public static T FindInParents<T>(this GameObject go) where T : Component
    {
        if (go == null) return null;
        return FindInParents<T>(go.transform);
    }

    public static T FindInParents<T>(Transform trans) where T : Component
    {
        for (Transform t = trans; t != null; t = t.parent)
        {
            T comp = t.GetComponent<T>();
            if (comp != null) return comp;
        }
        return null;
    }

    /// <summary>The transform of the scene's UI root.</summary>
    public static Transform GetRoot()
    {
        UIRoot root = UIRoot.Find(null);
        if (root != null) return root.transform;
        GameObject go = GameObject.Find("UI Root");
        return go != null ? go.transform : null;
    }

    /// <summary>
    /// This project's addition: where the widget's origin lies in the space of the topmost panel
    /// above it (the UI root's panel), which is the space of objects placed directly under the root.
    /// </summary>
    public static Vector3 GetLocalPositionRelavtiveToPanel(UIWidget widget)
    {
        Transform space = null;
        for (Transform t = widget.transform; t != null; t = t.parent)
            if (t.GetComponent<UIPanel>() != null) space = t;
        if (space == null)
        {
            UIRoot root = UIRoot.Find(widget.transform);
            space = root != null ? root.transform : widget.transform.root;
        }
        return space.InverseTransformPoint(widget.transform.position);
    }
}
