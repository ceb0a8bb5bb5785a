// Stand-in for NGUI's UIRoot: the top of the UI tree and the height, in UI units, that the screen
// is taken to be (manualHeight).
using System.Collections.Generic;
using UnityEngine;

public class UIRoot : MonoBehaviour
{
    public static List<UIRoot> list = new List<UIRoot>();

    /// <summary>The screen's height in UI units, whatever its size in pixels (NGUI's constrained scaling, as the game's code takes it).</summary>
    public int manualHeight = 720;

    public int activeHeight { get { return manualHeight; } }

    /// <summary>The root above the transform, or the first root of the scene.</summary>
    public static UIRoot Find(Transform trans)
    {
        UIRoot root = NGUITools.FindInParents<UIRoot>(trans);
        if (root != null) return root;
        foreach (UIRoot r in list)
            if (r != null) return r;
        return null;
    }

    void OnEnable()
    {
        if (!list.Contains(this)) list.Add(this);
    }

    void OnDisable()
    {
        list.Remove(this);
    }
}
