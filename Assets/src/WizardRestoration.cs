/*
 * Gives the caster a passive chance to heal during a game cycle. CalculatePassiveEffect fixes the
 * heal amount and waits for the next cycle start. That one-shot handler then hooks death and
 * cycle-end events and starts SkillTick, which runs ten-second rounds that may heal and show a
 * short effect.
 */
using UnityEngine;
using LegendaryLibrary.Models.General;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Heals self.
/// </summary>
public class WizardRestoration : LegendarySkill
{
    private Transform _skill;

    /// <summary>
    /// Initializes a new instance of the <see cref="WizardRestoration"/> class.
    /// </summary>
    public WizardRestoration()
    {
    }

    /// <summary>
    /// Passive effects
    /// </summary>
    public override void CalculatePassiveEffect()
    {
        Log.Write("WizardRestoration.cs: CalculatePassiveEffect", string.Empty);
        var stat = Character.HeroInfos.FinalCharacterStats;
        Effect = stat.HitPoints;
        if (Character.HeroInfos.SpentSkillPoints.ContainsKey(SkillId))
            SkillLevel = Character.HeroInfos.SpentSkillPoints[SkillId];
        // The heal is a plain fraction of max hit points, not one plus it: 1000 hit points with
        // modifier 0.1 heal 100.
        Effect *= LT.SkillInfos[SkillId].SkillEffectsPerLevel[(SkillData.SkillTier)SkillLevel].EffectModifier1;
        // Removing before adding keeps repeated calls from subscribing the handler twice.
        LT.GameController.GameCycleStarted -= GameOnCycleStarted;
        LT.GameController.GameCycleStarted += GameOnCycleStarted;
    }

    private void GameOnCycleEnded(bool isSuccessfull)
    {
        // Unlike the death handler, this leaves SkillTick running; that loop ends only through its
        // game-mode check.
        if (!isSuccessfull) return;
        SkillClear();
    }

    private void GameOnCharacterDead(CharacterBehaviour character)
    {
        if (Character == null || character != Character) return;
        StopCoroutine("SkillTick");
        SkillClear();
    }

    private void GameOnCycleStarted(bool isSuccessfull, List<CharacterBehaviour> characters)
    {
        // Unsubscribes first so that the handler runs for one cycle start only.
        LT.GameController.GameCycleStarted -= GameOnCycleStarted;
        if (!isSuccessfull || !characters.Contains(Character)) return;
        LT.GameController.CharacterDead += GameOnCharacterDead;
        LT.GameController.GameCycleEnded += GameOnCycleEnded;
        StartCoroutine("SkillTick");
    }

    public override IEnumerator SkillTick()
    {
        // Each pass takes ten seconds: five before the roll and five more before the visual is
        // removed.
        while (LT.GameController.CurrentGameMode == GameModes.GameCycle)
        {
            yield return new WaitForSeconds(5f);
            // EffectModifier2 acts as the heal chance; at 0.3, about three rounds in ten heal.
            if (Random.value < LT.SkillInfos[SkillId].SkillEffectsPerLevel[(SkillData.SkillTier)SkillLevel].EffectModifier2)
            {
                _skill = ((GameObject)Instantiate(Resources.Load("Skills/Priest/HealTarget"), transform.position, Quaternion.identity)).transform;
                _skill.transform.parent = Character.CharacterTransform;
                Character.IncreaseHealth(Effect, DamageTypes.Normal);
            }
            yield return new WaitForSeconds(5f);
            // Clears the heal visual each round; the death and cycle-end handlers stay until the loop ends.
            if (_skill != null)
                Destroy(_skill.gameObject);
        }
        SkillClear();
    }

    /// <summary>
    /// Clears the skill effects.
    /// </summary>
    public override void SkillClear()
    {
        LT.GameController.CharacterDead -= GameOnCharacterDead;
        LT.GameController.GameCycleEnded -= GameOnCycleEnded;
        if (_skill != null)
            Destroy(_skill.gameObject);
    }
}
