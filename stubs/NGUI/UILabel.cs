// Stand-in for NGUI's UILabel: a widget that keeps its text and text settings. Its printed size is
// measured by NGUIText from the text's characters and the font size; nothing is drawn.
using UnityEngine;

public class UILabel : UIWidget
{
    public enum Effect { None, Shadow, Outline, Outline8 }

    /// <summary>This project's addition: an animation the label plays on its text.</summary>
    public enum AnimEffect { None, Shake }

    [SerializeField] string mText = "";
    [SerializeField] int mFontSize = 16;

    public Effect effectStyle = Effect.None;
    public Color effectColor = Color.black;
    public NGUIText.Alignment alignment = NGUIText.Alignment.Automatic;
    public AnimEffect animEffectStyle = AnimEffect.None;

    public string text
    {
        get { return mText; }
        set { mText = value ?? ""; }
    }

    public int fontSize
    {
        get { return mFontSize; }
        set { mFontSize = Mathf.Clamp(value, 0, 256); }
    }

    /// <summary>The text as it would be printed: without colour and style tags.</summary>
    public string processedText { get { return NGUIText.StripSymbols(mText); } }

    /// <summary>Width and height the text takes on screen.</summary>
    public Vector2 printedSize
    {
        get
        {
            UpdateNGUIText();
            return NGUIText.CalculatePrintedSize(mText);
        }
    }

    /// <summary>Hands this label's settings to NGUIText, ready to measure text.</summary>
    public void UpdateNGUIText()
    {
        NGUIText.fontSize = mFontSize;
        NGUIText.rectWidth = mWidth;
    }
}
