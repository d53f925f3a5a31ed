namespace ProtocolFields
{
    /// <summary>
    /// Parameter keys of the account operations (sign-in, registration, finding a game server),
    /// sent as one byte. They share a request with ValtadorFieldCodes, so the two enums use
    /// separate values (0-8 here, 20-25 there), which ParameterCode leaves free.
    /// </summary>
    public enum CommunityFieldCodes : byte
    {
        Username = 0,
        Password = 1,
        idva = 2,
        SocialAccessToken = 3,
        SessionToken = 4,
        UserId = 5,
        Email = 6,
        Feedback = 7,
        GameServerAddress = 8
    }
}
