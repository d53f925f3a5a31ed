using System;

/// <summary>
/// Time helpers of the Facebook code.
/// </summary>
public static class RenteVoUtils
{
    /// <summary>
    /// The game's current time, the same clock as LegendaryTeamUtils.LTDateTimeNow.
    /// </summary>
    public static DateTime LTDateTimeNow
    {
        get { return LegendaryTeamUtils.LTDateTimeNow; }
    }
}
