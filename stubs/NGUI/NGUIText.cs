// Stand-in for NGUI's NGUIText: the text settings of the label being measured, the removal of
// colour and style tags, and the printed size of a text. There are no fonts: a CJK character is
// fontSize wide and any other character half of that.
using System.Text;
using UnityEngine;

public static class NGUIText
{
    public enum Alignment { Automatic, Left, Center, Right, Justified }

    public static int fontSize = 16;
    public static int rectWidth = 1000000;

    static float CharWidth(char c)
    {
        if (c >= 0x2E80) return fontSize;
        return fontSize * 0.5f;
    }

    /// <summary>Removes NGUI's inline tags ([ff0000], [-], [b], [/b], [i], [u], [s], [sub], [sup], [url=..]).</summary>
    public static string StripSymbols(string text)
    {
        if (string.IsNullOrEmpty(text)) return text ?? "";
        StringBuilder sb = new StringBuilder(text.Length);
        for (int i = 0; i < text.Length; )
        {
            int len = SymbolLength(text, i);
            if (len > 0) { i += len; continue; }
            sb.Append(text[i]);
            ++i;
        }
        return sb.ToString();
    }

    /// <summary>The length of the tag that starts at index, or 0 if none does.</summary>
    public static int SymbolLength(string text, int index)
    {
        if (text[index] != '[') return 0;
        int close = text.IndexOf(']', index + 1);
        if (close < 0) return 0;
        string tag = text.Substring(index + 1, close - index - 1);
        switch (tag)
        {
            case "-": case "b": case "/b": case "i": case "/i": case "u": case "/u": case "s": case "/s":
            case "sub": case "/sub": case "sup": case "/sup": case "/url": case "c": case "/c":
                return tag.Length + 2;
        }
        if (tag.StartsWith("url=")) return tag.Length + 2;
        if ((tag.Length == 6 || tag.Length == 8) && IsHex(tag)) return tag.Length + 2;
        return 0;
    }

    static bool IsHex(string s)
    {
        foreach (char c in s)
            if (!((c >= '0' && c <= '9') || (c >= 'a' && c <= 'f') || (c >= 'A' && c <= 'F'))) return false;
        return true;
    }

    /// <summary>The size the text takes with the current settings, wrapping lines at rectWidth.</summary>
    public static Vector2 CalculatePrintedSize(string text)
    {
        if (string.IsNullOrEmpty(text)) return Vector2.zero;
        text = StripSymbols(text);
        float widest = 0f;
        float line = 0f;
        int lines = 1;
        foreach (char c in text)
        {
            if (c == '\n')
            {
                widest = Mathf.Max(widest, line);
                line = 0f;
                ++lines;
                continue;
            }
            float w = CharWidth(c);
            if (line > 0f && line + w > rectWidth)
            {
                widest = Mathf.Max(widest, line);
                line = 0f;
                ++lines;
            }
            line += w;
        }
        widest = Mathf.Max(widest, line);
        return new Vector2(Mathf.Ceil(widest), lines * fontSize);
    }
}
