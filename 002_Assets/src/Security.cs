using System;

/// <summary>
/// Keeps values obfuscated while they sit in memory: Encrypt mixes a value with a key made once
/// per run, and Decrypt gives the value back.
/// </summary>
public static class Security
{
    private static readonly int Key = new Random().Next(int.MinValue, int.MaxValue);

    public static int Encrypt(int value)
    {
        return value ^ Key;
    }

    public static int Decrypt(int value)
    {
        return value ^ Key;
    }
}
