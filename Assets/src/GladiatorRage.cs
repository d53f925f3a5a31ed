/*
 * Runs the gladiator's Rage skill. SkillStart spawns the effect on the character and starts
 * SkillTick by name. After the wind-up, SkillTick multiplies the attack multiplier by
 * EffectModifier1 + 1 for the skill's duration. SkillClear unsubscribes the death and game-cycle
 * handlers, resets the multiplier to 1 and destroys the effect; it is reached from the end of
 * SkillTick or from either handler.
 */
using LegendaryLibrary.Models.General.SkillData;
using UnityEngine;
using System.Collections;

public class GladiatorRage : LegendarySkill
{
    private Transform _skill;
    public override void SkillStart(CharacterBehaviour target)
    {
        //Check clone skill
        if (_skill != null) Destroy(_skill.gameObject);
        Character.SkillToBeUsed = 0;
        Log.Write("GladiatorRage.cs: SkillStart");
        SkillLevel = Character.HeroInfos.SpentSkillPoints[SkillId];
        Character.CurrentStatus = CharacterStatus.Skill;
        _skill = ((GameObject)Instantiate(Resources.Load("Skills/Gladiator/Rage"), transform.position, Quaternion.identity))
            .transform;
        _skill.transform.parent = Character.transform;
        Character.SpineAnimation.state.SetAnimation(1, "Yell", false);
        StartCoroutine("SkillTick");
        SkillTickStarted = true;
    }

    public override IEnumerator SkillTick()
    {
        Log.Write("GladiatorRage.cs: SkillTick");
        PlaySkillAudio();
        SkillInfo skillInfo = LT.SkillInfos[SkillId];
        var waitingTime = skillInfo.TimeToWaitBeforeExecution/TimeDivisionCount;
        var skillDuration = skillInfo.SkillEffectsPerLevel[(SkillTier) SkillLevel].Duration/TimeDivisionCount;
        LT.GameController.GameCycleEnded += Game_AfterGameCycleEnded;
        LT.GameController.CharacterDead += GameController_CharacterDead;
        // Damage is ignored only during the wind-up wait.
        Character.IsTakeDamageActive = false;
        yield return new WaitForSeconds(waitingTime);
        Character.IsTakeDamageActive = true;
        if (LT.Game.CurrentBattleMode > BattleModes.Online)
        {
            //val1
            Effect = CalculateEffect(Character.HeroInfos.SpentSkillPoints[SkillId]);
            // With EffectModifier1 0.3, a multiplier of 1 becomes 1.3; SkillClear sets it back to
            // 1 instead of dividing.
            Character.AttackMultipler *= Effect;
        }

        StatusArrangmentAfterSkill();
        yield return StartCoroutine(ProcessSkillDependentOnFixedTime(skillDuration,SkillTickFactor,this));
        Character.AttackClip = CharacterDefaultAttackClip;
        SkillClear();
    }

    private void GameController_CharacterDead(CharacterBehaviour characterBehaviour)
    {

        // When Character is null the check falls through and the skill is cleared on any death;
        // otherwise only this character's death stops it.
        if (Character != null && characterBehaviour != Character) return;
        StopCoroutine("SkillTick");
       
        SkillClear();
    }

    private void Game_AfterGameCycleEnded(bool isSuccessfull)
    {
        StopCoroutine("SkillTick");
        SkillClear();
    }

    public override void SkillClear()
    {

        Log.Write("GladiatorRage.cs: SkillClear");
        LT.GameController.GameCycleEnded -= Game_AfterGameCycleEnded;
        LT.GameController.CharacterDead -= GameController_CharacterDead;

        // Character is checked for null because the death handler can reach this point when there
        // is no character.
        if (Character != null)
        {
            Character.IsTakeDamageActive = true;
            Character.AttackMultipler = 1f;
        }
        SkillTickStarted = false;
        if (_skill != null) Destroy(_skill.gameObject);
    }

    public override float CalculateEffect(int level)
    {
        Log.Write("GladiatorBattleCry.cs: CalculateEffect");
        // Adds 1 so the modifier works as a bonus: 0.3 yields a factor of 1.3.
        float effect = LT.SkillInfos[SkillId].SkillEffectsPerLevel[(SkillTier) level].EffectModifier1 + 1;
        return effect;
    }


}
