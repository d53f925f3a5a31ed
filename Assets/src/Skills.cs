/// <summary>
/// Skill numbers a character is given to use; Pass (0) is no skill.
/// </summary>
public enum Skills
{
    Pass = 0
}
