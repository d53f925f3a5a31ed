// Stand-in for the Crittercism crash-reporting plug-in (Android): calls are accepted and recorded, nothing is reported.
public static class CrittercismAndroid
{
    public static string StandInAppID { get; private set; }
    public static string StandInUsername { get; private set; }

    public static void Init(string appID)
    {
        StandInAppID = appID;
    }

    public static void SetUsername(string username)
    {
        StandInUsername = username;
    }
}
