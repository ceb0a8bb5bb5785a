// Stand-in for NGUI's UIToggle: an on/off switch. A click flips it (OnClick, which UICamera sends);
// toggles that share a non-zero group are radio buttons, so switching one on switches the others
// off. Every change runs onChange with UIToggle.current set. As in NGUI, Start applies
// startsActive and runs onChange once.
using System.Collections.Generic;
using UnityEngine;

public class UIToggle : MonoBehaviour
{
    public static List<UIToggle> list = new List<UIToggle>();

    /// <summary>The toggle whose onChange is running.</summary>
    public static UIToggle current;

    public int group = 0;

    /// <summary>Shown (alpha 1) while the toggle is on, hidden (alpha 0) while it is off.</summary>
    public UIWidget activeSprite;

    public bool startsActive = false;

    public List<EventDelegate> onChange = new List<EventDelegate>();

    bool mIsActive = true;
    bool mStarted = false;

    public bool value
    {
        get { return mStarted ? mIsActive : startsActive; }
        set
        {
            if (!mStarted) startsActive = value;
            else if (group == 0 || value) Set(value);
        }
    }

    void OnEnable()
    {
        if (!list.Contains(this)) list.Add(this);
    }

    void OnDisable()
    {
        list.Remove(this);
    }

    void Start()
    {
        if (mStarted) return;
        mIsActive = !startsActive;
        mStarted = true;
        Set(startsActive);
    }

    void OnClick()
    {
        if (enabled) value = !value;
    }

    void Set(bool state)
    {
        if (!mStarted)
        {
            mIsActive = state;
            startsActive = state;
            if (activeSprite != null) activeSprite.alpha = state ? 1f : 0f;
        }
        else if (mIsActive != state)
        {
            if (group != 0 && state)
            {
                for (int i = 0, imax = list.Count; i < imax; )
                {
                    UIToggle cb = list[i];
                    if (cb != this && cb != null && cb.group == group) cb.Set(false);
                    if (list.Count != imax)
                    {
                        imax = list.Count;
                        i = 0;
                    }
                    else ++i;
                }
            }

            mIsActive = state;
            if (activeSprite != null) activeSprite.alpha = state ? 1f : 0f;

            if (current == null)
            {
                current = this;
                try { EventDelegate.Execute(onChange); }
                finally { current = null; }
            }
        }
    }
}
