using System.Collections;
using UnityEngine;
using LegendaryLibrary.Models.General;
using LegendaryLibrary.Models.General.SkillData;

/// <summary>
/// Character swiftly melees one enemy target with increased damage or attack speed.
/// </summary>
public class AssassinDaggerStrike : LegendarySkill
{
    private Transform _skill;

    /// <summary>
    /// Start recognizing skill type and create skill object.
    /// </summary>
    public override void SkillStart(CharacterBehaviour target)
    {
        base.SkillStart(target);

        if (!CanUseSkill)
        {
            return;
        }

        Character.SkillToBeUsed = 0;

        Log.Write("AssassinDaggerStrike.cs: SkillStart", string.Empty);
        if (_skill != null)
        {
            Destroy(_skill.gameObject);
        }

        Target = target;
        SkillLevel = Character.HeroInfos.SpentSkillPoints[SkillId];

        Character.CurrentStatus = CharacterStatus.Skill;

        _skill = ((GameObject)Instantiate(Resources.Load("Skills/Assassin/DaggerStrike"), transform.position, Quaternion.identity)).transform;
        _skill.transform.parent = Character.CharacterTransform;

        // Mirrors the effect when the quaternion y component is positive, the opposite test from
        // ArmorBreak.
        if (Character.SpineAnimation.transform.rotation.y > 0)
        {
            _skill.transform.Rotate(0f, 180f, 0f);
        }

        Character.SpineAnimation.state.SetAnimation(1, "Attack", false);
        StartCoroutine("SkillTick");
        SkillTickStarted = true;
    }

    /// <summary>
    /// Skill iteration during the battle. It is managed by SkillTick class. Main logic lives here.
    /// </summary>
    public override IEnumerator SkillTick()
    {
        Log.Write("AssassinDaggerStrike.cs: SkillTick", string.Empty);
        PlaySkillAudio();

        LT.GameController.GameCycleEnded += Game_AfterGameCycleEnded;

        // Processing damage in SkillTick, considering character damage rate.
        Character.IsTakeDamageActive = false;
        // Damage intake stays off during the wind-up; SkillClear reopens it.
        yield return new WaitForSeconds(LT.SkillInfos[SkillId].TimeToWaitBeforeExecution / TimeDivisionCount);

        if (LT.Game.CurrentBattleMode >= BattleModes.Online)
        {
            Effect = CalculateEffect(Character.HeroInfos.SpentSkillPoints[SkillId]);
            // Online damage is a rolled hit times 1 plus EffectModifier1; other modes deal plain
            // AttackPower.
            Target.DecreaseHealth(Character, Effect);
        }
        else
        {
            Target.DecreaseHealth(Character, Character.AttackPower);
        }
        
        // The strike ends right after the hit, with no duration phase.
        SkillClear();
    }

    private void Game_AfterGameCycleEnded(bool isSuccessfull)
    {
        StopCoroutine("SkillTick");
        SkillClear();
    }
    /// <summary>
    /// Clear skill object and its components. Manage States at the end of skill duration if needed.
    /// </summary>
    public override void SkillClear()
    {
        Log.Write("AssassinDaggerStrike.cs: SkillClear", string.Empty);

        SkillTickStarted = false;
        Character.IsTakeDamageActive = true;

        LT.GameController.GameCycleEnded -= Game_AfterGameCycleEnded;

        if (_skill != null)
        {
            Destroy(_skill.gameObject);
        }

        // Status is restored here, not in SkillTick, so an early stop on cycle end also restores
        // it.
        StatusArrangmentAfterSkill();
    }

    /// <summary>
    /// Check if the skill is useable.
    /// </summary>
    /// <returns>True if character has target</returns>
    public override bool IsUsable()
    {
        Log.Write("AssassinDaggerStrike.cs: IsUsable", string.Empty);
        return Character.CurrentTarget != null && Character.CurrentStatus == CharacterStatus.Attacking;
    }

    /// <summary>
    /// Calculates skill effect dependant on stat values.
    /// </summary>
    public override float CalculateEffect(int level)
    {
        Log.Write("AssassinDaggerStrike.cs: CalculateEffect", string.Empty);

        bool isCritical;
        // Min and max damage and the critical chance are truncated to int before the roll.
        float damage = RandomNumberGenerator.Instance.CalculateDamage(
            (int)Character.CurrentMinDamage,
            (int)Character.CurrentMaxDamage,
            0,
            out isCritical,
            (int)Character.HeroInfos.FinalCharacterStats.CriticalChance,
            Character.HeroInfos.FinalCharacterStats.CriticalMultipler);
        // With EffectModifier1 0.25, a rolled 80 becomes 100.
        damage *= 1 + LT.SkillInfos[SkillId].SkillEffectsPerLevel[(SkillTier)level].EffectModifier1;

        return damage;
    }
}
