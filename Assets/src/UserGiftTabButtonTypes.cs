/// <summary>
/// What a button of a gift list item does.
/// </summary>
public enum UserGiftTabButtonTypes
{
    Remove,
    SendFacebookGift,
    AskFor,
    SendGuildGift
}
