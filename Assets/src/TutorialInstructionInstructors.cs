/// <summary>
/// Who speaks in a tutorial instruction.
/// </summary>
public enum TutorialInstructionInstructors
{
    OldMan,
    Priest
}
