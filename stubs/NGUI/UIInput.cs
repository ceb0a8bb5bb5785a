// Stand-in for NGUI's UIInput: a text field. Its value is shown on its label (or the label's starting
// text when it is empty); a change runs onChange, with UIInput.current set. There is no keyboard:
// the host sets value, as typing would.
using System.Collections.Generic;
using UnityEngine;

public class UIInput : MonoBehaviour
{
    /// <summary>The input whose onChange is running.</summary>
    public static UIInput current;

    public UILabel label;

    [SerializeField] protected string mValue;
    [SerializeField] protected string mDefaultText = "";

    public List<EventDelegate> onChange = new List<EventDelegate>();

    bool mInitDone = false;

    public string value
    {
        get
        {
            Init();
            return mValue ?? "";
        }
        set
        {
            Init();
            if (value == null) value = "";
            if (mValue == value) return;
            mValue = value;
            UpdateLabel();
            if (current != null || !EventDelegate.IsValid(onChange)) return;
            current = this;
            try { EventDelegate.Execute(onChange); }
            finally { current = null; }
        }
    }

    /// <summary>Takes the label's starting text as the default text, as NGUI does.</summary>
    void Init()
    {
        if (mInitDone) return;
        mInitDone = true;
        if (label != null && string.IsNullOrEmpty(mDefaultText) && string.IsNullOrEmpty(mValue)) mDefaultText = label.text;
    }

    void UpdateLabel()
    {
        if (label == null) return;
        label.text = string.IsNullOrEmpty(mValue) ? mDefaultText : mValue;
    }

    protected virtual void Start()
    {
        Init();
        if (!string.IsNullOrEmpty(mValue)) UpdateLabel();
    }
}
