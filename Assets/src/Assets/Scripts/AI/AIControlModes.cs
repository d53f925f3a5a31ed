namespace Assets.Scripts.AI
{
    /// <summary>
    /// Which characters the AI controller plays: the enemies, or the player's own team (auto attack).
    /// </summary>
    public enum AIControlModes
    {
        ControlEnemyCharacters,
        ControlAlyCharacters
    }
}
