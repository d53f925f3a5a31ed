using System.Collections;
using LegendaryLibrary.Models.General;
using UnityEngine;

public class PaladinHolyRoar : LegendarySkill
{
    private Transform _skill;

    /// <summary>
    /// This skill decreases the damage we take for a time
    /// </summary>
    /// <param name="target">CharacterBehaviour</param>
    public override void SkillStart(CharacterBehaviour target)
    {

        //Destroy the old skill object if there is one
        if (_skill != null)
        {
            Destroy(_skill.gameObject);
        }

        //Don't let to use another skill
        Character.SkillToBeUsed = 0;

        Log.Write("PaladinHolyRoar.cs: SkillStart", string.Empty);

        //Save this for notifications
        SkillLevel = Character.HeroInfos.SpentSkillPoints[SkillId];

        Character.CurrentStatus = CharacterStatus.Skill;

        _skill = ((GameObject)Instantiate(Resources.Load("Skills/Paladin/HolyRoar"), transform.position, Quaternion.identity)).transform;
        _skill.transform.parent = Character.CharacterTransform;

        //Status is shield
        Character.SpineAnimation.state.SetAnimation(1, "DivineShield", false);

        StartCoroutine("SkillTick");
        SkillTickStarted = true;
    }

    /// <summary>
    /// This coroutine is responsible to start things according to timing
    /// </summary>
    /// <returns>IEnumerator</returns>
    public override IEnumerator SkillTick()
    {
        Log.Write("PaladinHolyRoar.cs: SkillTick", string.Empty);

        PlaySkillAudio();

        LT.GameController.CharacterDead += GameController_CharacterDead;
        LT.GameController.GameCycleEnded += GameController_GameCycleEnded;
        
        var skillInfo = LT.SkillInfos[SkillId];
        // Both the delay and the duration from skill data are divided by TimeDivisionCount to get
        // seconds.
        var waitingTime = skillInfo.TimeToWaitBeforeExecution/TimeDivisionCount;
        var skillDuration = skillInfo.SkillEffectsPerLevel[(SkillData.SkillTier)SkillLevel].Duration / TimeDivisionCount;

        Character.IsTakeDamageActive = false;

        // TakeDamageMultipler is only changed in modes numbered 2 and above, and SkillClear
        // restores it under the same check.
        if ((int)LT.Game.CurrentBattleMode >= 2)
        {
            Effect = CalculateEffect(SkillLevel);
            // Incoming damage is scaled by the raw modifier, so a value of 0.6 means the caster
            // takes 60% damage.
            Character.TakeDamageMultipler = Effect;
        }

        yield return new WaitForSeconds(waitingTime);

        // The caster becomes hittable again after the wind-up, while the damage reduction lasts
        // through the duration below.
        Character.IsTakeDamageActive = true;

        StatusArrangmentAfterSkill();

        yield return StartCoroutine(ProcessSkillDependentOnFixedTime(skillDuration, SkillTickFactor, this));
        SkillClear();

    }

    /// <summary>
    /// This is for finish coroutine
    /// </summary>
    /// <param name="isSuccessfull">bool</param>
    private void GameController_GameCycleEnded(bool isSuccessfull)
    {

        if (!isSuccessfull)
        {
            return;
        }

        StopCoroutine("SkillTick");
        SkillClear();
    }

    private void GameController_CharacterDead(CharacterBehaviour characterBehaviour)
    {
        // Only the caster's own death cancels the reduction.
        if (characterBehaviour == Character)
        {
            StopCoroutine("SkillTick");
            SkillClear();
        }
    }

    public override void SkillClear()
    {
        Log.Write("PaladinHolyRoar.cs: SkillClear", string.Empty);


        LT.GameController.CharacterDead -= GameController_CharacterDead;
        LT.GameController.GameCycleEnded -= GameController_GameCycleEnded;

        SkillTickStarted = false;

        Character.IsTakeDamageActive = true;

        if ((int)LT.Game.CurrentBattleMode >= 2)
        {
            // Resetting to 1 returns incoming damage to normal; this reset also discards any other
            // multiplier set at the time.
            Character.TakeDamageMultipler = 1f;
        }

        if (_skill != null)
        {
            Destroy(_skill.gameObject);
        }
    }

    /// <summary>
    /// Effect is the multipler for the damage we take
    /// </summary>
    /// <param name="level">skill level</param>
    /// <returns>multipler</returns>
    public override float CalculateEffect(int level)
    {
        Log.Write("PaladinHolyRoar.cs: CalculateEffect", string.Empty);

        var effect = LT.SkillInfos[SkillId].SkillEffectsPerLevel[(SkillData.SkillTier)level].EffectModifier1;
        return effect;
    }

}
