using System.Collections;
using LegendaryLibrary.Models.General;
using LegendaryLibrary.Models.General.SkillData;
using UnityEngine;

/// <summary>
/// Character hides to shadows for a while. Enemies can not harm him for a period of time, 
/// at the same time, the character can not take any offensive action. 
/// After that period, a character returns the shadows. The higher his magical accuracy, 
/// the higher is his shot.
/// </summary>
public class AssassianShadowsReckoning : LegendarySkill
{
    private Transform _skill;

    /// <summary>
    /// Start recognizing skill type and create skill object.
    /// </summary>
    public override void SkillStart(CharacterBehaviour target)
    {
        // Unlike the other active skills, this one does not call base.SkillStart or check
        // CanUseSkill.
        Character.SkillToBeUsed = 0;
        if (_skill != null)
        {
            Destroy(_skill.gameObject);
        }

        Log.Write("AssassinShruiken.cs: SkillStart", string.Empty);
        Character.CurrentStatus = CharacterStatus.Skill;
        SkillLevel = Character.HeroInfos.SpentSkillPoints[SkillId];

        // The effect prefab is parented to the character so it follows movement and is destroyed
        // in SkillClear.
        _skill = ((GameObject)Instantiate(Resources.Load("Skills/Assassin/ShadowsReckoning"), transform.position, Quaternion.identity)).transform;
        _skill.transform.parent = Character.CharacterTransform;
        StartCoroutine("SkillTick");
        SkillTickStarted = true;
    }

    /// <summary>
    /// Skill iteration during the battle. It is managed by SkillTick class. Main logic lives here.
    /// </summary>
    public override IEnumerator SkillTick()
    {
        Log.Write("AssassinShruiken.cs: SkillTick", string.Empty);
        PlaySkillAudio();

        LT.GameController.GameCycleEnded += Game_AfterGameCycleEnded;
        SkillInfo skillInfo = LT.SkillInfos[SkillId];

        float skillDuration = skillInfo.SkillEffectsPerLevel[(SkillTier)SkillLevel].Duration / TimeDivisionCount;

        // Damage intake is blocked while the skill is entered, then reopened only by SkillClear.
        Character.IsTakeDamageActive = false;
        Character.UsingSkill = true;
        if (LT.Game.CurrentBattleMode >= BattleModes.Online)
        {
            Effect = CalculateEffect(Character.HeroInfos.SpentSkillPoints[SkillId]);
            // In online modes the attack multiplier grows by the level's EffectModifier1 and
            // incoming damage is zeroed for the whole duration; SkillClear resets both to exactly
            // 1, discarding any other modifier.
            Character.AttackMultipler *= Effect;
            Character.TakeDamageMultipler = 0;
        }

        // UsingSkill is released before the timed phase, so the character acts normally while
        // still untouchable.
        Character.UsingSkill = false;
        StatusArrangmentAfterSkill();
        yield return StartCoroutine(
                ProcessSkillDependentOnFixedTime(
                    skillDuration,
                    SkillTickFactor,
                    this));
        SkillClear();
    }

    private void Game_AfterGameCycleEnded(bool isSuccessfull)
    {
        // The handler unsubscribes itself first so a second cycle end cannot run cleanup twice.
        LT.GameController.GameCycleEnded -= Game_AfterGameCycleEnded;
        StopCoroutine("SkillTick");
        SkillClear();
    }

    /// <summary>
    /// Clear skill object and its components. Manage States at the end of skill duration if needed.
    /// </summary>
    public override void SkillClear()
    {
        Log.Write("AssassinShruiken.cs: SkillClear", string.Empty);

        LT.GameController.GameCycleEnded -= Game_AfterGameCycleEnded;
        SkillTickStarted = false;
        Character.IsTakeDamageActive = true;

        if (LT.Game.CurrentBattleMode >= BattleModes.Online)
        {
            Character.AttackMultipler = 1f;
            Character.TakeDamageMultipler = 1f;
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
        Log.Write("AssassinShruiken.cs: CalculateEffect", string.Empty);

        float chance = LT.SkillInfos[SkillId].SkillEffectsPerLevel[(SkillTier)level].EffectModifier1;
        return chance;
    }
}
