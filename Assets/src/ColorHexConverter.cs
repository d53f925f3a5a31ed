using System;
using UnityEngine;

/// <summary>
/// Writes a colour as the six hex digits (RRGGBB) that NGUI colour tags use, as in "[RRGGBB]text[-]".
/// </summary>
public static class ColorHexConverter
{
    public static string ColorToHex(Color color)
    {
        return string.Format("{0:X2}{1:X2}{2:X2}", ToByte(color.r), ToByte(color.g), ToByte(color.b));
    }

    private static int ToByte(float channel)
    {
        return (int)(Math.Max(0f, Math.Min(1f, channel)) * 255f);
    }
}
