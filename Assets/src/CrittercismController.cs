/*
 * Starts the Android crash reporter with the configured app ID and, once user data arrives
 * successfully, sets the reported username to the player's name.
 */
using UnityEngine;

public class CrittercismController : MonoBehaviour
{
    public string CrittercismIosAppID;
    public string CrittercismAndroidAppID;

    void Start()
    {
        CrittercismAndroid.Init(CrittercismAndroidAppID);
        LegendaryTeam.Instance.Game.UserDataReceived += Crittercism_UserDataReceived;
    }

    void Crittercism_UserDataReceived(bool isSuccessful, string userID)
    {
        if (!isSuccessful)
            return;
        CrittercismAndroid.SetUsername(LegendaryTeam.Instance.UserData.Name);
    }
}
