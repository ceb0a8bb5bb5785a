// Stand-in for the TalkingData analytics SDK (TalkingDataGA, TDGAMission): there is no analytics
// service, so a call sends, keeps and prints nothing.
using System.Collections.Generic;

public static class TalkingDataGA
{
    public static void OnStart(string appId, string channelId) { }

    public static void OnEvent(string actionId, Dictionary<string, object> parameters) { }
}

public static class TDGAMission
{
    public static void OnBegin(string missionId) { }

    public static void OnCompleted(string missionId) { }
}
