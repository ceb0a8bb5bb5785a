// Stand-in for NGUI's UIScrollView: moves its panel's content (the panel's transform, with the
// clip offset moved the other way so the visible window stays put), keeps the content inside the
// panel's clip region, and turns drags and the scroll wheel into moves. Moves are instant: there
// is no momentum or spring.
using UnityEngine;

[RequireComponent(typeof(UIPanel))]
public class UIScrollView : MonoBehaviour
{
    public enum Movement { Horizontal, Vertical, Unrestricted }
    public enum DragEffect { None, Momentum, MomentumAndSpring }

    public Movement movement = Movement.Horizontal;
    public DragEffect dragEffect = DragEffect.MomentumAndSpring;
    public bool restrictWithinPanel = true;
    public float scrollWheelFactor = 0.25f;
    public float momentumAmount = 35f;
    public UIProgressBar horizontalScrollBar;
    public UIProgressBar verticalScrollBar;

    protected Transform mTrans;
    protected UIPanel mPanel;

    public UIPanel panel { get { return mPanel; } }

    /// <summary>The box around the content's widgets, in the panel's space.</summary>
    public virtual Bounds bounds { get { return NGUIMath.CalculateRelativeWidgetBounds(mTrans, mTrans); } }

    public bool canMoveHorizontally { get { return movement != Movement.Vertical; } }

    public bool canMoveVertically { get { return movement != Movement.Horizontal; } }

    void Awake()
    {
        mTrans = transform;
        mPanel = GetComponent<UIPanel>();
        if (mPanel.clipping == UIDrawCall.Clipping.None) mPanel.clipping = UIDrawCall.Clipping.ConstrainButDontClip;
    }

    protected virtual void Start()
    {
        UpdateScrollbars(true);
    }

    /// <summary>Moves the content back inside the clip region; returns whether it had to move.</summary>
    public bool RestrictWithinBounds(bool instant, bool horizontal, bool vertical)
    {
        if (mPanel == null) return false;
        Bounds b = bounds;
        Vector3 constraint = mPanel.CalculateConstrainOffset(b.min, b.max);
        if (!horizontal) constraint.x = 0f;
        if (!vertical) constraint.y = 0f;
        if (constraint.sqrMagnitude > 0.1f)
        {
            MoveRelative(constraint);
            return true;
        }
        return false;
    }

    /// <summary>Shows the content from its start, the top-left corner.</summary>
    public void ResetPosition()
    {
        if (!NGUITools.GetActive(this)) return;
        SetDragAmount(0f, 0f, false);
        SetDragAmount(0f, 0f, true);
    }

    /// <summary>Scrolls to a place in the content: x 0 left to 1 right, y 0 top to 1 bottom.</summary>
    void SetDragAmount(float x, float y, bool updateScrollbars)
    {
        if (mPanel == null) mPanel = GetComponent<UIPanel>();
        Bounds b = bounds;
        if (b.min.x == b.max.x || b.min.y == b.max.y) return;

        Vector4 clip = mPanel.finalClipRegion;
        float hx = clip.z * 0.5f;
        float hy = clip.w * 0.5f;
        float left = b.min.x + hx;
        float right = b.max.x - hx;
        float bottom = b.min.y + hy;
        float top = b.max.y - hy;

        float ox = Mathf.Lerp(left, right, x);
        float oy = Mathf.Lerp(top, bottom, y);

        if (!updateScrollbars)
        {
            Vector3 pos = mTrans.localPosition;
            if (canMoveHorizontally) pos.x += clip.x - ox;
            if (canMoveVertically) pos.y += clip.y - oy;
            mTrans.localPosition = pos;
        }

        if (canMoveHorizontally) clip.x = ox;
        if (canMoveVertically) clip.y = oy;

        Vector4 cr = mPanel.baseClipRegion;
        mPanel.clipOffset = new Vector2(clip.x - cr.x, clip.y - cr.y);

        if (updateScrollbars) UpdateScrollbars(false);
    }

    /// <summary>Moves the content by the offset, in the panel's space.</summary>
    public virtual void MoveRelative(Vector3 relative)
    {
        mTrans.localPosition += relative;
        Vector2 co = mPanel.clipOffset;
        co.x -= relative.x;
        co.y -= relative.y;
        mPanel.clipOffset = co;
        UpdateScrollbars(false);
    }

    /// <summary>Shows the content's place on the scroll bars.</summary>
    public virtual void UpdateScrollbars(bool recalculateBounds)
    {
        if (mPanel == null || (horizontalScrollBar == null && verticalScrollBar == null)) return;
        Bounds b = bounds;
        Vector4 clip = mPanel.finalClipRegion;
        if (horizontalScrollBar != null)
            horizontalScrollBar.value = ScrollAmount(b.min.x, b.max.x, clip.x - clip.z * 0.5f, clip.x + clip.z * 0.5f, false);
        if (verticalScrollBar != null)
            verticalScrollBar.value = ScrollAmount(b.min.y, b.max.y, clip.y - clip.w * 0.5f, clip.y + clip.w * 0.5f, true);
    }

    static float ScrollAmount(float contentMin, float contentMax, float viewMin, float viewMax, bool fromTop)
    {
        float extra = (contentMax - contentMin) - (viewMax - viewMin);
        if (extra <= 0f) return 0f;
        float scrolled = fromTop ? contentMax - viewMax : viewMin - contentMin;
        return Mathf.Clamp01(scrolled / extra);
    }

    /// <summary>The release of a press on the content keeps the content inside the panel.</summary>
    public void Press(bool pressed)
    {
        if (pressed || !NGUITools.GetActive(this)) return;
        if (restrictWithinPanel && mPanel.clipping != UIDrawCall.Clipping.None)
            RestrictWithinBounds(dragEffect == DragEffect.None, canMoveHorizontally, canMoveVertically);
    }

    /// <summary>Moves the content by the current touch's movement, along the directions it may move.</summary>
    public void Drag()
    {
        if (!enabled || !NGUITools.GetActive(gameObject)) return;
        UICamera.MouseOrTouch touch = UICamera.currentTouch;
        if (touch == null) return;
        Vector3 offset = touch.delta;
        if (movement == Movement.Horizontal) offset.y = 0f;
        else if (movement == Movement.Vertical) offset.x = 0f;
        MoveRelative(offset);
        if (restrictWithinPanel && mPanel.clipping != UIDrawCall.Clipping.None && dragEffect != DragEffect.MomentumAndSpring)
            RestrictWithinBounds(true, canMoveHorizontally, canMoveVertically);
    }

    /// <summary>The scroll wheel moves the content by delta times scrollWheelFactor times momentumAmount.</summary>
    public void Scroll(float delta)
    {
        if (!enabled || !NGUITools.GetActive(gameObject) || scrollWheelFactor == 0f) return;
        float amount = delta * scrollWheelFactor * momentumAmount;
        Vector3 offset = Vector3.zero;
        if (canMoveVertically) offset.y = -amount;
        else if (canMoveHorizontally) offset.x = amount;
        MoveRelative(offset);
        if (restrictWithinPanel && mPanel.clipping != UIDrawCall.Clipping.None)
            RestrictWithinBounds(true, canMoveHorizontally, canMoveVertically);
    }
}
