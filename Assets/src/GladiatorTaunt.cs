/*
 * Runs the gladiator's Taunt skill and a passive cooldown reduction. When there is no target or
 * the target is a Necromancer, SkillStart defers the cast: it queues the skill and flags it as
 * needing range. Otherwise it spawns the effect and starts SkillTick, which after the wind-up
 * makes the target aim at this character. CalculatePassiveEffect subscribes to UseSkillCompleted
 * once. After that, the first successful use of this skill scales its cooldown down from the
 * cached base value.
 */
using LegendaryLibrary.Models.General.CharacterData;
using LegendaryLibrary.Models.General.SkillData;
using UnityEngine;
using System.Collections;

public class GladiatorTaunt : LegendarySkill
{
 
    private Transform _skill;
    private float _tempAggro = 0;
    /// <summary>
    /// _isListening keeps the UseSkillCompleted subscription to one. _cooldownSet allows one
    /// cooldown change per passive calculation. _baseCooldown holds the cooldown as read before any
    /// reduction.
    /// </summary>
    private bool _isListening;
    private bool _cooldownSet = false;
    private float? _baseCooldown;

    public override void SkillStart(CharacterBehaviour target)
    {
        if(target == null || target.Character.CharacterType == CharacterTypes.Necromancer)
        {
            // Leaves the skill queued in SkillToBeUsed and marks it as needing range, so no
            // effect, event or coroutine is started for this call.
            Character.SkillToBeUsed = SkillId;
            Character.IsSkillRequireRange = true;
            return; 
        }
        Character.SkillToBeUsed = 0;
        //Check clone skill
        if (_skill != null) Destroy(_skill.gameObject);
        Log.Write("GladiatorTaunt.cs: SkillStart");
        Target = target;
        Character.CurrentStatus = CharacterStatus.Skill;
        _skill = ((GameObject)Instantiate(Resources.Load("Skills/Gladiator/Taunt"), transform.position, Quaternion.identity)).transform;
        _skill.transform.parent = Character.CharacterTransform;
        Character.SpineAnimation.state.SetAnimation(1, "Taunt", false);
        StartCoroutine("SkillTick");
        SkillTickStarted = true;
    }

    public override IEnumerator SkillTick()
    {
        Log.Write("GladiatorTaunt.cs: SkillTick");
        PlaySkillAudio();
        LT.GameController.GameCycleEnded += GameController_GameCycleEnded;
        LT.GameController.CharacterDead += GameController_CharacterDead;
        Character.IsTakeDamageActive = false;
        // The wind-up time is divided by TimeDivisionCount, as in the other skills.
        yield return new WaitForSeconds(LT.SkillInfos[SkillId].TimeToWaitBeforeExecution / TimeDivisionCount);
        Character.IsTakeDamageActive = true;
        StatusArrangmentAfterSkill();
        if (LT.Game.CurrentBattleMode > BattleModes.Online)
        {
            // Points both the target's behaviour reference and its target transform at this
            // character, so the target turns on the gladiator.
            SkillOperations(Target);
        }
        // Taunt has no duration, so cleanup follows straight after the redirect.
        SkillClear();
    }

    private void GameController_CharacterDead(CharacterBehaviour characterBehaviour)
    {
        if (characterBehaviour == Target || characterBehaviour == Character)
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


    public void SkillOperations(CharacterBehaviour target)
    {
        target.CurrentTargetBehaviour = Character;
        target.CurrentTarget = Character.CharacterTransform;
    }

    public override void SkillClear()
    {

        Log.Write("GladiatorTaunt.cs: SkillClear");
        LT.GameController.GameCycleEnded -= GameController_GameCycleEnded;
        LT.GameController.CharacterDead -= GameController_CharacterDead;
        Character.IsTakeDamageActive = true;
        // Clears the range flag that a deferred SkillStart may have set.
        Character.IsSkillRequireRange = false;
        SkillTickStarted = false;
        if (_skill != null) Destroy(_skill.gameObject);
    }

    public override float CalculateEffect(int level)
    {
        Log.Write("GladiatorBattleCry.cs: CalculateEffect");
        bool isCritical;
        float effect = RandomNumberGenerator.Instance.CalculateDamage((int)Character.CurrentMinDamage,
           (int)Character.CurrentMaxDamage, 0, out isCritical,
           (int)Character.HeroInfos.FinalCharacterStats.CriticalChance,
           Character.HeroInfos.FinalCharacterStats.CriticalMultipler);
        // Scales the damage value by EffectModifier1 of the given level.
        effect *= LT.SkillInfos[SkillId].SkillEffectsPerLevel[(SkillTier) level].EffectModifier1;
        return effect;
    }

    public override void CalculatePassiveEffect()
    {
        Log.Write("GladiatorTaunt.cs: CalculatePassiveEffect");
        // Re-arms the one-time cooldown change each time the passive is recalculated.
        _cooldownSet = false;
        if (!_isListening)
        {
            LT.Game.UseSkillCompleted += UseSkillCompleted;
            _isListening = true;
        }
        return;
    }

    private void UseSkillCompleted(bool isSuccessful, CharacterTypes character, int skillId)
    {
        
        //if the effect of cooldown was set to this skill, never enter again
        if (!isSuccessful || _cooldownSet || character != Character.Character.CharacterType || skillId != SkillId)
        {
            return;
        }
        // Set first so later completions of this skill are ignored until CalculatePassiveEffect
        // runs again.
        _cooldownSet = true;
        //original cooldown value
        if (_baseCooldown == null) _baseCooldown = Character.Character.CharacterSkills[SkillId].CooldownTime;
        // Caching the base on first use keeps repeated reductions from compounding: with a base of
        // 10 and EffectModifier2 0.2, the cooldown is 8 each time, not 8 and then 6.4.
        Effect = _baseCooldown.Value;
        SkillLevel = Character.HeroInfos.SpentSkillPoints[SkillId];
        //decreasing cooldown
        Effect *= (1- LT.SkillInfos[SkillId].SkillEffectsPerLevel[(SkillTier)( SkillLevel)].EffectModifier2);
        //cooldown set
        Character.Character.CharacterSkills[skillId].CooldownTime = Effect;
        // Both the stored cooldown and the remaining cooldown of the skill are set; skillId equals
        // SkillId here because of the check above.
        Character.Skills[skillId].RemainingCooldown = Effect;
    }
}
