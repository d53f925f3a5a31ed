/// <summary>
/// What an AI character asks the AI commander for.
/// </summary>
public enum AiRequestTypes
{
    Help,
    FindTarget,
    UseSkill
}
