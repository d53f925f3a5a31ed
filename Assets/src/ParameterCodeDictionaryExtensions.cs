using System.Collections.Generic;
using LegendaryLibrary.Photon.Operations;

/// <summary>
/// PhotonGameClient keys its request dictionaries by ParameterCode; each key is the code's byte.
/// </summary>
public static class ParameterCodeDictionaryExtensions
{
    public static void Add(this Dictionary<byte, object> parameters, ParameterCode key, object value)
    {
        parameters.Add((byte)key, value);
    }

    public static bool ContainsKey(this Dictionary<byte, object> parameters, ParameterCode key)
    {
        return parameters.ContainsKey((byte)key);
    }
}
