// Stand-in for Unity Analytics (namespace UnityEngine.Analytics; a stand-in: the service is not on
// this machine). Nothing is sent: CustomEvent reports "Analytics: <event> k=v, k=v" through
// Engine.Report.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine.Analytics
{
    public static class Analytics
    {
        public static void CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            List<string> pairs = new List<string>();
            foreach (KeyValuePair<string, object> kv in eventData)
                pairs.Add(kv.Key + "=" + Convert.ToString(kv.Value, CultureInfo.InvariantCulture));
            Engine.Report("Analytics: " + customEventName + " " + string.Join(", ", pairs));
        }
    }
}
