namespace ProtocolFields
{
    /// <summary>
    /// Parameter keys of the game's own sign-in fields (app, platform, device, referrers), sent as
    /// one byte beside CommunityFieldCodes, so the values start at 20.
    /// </summary>
    public enum ValtadorFieldCodes : byte
    {
        AppID = 20,
        AppVersion = 21,
        platformType = 22,
        AdjustRefererId = 23,
        SubRefererId = 24,
        DeviceType = 25
    }
}
