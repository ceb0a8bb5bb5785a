// Stand-in for NGUI's UIWidget: a rectangle on a panel with a colour, size, depth and pivot. It
// keeps what is set and draws nothing; its panel and draw call are looked up as NGUI would.
using System;
using UnityEngine;

public class UIWidget : UIRect
{
    public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

    [SerializeField] protected Color mColor = Color.white;
    [SerializeField] protected Pivot mPivot = Pivot.Center;
    [SerializeField] protected int mWidth = 100;
    [SerializeField] protected int mHeight = 100;
    [SerializeField] protected int mDepth = 0;

    /// <summary>The panel this widget belongs to (the nearest UIPanel above it), found when it is enabled.</summary>
    [NonSerialized] public UIPanel panel;

    /// <summary>The draw call that would draw this widget, if it has a material or texture.</summary>
    [NonSerialized] public UIDrawCall drawCall;

    protected bool mChanged = true;

    public Color color
    {
        get { return mColor; }
        set
        {
            if (mColor == value) return;
            mColor = value;
            mChanged = true;
        }
    }

    public override float alpha
    {
        get { return mColor.a; }
        set
        {
            if (mColor.a == value) return;
            mColor.a = value;
            mChanged = true;
        }
    }

    public Pivot pivot
    {
        get { return mPivot; }
        set { mPivot = value; mChanged = true; }
    }

    public Vector2 pivotOffset { get { return NGUIMath.GetPivotOffset(mPivot); } }

    public virtual int minWidth { get { return 2; } }
    public virtual int minHeight { get { return 2; } }

    public int width
    {
        get { return mWidth; }
        set
        {
            int w = Mathf.Max(value, minWidth);
            if (mWidth == w) return;
            mWidth = w;
            mChanged = true;
        }
    }

    public int height
    {
        get { return mHeight; }
        set
        {
            int h = Mathf.Max(value, minHeight);
            if (mHeight == h) return;
            mHeight = h;
            mChanged = true;
        }
    }

    public int depth
    {
        get { return mDepth; }
        set { mDepth = value; mChanged = true; }
    }

    /// <summary>The sprite border (left, bottom, right, top); plain widgets have none.</summary>
    public virtual Vector4 border { get { return Vector4.zero; } set { } }

    public virtual Texture mainTexture { get { return null; } set { } }

    public virtual Material material { get { return null; } set { } }

    public virtual Shader shader { get { return null; } set { } }

    /// <summary>The widget's rectangle in its own space: (left, bottom, right, top).</summary>
    public Vector4 drawingDimensions
    {
        get
        {
            Vector2 po = pivotOffset;
            float x0 = -po.x * mWidth;
            float y0 = -po.y * mHeight;
            return new Vector4(x0, y0, x0 + mWidth, y0 + mHeight);
        }
    }

    /// <summary>Corners in local space: bottom-left, top-left, top-right, bottom-right.</summary>
    public Vector3[] localCorners
    {
        get
        {
            Vector4 d = drawingDimensions;
            return new Vector3[] { new Vector3(d.x, d.y), new Vector3(d.x, d.w), new Vector3(d.z, d.w), new Vector3(d.z, d.y) };
        }
    }

    public Vector3[] worldCorners
    {
        get
        {
            Vector3[] c = localCorners;
            Transform t = transform;
            for (int i = 0; i < 4; ++i) c[i] = t.TransformPoint(c[i]);
            return c;
        }
    }

    public void MarkAsChanged() { mChanged = true; }

    protected virtual void OnEnable()
    {
        CreatePanel();
    }

    protected virtual void OnDisable()
    {
        RemoveFromPanel();
    }

    protected virtual void OnDestroy()
    {
        RemoveFromPanel();
    }

    /// <summary>Finds the panel above this widget and the draw call it would be drawn by.</summary>
    public UIPanel CreatePanel()
    {
        if (panel == null) panel = UIPanel.Find(transform);
        RefreshDrawCall();
        return panel;
    }

    public void RemoveFromPanel()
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
