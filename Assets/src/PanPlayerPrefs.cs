using UnityEngine;

/// <summary>
/// Booleans kept in PlayerPrefs, as the ints 1 and 0; a key never set reads as the default (false).
/// </summary>
public static class PanPlayerPrefs
{
    public static bool GetBool(string key, bool defaultValue = false)
    {
        return PlayerPrefs.GetInt(key, defaultValue ? 1 : 0) != 0;
    }

    public static void SetBool(string key, bool value)
    {
        PlayerPrefs.SetInt(key, value ? 1 : 0);
    }
}
