/*
 * Runs a timed self-buff that pulls the enemy team onto the caster. SkillStart attaches a shield
 * effect to the throwing bone, plays the Sacrifice animation at reduced speed and starts
 * SkillTick. SkillTick locks movement and skill use, subscribes to events and waits for the cast
 * delay. In battle modes numbered 2 or higher it then raises the caster's armor and points every
 * opposing hero at the caster. It holds for the fixed duration, then calls SkillClear. SkillClear
 * also runs on the caster's death or a successful cycle end; it removes the armor bonus only if it
 * was applied and restores all flags.
 */
using System.Collections;
using LegendaryLibrary.Models.General;
using UnityEngine;

public class PaladinSacrifice : LegendarySkill
{
    private Transform _skill, _shield;
    /// <summary>
    /// True only between adding the armor bonus and removing it, so SkillClear subtracts it at most
    /// once and never subtracts when it ends during the cast delay.
    /// </summary>
    private bool _armorApplied;

    /// <summary>
    /// This skill increases our armor for a time and makes the enemies target us
    /// </summary>
    /// <param name="target">CharacterBehaviour</param>
    public override void SkillStart(CharacterBehaviour target)
    {
        //Destroy the old skill object if there is one
        if (_skill != null)
        {
            // Removes the effect left by an earlier cast, so only one shield effect is attached at
            // a time.
            Destroy(_skill.gameObject);
        }

        //Don't let to use another skill
        Character.SkillToBeUsed = 0;

        Log.Write("PaladinSacrifice.cs: SkillStart", string.Empty);

        //Save skill level for effect calculation
        SkillLevel = Character.HeroInfos.SpentSkillPoints[SkillId];

        Character.CurrentStatus = CharacterStatus.Skill;

        // Set before ArrangeBone starts and reset in SkillClear.
        WillBeArrangeBoneTransform = true;
        StartCoroutine(ArrangeBone("lefthand", Character.ThrowingBoneTransform, 20f, 0));

        // The effect is spawned at this bone and parented to it, so it follows the left hand while
        // the bone is arranged.
        _shield = Character.ThrowingBoneTransform;

        _skill = ((GameObject)Instantiate(Resources.Load("Skills/Paladin/Sacrifice"), _shield.position, Quaternion.identity)).transform;
        _skill.transform.parent = _shield.transform;

        // Slowed state speed is put back to 1 in SkillClear.
        Character.SpineAnimation.state.TimeScale = 0.8f;
        Character.SpineAnimation.state.SetAnimation(1, "Sacrifice", false);

        StartCoroutine("SkillTick");
        SkillTickStarted = true;
    }

    /// <summary>
    /// This coroutine start things after a period of time
    /// </summary>
    /// <returns>IEnumerator</returns>
    public override IEnumerator SkillTick()
    {
        Log.Write("PaladinSacrifice.cs: SkillTick", string.Empty);

        PlaySkillAudio();


        // These three flags hold for the whole skill and are restored only in SkillClear.
        Character.CanMove = false;
        Character.CanUseSkill = false;
        Character.UsingSkill = true;

        var skillInfo = LT.SkillInfos[SkillId];
        // Both times come from the skill data and are divided by TimeDivisionCount; for example, a
        // stored wait of 6 with a divisor of 2 gives a 3 second delay.
        var waitingTime = skillInfo.TimeToWaitBeforeExecution / TimeDivisionCount;
        var skillDuration = skillInfo.SkillEffectsPerLevel[(SkillData.SkillTier)SkillLevel].Duration / TimeDivisionCount;

        // Subscribed here rather than in SkillStart; SkillClear removes all three handlers.
        LT.Game.SkillActivated += GameOnSkillActivated;
        LT.GameController.CharacterDead += GameController_CharacterDead;
        LT.GameController.GameCycleEnded += GameController_GameCycleEnded;

        yield return new WaitForSeconds(waitingTime);

        // Compares the enum's integer value, so every battle mode numbered 2 or higher applies the
        // effect.
        if ((int)LT.Game.CurrentBattleMode >= 2)
        {
            // The level read here matches the SkillLevel saved in SkillStart.
            Effect = CalculateEffect(Character.HeroInfos.SpentSkillPoints[SkillId]);

            //Increase self armor
            Character.IncreaseArmor(Effect);
            // Raised right after the armor is added, so SkillClear knows to remove exactly Effect.
            _armorApplied = true;

            //Make the enemies target us
            SkillOperations();
        }
      
        // Waits for the fixed-time processing to finish before clearing.
        yield return StartCoroutine(ProcessSkillDependentOnFixedTime(skillDuration, SkillTickFactor, this));
        SkillClear();
    }

