// Stand-in for the AppsFlyer analytics SDK: each call is written through Debug.Log and nothing is sent.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class AppsFlyer
{
    public static void setAppsFlyerKey(string key) => Debug.Log("AppsFlyer key set");
    public static void setAppID(string appId) => Debug.Log("AppsFlyer app id " + appId);
    public static void init(string devKey, string callbackObject) => Debug.Log("AppsFlyer init, callbacks to " + callbackObject);
    public static void trackEvent(string eventName, string eventValue) => Debug.Log($"AppsFlyer event {eventName} {eventValue}");
    public static void trackRichEvent(string eventName, Dictionary<string, string> eventValues) =>
        Debug.Log($"AppsFlyer event {eventName} {string.Join(", ", eventValues.Select(p => p.Key + "=" + p.Value))}");
}
