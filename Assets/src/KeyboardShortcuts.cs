/// <summary>
/// Actions bound to keyboard keys. Names are also read back from text ("Hero1"), so they must stay as they are.
/// </summary>
public enum KeyboardShortcuts
{
    Hero1,
    Hero2,
    Hero3,
    Hero4,
    NextHero,
    Skill1,
    Skill2,
    Skill3,
    Skill4,
    Skill5
}
