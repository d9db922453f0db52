// Stand-in for the AppsFlyer analytics SDK: each call is logged with its event name and value;
// nothing is sent anywhere.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace AppsFlyerSDK
{
    public static class AppsFlyer
    {
        static void Record(string line) => Debug.Log("AppsFlyer: " + line);

        public static void setAppsFlyerKey(string key) { }
        public static void setAppID(string appId) { }
        public static void init(string devKey, string callbackObjectName) => Record("init");
        public static void trackAppLaunch() => Record("trackAppLaunch");
        public static void trackEvent(string eventName, string eventValue) => Record(eventName + " " + eventValue);
        public static void trackRichEvent(string eventName, Dictionary<string, string> eventValues) =>
            Record(eventName + " " + string.Join(", ", eventValues.Select(p => p.Key + "=" + p.Value)));
    }
}
