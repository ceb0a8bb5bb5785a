// Stand-in for NGUI's UIInput: a text field. Its value is shown on its label (or defaultText when it
// is empty); a change runs onChange and Submit runs onSubmit, with UIInput.current set. There is no
// keyboard: the host sets value, as typing would.
using System.Collections.Generic;
using UnityEngine;

public class UIInput : MonoBehaviour
{
    /// <summary>The input whose onChange or onSubmit is running.</summary>
    public static UIInput current;

    public UILabel label;
    public int characterLimit = 0;

    [SerializeField] protected string mValue;
    [SerializeField] protected string mDefaultText = "";

    public List<EventDelegate> onSubmit = new List<EventDelegate>();
    public List<EventDelegate> onChange = new List<EventDelegate>();

    bool mInitDone = false;

    public string value
    {
        get
        {
            Init();
            return mValue ?? "";
        }
        set { Set(value, true); }
    }

    /// <summary>Takes the label's starting text as the default text, as NGUI does.</summary>
    protected void Init()
    {
        if (mInitDone) return;
        mInitDone = true;
        if (label != null && string.IsNullOrEmpty(mDefaultText) && string.IsNullOrEmpty(mValue)) mDefaultText = label.text;
    }

    public void Set(string value, bool notify)
    {
        Init();
        if (value == null) value = "";
        if (characterLimit > 0 && value.Length > characterLimit) value = value.Substring(0, characterLimit);
        if (mValue == value) return;
        mValue = value;
        UpdateLabel();
        if (notify) ExecuteOnChange();
    }

    protected void ExecuteOnChange()
    {
        if (current != null || !EventDelegate.IsValid(onChange)) return;
        current = this;
        try { EventDelegate.Execute(onChange); }
        finally { current = null; }
    }

    /// <summary>Runs onSubmit, as pressing Enter would.</summary>
    public void Submit()
    {
        if (current != null) return;
        current = this;
        try { EventDelegate.Execute(onSubmit); }
        finally { current = null; }
    }

    public void UpdateLabel()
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
