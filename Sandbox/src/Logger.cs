using System;

/// <summary>
/// The game's log, apart from Unity's logger (which Main turns off). Errors always go to the
/// standard error stream; the other kinds only when the environment variable SANDBOX_VERBOSE is set.
/// </summary>
public static class Logger
{
    static readonly bool verbose = !string.IsNullOrEmpty(Environment.GetEnvironmentVariable("SANDBOX_VERBOSE"));

    static void Write(string kind, object msg, bool always)
    {
        if (always || verbose)
        {
            Console.Error.WriteLine("[" + kind + "] " + msg);
        }
    }

    public static void Log(object msg) { Write("log", msg, false); }
    public static void LogYellow(object msg) { Write("yellow", msg, false); }
    public static void LogRed(object msg) { Write("red", msg, false); }
    public static void LogBattle(object msg) { Write("battle", msg, false); }
    public static void LogNewbieGuide(object msg) { Write("guide", msg, false); }
    public static void LogCharacter(object msg) { Write("character", msg, false); }
    public static void LogError(object msg) { Write("error", msg, true); }
}
