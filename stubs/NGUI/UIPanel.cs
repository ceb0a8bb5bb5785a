// Stand-in for NGUI's UIPanel: a depth, an alpha and a clipping region (baseClipRegion moved by
// clipOffset) under which widgets sit. It keeps the draw calls its widgets would use; nothing is
// drawn.
using System.Collections.Generic;
using UnityEngine;

public class UIPanel : UIRect
{
    [SerializeField] float mAlpha = 1f;

    public int depth = 0;
    public UIDrawCall.Clipping clipping = UIDrawCall.Clipping.None;

    /// <summary>Centre (x, y) and size (z, w) of the clipped area in the panel's space, before clipOffset.</summary>
    public Vector4 baseClipRegion = new Vector4(0f, 0f, 300f, 200f);

    public Vector2 clipOffset = Vector2.zero;

    readonly List<UIDrawCall> drawCalls = new List<UIDrawCall>();

    public override float alpha
    {
        get { return mAlpha; }
        set { mAlpha = Mathf.Clamp01(value); }
    }

    /// <summary>The visible area in the panel's space: centre moved by clipOffset, and the view size.</summary>
    public Vector4 finalClipRegion
    {
        get
        {
            Vector2 size = GetViewSize();
            if (clipping != UIDrawCall.Clipping.None)
                return new Vector4(baseClipRegion.x + clipOffset.x, baseClipRegion.y + clipOffset.y, size.x, size.y);
            return new Vector4(0f, 0f, size.x, size.y);
        }
    }

    public float width { get { return GetViewSize().x; } }

    /// <summary>The clipped size, or the screen's size in UI units when the panel does not clip.</summary>
    public Vector2 GetViewSize()
    {
        if (clipping != UIDrawCall.Clipping.None) return new Vector2(baseClipRegion.z, baseClipRegion.w);
        UIRoot root = UIRoot.Find(transform);
        float h = root != null ? root.activeHeight : Screen.height;
        float w = Screen.height == 0 ? h : h * Screen.width / Screen.height;
        return new Vector2(w, h);
    }

    /// <summary>
    /// Scrolls the panel back to its start: the offset of the clip region becomes (0, offsetY) and
    /// the panel's position moves by the same amount the other way, so its content returns with it.
    /// </summary>
    public void ResetClipOffset(float offsetY = 0f)
    {
        Vector2 target = new Vector2(0f, offsetY);
        Vector2 delta = clipOffset - target;
        Transform t = transform;
        t.localPosition = t.localPosition + new Vector3(delta.x, delta.y, 0f);
        clipOffset = target;
    }

    /// <summary>How far the rectangle (min, max), in the panel's space, must move to sit inside the visible area.</summary>
    public Vector3 CalculateConstrainOffset(Vector2 min, Vector2 max)
    {
        Vector4 cr = finalClipRegion;
        float hx = cr.z * 0.5f;
        float hy = cr.w * 0.5f;
        Vector2 minArea = new Vector2(cr.x - hx, cr.y - hy);
        Vector2 maxArea = new Vector2(cr.x + hx, cr.y + hy);
        return NGUIMath.ConstrainRect(min, max, minArea, maxArea);
    }

    public UIDrawCall FindExistingDrawCall(UIWidget w)
    {
        foreach (UIDrawCall dc in drawCalls)
            if (dc.Contains(w)) return dc;
        return null;
    }

    /// <summary>The draw call for the widget's material and texture, made on first use.</summary>
    internal UIDrawCall GetDrawCall(UIWidget w)
    {
        Material mat = w.material;
        Texture tex = w.mainTexture;
        if (mat == null && tex == null) return null;
        Shader sh = w.shader;
        UIDrawCall dc = null;
        foreach (UIDrawCall d in drawCalls)
            if (d.baseMaterial == mat && d.mainTexture == tex && (mat != null || d.shader == sh)) { dc = d; break; }
        if (dc == null)
        {
            dc = new UIDrawCall(mat, tex, sh);
            drawCalls.Add(dc);
        }
        dc.Add(w);
        return dc;
    }
}
