// Stand-in for the analytics plugin (an analytics service, not rebuilt): each hit is kept and printed,
// and nothing is sent.
using System.Collections.Generic;
using UnityEngine;

public class GoogleAnalyticsV3 : MonoBehaviour
{
    [System.NonSerialized]
    public List<string> hits = new List<string>();

    void Hit(string hit)
    {
        hits.Add(hit);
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
