// Stand-in for NGUI's TypewriterEffect: reveals its label's text a character at a time in real
// time (charsPerSecond, with longer pauses after sentence ends and line breaks; colour and style
// tags appear whole). When the whole text shows, it runs onFinished with
// TypewriterEffect.current set. ResetToBeginning starts over with the label's current text;
// Finish shows the whole text at once.
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(UILabel))]
public class TypewriterEffect : MonoBehaviour
{
    /// <summary>The effect whose onFinished is running.</summary>
    public static TypewriterEffect current;

    public int charsPerSecond = 20;
    public float delayOnPeriod = 0f;
    public float delayOnNewLine = 0f;

    public List<EventDelegate> onFinished = new List<EventDelegate>();

    UILabel mLabel;
    string mFullText = "";
    int mCurrentOffset = 0;
    float mNextChar = 0f;
    bool mReset = true;
    bool mActive = false;

    public bool isActive { get { return mActive; } }

    void OnEnable()
    {
        mReset = true;
        mActive = true;
    }

    void OnDisable()
    {
        Finish();
    }

    /// <summary>Starts revealing the label's text again from its first character.</summary>
    public void ResetToBeginning()
    {
        Finish();
        mReset = true;
        mActive = true;
        mNextChar = 0f;
        mCurrentOffset = 0;
        Update();
    }

    /// <summary>Shows the whole text at once and runs onFinished, if the effect is running.</summary>
    public void Finish()
    {
        if (!mActive) return;
        mActive = false;
        if (!mReset)
        {
            mCurrentOffset = mFullText.Length;
            if (mLabel != null) mLabel.text = mFullText;
        }
        RunOnFinished();
    }

    void RunOnFinished()
    {
        current = this;
        try { EventDelegate.Execute(onFinished); }
        finally { current = null; }
    }

    void Update()
    {
        if (!mActive) return;

        if (mReset)
        {
            mCurrentOffset = 0;
            mReset = false;
            mLabel = GetComponent<UILabel>();
            mFullText = mLabel.text ?? "";
        }

        while (mCurrentOffset < mFullText.Length && mNextChar <= RealTime.time)
        {
            int lastOffset = mCurrentOffset;
            int symbol;
            while ((symbol = NGUIText.SymbolLength(mFullText, mCurrentOffset)) > 0)
            {
                mCurrentOffset += symbol;
                if (mCurrentOffset >= mFullText.Length) break;
            }
            if (mCurrentOffset < mFullText.Length) ++mCurrentOffset;

            float delay = charsPerSecond > 0 ? 1f / charsPerSecond : 0f;
            char c = lastOffset < mFullText.Length ? mFullText[lastOffset] : '\n';
            if (c == '\n') delay += delayOnNewLine;
            else if (c == '.' || c == '!' || c == '?' || c == '。' || c == '！' || c == '？') delay += delayOnPeriod;

            if (mNextChar == 0f) mNextChar = RealTime.time + delay;
            else mNextChar += delay;
        }

        mLabel.text = mFullText.Substring(0, Mathf.Min(mCurrentOffset, mFullText.Length));

        if (mCurrentOffset >= mFullText.Length)
        {
            mActive = false;
            RunOnFinished();
        }
    }
}
