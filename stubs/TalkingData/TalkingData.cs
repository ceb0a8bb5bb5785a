// Stand-in for the TalkingData analytics SDK (TalkingDataGA, TDGAMission): nothing is sent and
// nothing is printed; each call is recorded in TalkingDataGA.Events, in order, for tests to read.
using System.Collections.Generic;

public static class TalkingDataGA
{
    /// <summary>One recorded call: its kind ("start", "event", "missionBegin", "missionCompleted"), name and data.</summary>
    public class Record
    {
        public string kind;
        public string name;
        public Dictionary<string, object> data;

        public Record(string kind, string name, Dictionary<string, object> data)
        {
            this.kind = kind;
            this.name = name;
            this.data = data;
        }
    }

    public static readonly List<Record> Events = new List<Record>();

    public static void OnStart(string appId, string channelId)
    {
        Events.Add(new Record("start", appId, null));
    }

    public static void OnEvent(string actionId, Dictionary<string, object> parameters)
    {
        Events.Add(new Record("event", actionId, parameters == null ? null : new Dictionary<string, object>(parameters)));
    }
}

public static class TDGAMission
{
    public static void OnBegin(string missionId)
    {
        TalkingDataGA.Events.Add(new TalkingDataGA.Record("missionBegin", missionId, null));
    }

    public static void OnCompleted(string missionId)
    {
        TalkingDataGA.Events.Add(new TalkingDataGA.Record("missionCompleted", missionId, null));
    }
}
