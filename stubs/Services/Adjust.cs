// Stand-in for the Adjust attribution SDK for Unity: launches and tracked events are accepted and recorded; no attribution server answers.
using System;
using System.Collections.Generic;
using com.adjust.sdk;

/// <summary>The scene component that holds the app token; the calls are static.</summary>
public class Adjust : UnityEngine.MonoBehaviour
{
    public string appToken;

    /// <summary>Every launch and event, as "method argument...", in order.</summary>
    public static readonly List<string> StandInCalls = new List<string>();
    /// <summary>Kept as set; no attribution response ever arrives in process.</summary>
    public static Action<ResponseData> StandInResponseDelegate { get; private set; }

    public static void appDidLaunch(string appToken, AdjustUtil.AdjustEnvironment environment, AdjustUtil.LogLevel logLevel, bool eventBuffering)
    {
        StandInCalls.Add("appDidLaunch " + appToken + " " + environment);
    }

    public static void trackEvent(string eventToken, Dictionary<string, string> parameters = null)
    {
        var call = "trackEvent " + eventToken;
        if (parameters != null)
            foreach (var parameter in parameters)
                call += " " + parameter.Key + "=" + parameter.Value;
        StandInCalls.Add(call);
    }

    public static void setResponseDelegate(Action<ResponseData> responseDelegate, string sceneName = "Adjust")
    {
        StandInResponseDelegate = responseDelegate;
    }
}

namespace com.adjust.sdk
{
    public static class AdjustUtil
    {
        public enum AdjustEnvironment
        {
            Production
        }

        public enum LogLevel
        {
            Info
        }
    }

    public class ResponseData
    {
        public enum ActivityKind
        {
            Attribution,
            SessionParams
        }

        public ActivityKind? activityKind;
        public string activityKindString;
        public bool? success;
        public bool? willRetry;
        public string error;
        public string trackerName;
        public string trackerToken;
        public string network;
        public string campaign;
        public string adgroup;
        public string creative;
    }
}
