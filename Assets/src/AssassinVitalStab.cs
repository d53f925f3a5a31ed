/*
 * Performs a single melee strike on the current target. SkillStart defers to the base class and
 * stops if CanUseSkill is false. Otherwise it spawns the stab effect on the character, mirrors it
 * to match facing and starts SkillTick by name. SkillTick deals one hit after the wind-up, lets
 * the effect play for half a second and calls SkillClear, which the cycle-end handler can also run
 * early.
 */
using System.Collections;
using LegendaryLibrary.Models.General;
using UnityEngine;

public class AssassinVitalStab : LegendarySkill
{
    private Transform _skill;

    public override void SkillStart(CharacterBehaviour target)
    {
        base.SkillStart(target);
        if (!CanUseSkill)
            return;
        Character.SkillToBeUsed = 0;
        if (_skill != null)
            Destroy(_skill.gameObject);
        Log.Write("AssassinShruiken.cs: SkillStart");
        Character.CurrentStatus = CharacterStatus.Skill;
        SkillLevel = Character.HeroInfos.SpentSkillPoints[SkillId];
        Target = target;
        Character.SpineAnimation.state.SetAnimation(1, "Strike", false);
        _skill =
            ((GameObject)
                Instantiate(Resources.Load("Skills/Assassin/VitalStab"),
                    transform.position, Quaternion.identity)).transform;
        _skill.parent = Character.CharacterTransform;
        // rotation.y is the quaternion component, not an angle: it is 0 when unturned and 1 at a
        // 180-degree turn about y. A positive value means the character is flipped, so the effect
        // is turned to match.
        if (Character.SpineAnimation.transform.rotation.y > 0)
        {
            _skill.transform.Rotate(0, 180, 0);
        }
        StartCoroutine("SkillTick");
        SkillTickStarted = true;
    }

    public override IEnumerator SkillTick()
    {
        Log.Write("AssassinShruiken.cs: SkillTick");
        PlaySkillAudio();
        Character.IsTakeDamageActive = false;
        yield return new WaitForSeconds(LT.SkillInfos[SkillId].TimeToWaitBeforeExecution/TimeDivisionCount);
        LT.GameController.GameCycleEnded += Game_AfterGameCycleEnded;
        if (LT.Game.CurrentBattleMode >= BattleModes.Online)
        {
             // From Online upward the roll is stored in Effect before it is applied; other modes
             // use the plain AttackPower.
             Effect = CalculateEffect(Character.HeroInfos.SpentSkillPoints[SkillId]);
            Target.DecreaseHealth(Character, Effect, DamageTypes.Normal);
        }
        else
        {
            Target.DecreaseHealth(Character, Character.AttackPower, DamageTypes.Normal);
        }
        
        // This wait gives the strike effect time to show before SkillClear destroys it.
        yield return new WaitForSeconds(0.5f);
        SkillClear();
    }

    private void Game_AfterGameCycleEnded(bool isSuccessfull)
    {
        StopCoroutine("SkillTick");
        SkillClear();
    }

    public override void SkillClear()
    {
        Log.Write("AssassinShruiken.cs: SkillClear");
        LT.GameController.GameCycleEnded -= Game_AfterGameCycleEnded;
        SkillTickStarted = false;
        Character.IsTakeDamageActive = true;
        if (_skill != null)
            Destroy(_skill.gameObject);
        StatusArrangmentAfterSkill();
    }

    public override bool IsUsable()
    {
        Log.Write("AssassinDaggerStrike.cs: IsUsable");
        // The skill needs a current target and the character must already be in the Attacking
        // status.
        return Character.CurrentTarget != null && Character.CurrentStatus == CharacterStatus.Attacking;
    }

    public override float CalculateEffect(int level)
    {
        Log.Write("GladiatorDefender.cs: CalculateEffect");
        bool isMiss;
        float effect = RandomNumberGenerator.Instance.CalculateDamage((int) Character.CurrentMinDamage,
            (int) Character.CurrentMaxDamage, 0, out isMiss,
            (int) Character.HeroInfos.FinalCharacterStats.CriticalChance,
            Character.HeroInfos.FinalCharacterStats.CriticalMultipler);
        // The roll is scaled by one plus the tier's EffectModifier1, so 100 with 0.2 gives 120.
        effect *=
            (1 +
             LT.SkillInfos[SkillId].SkillEffectsPerLevel[ (SkillData.SkillTier)(byte)level].EffectModifier1);
        return effect;
    }
}
