/*
 * Roots the target in place for a tier-dependent duration. SkillStart checks usability, spawns the
 * root effect as a child of the target, and sizes the ring animation and the final leaf burst to
 * the skill duration. It then starts SkillTick. SkillTick freezes the target and, for AI targets,
 * clears and blocks target choice. After the wait it runs the timed effect and calls SkillClear,
 * which frees the target again. The target's death also ends the skill through the CharacterDead
 * handler.
 */
using System.Collections;
using LegendaryLibrary.Models.General;
using UnityEngine;

public class WizardEntanglingRoots : LegendarySkill
{
    private Transform _skill;

    public WizardEntanglingRoots()
    {

    }

    public override void SkillStart(CharacterBehaviour target)
    {
        base.SkillStart(target);
        // base.SkillStart sets CanUseSkill, so this check has to come after it; when it is false
        // nothing is spawned or changed.
        if (!CanUseSkill)
            return;

        Character.SkillToBeUsed = (int) SkillData.FixedSkillIds.NormalAttack;
        if (_skill != null)
            Destroy(_skill.gameObject);
        SkillLevel = (byte) Character.HeroInfos
            .SpentSkillPoints[SkillId];
        Log.Write("WizardEntanglingRoots.cs: SkillStart", string.Empty);
        Character.CurrentStatus = CharacterStatus.Skill;
        Target = target;

        _skill =
            ( (GameObject)
                Instantiate(Resources.Load("Skills/Wizard/EntanglingRoots"),
                    Target.CharacterTransform.position, Quaternion.identity) )
                .transform;
        // Parenting to the target makes the roots follow the target if it moves, and lets them be
        // destroyed with it.
        _skill.transform.parent =
            Target.CharacterTransform;

        var ring =
            _skill.FindChild("cylinderRing").gameObject.GetComponent
                <NcCurveAnimation>();
        // The ring's animation length and the leaf burst's start delay both equal Duration /
        // TimeDivisionCount. This makes the leaf finish play when the rooting ends.
        ring.m_fDurationTime =
            LT
                .SkillInfos[SkillId]
                .SkillEffectsPerLevel[(SkillData.SkillTier)SkillLevel]
                .Duration/TimeDivisionCount;

        var leafParticle =
            _skill.FindChild("explosionFinish").FindChild("leafFinish")
                .gameObject.GetComponent<NcParticleSystem>();
        leafParticle.m_fStartDelayTime =
            LT
                .SkillInfos[SkillId]
                .SkillEffectsPerLevel[(SkillData.SkillTier)SkillLevel]
                .Duration/TimeDivisionCount;

        Character.SpineAnimation.state.SetAnimation(1, "Attack", false);

        StartCoroutine("SkillTick");

        SkillTickStarted = true;
    }

    public override IEnumerator SkillTick()
    {
        Log.Write("WizardEntanglingRoots.cs: SkillTick", string.Empty);

        PlaySkillAudio();

        LT.GameController.CharacterDead +=
            GameController_CharacterDead;

        // AI targets lose their current target and cannot pick a new one until SkillClear calls
        // AutomaticAttack. Player-controlled targets keep their targets here, and SkillClear
        // restores their previous target and status instead.
        if ( Target.IsAI )
        {
            Target.CurrentTarget = null;
            Target.CurrentTargetBehaviour = null;
            Target.CanChooseTarget = false;
            Target.SpineAnimation.state.SetAnimation(1, Target.StandAnimation, false);
        }
        Target.UsingSkill = true;
        Target.CanMove = false;
        Target.CurrentStatus = CharacterStatus.Standing;

        var skillInfo = LT.SkillInfos[SkillId];

        float waitingTime = skillInfo.TimeToWaitBeforeExecution/TimeDivisionCount;
        float skillDuration = skillInfo.SkillEffectsPerLevel[ (SkillData.SkillTier) SkillLevel ]
            .Duration/TimeDivisionCount;

        yield return new WaitForSeconds(waitingTime);

        StatusArrangmentAfterSkill();

        // Yields until ProcessSkillDependentOnFixedTime has run for skillDuration seconds in
        // SkillTickFactor steps; only then is SkillClear reached.
        yield return StartCoroutine(ProcessSkillDependentOnFixedTime(skillDuration,SkillTickFactor,this));

        SkillClear();
    }

    private void GameController_CharacterDead(CharacterBehaviour characterBehaviour)
    {
        // Only the rooted target's death ends the skill early; the caster's death does not.
        if (characterBehaviour != Target)
            return;

        StopCoroutine("SkillTick");
        SkillClear();
    }

    public override void SkillClear()
    {
        Log.Write("WizardEntanglingRoots.cs: SkillClear", string.Empty);
        LT.GameController.CharacterDead -=
            GameController_CharacterDead;
        SkillTickStarted = false;
        Target.CanMove = true;
        Target.UsingSkill = false;

        // Undoes the per-kind changes made in SkillTick. AI targets resume automatic attacking,
        // while others get back their previous target and status.
        if ( Target.IsAI )
        {
            Target.CanChooseTarget = true;
            Target.AutomaticAttack();
        }
        else
        {
            Target.CurrentTarget = Target.PreviousTarget;
            Target.CurrentTargetBehaviour = Target.PreviousTargetBehaviour;
            Target.CurrentStatus = Target.PreviousStatus;
        }

        if (_skill != null)
            Destroy(_skill.gameObject);
    }

    public override bool IsUsable()
    {
        Log.Write("WizardEntanglingRoots.cs: IsUsable", string.Empty);
        // The skill is offered only while the caster has a current target.
        return Character.CurrentTarget != null;
    }

    public override float CalculateEffect(int level)
    {
        Log.Write("GladiatorDefender.cs: CalculateEffect", string.Empty);
        bool isCrit;
        float effect = RandomNumberGenerator.Instance.CalculateDamage((int)Character.CurrentMinDamage, (int)Character.CurrentMaxDamage,0,out isCrit, (int)Character.HeroInfos.FinalCharacterStats.CriticalChance, Character.HeroInfos.FinalCharacterStats.CriticalMultipler);

        // Scales a rolled damage value by level: 1 keeps it, 2 multiplies it by 1.5, and any other
        // level (0 or 3 included) doubles it. For example, a roll of 40 becomes 60 at level 2.
        switch ( level )
        {
            case 1:
                effect *= 1.0f;
                break;
            case 2:
                effect *= 1.5f;
                break;
            default:
                effect *= 2.0f;
                break;
        }


        return effect;
    }
}
