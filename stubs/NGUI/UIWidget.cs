// Stand-in for NGUI's UIWidget: a rectangle, centred on its object, on a panel with a colour,
// size and depth. It keeps what is set and draws nothing; its panel and draw call are looked up as
// NGUI would.
using System;
using UnityEngine;

public class UIWidget : UIRect
{
    public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

    [SerializeField] protected int mWidth = 100;
    [SerializeField] protected int mHeight = 100;

    public Color color = Color.white;
    public int depth = 0;

    /// <summary>The panel this widget belongs to (the nearest UIPanel above it), found when it is enabled.</summary>
    [NonSerialized] public UIPanel panel;

    /// <summary>The draw call that would draw this widget, if it has a material or texture.</summary>
    [NonSerialized] public UIDrawCall drawCall;

    public override float alpha
    {
        get { return color.a; }
        set { color.a = value; }
    }

    /// <summary>At least 2, as in NGUI.</summary>
    public int width
    {
        get { return mWidth; }
        set { mWidth = Mathf.Max(value, 2); }
    }

    public int height
    {
        get { return mHeight; }
        set { mHeight = Mathf.Max(value, 2); }
    }

    /// <summary>The sprite border (left, bottom, right, top); plain widgets have none.</summary>
    public virtual Vector4 border { get { return Vector4.zero; } }

    public virtual Texture mainTexture { get { return null; } set { } }

    public virtual Material material { get { return null; } set { } }

    public virtual Shader shader { get { return null; } }

    /// <summary>Corners in world space: bottom-left, top-left, top-right, bottom-right.</summary>
    public Vector3[] worldCorners
    {
        get
        {
            float x = mWidth * 0.5f;
            float y = mHeight * 0.5f;
            Transform t = transform;
            return new Vector3[] { t.TransformPoint(new Vector3(-x, -y)), t.TransformPoint(new Vector3(-x, y)), t.TransformPoint(new Vector3(x, y)), t.TransformPoint(new Vector3(x, -y)) };
        }
    }

    protected virtual void OnEnable()
    {
        if (panel == null) panel = NGUITools.FindInParents<UIPanel>(transform);
        RefreshDrawCall();
    }

    protected virtual void OnDisable()
    {
        RemoveFromPanel();
    }

    protected virtual void OnDestroy()
    {
        RemoveFromPanel();
    }

    void RemoveFromPanel()
    {
        if (drawCall != null) drawCall.Remove(this);
        drawCall = null;
        panel = null;
    }

    /// <summary>Called when the widget's material or texture changes.</summary>
    protected void RefreshDrawCall()
    {
        UIDrawCall dc = null;
        if (panel != null && isActiveAndEnabled) dc = panel.GetDrawCall(this);
        if (dc == drawCall) return;
        if (drawCall != null) drawCall.Remove(this);
        drawCall = dc;
    }
}
