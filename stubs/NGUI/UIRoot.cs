// Stand-in for NGUI's UIRoot: the top of the UI tree and the height, in UI units, that the screen
// is taken to be.
using System.Collections.Generic;
using UnityEngine;

public class UIRoot : MonoBehaviour
{
    public enum Scaling { Flexible, Constrained, ConstrainedOnMobiles }

    public static List<UIRoot> list = new List<UIRoot>();

    public Scaling scalingStyle = Scaling.Flexible;
    public int manualWidth = 1280;
    public int manualHeight = 720;
    public int minimumHeight = 320;
    public int maximumHeight = 1536;
    public bool fitWidth = false;
    public bool fitHeight = true;

    /// <summary>The screen's height in UI units.</summary>
    public int activeHeight
    {
        get
        {
            if (scalingStyle == Scaling.Flexible) return Mathf.Clamp(Screen.height, minimumHeight, maximumHeight);
            if (fitWidth && !fitHeight && Screen.width > 0) return Mathf.RoundToInt((float)manualWidth * Screen.height / Screen.width);
            return manualHeight;
        }
    }

    /// <summary>The root above the transform, or the first root of the scene.</summary>
    public static UIRoot Find(Transform trans)
    {
        for (Transform t = trans; t != null; t = t.parent)
        {
            UIRoot r = t.GetComponent<UIRoot>();
            if (r != null) return r;
        }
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
