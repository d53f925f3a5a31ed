/*
 * Cuts an enemy target's armor for a fixed time. SkillStart runs the base checks and stops if
 * CanUseSkill is false. Otherwise it stores the target, spawns an effect at the shield bone, and
 * plays the ShieldBreak animation faster, saving the previous speed. SkillTick holds a wind-up
 * with damage-taking off, then restores speed and flags. In Online mode it then lowers the
 * target's armor by a share of its current armor, and it calls SkillClear after the duration.
 * SkillClear undoes an interrupted wind-up and returns the armor only if it was taken.
 */
using System.Collections;
using LegendaryLibrary.Models.General;
using UnityEngine;

public class PaladinShieldBreak : LegendarySkill
{
    private Transform _skill, _shield;
    private float _oldSpeed;
    /// <summary>
    /// _windingUp marks the cast delay so SkillClear can undo it if interrupted; _armorReduced
    /// marks that the target's armor was lowered by Effect.
    /// </summary>
    private bool _windingUp, _armorReduced;

    /// <summary>
    /// This skill brakes the shield of enemy target
    /// </summary>
    /// <param name="target">CharacterBehaviour</param>
    public override void SkillStart(CharacterBehaviour target)
    {

        //Base check about this skill
        base.SkillStart(target);

        // Set by the base SkillStart; when false nothing is spawned or started.
        if (!CanUseSkill)
        {
            return;
        }

        //Destroy the old skill object if there is one
        if (_skill != null)
        {
            Destroy(_skill.gameObject);
        }

        //Don't let to use another skill
        Character.SkillToBeUsed = 0;

        Log.Write("PaladinShieldBreak.cs: SkillStart", string.Empty);

        Character.CurrentStatus = CharacterStatus.Skill;
        SkillLevel = Character.HeroInfos.SpentSkillPoints[SkillId];

        //Save target
        Target = target;
        WillBeArrangeBoneTransform = true;
        StartCoroutine(ArrangeBone("lefthand", Character.ThrowingBoneTransform, 0, 0));

        _shield = Character.ThrowingBoneTransform;

        _skill = ((GameObject)Instantiate(Resources.Load("Skills/Paladin/ShieldBreak"), _shield.position, Quaternion.identity)).transform;
        _skill.transform.parent = _shield.transform;

        // Reads the quaternion's y component; when positive, the effect is turned 180 degrees
        // around Y to face the same way as the character.
        if (Character.SpineAnimation.transform.rotation.y > 0)
        {
            _skill.transform.Rotate(0, 180, 0);
        }

        Character.SpineAnimation.state.SetAnimation(1, "ShieldBreak", false);

        // Read from the track 1 entry just set, so the pre-skill speed can be restored after the
        // wind-up.
        _oldSpeed = Character.SpineAnimation.state.GetCurrent(1).TimeScale;
        Character.SpineAnimation.state.GetCurrent(1).TimeScale = 1.8f;

        StartCoroutine("SkillTick");
        SkillTickStarted = true;
    }

    public override IEnumerator SkillTick()
    {
        Log.Write("PaladinShieldBreak.cs: SkillTick", string.Empty);

        PlaySkillAudio();

        //Listen events
        LT.GameController.CharacterDead += GameController_CharacterDead;
        LT.GameController.GameCycleEnded += GameController_GameCycleEnded;

        var skillInfo = LT.SkillInfos[SkillId];
        var waitingTime = skillInfo.TimeToWaitBeforeExecution/TimeDivisionCount;
        var skillDuration = skillInfo.SkillEffectsPerLevel[(SkillData.SkillTier)SkillLevel].Duration / TimeDivisionCount;

        Character.IsTakeDamageActive = false;
        Character.UsingSkill = true;
        // Cleared after the delay; if SkillClear runs first, it performs the same restore steps.
        _windingUp = true;

        yield return new WaitForSeconds(waitingTime);

        _windingUp = false;
        Character.IsTakeDamageActive = true;

        // The track 1 entry may be gone by now, so the speed is restored only if it exists.
        if (Character.SpineAnimation.state.GetCurrent(1) != null)
        {
            Character.SpineAnimation.state.GetCurrent(1).TimeScale = _oldSpeed;
        }

        Character.UsingSkill = false;

        // Only Online battle mode changes armor; other modes just play the visuals.
        if (LT.Game.CurrentBattleMode == BattleModes.Online)
        {
            Effect = CalculateEffect(Character.HeroInfos.SpentSkillPoints[SkillId]);
            Target.DecreaseArmor(Effect);
            _armorReduced = true;
        }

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
        // Ends the skill on any cycle end, successful or not.
        StopCoroutine("SkillTick");
        SkillClear();
    }

    private void GameController_CharacterDead(CharacterBehaviour characterBehaviour)
    {

        // The skill ends when either the caster or the target dies.
        if (characterBehaviour != Character && characterBehaviour != Target)
        {
            return;
        }

        StopCoroutine("SkillTick");
        SkillClear();
    }


    public override void SkillClear()
    {
        Log.Write("PaladinShieldBreak.cs: SkillClear", string.Empty);

        //Clear events
        LT.GameController.CharacterDead -= GameController_CharacterDead;
        LT.GameController.GameCycleEnded -= GameController_GameCycleEnded;

        SkillTickStarted = false;
        WillBeArrangeBoneTransform = false;

        if (_windingUp)
        {
            _windingUp = false;
            Character.IsTakeDamageActive = true;
            if (Character.SpineAnimation.state.GetCurrent(1) != null)
            {
                Character.SpineAnimation.state.GetCurrent(1).TimeScale = _oldSpeed;
            }
            Character.UsingSkill = false;
        }

        // Adds back the exact Effect removed, so a target with 80 armor and modifier 0.5 loses 40
        // and regains 40 even if its armor changed meanwhile.
        if (LT.Game.CurrentBattleMode == BattleModes.Online && Target != null && _armorReduced)
        {
            Target.IncreaseArmor(Effect);
        }
        _armorReduced = false;

        if (_skill.gameObject != null)
        {
            Destroy(_skill.gameObject);
        }
    }

    public override bool IsUsable()
    {
        Log.Write("PaladinShieldBreak.cs: IsUsable", string.Empty);

        // Usable only while the character is attacking and has a current target.
        return Character.CurrentTarget != null && Character.CurrentStatus == CharacterStatus.Attacking;
    }

    public override float CalculateEffect(int level)
    {
        Log.Write("GladiatorDefender.cs: CalculateEffect", string.Empty);

        // Uses the target's current armor, so earlier reductions shrink this one.
        var effect = Target.CurrentArmor;
        effect *= LT.SkillInfos[SkillId].SkillEffectsPerLevel[(SkillData.SkillTier)level].EffectModifier1;
        return effect;
    }
}
