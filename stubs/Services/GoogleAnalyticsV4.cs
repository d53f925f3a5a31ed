// Stand-in for the Google Analytics (v4) plug-in for Unity: every hit is accepted and recorded, nothing is sent.
using System.Collections.Generic;

public class GoogleAnalyticsV4
{
    /// <summary>
    /// This instance is ready from the start, unlike the plug-in's, which is a MonoBehaviour whose
    /// instance is set only once its component has woken up.
    /// </summary>
    public static readonly GoogleAnalyticsV4 instance = new GoogleAnalyticsV4();

    public bool enableAdId;
    public string UserIDOverride { get; private set; }
    /// <summary>Every hit, as "kind field...", in order.</summary>
    public readonly List<string> StandInHits = new List<string>();

    public void SetUserIDOverride(string userID)
    {
        UserIDOverride = userID;
    }

    public void LogScreen(string title)
    {
        StandInHits.Add("screen " + title);
    }

    public void LogEvent(string eventCategory, string eventAction, string eventLabel, long value)
    {
        StandInHits.Add("event " + eventCategory + " " + eventAction + " " + eventLabel + " " + value);
    }

    public void LogSocial(string socialNetwork, string socialAction, string socialTarget)
    {
        StandInHits.Add("social " + socialNetwork + " " + socialAction + " " + socialTarget);
    }

    public void LogTransaction(string transID, string affiliation, double revenue, double tax, double shipping, string currencyCode)
    {
        StandInHits.Add("transaction " + transID + " " + affiliation + " " + revenue + " " + tax + " " + shipping + " " + currencyCode);
    }

    public void LogItem(string transID, string name, string sku, string category, double price, long quantity, string currencyCode)
    {
        StandInHits.Add("item " + transID + " " + name + " " + sku + " " + category + " " + price + " " + quantity + " " + currencyCode);
    }
}
