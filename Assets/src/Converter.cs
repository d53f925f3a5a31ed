using UnityEngine;

/// <summary>
/// Conversions between engine value types.
/// </summary>
public static class Converter
{
    /// <summary>
    /// The x and y of a position; z is dropped.
    /// </summary>
    public static Vector2 ConvertToVector2(Vector3 vector)
    {
        return new Vector2(vector.x, vector.y);
    }
}
