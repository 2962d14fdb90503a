// Stand-in for the analytics plugin (an analytics service, not rebuilt): each hit is printed, and
// nothing is sent.
using UnityEngine;

public class GoogleAnalyticsV3 : MonoBehaviour
{
    void Hit(string hit)
    {
        Debug.Log("analytics: " + hit);
    }

    public void StartSession() { Hit("session start"); }
    public void LogScreen(string title) { Hit("screen " + title); }
    public void LogEvent(EventHitBuilder builder) { Hit("event " + builder.category + "/" + builder.action + "/" + builder.label + "/" + builder.value); }
}

public class EventHitBuilder
{
    public string category, action, label;
    public long value;
    public EventHitBuilder SetEventCategory(string c) { category = c; return this; }
    public EventHitBuilder SetEventAction(string a) { action = a; return this; }
    public EventHitBuilder SetEventLabel(string l) { label = l; return this; }
    public EventHitBuilder SetEventValue(long v) { value = v; return this; }
    public EventHitBuilder Validate() { return this; }
}
