/*
 * Makes the caster untargetable and translucent for a timed window and draws opponents away from
 * it. SkillStart spawns the effect and starts SkillTick by name. After the pre-execution wait,
 * SkillTick subscribes to attack-begin, cycle-end and death events, applies the cloak through
 * SkillOperations, then runs the fixed-time process. The cloak ends in SkillClear when time runs
 * out, the cycle ends, the caster dies or the caster begins an attack. SkillOperations and
 * SkillClear both choose the opposing team by whether the caster is in MyTeam.
 */
using System.Collections;
using System.Linq;
using UnityEngine;
using LegendaryLibrary.Models.General;
using LegendaryLibrary.Models.General.SkillData;

/// <summary>
/// Character is able to target other friendly characters, instead of enemy. At the same time, enemy 
/// characters automatically attacks to other target.
/// </summary>
public class AssassinCloak : LegendarySkill
{
    private Transform _skill;

    /// <summary>
    /// Start recognizing skill type and create skill object.
    /// </summary>
    public override void SkillStart(CharacterBehaviour target)
    {
        // Unlike the targeted skills, this start does not call the base SkillStart and does not
        // check CanUseSkill.
        Log.Write("AssassinCloak.cs: SkillStart", string.Empty);
        if (_skill != null)
        {
            Destroy(_skill.gameObject);
        }

        Character.SkillToBeUsed = 0;
        SkillLevel = Character.HeroInfos.SpentSkillPoints[SkillId];

        _skill = ((GameObject)Instantiate(Resources.Load("Skills/Assassin/Cloak"), Character.transform.position, Quaternion.identity)).transform;
        _skill.transform.parent = Character.CharacterTransform;
        // Started by name so the event handlers can stop it with StopCoroutine("SkillTick").
        StartCoroutine("SkillTick");
        SkillTickStarted = true;
    }

    /// <summary>
    /// Skill iteration during the battle. It is managed by SkillTick class. Main logic lives here.
    /// </summary>
    public override IEnumerator SkillTick()
    {
        Log.Write("AssassinCloak.cs: SkillTick", string.Empty);
        PlaySkillAudio();
        // The caster cannot be damaged during the pre-execution wait. Damage is re-enabled once
        // the cloak has been applied.
        Character.IsTakeDamageActive = false;
        SkillInfo skillInfo = LT.SkillInfos[SkillId];

        float waitingTime = skillInfo.TimeToWaitBeforeExecution / TimeDivisionCount;
        float skillDuration = skillInfo.SkillEffectsPerLevel[(SkillTier)SkillLevel].Duration / TimeDivisionCount;

        yield return new WaitForSeconds(waitingTime);

        // Handlers are attached only after the wait, so an attack, cycle end or death during the
        // wait does not end the skill through them.
        LT.GameController.AttackBegin += GameOnAttackBegin;
        LT.GameController.GameCycleEnded += GameOnCycleEnded;
        LT.GameController.CharacterDead += GameController_CharacterDead;

        // Change status of enemies to let them uses skill.
        SkillOperations();
        Character.IsTakeDamageActive = true;

        yield return StartCoroutine(
                ProcessSkillDependentOnFixedTime(
                    skillDuration,
                    SkillTickFactor,
                    this));
        SkillClear();
    }

    private void GameController_CharacterDead(CharacterBehaviour character)
    {
        if (character != Character)
        {
            return;
        }

        StopCoroutine("SkillTick");
        SkillClear();
    }

    private void GameOnCycleEnded(bool isSuccessfull)
    {
        StopCoroutine("SkillTick");
        SkillClear();
    }