    private void GameController_GameCycleEnded(bool isSuccessfull)
    {

        if (!isSuccessfull)
        {
            // An unsuccessful cycle end leaves the skill running.
            return;
        }

        StopCoroutine("SkillTick");
        SkillClear();
    }

    /// <summary>
    /// This is for finish coroutine
    /// </summary>
    /// <param name="characterBehaviour">character behaviour</param>
    private void GameController_CharacterDead(CharacterBehaviour characterBehaviour)
    {

        if (characterBehaviour != Character)
        {
            // Deaths of other characters do not end this skill.
            return;
        }

        StopCoroutine("SkillTick");
        SkillClear();
    }

    /// <summary>
    /// Checks whether the activated skill belongs to our character
    /// </summary>
    /// <param name="team">team</param>
    /// <param name="character">character</param>
    /// <param name="target">target</param>
    /// <param name="skillId">skill id</param>
    private void GameOnSkillActivated(int team, CharacterData.CharacterTypes character, CharacterData.CharacterTypes target, int skillId)
    {
        // Events for another character type or another team are ignored.
        if (character != Character.Character.CharacterType || team != Character.CharacterTeam)
        {
            return;
        }
    }

    public override void SkillClear()
    {
        Log.Write("PaladinSacrifice.cs: SkillClear", string.Empty);

        //Clear events
        LT.GameController.CharacterDead -= GameController_CharacterDead;
        LT.Game.SkillActivated -= GameOnSkillActivated;
        LT.GameController.GameCycleEnded -= GameController_GameCycleEnded;

        SkillTickStarted = false;

        if (_armorApplied)
        {
            // Subtracts the same Effect that was added; for example, 200 armor with modifier 0.25
            // adds 50 and removes 50.
            Character.IncreaseArmor(-Effect);
            _armorApplied = false;
        }

        // Damage-taking is left enabled when the skill ends.
        Character.IsTakeDamageActive = true;
        Character.CanUseSkill = true;
        Character.CanMove = true;
        Character.UsingSkill = false;
        WillBeArrangeBoneTransform = false;

        Character.SpineAnimation.state.TimeScale = 1f;

        if (_skill != null)
        {
            Destroy(_skill.gameObject);
        }

        StatusArrangmentAfterSkill();
    }

    /// <summary>
    /// Change character targets
    /// </summary>
    public void SkillOperations()
    {

        // The caster's enemies are whichever team list does not contain it.
        if (LT.GameController.MyTeam.Contains(Character))
        {
            foreach (var hero in LT.GameController.OtherTeam)
            {
                
                // Both the transform and the behaviour are set, so each enemy's target fields
                // point at the caster.
                hero.CurrentTarget = Character.CharacterTransform;
                hero.CurrentTargetBehaviour = Character;
                
            }
        }
        else
        {
            foreach (var hero in LT.GameController.MyTeam)
            {
               
                hero.CurrentTarget = Character.CharacterTransform;
                hero.CurrentTargetBehaviour = Character;
               
            }
        }
    }

    /// <summary>
    /// This effect is the amount of armor to increase
    /// </summary>
    /// <param name="level">skill level</param>
    /// <returns>armor</returns>
    public override float CalculateEffect(int level)
    {
        Log.Write("PaladinSacrifice.cs: CalculateEffect", string.Empty);

        // Based on the final stat armor, not any current armor value, so earlier buffs do not
        // stack into it.
        var effect = Character.HeroInfos.FinalCharacterStats.Armor;
        effect *= LT.SkillInfos[SkillId].SkillEffectsPerLevel[(SkillData.SkillTier)level].EffectModifier1;
        return effect;
    }

}
