/// <summary>
/// The kind of battle being fought. Callers compare modes by number: modes from Ai up (Ai, Eternal,
/// Offline) are fought locally, Online is fought through the server, and a check "above Online" or
/// "mode number 2 and above" picks out the local ones. OnlinePvP and Genie name the Online threshold too.
/// None is 0, the mode before any battle.
/// </summary>
public enum BattleModes
{
    None,
    Online,
    Ai,
    Eternal,
    Offline,
    OnlinePvP = Online,
    Genie = Online
}
