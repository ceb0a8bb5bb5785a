/// <summary>
/// Small helpers shared by the GUI and the data code.
/// </summary>
public static class SysUtil
{
    /// <summary>
    /// A stable hash of a message name (FNV-1a), the key GUIMsgMgr registers handlers under.
    /// </summary>
    public static int StringToHash(string str)
    {
        uint hash = 2166136261;
        foreach (char c in str)
        {
            hash ^= c;
            hash *= 16777619;
        }
        return (int)hash;
    }

    /// <summary>
    /// The number with leading zeros to four digits: 12 gives "0012".
    /// </summary>
    public static string GetFourDigitsString(int number)
    {
        return number.ToString("D4");
    }

    /// <summary>
    /// Splits a version string "main.sub.minor" into its numbers; a missing or non-numeric part
    /// gives 0.
    /// </summary>
    public static void GetVersionCode(string version, out int mainVersion, out int subVersion, out int minorVersion)
    {
        string[] parts = (version ?? "").Split('.');
        mainVersion = parts.Length > 0 ? ParseOrZero(parts[0]) : 0;
        subVersion = parts.Length > 1 ? ParseOrZero(parts[1]) : 0;
        minorVersion = parts.Length > 2 ? ParseOrZero(parts[2]) : 0;
    }

    static int ParseOrZero(string s)
    {
        int value;
        return int.TryParse(s, out value) ? value : 0;
    }
}
