/*
 * Temporarily raises an ally's maximum hit points and current health by a per-level ratio, then
 * rolls both back. SkillStart records the target's original maximum, spawns the effect under the
 * target and starts SkillTick by name. SkillTick waits out the wind-up, applies the boost, waits
 * for the timed phase and then calls SkillClear. The death and cycle-end handlers stop the
 * coroutine by name and call SkillClear early. SkillClear restores the saved maximum and divides
 * current health back down, so the boost and the rollback must use the same level and ratio.
 */
using System.Collections;
using LegendaryLibrary.Models.General;
using LegendaryLibrary.Models.General.SkillData;
using UnityEngine;

public class PriestPointBoost : LegendarySkill
{
    Transform _skill;
    Transform _target;
    /// <summary>
    /// Original maximum hit points, captured before the boost so SkillClear can restore the exact
    /// value.
    /// </summary>
    float _tempHealth;

    public override void SkillStart(CharacterBehaviour target)
    {
        base.SkillStart(target);

        if (!CanUseSkill)
        {
            return;
        }

        Character.SkillToBeUsed = (int)Skills.Pass;
#pragma warning disable 612,618
        // Removes an effect instance left from an earlier cast before a new one is created.
        if (_skill != null) Destroy(_skill.gameObject);
#pragma warning restore 612,618
        Log.Write("PriestPointBoost.cs: SkillStart");

        SkillLevel = Character.HeroInfos.SpentSkillPoints[SkillId];
        Character.CurrentStatus = CharacterStatus.Skill;
        _target = target.transform;
        Target = target;
        _tempHealth = target.HeroInfos.FinalCharacterStats.HitPoints;

        Target.HealthScript.transform.localScale = Vector3.one;
        Target.HealthScript.HudText.transform.localScale = Vector3.one;

        _skill = ((GameObject)Instantiate(Resources.Load("Skills/Priest/PointBoost"), _target.position, Quaternion.identity)).transform;
        _skill.transform.parent = target.CharacterTransform;

        Character.SpineAnimation.state.SetAnimation(1, "Attack", false);

        // Started by name so the handlers below can stop it with StopCoroutine(string), which only
        // stops coroutines started that way.
        StartCoroutine("SkillTick");
        SkillTickStarted = true;
    }

    public override IEnumerator SkillTick()
    {
        Log.Write("PriestPointBoost.cs: SkillTick");

        PlaySkillAudio();

        LT.GameController.GameCycleEnded += Game_GameCycleEnded;
        LT.GameController.CharacterDead += GameController_CharacterDead;

        SkillInfo currentSkillInfo = LT.SkillInfos[SkillId];

        float waitingTime = currentSkillInfo.TimeToWaitBeforeExecution / TimeDivisionCount;
        float skillDuration = currentSkillInfo.SkillEffectsPerLevel[(SkillTier)SkillLevel].Duration / TimeDivisionCount;

        // The caster cannot take damage during the wind-up; damage is switched back on as soon as
        // the wait ends.
        Character.IsTakeDamageActive = false;

        yield return new WaitForSeconds(waitingTime);

        Character.IsTakeDamageActive = true;

        // Computed before HitPoints is overwritten on the next line, because CalculateEffect reads
        // the current maximum; calling it afterwards would stack the boost.
        Effect = CalculateEffect(Character.HeroInfos.SpentSkillPoints[SkillId]);
        Target.HeroInfos.FinalCharacterStats.HitPoints = Effect;
        // With modifier 0.25 and 400 current health this adds 100, giving 500.
        Target.CurrentHealth += (Target.CurrentHealth * LT.SkillInfos[SkillId].SkillEffectsPerLevel[(SkillTier)SkillLevel].EffectModifier1);
        ArrangeHealthBar(Target, Vector3.right * LT.SkillInfos[SkillId].SkillEffectsPerLevel[(SkillTier)SkillLevel].EffectModifier1);

        StatusArrangmentAfterSkill();
        yield return StartCoroutine(ProcessSkillDependentOnFixedTime(skillDuration, SkillTickFactor, this));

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

    /// <summary>
    /// Clears on any cycle end, whether or not it was successful.
    /// </summary>
    void Game_GameCycleEnded(bool isSuccessfull)
    {
        StopCoroutine("SkillTick");
        SkillClear();
    }

    public override void SkillClear()
    {
        Log.Write("PriestPointBoost.cs: SkillClear");

        LT.GameController.GameCycleEnded -= Game_GameCycleEnded;
        LT.GameController.CharacterDead -= GameController_CharacterDead;

        SkillTickStarted = false;
        Character.IsTakeDamageActive = true;

        // The stats are rolled back in every battle mode, matching the health bar below.
        if (Target != null)
        {
            Target.HeroInfos.FinalCharacterStats.HitPoints = _tempHealth;
            // This divides by the same ratio used for the boost, so 600 of 1200 returns to
            // 500 of 1000.
            Target.CurrentHealth /= (1 + LT.SkillInfos[SkillId].SkillEffectsPerLevel[(SkillTier)SkillLevel].EffectModifier1);
        }

        ArrangeHealthBar(Target, Vector3.right * -LT.SkillInfos[SkillId].SkillEffectsPerLevel[(SkillTier)SkillLevel].EffectModifier1);
#pragma warning disable 612,618
        if (_skill != null) Destroy(_skill.gameObject);
#pragma warning restore 612,618
    }

    public override bool IsUsable()
    {
        Log.Write("PriestHolyShield.cs: IsUsable");

        return Character.CurrentTarget != null;
    }

    /// <summary>
    /// Returns the target's current maximum plus modifier × maximum; 800 with modifier 0.25 gives
    /// 1000.
    /// </summary>
    public override float CalculateEffect(int level)
    {
        Log.Write("PriestPointBoost.cs: CalculateEffect");

        float calculatedEffect = Target.HeroInfos.FinalCharacterStats.HitPoints;
        calculatedEffect += LT.SkillInfos[SkillId].SkillEffectsPerLevel[(SkillTier)level].EffectModifier1 * calculatedEffect;

        return calculatedEffect;
    }
}
