/// <summary>
/// The main windows of the game. None is 0, the value of a window not yet opened
/// (default(LegendaryTeamWindows)); Default, Nothing and Unset are the names some scripts give that
/// state ("the current window is Default", "before any window is set"), so they equal None.
/// </summary>
public enum LegendaryTeamWindows
{
    None,
    Game,
    Profile,
    Consul,
    Map,
    Armory,
    Skills,
    Goals,
    Vault,
    MainMenu,
    Store,
    Online,
    Disabled,
    LevelSelection,
    Default = None,
    Nothing = None,
    Unset = None
}
