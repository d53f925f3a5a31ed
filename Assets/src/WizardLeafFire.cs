/*
 * Lowers or raises the damage the caster takes for a set time, then puts it back once the time
 * runs out, the caster dies or a game cycle ends successfully. SkillStart spawns the effect on the
 * caster and starts SkillTick by name. SkillTick subscribes both event handlers, applies the
 * multiplier, then waits out the delay and the duration. Every way out goes through SkillClear,
 * which removes the handlers, resets the multiplier and destroys the effect.
 */
using System.Collections;
using LegendaryLibrary.Models.General;

using UnityEngine;

/// <summary>
/// Sets the caster's TakeDamageMultipler to the skill modifier for the duration and resets it to 1
/// when it ends.
/// </summary>
public class WizardLeafFire : LegendarySkill
{
    private Transform _skill;

    public WizardLeafFire()
    {

    }

    public override void SkillStart(CharacterBehaviour target)
    {
        // An effect left from an earlier cast is destroyed so only one exists at a time.
        if (_skill != null)
            Destroy(_skill.gameObject);

        Character.SkillToBeUsed = (int) SkillData.FixedSkillIds.NormalAttack;
        Log.Write("WizardLeafFire.cs: SkillStart", string.Empty);
        // This spent-point count is cast straight to SkillTier when looking up per-level data in
        // SkillTick and CalculateEffect.
        SkillLevel = (byte) Character.HeroInfos
            .SpentSkillPoints[SkillId];
        Character.CurrentStatus = CharacterStatus.Skill;

        _skill =
            ( (GameObject)
                Instantiate(Resources.Load("Skills/Wizard/LeafFires"),
                    Character.CharacterTransform.position, Quaternion.identity) )
                .transform;

        _skill.transform.parent =
            Character.CharacterTransform;

        // Being parented to the caster, the effect stays 70 units above it as it moves.
        _skill.transform.localPosition =
            new Vector3(0,70,0);

        StartCoroutine("SkillTick");

        SkillTickStarted = true;
    }

    public override IEnumerator SkillTick()
    {
        Log.Write("WizardLeafFire.cs: SkillTick", string.Empty);
        PlaySkillAudio();
        // Both handlers stop SkillTick and call SkillClear, which removes them again.
        LT.GameController.CharacterDead +=
            GameController_CharacterDead;

        LT.GameController.GameCycleEnded +=
            GameController_GameCycleEnded;

        Effect = CalculateEffect(SkillLevel);
        // The multiplier applies right away, before the wait before execution.
        Character.TakeDamageMultipler = Effect;

        StatusArrangmentAfterSkill();

        var skillInfo = LT.SkillInfos[SkillId];

        float waitingTime = skillInfo.TimeToWaitBeforeExecution/TimeDivisionCount;
        float skillDuration = skillInfo.SkillEffectsPerLevel[ (SkillData.SkillTier) SkillLevel ]
            .Duration/TimeDivisionCount;

        yield return new WaitForSeconds(waitingTime);

        // Because the multiplier was set before the wait, it lasts about waiting time plus
        // duration, for example 0.5 s plus 5 s gives 5.5 s.
        yield return StartCoroutine(ProcessSkillDependentOnFixedTime(skillDuration, SkillTickFactor, this));

        SkillClear();
    }

    private void GameController_GameCycleEnded(bool isSuccessfull)
    {
        if (!isSuccessfull)
            return;

        // StopCoroutine with a string only finds coroutines started with the same string, as
        // SkillStart does.
        StopCoroutine("SkillTick");
        SkillClear();
    }

    private void GameController_CharacterDead(CharacterBehaviour characterBehaviour)
    {
        if (characterBehaviour != Character)
            return;

        StopCoroutine("SkillTick");
        SkillClear();
    }

    public override void SkillClear()
    {
        Log.Write("WizardLeafFire.cs: SkillClear", string.Empty);
        LT.GameController.CharacterDead -=
            GameController_CharacterDead;
        LT.GameController.GameCycleEnded -=
            GameController_GameCycleEnded;
        SkillTickStarted = false;
        // Character is checked because the skill may be cleared while its owner is being torn
        // down.
        if ( Character != null )
            Character.TakeDamageMultipler = 1;

        if (_skill != null)
            Destroy(_skill.gameObject);
    }

    public override float CalculateEffect(int level)
    {
        Log.Write("WizardLeafFire.cs: CalculateEffect", string.Empty);

        // The modifier is used as is, for example 0.5 halves incoming damage if
        // TakeDamageMultipler scales damage taken.
        float effect = LT
                           .SkillInfos[SkillId]
                           .SkillEffectsPerLevel[ (SkillData.SkillTier) level ]
                           .EffectModifier1;

        return effect;
    }
}
