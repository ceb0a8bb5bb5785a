// Stand-in for NGUI's TypewriterEffect: reveals its label's text a character at a time in real
// time (charsPerSecond; colour and style tags appear whole). ResetToBeginning starts over with the
// label's current text; Finish shows the whole text at once.
using UnityEngine;

[RequireComponent(typeof(UILabel))]
public class TypewriterEffect : MonoBehaviour
{
    public int charsPerSecond = 20;

    UILabel mLabel;
    string mFullText = "";
    int mCurrentOffset = 0;
    float mNextChar = 0f;
    bool mReset = true;
    bool mActive = false;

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

    /// <summary>Shows the whole text at once, if the effect is running.</summary>
    public void Finish()
    {
        if (!mActive) return;
        mActive = false;
        if (!mReset)
        {
            mCurrentOffset = mFullText.Length;
            if (mLabel != null) mLabel.text = mFullText;
        }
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
            int symbol;
            while ((symbol = NGUIText.SymbolLength(mFullText, mCurrentOffset)) > 0)
            {
                mCurrentOffset += symbol;
                if (mCurrentOffset >= mFullText.Length) break;
            }
            if (mCurrentOffset < mFullText.Length) ++mCurrentOffset;

            float delay = charsPerSecond > 0 ? 1f / charsPerSecond : 0f;
            if (mNextChar == 0f) mNextChar = RealTime.time + delay;
            else mNextChar += delay;
        }

        mLabel.text = mFullText.Substring(0, Mathf.Min(mCurrentOffset, mFullText.Length));

        if (mCurrentOffset >= mFullText.Length) mActive = false;
    }
}