    public void SkillOperations()
    {
        Character.CurrentStatus = CharacterStatus.Standing;
        // Alpha 0.3 makes the caster see-through. SkillClear puts the alpha back to 1.
        Character.SpineAnimation.color = new Color(1f, 1f, 1f, 0.3f);
        Character.IsTargetable = false;
        Character.CanChase = false;

        // Membership in MyTeam decides which list counts as opponents. The else branch mirrors
        // this one with the teams swapped.
        if (LT.GameController.MyTeam.Contains(Character))
        {
            // Only opponents whose current target is this caster's transform are touched. Others
            // keep fighting as before.
            foreach (CharacterBehaviour enemy in
                LT.GameController.OtherTeam.Where(enemy => enemy.CurrentTarget == Character.CharacterTransform))
            {
                // When the caster is the only member of its team, no other target exists, so these
                // opponents are frozen. AI ones drop their target, are barred from choosing one
                // and go back to the stand animation. Every one of them, AI or not, stops moving
                // and is set to Standing. With teammates left, only AI opponents are sent to
                // AutomaticAttack.
                if (LT.GameController.MyTeam.Count <= 1 && LT.GameController.MyTeam.Contains(Character))
                {
                    // if this skill is for player character then enemy target is set to null.
                    if (enemy.IsAI)
                    {
                        enemy.CurrentTargetBehaviour = null;
                        enemy.CurrentTarget = null;
                        enemy.CanChooseTarget = false;

                        enemy.SpineAnimation.state.SetAnimation(1, enemy.StandAnimation, false);
                    }

                    enemy.CanMove = false;
                  
                    enemy.CurrentStatus = CharacterStatus.Standing;
                }
                else if (enemy.IsAI)
                {
                    // if there is another target for enemy then enemy attacks on it.
                    enemy.AutomaticAttack();
                }
            }
        }
        else
        {
            // Caster is on OtherTeam here, so MyTeam members that target it are frozen or
            // retargeted by the same rules.
            foreach (CharacterBehaviour enemy in
                LT.GameController.MyTeam.Where(enemy => enemy.CurrentTarget == Character.CharacterTransform))
            {
                if (LT.GameController.OtherTeam.Count <= 1 && LT.GameController.OtherTeam.Contains(Character))
                {
                    if (enemy.IsAI)
                    {
                        enemy.CurrentTargetBehaviour = null;
                        enemy.CurrentTarget = null;
                        enemy.CanChooseTarget = false;

                        enemy.SpineAnimation.state.SetAnimation(1, enemy.StandAnimation, false);
                    }
                    
                    enemy.CanMove = false;
                    enemy.CurrentStatus = CharacterStatus.Standing;
                }
                else if (enemy.IsAI)
                {
                    // Non-AI members are left with their current target in this case.
                    enemy.AutomaticAttack();
                }
            }
        }
    }

    void GameOnAttackBegin(CharacterBehaviour characterBehaviour)
    {
        // Any attack the caster starts breaks the cloak at once.
        if (characterBehaviour == Character)
        {
            StopCoroutine("SkillTick");
            SkillClear();
        }
    }

    /// <summary>
    /// Clear skill object and its components. Manage States at the end of skill duration if needed.
    /// </summary>
    public override void SkillClear()
    {
        Log.Write("AssassinCloak.cs: SkillClear", string.Empty);

        LT.GameController.AttackBegin -= GameOnAttackBegin;
        LT.GameController.GameCycleEnded -= GameOnCycleEnded;
        LT.GameController.CharacterDead -= GameController_CharacterDead;

        SkillTickStarted = false;
        Character.SpineAnimation.color = new Color(1f, 1f, 1f, 1f);
        Character.SpineAnimation.skeleton.A = 1;
        Character.IsTargetable = true;
        Character.CanChase = true;

        // Frozen enemies are released for a lone character on either team, as SkillOperations
        // froze them.
        if (LT.GameController.MyTeam.Count <= 1 && LT.GameController.MyTeam.Contains(Character) && LT.Game.CurrentBattleMode >= BattleModes.Online)
        {
            // This runs only in battle modes from Online upward. It releases every member of the
            // opposing team, not just those that were frozen, and sends each AI member to
            // AutomaticAttack to pick a target again.
            foreach (CharacterBehaviour enemy in LT.GameController.OtherTeam)
            {
                enemy.CanMove = true;
                if (enemy.IsAI)
                {
                    enemy.CanChooseTarget = true;
                    enemy.AutomaticAttack();
                }
            }
        }
        else if (LT.GameController.OtherTeam.Count <= 1 && LT.GameController.OtherTeam.Contains(Character) && LT.Game.CurrentBattleMode >= BattleModes.Online)
        {
            foreach (CharacterBehaviour enemy in LT.GameController.MyTeam)
            {
                enemy.CanMove = true;
                if (enemy.IsAI)
                {
                    enemy.CanChooseTarget = true;
                    enemy.AutomaticAttack();
                }
            }
        }

        if (_skill != null)
        {
            Destroy(_skill.gameObject);
        }
    }

    /// <summary>
    /// Calculates skill effect dependant on stat values.
    /// </summary>
    public override float CalculateEffect(int level)
    {
        Log.Write("AssassinCloak.cs: CalculateEffect", string.Empty);
        // Returns 10 for level 1, 12 for level 2, and 14 for any other level, including 0 or
        // levels above 2.
        float chance = 10;
        if (level == 1)
        {
            chance *= 1f;
        }
        else if (level == 2)
        {
            chance *= 1.2f;
        }
        else
        {
            chance *= 1.4f;
        }

        return chance;
    }
}
