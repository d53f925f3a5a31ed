using LegendaryLibrary.Models.General;

public class PaladinExtraHealth : LegendarySkill
{
    /// <summary>
    /// This skill increases our max health a bit
    /// </summary>
    public override void CalculatePassiveEffect()
    {
        Log.Write("PaladinExtraHealth.cs: CalculatePassiveEffect", string.Empty);

        //Save existing health
        var statInfo = Character.HeroInfos.FinalCharacterStats;
        Effect = statInfo.HitPoints;

        if (Character.HeroInfos.SpentSkillPoints.ContainsKey(SkillId))
        {
            SkillLevel = Character.HeroInfos.SpentSkillPoints[SkillId];
        }

        // Effect becomes HitPoints times (1 + EffectModifier1); with 1000 HP and a modifier of 0.1
        // the new maximum is 1100.
        Effect += Effect * LT.SkillInfos[SkillId].SkillEffectsPerLevel[(SkillData.SkillTier)SkillLevel].EffectModifier1;

        //We should listen game starting event to calculate this skills because its effect is HP and game starting reset them
        LT.GameController.GameCycleStarted += GameOnCycleStarted;
    }

    /// <summary>
    /// Change health if this game is online
    /// </summary>
    /// <param name="isSuccessfull">bool</param>
    /// <param name="characters">Character behaviour list</param>
    private void GameOnCycleStarted(bool isSuccessfull, System.Collections.Generic.List<CharacterBehaviour> characters)
    {
        // Offline and Eternal modes, a failed start, or a cycle without this character leave
        // health untouched.
        if (LT.Game.CurrentBattleMode == BattleModes.Offline || LT.Game.CurrentBattleMode == BattleModes.Eternal || !isSuccessfull || !characters.Contains(Character))
        {
            return;
        }

        // The current health, the maximum and the bar are all set to the boosted value, so the
        // hero starts the cycle at full boosted health.
        Character.CurrentHealth = Effect;
        Character.HeroInfos.FinalCharacterStats.HitPoints = Effect;
        Character.HealthScript.ResetHealthBar();
    }
}
