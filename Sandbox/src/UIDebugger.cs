/// <summary>
/// Lines of debug text by line number, for a debug overlay.
/// </summary>
public static class UIDebugger
{
    public static string[] lines = new string[8];

    public static void UpdateUIDebugString(string text, int line)
    {
        if (line >= 0 && line < lines.Length)
        {
            lines[line] = text;
        }
    }
}
