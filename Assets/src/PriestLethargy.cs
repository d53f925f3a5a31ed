/*
 * Makes enemies that attack the caster stand idle for a while. SkillStart attaches the effect to
 * the caster and starts SkillTick. After a 0.6 s wind-up, SkillTick listens for AttackBegin and
 * CharacterDead for the skill's duration and then calls SkillClear. When an attack begins,
 * non-boss opponents targeting the caster are frozen by WaitAndAttack coroutines and recorded in
 * TempBoredEnemies. SkillClear stops those coroutines, releases every recorded enemy that is still
 * alive and removes their bored effects.
 */
using System.Collections;
using System.Collections.Generic;
using LegendaryLibrary.Models.General;
using UnityEngine;

public class PriestLethargy : LegendarySkill
{
    #region Variable

    private Transform _skill;
    private Transform _transformOfBoredAnim;
    /// <summary>
    /// Enemies currently frozen by this cast. An entry is removed when its freeze ends, and the
    /// list is emptied on each start and clear.
    /// </summary>
    public List<CharacterBehaviour> TempBoredEnemies = new List<CharacterBehaviour>();

    #endregion

    #region Method

    public override void SkillStart(CharacterBehaviour target)
    {
        if (_skill != null)
        {
            Destroy(_skill.gameObject);
        }

        SkillLevel = Character.HeroInfos.SpentSkillPoints[SkillId];
        Character.SkillToBeUsed = 0;
        TempBoredEnemies.Clear();

        Log.Write("PriestLethargy.cs: SkillStart");

        Character.CurrentStatus = CharacterStatus.Skill;
        _skill = ((GameObject) (Instantiate(Resources.Load("Skills/Priest/Lethargy"), Character.transform.position,
                                            Quaternion.identity))).transform;
        _skill.transform.parent = Character.CharacterTransform;

        // The flare runs for the skill duration plus 0.6 s, which covers the wind-up in SkillTick
        // before the duration starts.
        _skill.FindChild("flare21").GetComponent<NcCurveAnimation>().m_fDurationTime =
            LT.SkillInfos[SkillId].SkillEffectsPerLevel[(SkillData.SkillTier) SkillLevel].Duration / TimeDivisionCount +
            0.6f;
        Character.SpineAnimation.state.SetAnimation(1, "Guard", false);

        StartCoroutine("SkillTick");
        SkillTickStarted = true;
    }
    public override IEnumerator SkillTick()
    {
        Log.Write("PriestLethargy.cs: SkillTick");

        PlaySkillAudio();

        Character.IsTakeDamageActive = false;
        yield return new WaitForSeconds(0.6f);
        Character.IsTakeDamageActive = true;

        // Listeners are added only after the wind-up, so attacks that begin during it are not
        // caught.
        LT.GameController.AttackBegin += GameOnAttackBegin;
        LT.GameController.CharacterDead += GameController_CharacterDead;

        var skillInfo = LT.SkillInfos[SkillId];
        var skillDuration = skillInfo.SkillEffectsPerLevel[(SkillData.SkillTier)SkillLevel].Duration / TimeDivisionCount;

        StatusArrangmentAfterSkill();
        yield return StartCoroutine(ProcessSkillDependentOnFixedTime(skillDuration, SkillTickFactor, this));

        SkillClear();
    }

    private void GameController_CharacterDead(CharacterBehaviour characterBehaviour)
    {
        // This handler removes itself on the first reported death; only when that death is the
        // caster's does it stop and clear the skill.
        LT.GameController.CharacterDead -= GameController_CharacterDead;

        if (characterBehaviour != Character)
            return;

        StopCoroutine("SkillTick");
        SkillClear();
    }

    private void GameOnAttackBegin(CharacterBehaviour character)
    {
        if (LT.GameController.MyTeam.Contains(Character))
        {
            foreach (var enemy in LT.GameController.OtherTeam)
            {
                // Bosses are skipped. AttackBegin is unsubscribed at the first match, but the loop
                // continues, so every matching enemy in this scan is frozen while later attacks
                // start no new freezes.
                if (enemy.CurrentTargetBehaviour == Character && !enemy.IsBoss)
                {
                    LT.GameController.AttackBegin -= GameOnAttackBegin;
                    StartCoroutine("WaitAndAttack", enemy);
                }
            }
        }
        else
        {
            foreach (var enemy in LT.GameController.MyTeam)
            {
                if (enemy.CurrentTargetBehaviour == Character && !enemy.IsBoss)
                {
                    LT.GameController.AttackBegin -= GameOnAttackBegin;
                    StartCoroutine("WaitAndAttack", enemy);
                }
            }
        }
    }

