// Stand-in for the Google Analytics plug-in (GoogleAnalyticsV4, CGoogleAnalytics). Not the service: a plain
// stand-in that prints what it is asked.
using UnityEngine;

public class GoogleAnalyticsV4 : MonoBehaviour
{
    public void LogEvent(string eventCategory, string eventAction, string eventLabel, long value) =>
        PlayerLoop.Log("GA: event " + eventCategory + "/" + eventAction + "/" + eventLabel + " " + value);

    public void LogScreen(string title) => PlayerLoop.Log("GA: screen " + title);
    public void StartSession() => PlayerLoop.Log("GA: session start");
    public void StopSession() => PlayerLoop.Log("GA: session stop");
}

public class CGoogleAnalytics : MonoBehaviour
{
    public sealed class Tracker
    {
        public void TrackSession(bool start) => PlayerLoop.Log("GA: track session " + (start ? "start" : "end"));
    }

    public readonly Tracker analytics = new Tracker();
}
