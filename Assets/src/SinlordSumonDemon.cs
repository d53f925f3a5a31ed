/*
 * Turns the SinLord character into a summoned form for one skill duration and then back.
 * SkillStart spawns the summon effect, hides the normal Spine rig, activates the second rig with a
 * "Born" animation, and starts the SkillTick coroutine. SkillTick applies the summoned values
 * through SkillOperations(true), waits the tier's duration, replays the effect and ends in
 * SkillClear. SkillClear can also be reached through the character's death or a successful cycle
 * end. It unsubscribes both handlers and calls SkillOperations(false) to restore the first rig and
 * its values.
 */
using System.Collections;
using LegendaryLibrary;
using LegendaryLibrary.Models.General;
using UnityEngine;

public class SinlordSumonDemon : LegendarySkill
{
    private Transform _skill;
    private Transform _demon;    
    private Transform _target;
    private Quaternion _tempRotation;
    private SkeletonAnimation _tempBoneAnimation;

    public SinlordSumonDemon()
    {
        
    }

    public override void SkillStart(CharacterBehaviour target)
    {
        LegendaryTeam.Instance.GameController.HideSkillButtons();

        // An effect left from an earlier use is destroyed first, so _skill only ever refers to the
        // newest one.
        if (_skill != null)
            Destroy(_skill.gameObject);

        Character.SkillToBeUsed = (int) SkillData.FixedSkillIds.NormalAttack;
        Log.Write("SinlordSumonDemon.cs: SkillStart", string.Empty);
        Character.CurrentStatus = CharacterStatus.Skill;
        SkillLevel = (byte)Character.HeroInfos
            .SpentSkillPoints[SkillId];
        var pos = Character.transform.position;
        _skill =
            ( (GameObject)
                Instantiate(Resources.Load("Skills/SinLord/SummonDemon"), pos,
                    Quaternion.identity) ).transform;
        // The effect is parented to the character's parent, not the character, so SkillTick can
        // later copy the character's localPosition onto it and have it appear on the character.
        _skill.parent = Character.CharacterTransform.parent;


        // The active rig is kept in _tempBoneAnimation so that SkillOperations(false) can swap it
        // back. The rotation is copied so the second rig faces the same way.
        _tempBoneAnimation = Character.SpineAnimation;
        _tempRotation = Character.SpineAnimation.transform.rotation;
        Character.SpineAnimation.gameObject.SetActive(false);
        ( (SinLordBehaviour) Character ).SpineAnimation2
            .gameObject.SetActive(true);
        Character.SpineAnimation =
            ( (SinLordBehaviour) Character ).SpineAnimation2;
        Character.SpineAnimation.transform.rotation
            = _tempRotation;
        Character.SpineAnimation.state.SetAnimation(1, "Born", false);
        PlaySkillAudio();
        // StartCoroutine by name runs SkillTick up to its first yield at once, so the event
        // handlers are subscribed before SkillTickStarted is set. StopCoroutine in the handlers
        // needs the same name string.
        StartCoroutine("SkillTick");

        SkillTickStarted = true;
    }

    public override IEnumerator SkillTick()
    {
        Log.Write("SinlordSumonDemon.cs: SkillTick", string.Empty);
        LT.GameController.CharacterDead +=
            Game_CharacterDead;
        LT.GameController.GameCycleEnded +=
            GameController_GameCycleEnded;
        // Damage is switched off only for the first half second, while the Born animation plays.
        Character.IsTakeDamageActive = false;
        yield return new WaitForSeconds(0.5f);
        Character.SpineAnimation.skeleton.SetSlotsToSetupPose();
        _skill.gameObject.SetActive(false);
        Character.IsTakeDamageActive = true;
        Character.SpineAnimation.state.SetAnimation(1, "Stand", false);
        SkillOperations(true);


        // Waits Duration / TimeDivisionCount seconds for the current tier. For example, a Duration
        // of 10 and a TimeDivisionCount of 2 keep the summoned form for 5 seconds.
        yield return new WaitForSeconds(LT
                                            .SkillInfos[SkillId]
                                            .SkillEffectsPerLevel[
                                                (SkillData.SkillTier)SkillLevel]
                                            .Duration/TimeDivisionCount);
        

        _skill.localPosition = Character.CharacterTransform.localPosition;
        _skill.gameObject.SetActive(true);
        
        yield return new WaitForSeconds(0.5f);

        
        SkillClear();
    }

    private void GameController_GameCycleEnded(bool isSuccessfull)
    {
        // A failed cycle end leaves the skill running; only a successful one stops it early.
        if (!isSuccessfull)
            return;

        StopCoroutine("SkillTick");
        SkillClear();
    }

    public override void SkillClear()
    {
        Log.Write("WereWolfBossAreaDamage.cs: SkillClear", string.Empty);
        LT.GameController.CharacterDead -=
            Game_CharacterDead;
        LT.GameController.GameCycleEnded -=
            GameController_GameCycleEnded;
        SkillTickStarted = false;
        SkillOperations(false);
        if (_skill != null)
            Destroy(_skill.gameObject);
        Character.CurrentStatus = CharacterStatus.Standing;
        LegendaryTeam.Instance.GameController.ShowSkillButtons();
    }

    private void Game_CharacterDead(CharacterBehaviour characterBehaviour)
    {
        if (characterBehaviour != Character)
            return;

        StopCoroutine("SkillTick");
        SkillClear();
    }

    /// <summary>
    /// With true it only changes values, because the rig was already swapped in SkillStart. With
    /// false it swaps the rigs back and restores the attack range from the base stats. The health
    /// bar shift of 40 is added and subtracted in pairs, so each true call needs exactly one false
    /// call.
    /// </summary>
    public void SkillOperations(bool isSummed)
    {
        if (isSummed)
        {
            Character.IsSummoned = true;
            Character.IsThrower = false;
            Character.CurrentAttackRange = 100;            
            Character.ResetVariables();

            Character.HealthScript.transform.localPosition += new Vector3(0, 40, 0);
            ( (SinLordBehaviour) Character ).IsSummed = true;
            Character.DamageDeductionTimeMultipler = 2;

            return;
        }

        // The second rig's rotation is read before the swap and applied to the restored rig, so
        // the character keeps its facing.
        _tempRotation = Character.SpineAnimation.transform.rotation;
        Character.SpineAnimation = _tempBoneAnimation;
        Character.SpineAnimation.gameObject.SetActive(true);
        ( (SinLordBehaviour) Character ).SpineAnimation2
            .gameObject.SetActive(false);
        Character.SpineAnimation.transform.rotation
            = _tempRotation;
        Character.SpineAnimation.state.SetAnimation(1, "Stand", false);
        Character.IsSummoned = false;
        Character.IsThrower = true;
        Character.CurrentAttackRange = Character.Character.BaseCharacterStats.AttackRange;
        Character.ResetVariables();
        Character.HealthScript.transform.localPosition -= new Vector3(0, 40, 0);
        ( (SinLordBehaviour) Character ).IsSummed = false;
        Character.DamageDeductionTimeMultipler = 3.8f;
    }

    public override float CalculateEffect(int level)
    {
        Log.Write("WereWolfBossAreaDamage.cs: CalculateEffect", string.Empty);

        // The level argument is not used; the Level1 modifier applies at any level. For example,
        // 20 armor with an EffectModifier1 of 1.5 gives 30.
        var effect = Character.CurrentArmor;
        effect *= LT
                     .SkillInfos[SkillId].SkillEffectsPerLevel[
                         SkillData.SkillTier.Level1]
                     .EffectModifier1;

        return effect;
        
    }
}
