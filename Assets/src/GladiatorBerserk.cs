/*
 * A self-buff. SkillStart spawns the Berserk effect, plays Yell and starts SkillTick. SkillTick
 * swaps the attack sound and waits with damage intake off. It then sets AttackMultipler to 1 plus
 * EffectModifier1 for the skill's duration, and SkillClear resets it to 1. In Genie mode and
 * above, every attack the character begins during the buff also costs it health. If the game cycle
 * ends or the character dies, the handlers stop SkillTick and call SkillClear early.
 */
using System.Collections;
using UnityEngine;

using LegendaryLibrary.Models.General;


public class GladiatorBerserk : LegendarySkill
{
    private Transform _skill;

    public AudioClip HitAudio;

    public override void SkillStart(CharacterBehaviour target)
    {
        // Any effect left from an earlier cast is destroyed before a new one is spawned.
        if (_skill != null)
            Destroy(_skill.gameObject);

        Character.SkillToBeUsed = 0;
        
        SkillLevel = Character.HeroInfos.SpentSkillPoints[SkillId];

        Log.Write("GladiatorBerserk.cs: SkillStart", string.Empty);

        Character.CurrentStatus = CharacterStatus.Skill;
        
        Character.UsingSkill = true;
        
        _skill = ((GameObject)
                  Instantiate(Resources.Load("Skills/Gladiator/Berserk"), transform.position, Quaternion.identity)).transform;

        _skill.transform.parent = Character.CharacterTransform;
        
        Character.SpineAnimation.state.SetAnimation(1, "Yell", false);
        
        StartCoroutine("SkillTick");
        
        SkillTickStarted = true;
    }

    public override System.Collections.IEnumerator SkillTick()
    {
        Log.Write("GladiatorDefender.cs: SkillTick", string.Empty);

        PlaySkillAudio();

        LT.GameController.GameCycleEnded += GameController_GameCycleEnded;

        LT.GameController.CharacterDead += GameController_CharacterDead;

        SkillData.SkillInfo skillInfo = LT.SkillInfos[SkillId];
        
        float waitingTime = skillInfo.TimeToWaitBeforeExecution / TimeDivisionCount;
        float skillDuration = skillInfo.SkillEffectsPerLevel[(SkillData.SkillTier)SkillLevel].Duration / TimeDivisionCount;
        
        // Damage intake is off only for the wind-up. SkillClear also turns it back on, in case the
        // coroutine is stopped during the wait.
        Character.IsTakeDamageActive = false;

        Character.AttackClip = HitAudio;

        yield return new WaitForSeconds(waitingTime);

        Character.IsTakeDamageActive = true;

        // UsingSkill is cleared as soon as the wind-up ends. Code that checks it, such as the
        // block skill's handler, therefore treats the buff period as normal attacking.
        Character.UsingSkill = false;

        // EffectModifier1 of 0.3 gives a multiplier of 1.3.
        Character.AttackMultipler = 1 + LT.SkillInfos[SkillId].SkillEffectsPerLevel[(SkillData.SkillTier)SkillLevel].EffectModifier1;

        // The self-damage hook is added only in Genie mode and above; SkillClear repeats the same
        // test to remove it.
        if ((LT.Game.CurrentBattleMode) >= BattleModes.Genie)
            LT.GameController.AttackBegin += GameOnAttackBegin;

        // Status is rearranged before the duration starts, while the multiplier is already in
        // force.
        StatusArrangmentAfterSkill();

        yield return StartCoroutine(ProcessSkillDependentOnFixedTime(skillDuration, SkillTickFactor, this));
        SkillClear();
    }

    private void GameController_CharacterDead(CharacterBehaviour characterBehaviour)
    {
        if (characterBehaviour != Character)
            return;
        
        StopCoroutine("SkillTick");

        SkillClear();
    }

    private void GameController_GameCycleEnded(bool isSuccessfull)
    {
        StopCoroutine("SkillTick");

        SkillClear();
    }

    private void GameOnAttackBegin(CharacterBehaviour characterBehaviour)
    {
        if (characterBehaviour != Character)
            return;

        // The character is both source and victim. With AttackPower 50 and EffectModifier2 of 0.1,
        // each attack costs 5 health.
        Character.DecreaseHealth(Character, Character.AttackPower * LT.SkillInfos[SkillId].SkillEffectsPerLevel[(SkillData.SkillTier)SkillLevel].EffectModifier2,
                                 DamageTypes.Normal);
    }

    public override void SkillClear()
    {
        Log.Write("GladiatorBerserk.cs: SkillClear", string.Empty);

        LT.GameController.GameCycleEnded -= GameController_GameCycleEnded;

        LT.GameController.CharacterDead -= GameController_CharacterDead;

        Character.IsTakeDamageActive = true;

        SkillTickStarted = false;

        if ((LT.Game.CurrentBattleMode) >= BattleModes.Genie)
            LT.GameController.AttackBegin -= GameOnAttackBegin;

        Character.AttackMultipler = 1;

        if (_skill != null)
            Destroy(_skill.gameObject);
    }
}
