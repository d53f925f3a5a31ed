/*
 * Heals a target once after a wind-up, then plays a timed healing effect, with extra periodic
 * heals in offline battles. SkillStart spawns the effect under the target and starts SkillTick by
 * name. SkillTick subscribes to death and cycle-end events, applies the first heal, loops over the
 * duration in SkillTickFactor steps and finishes with SkillClear. The event handlers stop the
 * coroutine by name and clear early.
 */
using LegendaryLibrary.Models.General;
using LegendaryLibrary.Models.General.SkillData;
using System.Collections;
using UnityEngine;

public class PriestRejuvention : LegendarySkill
{
    Transform _skill;
    Transform _target;

    public override void SkillStart(CharacterBehaviour target)
    {
        base.SkillStart(target);

        if (!CanUseSkill)
        {
            return;
        }

        Character.SkillToBeUsed = (int)Skills.Pass;

#pragma warning disable 612,618
        if (_skill != null) Destroy(_skill.gameObject);
#pragma warning restore 612,618

        Log.Write("PriestRejuvention.cs: SkillStart");

        Character.CurrentStatus = CharacterStatus.Skill;
        SkillLevel = Character.HeroInfos.SpentSkillPoints[SkillId];
        _target = target.transform;
        Target = target;

        _skill = ((GameObject)Instantiate(Resources.Load("Skills/Priest/Rejuvention"), _target.position, Quaternion.identity)).transform;
        _skill.transform.parent = target.CharacterTransform;

        Character.SpineAnimation.state.SetAnimation(1, "Attack", false);

        StartCoroutine("SkillTick");
        SkillTickStarted = true;
    }

    public override IEnumerator SkillTick()
    {
        Log.Write("PriestRejuvention.cs: SkillTick");

        PlaySkillAudio();

        LT.GameController.CharacterDead += GameController_CharacterDead;
        LT.GameController.GameCycleEnded += GameController_GameCycleEnded;

        SkillInfo currentSkillInfo = LT.SkillInfos[SkillId];
        float waitingTime = currentSkillInfo.TimeToWaitBeforeExecution / TimeDivisionCount;
        SkillEffectInfo currentSkillEffectInfo = currentSkillInfo.SkillEffectsPerLevel[(SkillTier)SkillLevel];

        Character.IsTakeDamageActive = false;

        float timerCounter = 0;

        yield return new WaitForSeconds(waitingTime);

        Character.IsTakeDamageActive = true;

        // Effect is the target's maximum hit points times the level modifier, for example 1000 ×
        // 0.1 = 100.
        Effect = CalculateEffect(Character.HeroInfos.SpentSkillPoints[SkillId]);

        // Battle modes at or above Online heal by Effect; every lower mode heals by the caster's
        // attack power instead.
        if (LT.Game.CurrentBattleMode >= BattleModes.Online)
        {
            Target.IncreaseHealth(Effect);
        }
        else
        {
            Target.IncreaseHealth(Character.AttackPower);
        }

        StatusArrangmentAfterSkill();

        // Runs Duration / TimeDivisionCount divided by SkillTickFactor times; 5 seconds in 0.5
        // steps gives 10 iterations.
        for (float i = 0; i < currentSkillEffectInfo.Duration / TimeDivisionCount; i += SkillTickFactor)
        {
            // The loop holds here while the game is paused, so paused time does not count towards
            // the duration.
            while (LT.GameController.GameIsPaused)
            {
                yield return new WaitForFixedUpdate();
            }

            yield return new WaitForSeconds(SkillTickFactor);

            timerCounter += SkillTickFactor;

            _skill.FindChild("Group Heal 3").FindChild("heals").GetComponent<ParticleEmitter>().Emit();

            // Only Offline mode heals periodically: with a period of 1 and steps of 0.5, every
            // second step heals, so 10 steps give 5 heals.
            if (LT.Game.CurrentBattleMode == BattleModes.Offline
                && timerCounter >= currentSkillEffectInfo.Period / TimeDivisionCount)
            {
                Target.IncreaseHealth(Effect);
                timerCounter = 0;
            }
        }

        SkillClear();
    }

    void GameController_GameCycleEnded(bool isSuccessfull)
    {
        // An unsuccessful cycle end leaves the coroutine running.
        if (!isSuccessfull)
        {
            return;
        }

        StopCoroutine("SkillTick");
        SkillClear();
    }

    void GameController_CharacterDead(CharacterBehaviour characterBehaviour)
    {
        if (characterBehaviour == Character || characterBehaviour == Target)
        {
            StopCoroutine("SkillTick");
            SkillClear();
        }
    }


    public override void SkillClear()
    {
        Log.Write("PriestRejuvention.cs: SkillClear");

        LT.GameController.CharacterDead -= GameController_CharacterDead;
        LT.GameController.GameCycleEnded -= GameController_GameCycleEnded;

        // Damage is re-enabled only when a tick was started, and the flag is then reset so later
        // calls skip this step.
        if (SkillTickStarted) Character.IsTakeDamageActive = true;

        SkillTickStarted = false;

#pragma warning disable 612,618
        if (_skill != null) Destroy(_skill.gameObject);
#pragma warning restore 612,618
    }

    public override bool IsUsable()
    {
        Log.Write("PriestRejuvention.cs: IsUsable");

        return Character.CurrentTarget != null;
    }

    public override float CalculateEffect(int level)
    {
        Log.Write("PriestPointBoost.cs: CalculateEffect");

        float calculatedEffect = Target.HeroInfos.FinalCharacterStats.HitPoints;
        // Unlike the point boost, the modifier multiplies the maximum directly rather than adding
        // a share of it.
        calculatedEffect *= LT.SkillInfos[SkillId].SkillEffectsPerLevel[(SkillTier)level].EffectModifier1;

        return calculatedEffect;
    }
}
