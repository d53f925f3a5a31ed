/*
 * Runs the gladiator's Frenzy skill. SkillStart spawns the effect, parents it to the character and
 * starts the SkillTick coroutine. After the wind-up, SkillTick tints the character, raises its
 * attack multiplier and lowers its armour for the skill's duration. SkillTick subscribes to three
 * game controller events, and SkillClear unsubscribes them and undoes each change, whether the
 * tick ends normally, the character dies or the game cycle ends. Effect carries the armour amount
 * from SkillTick to SkillClear.
 */
using LegendaryLibrary.Models.General.SkillData;
using UnityEngine;
using System.Collections;

public class GladiatorFrenzy : LegendarySkill
{
    private Transform _skill;
    private float _tempAttackPower;
    public AudioClip HitAudio;

    public override void SkillStart(CharacterBehaviour target)
    {
        //Check clone skill
        if (_skill != null) Destroy(_skill.gameObject);
        Character.SkillToBeUsed = 0;
        Log.Write("GladiatorFrenzy.cs: SkillStart");
        SkillLevel = Character.HeroInfos.SpentSkillPoints[SkillId];
        Character.CurrentStatus = CharacterStatus.Skill;
        Character.UsingSkill = true;
        //Change Effect
        _skill = ((GameObject)Instantiate(Resources.Load("Skills/Gladiator/Frenzy"), transform.position, Quaternion.identity)).transform;  
        _skill.transform.parent = Character.CharacterTransform;

        WillBeArrangeBoneTransform = true;
        StartCoroutine(ArrangeBone("Eyebrow", _skill.FindChild("FrenzyEffect").transform, 10f, 45f));
        Character.SpineAnimation.state.SetAnimation(1, "Yell", false);
        // The coroutine is started by name so the handlers can stop it with
        // StopCoroutine("SkillTick"); Unity stops a coroutine started this way only through the
        // string overload.
        StartCoroutine("SkillTick");
        SkillTickStarted = true;
    }
    public override IEnumerator SkillTick()
    {
        Log.Write("GladiatorFrenzy.cs: SkillTick");
        PlaySkillAudio();
        LT.GameController.AttackCompleted += GameController_AttackCompleted;
        LT.GameController.GameCycleEnded += GameController_GameCycleEnded;
        LT.GameController.CharacterDead += GameController_CharacterDead;
        SkillInfo skillInfo = LT.SkillInfos[SkillId];
        // Both times are divided by TimeDivisionCount, so a wait of 3 with a count of 2 gives 1.5
        // seconds.
        var waitingTime = skillInfo.TimeToWaitBeforeExecution/TimeDivisionCount;
        var skillDuration = skillInfo.SkillEffectsPerLevel[(SkillTier)SkillLevel].Duration / TimeDivisionCount;
        // The character ignores damage during the wind-up; SkillClear turns this back on if the
        // skill is interrupted.
        Character.IsTakeDamageActive = false;
        Character.AttackClip = this.HitAudio;
        yield return new WaitForSeconds(waitingTime);
        Character.IsTakeDamageActive = true;
        Character.UsingSkill = false;
        ChangeColor(2, 1f, 0f, 0f, 0f);
        ChangeColor(14, 1f, 0f, 0f, 0f);
        // Stat changes are applied locally only when the battle mode ranks above Online.
        if (LT.Game.CurrentBattleMode > BattleModes.Online)
        {
            //val2
            Character.AttackMultipler = LT.SkillInfos[SkillId].SkillEffectsPerLevel[(SkillTier)SkillLevel].EffectModifier2 + 1;
            //val1
            Effect = CalculateEffect(Character.HeroInfos.SpentSkillPoints[SkillId]);
            // With 40 armour and EffectModifier1 0.25, Effect is 10, so armour drops by 10 and
            // SkillClear gives the same 10 back. AttackMultipler is EffectModifier2 + 1, for
            // example 1.5 for 0.5.
            Character.DecreaseArmor(Effect);
        }
        StatusArrangmentAfterSkill();

        // Waits out the divided duration, ticking by SkillTickFactor, before clearing.
        yield return StartCoroutine(ProcessSkillDependentOnFixedTime(skillDuration, SkillTickFactor,this));
        SkillClear();
    }

    private void GameController_CharacterDead(CharacterBehaviour characterBehaviour)
    {
        if (characterBehaviour == Character)
        {
            StopCoroutine("SkillTick");
            SkillClear();
        }
    }

    private void GameController_GameCycleEnded(bool isSuccessfull)
    {
        StopCoroutine("SkillTick");
        SkillClear();
    }

    private void GameController_AttackCompleted(CharacterBehaviour characterBehaviour)
    {
        // Reapplies the tint after any completed attack that was aimed at this character.
        if (characterBehaviour.CurrentTargetBehaviour != Character) return;
        ChangeColor(2, 1f, 0f, 0f, 0f);
        ChangeColor(14, 1f, 0f, 0f, 0f);
    }

    public override void SkillClear()
    {
        Log.Write("GladiatorFrenzy.cs: SkillClear");
        //Remove Event
        LT.GameController.AttackCompleted -= GameController_AttackCompleted;
        LT.GameController.GameCycleEnded -= GameController_GameCycleEnded;
        LT.GameController.CharacterDead -= GameController_CharacterDead;
        Character.IsTakeDamageActive = true;
        WillBeArrangeBoneTransform = false;
        SkillTickStarted = false;
        // Gives back the armour removed in SkillTick, then resets Effect so nothing is given back
        // twice or for a use that never removed armour.
        Character.IncreaseArmor(Effect);
        Effect = 0;
        // The multiplier is reset to 1 outright rather than divided back.
        Character.AttackMultipler = 1f;
        ChangeColor(2,1f, 1f, 1f, 0f);
        ChangeColor(14, 1f, 1f, 1f, 0f);
        Character.AttackClip = CharacterDefaultAttackClip;
        if (_skill != null) Destroy(_skill.gameObject);
    }

    public override float CalculateEffect(int level)
    {
        Log.Write("GladiatorDefender.cs: CalculateEffect");
        float effect = Character.CurrentArmor;
        // Scales the current armour, so the amount depends on the armour at the moment the wind-up
        // ends.
        effect *= LT.SkillInfos[SkillId].SkillEffectsPerLevel[(SkillTier) level].EffectModifier1;
        return effect;
    }
}
