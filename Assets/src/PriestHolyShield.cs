/*
 * Shields a target by cutting the damage it takes for a fixed time. SkillStart places the shield
 * effect on the target, moves its Angel child onto the caster and starts SkillTick. SkillTick
 * subscribes to death and cycle-end events, holds a wind-up, then in online modes scales the
 * target's TakeDamageMultipler and waits out the duration. SkillClear undoes all of this. It is
 * reached either from the end of SkillTick or from either event handler, which stop the coroutine
 * first.
 */
using System.Collections;
using LegendaryLibrary.Models.General;
using UnityEngine;

public class PriestHolyShield : LegendarySkill
{
    #region Variable

    private Transform _skill;
    /// <summary>
    /// True only during the wind-up wait, so SkillClear knows whether the flags set for that wait
    /// still need restoring.
    /// </summary>
    private bool _windingUp;

    #endregion

    #region Method

    public override void SkillStart(CharacterBehaviour target)
    {
        base.SkillStart(target);
        if (!CanUseSkill)
            return;

        Character.SkillToBeUsed = 0;

        if (_skill != null)
        {
            Destroy(_skill.gameObject);
        }

        Log.Write("PriestHolyShield.cs: SkillStart");

        SkillLevel = Character.HeroInfos.SpentSkillPoints[SkillId];
        Target = target;
        Character.CurrentStatus = CharacterStatus.Skill;

        _skill = ((GameObject) (Instantiate(Resources.Load("Skills/Priest/HolyShieldd"), target.transform.position,
                                            Quaternion.identity))).transform;
        _skill.transform.parent = target.CharacterTransform;
        // The Angel part is moved from the shield onto the caster and lifted 110 units above it,
        // so it stays with the caster while the rest of the effect sits on the target.
        _skill.FindChild("Angel").parent = Character.CharacterTransform;
        Character.CharacterTransform.FindChild("Angel").localPosition = Vector3.up*110;

        Character.SpineAnimation.state.SetAnimation(1, "Guard", false);

        StartCoroutine("SkillTick");
        SkillTickStarted = true;
    }
    public override IEnumerator SkillTick()
    {
        Log.Write("PriestHolyShield.cs: SkillTick");

        PlaySkillAudio();

        // The handlers are added once per cast and removed at the top of SkillClear, so every way
        // out of the skill unsubscribes them.
        LT.GameController.GameCycleEnded += GameController_GameCycleEnded;
        LT.GameController.CharacterDead += GameController_CharacterDead;

        var skillInfo = LT.SkillInfos[SkillId];
        var waitingTime = skillInfo.TimeToWaitBeforeExecution / TimeDivisionCount;
        // Duration is read at the tier given by the spent skill points and divided by
        // TimeDivisionCount, like the wind-up.
        var skillDuration = skillInfo.SkillEffectsPerLevel[(SkillData.SkillTier)SkillLevel].Duration / TimeDivisionCount;

        Character.IsTakeDamageActive = false;
        Target.UsingSkill = true;
        _windingUp = true;

        yield return new WaitForSeconds(waitingTime);

        _windingUp = false;
        Character.IsTakeDamageActive = true;
        Target.UsingSkill = false;

        // Reduces the damage the target takes by the modifier: with 0.3, a multiplier of 1 becomes
        // 0.7.
        if (LT.Game.CurrentBattleMode >= BattleModes.Online)
            Target.TakeDamageMultipler *= 1 - (LT.SkillInfos[SkillId].SkillEffectsPerLevel[(SkillData.SkillTier)SkillLevel].EffectModifier1);

        StatusArrangmentAfterSkill();
        yield return StartCoroutine(ProcessSkillDependentOnFixedTime(skillDuration, SkillTickFactor, this));

        SkillClear();
    }

    private void GameController_CharacterDead(CharacterBehaviour characterBehaviour)
    {
        // Ends the shield early when either the caster or the shielded target dies.
        if (characterBehaviour == Character || characterBehaviour == Target)
        {
            StopCoroutine("SkillTick");
            SkillClear();
        }
    }

    private void GameController_GameCycleEnded(bool isSuccessfull)
    {
        // Only a successful cycle end stops the shield; an unsuccessful one leaves it running.
        if (!isSuccessfull)
            return;

        StopCoroutine("SkillTick");
        SkillClear();
    }

    public override void SkillClear()
    {
        Log.Write("PriestHolyShield.cs: SkillClear");

        LT.GameController.GameCycleEnded -= GameController_GameCycleEnded;
        LT.GameController.CharacterDead -= GameController_CharacterDead;

        SkillTickStarted = false;
        if (_windingUp)
        {
            _windingUp = false;
            Character.IsTakeDamageActive = true;
            Target.UsingSkill = false;
        }
        // Online modes set the multiplier back to exactly 1 rather than dividing out the earlier
        // factor.
        if (LT.Game.CurrentBattleMode >= BattleModes.Online)
            Target.TakeDamageMultipler = 1.0f;

        if (_skill != null)
        {
            Destroy(_skill.gameObject);
        }
    }

    public override bool IsUsable()
    {
        Log.Write("PriestHolyShield.cs: IsUsable");

        return Character.CurrentTarget != null;
    }
    public override float CalculateEffect(int level)
    {
        Log.Write("PriestPointBoost.cs: CalculateEffect");

        bool I;
        float damage = RandomNumberGenerator.Instance.CalculateDamage((int) Character.CurrentMinDamage,
                                                                    (int) Character.CurrentMaxDamage, 0, out I,
                                                                    (int) Character.HeroInfos.FinalCharacterStats.CriticalChance,
                                                                    Character.HeroInfos.FinalCharacterStats.CriticalMultipler);

        damage *= LT.SkillInfos[SkillId].SkillEffectsPerLevel[(SkillData.SkillTier) (byte) level].EffectModifier1;

        return damage;
    }

    #endregion
}
