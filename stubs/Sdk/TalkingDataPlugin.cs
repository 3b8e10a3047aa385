// Stand-in for the TalkingData analytics plug-in: records each call in Calls (readable by tests) and sends nothing.
using System.Collections.Generic;

public static class TalkingDataPlugin
{
    public class Call
    {
        public string Method;
        public string Name;
        public string Label;
        public Dictionary<string, object> Parameters;
    }

    public static readonly List<Call> Calls = new List<Call>();

    /// <summary>
    /// Name holds the event id, app id or flag as text, and Label holds the label or channel id, so
    /// tests read the arguments from these two slots.
    /// </summary>
    static void Record(string method, string name = null, string label = null, Dictionary<string, object> parameters = null)
    {
        Calls.Add(new Call { Method = method, Name = name, Label = label, Parameters = parameters });
    }

    public static void SetLogEnabled(bool enable) { Record("SetLogEnabled", enable.ToString()); }
    public static void SetExceptionReportEnabled(bool enable) { Record("SetExceptionReportEnabled", enable.ToString()); }
    public static void SessionStarted(string appId, string channelId) { Record("SessionStarted", appId, channelId); }
    public static void SessionStoped() { Record("SessionStoped"); }
    public static void TrackEvent(string eventId) { Record("TrackEvent", eventId); }

    public static void TrackEventWithParameters(string eventId, string label, Dictionary<string, object> parameters)
    {
        Record("TrackEventWithParameters", eventId, label, parameters);
    }
}
