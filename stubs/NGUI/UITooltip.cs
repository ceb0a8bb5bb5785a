// Stand-in for NGUI's UITooltip: the one tooltip of the UI. Show puts a text on it and fades it in
// (its widgets' alpha follows mTarget); an empty text fades it out. Sizing and placing it is left
// to the subclass that overrides SetText, as ToolTipFood does. Show(title, text) is this
// project's two-part form.
using UnityEngine;

public class UITooltip : MonoBehaviour
{
    protected static UITooltip mInstance;

    public Camera uiCamera;
    public UILabel text;
    public GameObject tooltipRoot;
    public UISprite background;
    public float appearSpeed = 10f;

    protected GameObject mTooltip;
    protected Transform mTrans;
    protected float mTarget = 0f;
    protected float mCurrent = 0f;
    protected Vector3 mPos;
    protected Vector3 mSize = Vector3.zero;
    protected UIWidget[] mWidgets;

    protected virtual void Awake() { mInstance = this; }

    protected virtual void OnDestroy()
    {
        if (mInstance == this) mInstance = null;
    }

    protected virtual void Start()
    {
        mTrans = transform;
        mWidgets = GetComponentsInChildren<UIWidget>();
        mPos = mTrans.localPosition;
        SetAlpha(0f);
    }

    protected virtual void Update()
    {
        if (mTooltip != UICamera.tooltipObject)
        {
            mTooltip = null;
            mTarget = 0f;
        }
        if (mCurrent != mTarget)
        {
            mCurrent = Mathf.Lerp(mCurrent, mTarget, RealTime.deltaTime * appearSpeed);
            if (Mathf.Abs(mCurrent - mTarget) < 0.001f) mCurrent = mTarget;
            SetAlpha(mCurrent * mCurrent);
        }
    }

    protected virtual void SetAlpha(float val)
    {
        if (mWidgets == null) return;
        foreach (UIWidget w in mWidgets)
        {
            if (w == null) continue;
            Color c = w.color;
            c.a = val;
            w.color = c;
        }
    }

    /// <summary>Puts the text on the tooltip and fades it in, or fades it out when the text is empty.</summary>
    protected virtual void SetText(string tooltipText)
    {
        if (text != null && !string.IsNullOrEmpty(tooltipText))
        {
            mTarget = 1f;
            mTooltip = UICamera.tooltipObject;
            text.text = tooltipText;
        }
        else
        {
            mTooltip = null;
            mTarget = 0f;
        }
    }

    public static void Show(string tooltipText)
    {
        if (mInstance != null) mInstance.SetText(tooltipText);
    }

    public static void Hide()
    {
        if (mInstance != null) mInstance.SetText(null);
    }

    /// <summary>This project's form: a title line above the text.</summary>
    public static void Show(string title, string tooltipText)
    {
        if (string.IsNullOrEmpty(title)) Show(tooltipText);
        else if (string.IsNullOrEmpty(tooltipText)) Show(title);
        else Show(title + "\n" + tooltipText);
    }
}
