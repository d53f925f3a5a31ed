/*
 * Heals one chosen character after a wind-up. SkillStart runs the base checks, remembers the
 * target, attaches a heal effect to it and starts SkillTick by name. SkillTick waits, heals the
 * target, waits five times as long again and then calls SkillClear, which removes the effect and
 * hands over to the base class.
 */
using System.Collections;
using UnityEngine;

public class PriestHealTarget : LegendarySkill
{
    #region Variable

    private Transform _skill;
    private Transform _target;

    #endregion

    #region Method

    public override void SkillStart(CharacterBehaviour target)
    {
        base.SkillStart(target);
        // Stops when the base SkillStart reports the skill cannot be used; in that case nothing is
        // created or changed.
        if (!CanUseSkill)
            return;

        Character.SkillToBeUsed = 0;

        if (_skill != null)
        {
            Destroy(_skill.gameObject);
        }
        Log.Write("PriestHealTarget.cs: SkillStart");

        SkillLevel = Character.HeroInfos.SpentSkillPoints[SkillId];

        _target = target.transform;
        Target = target;

        Character.CurrentStatus = CharacterStatus.Skill;

        _skill = ((GameObject) (Instantiate(Resources.Load("Skills/Priest/HealTarget"), _target.position, Quaternion.identity))).transform;

        _skill.transform.parent = target.CharacterTransform;
        _skill.transform.localPosition = Vector3.zero;

        // When the target's rotation quaternion has a positive y component, the effect is turned
        // 180 degrees about Y to match the way the target faces.
        if (_target.transform.rotation.y > 0)
            _skill.transform.Rotate(0, 180, 0);


        Character.SpineAnimation.state.SetAnimation(1, "Attack", false);

        StartCoroutine("SkillTick");
        SkillTickStarted = true;
    }

    public override IEnumerator SkillTick()
    {
        Character.IsTakeDamageActive = false;
        PlaySkillAudio();
        yield return new WaitForSeconds(LT.SkillInfos[SkillId].TimeToWaitBeforeExecution/TimeDivisionCount);
        Character.IsTakeDamageActive = true;

        Effect = CalculateEffect(Character.HeroInfos.SpentSkillPoints[SkillId]);

        // Online modes heal by the rolled Effect, while other modes heal by the caster's
        // AttackPower, so the roll only changes the outcome online.
        if (LT.Game.CurrentBattleMode >= BattleModes.Online)
            Target.IncreaseHealth(Effect, DamageTypes.Normal);
        else
            Target.IncreaseHealth(Character.AttackPower, DamageTypes.Normal);

        // Keeps the effect on the target for five times the first wait before clearing; if the
        // first wait works out to 0.4 s, this one lasts 2 s.
        yield return new WaitForSeconds(5*LT.SkillInfos[SkillId].TimeToWaitBeforeExecution/TimeDivisionCount);

        SkillClear();
    }

    public override void SkillClear()
    {
       Log.Write("PriestHealTarget.cs: SkillClear");
        SkillTickStarted = false;
        if (_skill != null)
        {
            Destroy(_skill.gameObject);
        }
        if (LT.Game.CurrentBattleMode >= BattleModes.Online)
            Character.CurrentStatus = Character.CurrentTargetBehaviour != null
                                          ? CharacterStatus.Attacking
                                          : CharacterStatus.Standing;
        base.SkillClear();
    }

    public override bool IsUsable()
    {
        Log.Write("PriestHealTarget.cs: IsUsable");

        // The skill is offered only while the caster has a current target.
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

        // Unlike the group heal, the modifier is added to one: a roll of 100 with a modifier of
        // 0.2 heals 120.
        damage *= 1+LT.SkillInfos[SkillId].SkillEffectsPerLevel[(LegendaryLibrary.Models.General.SkillData.SkillTier) (byte) level].EffectModifier1;

        return damage;
    }

    #endregion
}