    private IEnumerator WaitAndAttack(CharacterBehaviour enemy)
    {
        if (enemy == null)
            yield break;

        if (!TempBoredEnemies.Contains(enemy))
            TempBoredEnemies.Add(enemy);

        // AI enemies lose their target and cannot pick another. Other characters' targets are not
        // cleared here; on release they are set from their Previous values.
        if (enemy.IsAI)
        {
            enemy.CurrentTargetBehaviour = null;
            enemy.CurrentTarget = null;
            enemy.CanChooseTarget = false;
            enemy.SpineAnimation.state.SetAnimation(1, enemy.StandAnimation, false);
        }

        enemy.CurrentStatus = CharacterStatus.Standing;
        enemy.CanMove = false;
        enemy.UsingSkill = true;
        enemy.CanChase = false;

        var boredAnimation =
            ((GameObject)
             (Instantiate(Resources.Load("Skills/BoredAnimation"), enemy.CharacterTransform.position,
                          Quaternion.identity))).transform;
        // The fixed name BoredAnim is how SkillClear finds the effect under each enemy.
        boredAnimation.transform.name = "BoredAnim";
        boredAnimation.transform.parent = enemy.CharacterTransform;
        boredAnimation.localPosition = new Vector3(60, 160);
        boredAnimation.localScale = Vector3.one;

        // The freeze lasts EffectModifier1 at the skill's tier divided by TimeDivisionCount, so
        // the modifier is used as a time here.
        yield return new WaitForSeconds(LT.SkillInfos[SkillId].SkillEffectsPerLevel[(SkillData.SkillTier)SkillLevel].EffectModifier1 / TimeDivisionCount);

        // A dead enemy is left as it is; only its bored effect and list entry are cleaned up.
        if (enemy.CurrentStatus == CharacterStatus.Dead)
        {
            if (boredAnimation != null)
                Destroy(boredAnimation.gameObject);
            TempBoredEnemies.Remove(enemy);
            yield break;
        }

        enemy.CanMove = true;
        enemy.UsingSkill = false;
        enemy.CanChase = true;

        // Released AI enemies may choose targets again and restart attacking; other characters get
        // back their previous target and status.
        if (enemy.IsAI)
        {
            enemy.CanChooseTarget = true;
            enemy.AutomaticAttack();
        }else
        {
            enemy.CurrentTargetBehaviour = enemy.PreviousTargetBehaviour;
            enemy.CurrentTarget = enemy.PreviousTarget;
            enemy.CurrentStatus = enemy.PreviousStatus;

        }

        Destroy(boredAnimation.gameObject);

        if (TempBoredEnemies.Contains(enemy))
            TempBoredEnemies.Remove(enemy);
    }

    public override void SkillClear()
    {
        Log.Write("PriestLethargy.cs: SkillClear");
        LT.GameController.CharacterDead -= GameController_CharacterDead;
        LT.GameController.AttackBegin -= GameOnAttackBegin;
        SkillTickStarted = false;
        // Stopping by name stops every running WaitAndAttack on this component, so the enemies
        // they froze are released by the loop below instead.
        StopCoroutine("WaitAndAttack");

        foreach (var enemy in TempBoredEnemies)
        {
            if (enemy.CurrentStatus != CharacterStatus.Dead)
            {
                enemy.CanMove = true;
                enemy.UsingSkill = false;
                enemy.CanChase = true;
                if (enemy.IsAI)
                {
                    enemy.CanChooseTarget = true;
                    enemy.AutomaticAttack();
                }else
                {
                    enemy.CurrentTargetBehaviour = enemy.PreviousTargetBehaviour;
                    enemy.CurrentTarget = enemy.PreviousTarget;
                    enemy.CurrentStatus = enemy.PreviousStatus;
                }
            }

            // The bored effect is destroyed even for dead enemies, found by name under the enemy's
            // transform.
            if (enemy.CharacterTransform != null && enemy.CharacterTransform.FindChild("BoredAnim") != null)
                Destroy(enemy.CharacterTransform.FindChild("BoredAnim").gameObject);
        }

        TempBoredEnemies.Clear();

        if (_skill != null && _skill.gameObject != null)
        {
            Destroy(_skill.gameObject);
        }
    }

    public override float CalculateEffect(int level)
    {
        Log.Write("PriestPointBoost.cs: CalculateEffect");

        var overTime = 10.0f;
        // Level 1 gives 10, level 2 gives 12, and any other value, including 0 or 3, gives 14.
        switch (level)
        {
            case 1:
                overTime *= 1.0F;
                break;
            case 2:
                overTime *= 1.2F;
                break;
            default:
                overTime *= 1.4F;
                break;
        }
        return overTime;
    }

    #endregion

}
