/*
 * Runs a timed armor-reduction skill. SkillStart spawns the effect at the throwing bone, plays
 * DaggerDance on track 1 and starts SkillTick by name; SkillTick later lowers the target's armor
 * and holds it down for the skill duration. Three paths lead to SkillClear: the coroutine
 * finishing, the game cycle ending, or the target dying. SkillClear undoes every change,
 * unsubscribes both handlers and returns armor only if armor was taken, so it can run from any of
 * these paths.
 */
using System.Collections;
using UnityEngine;
using LegendaryLibrary.Models.General;
using LegendaryLibrary.Models.General.SkillData;

/// <summary>
/// Assassin throws daggers to enemy character and their target decreases by a percentage.
/// </summary>
public class AssassinArmorBreak : LegendarySkill
{
    private Transform _skill;
    /// <summary>
    /// Set only right after DecreaseArmor runs. SkillClear then restores armor exactly once, and
    /// skips the restore when no reduction happened, as in modes below Online or after a stop
    /// during the wait.
    /// </summary>
    private bool _armorDecreased;

    /// <summary>
    /// Start recognizing skill type and create skill object.
    /// </summary>
    public override void SkillStart(CharacterBehaviour target)
    {
        base.SkillStart(target);

        // CanUseSkill is decided by the base SkillStart. When it is false, no effect is spawned
        // and no coroutine starts.
        if (!CanUseSkill)
        {
            return;
        }

        Character.SkillToBeUsed = 0;
        // A previous effect object is destroyed first, so at most one effect instance is tracked
        // in _skill.
        if (_skill != null)
        {
            Destroy(_skill.gameObject);
        }

        Log.Write("AssassinArmorBreak.cs: SkillStart", string.Empty);
        SkillLevel = Character.HeroInfos.SpentSkillPoints[SkillId];
        Target = target;
        Character.CurrentStatus = CharacterStatus.Skill;

        _skill = ((GameObject)Instantiate(Resources.Load("Skills/Assassin/ArmorBreak"), Character.ThrowingBoneTransform.position, Quaternion.identity)).transform;
        _skill.transform.parent = Character.CharacterTransform;

        // A quaternion y of 1 means the sprite is turned 180 degrees about Y. For any other facing
        // the effect is rotated 180 degrees; for that turned facing it is instead shifted 100
        // local units along X.
        if (Character.SpineAnimation.transform.rotation.y < 1)
        {
            _skill.transform.Rotate(0f, 180f, 0f);
        }
        else
        {
            _skill.transform.localPosition -= new Vector3(100, 0, 0);
        }

        Character.SpineAnimation.state.SetAnimation(1, "DaggerDance", false);
        // The coroutine is started by name so the handlers can stop it with
        // StopCoroutine("SkillTick").
        StartCoroutine("SkillTick");
        SkillTickStarted = true;
    }

    /// <summary>
    /// Skill iteration during the battle. It is managed by SkillTick class. Main logic lives here.
    /// </summary>
    public override IEnumerator SkillTick()
    {
        Log.Write("AssassinArmorBreak.cs: SkillTick", string.Empty);
        PlaySkillAudio();

        LT.GameController.GameCycleEnded += GameController_GameCycleEnded;
        LT.GameController.CharacterDead += GameController_CharacterDead;
        SkillInfo skillInfo = LT.SkillInfos[SkillId];

        // Configured times are divided by TimeDivisionCount to get the seconds that WaitForSeconds
        // and the fixed-time process use.
        float waitingTime = skillInfo.TimeToWaitBeforeExecution / TimeDivisionCount;
        float skillDuration = skillInfo.SkillEffectsPerLevel[(SkillTier)SkillLevel].Duration / TimeDivisionCount;

        // The caster cannot take damage while the dagger animation plays. Damage is re-enabled
        // after the animation wait.
        Character.IsTakeDamageActive = false;
        Character.UsingSkill = true;

        yield return new WaitForSeconds(waitingTime);
        
        Target.SpineAnimation.color = new Color(0.05f, 1f, 0.89f);

        // Effect is stored on the skill so that SkillClear can hand back exactly the amount taken
        // here.
        if (LT.Game.CurrentBattleMode >= BattleModes.Online)
        {
            Effect = CalculateEffect(Character.HeroInfos.SpentSkillPoints[SkillId]);
            Target.DecreaseArmor(Effect);
            _armorDecreased = true;
        }
        
        // Waits out the rest of the track-1 animation. The pre-execution wait has already covered
        // waitingTime of it.
        if (Character.SpineAnimation.state.GetCurrent(1) != null)
        {
            yield return new WaitForSeconds(
           Character.SpineAnimation.state.GetCurrent(1).animation.duration - waitingTime);
        }

        Character.IsTakeDamageActive = true;
        Character.UsingSkill = false;

        Character.SpineAnimation.skeleton.A = 1;
        StatusArrangmentAfterSkill();
        yield return StartCoroutine(
                ProcessSkillDependentOnFixedTime(
                    skillDuration,
                    SkillTickFactor,
                    this));
        SkillClear();
    }

    private void GameController_GameCycleEnded(bool isSuccessfull)
    {
        StopCoroutine("SkillTick");
        SkillClear();
    }

    /// <summary>
    /// Only the death of this skill's own target ends it early; other deaths are ignored.
    /// </summary>
    private void GameController_CharacterDead(CharacterBehaviour characterBehaviour)
    {
        if (characterBehaviour != Target)
        {
            return;
        }

        StopCoroutine("SkillTick");
        SkillClear();
    }

    /// <summary>
    /// Clear skill object and its components. Manage States at the end of skill duration if needed.
    /// </summary>
    public override void SkillClear()
    {
        Debug.Log("AssassinArmorBreak.cs: SkillClear");
        LT.GameController.GameCycleEnded -= GameController_GameCycleEnded;
        LT.GameController.CharacterDead -= GameController_CharacterDead;

        SkillTickStarted = false;

        Character.UsingSkill = false;
        Character.IsTakeDamageActive = true;
        Character.SpineAnimation.skeleton.A = 1;
        // The tint set in SkillTick is reset to white here, even if the skill stopped before the
        // tint was applied.
        Target.SpineAnimation.color = new Color(1f, 1f, 1f);

        // The Effect is added back only when the decrease was actually applied.
        if (_armorDecreased)
        {
            _armorDecreased = false;
            Target.IncreaseArmor(Effect);
        }


        if (_skill != null)
        {
            Destroy(_skill.gameObject);
        }
    }

    /// <summary>
    /// Check if the skill is useable.
    /// </summary>
    /// <returns>True if character has target</returns>
    public override bool IsUsable()
    {
        Log.Write("AssassinArmorBreak.cs: IsUsable", string.Empty);
        // Usable only while the caster has a target and is in the Attacking status.
        return Character.CurrentTarget != null && Character.CurrentStatus == CharacterStatus.Attacking;
    }

    /// <summary>
    /// Calculates skill effect dependant on stat values.
    /// </summary>
    public override float CalculateEffect(int level)
    {
        Log.Write("AssassinArmorBreak.cs: CalculateEffect", string.Empty);
        // Scales the target's armor at the moment of the hit. For example, 200 armor with
        // EffectModifier1 0.25 gives 50; that 50 is passed to DecreaseArmor in SkillTick and the
        // same 50 to IncreaseArmor in SkillClear.
        float damage = Target.CurrentArmor;
        damage *= LT.SkillInfos[SkillId].SkillEffectsPerLevel[(SkillTier)level].EffectModifier1;
        return damage;
    }
}
