// Stands in for Firebase.Analytics.FirebaseAnalytics (Firebase Analytics, legacy static API): each event is written to the log.
using System.Globalization;
using UnityEngine;

namespace Firebase.Analytics
{
    public static class FirebaseAnalytics
    {
        public static void LogEvent(string name)
        {
            Debug.Log("[Analytics] " + name);
        }

        public static void LogEvent(string name, string parameterName, int parameterValue)
        {
            Debug.Log("[Analytics] " + name + " " + parameterName + "=" + parameterValue.ToString(CultureInfo.InvariantCulture));
        }

        public static void LogEvent(string name, string parameterName, string parameterValue)
        {
            Debug.Log("[Analytics] " + name + " " + parameterName + "=" + parameterValue);
        }
    }
}
