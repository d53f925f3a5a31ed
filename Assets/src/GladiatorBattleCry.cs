/*
 * A taunt. SkillStart spawns a BattleCry Spine effect beside the character and starts SkillTick.
 * SkillTick disables skill use and the collider, deselects the character, then after the wait
 * points every opponent at the character; in Genie mode and above it also adds armour for the
 * duration. The effect plays its first animation, then loops the second; SkillClear switches it to
 * the third, and when that finishes the object is destroyed. The game cycle ending, the character
 * dying, or a SkillActivated event for this character's type and team stops SkillTick early.
 * SkillClear undoes the collider, skill-use, armour and event changes.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using Spine;
using LegendaryLibrary.Models.General;

public class GladiatorBattleCry : LegendarySkill
{
    private Transform _skill;
    private SkeletonAnimation _skeletonAnimation;

    /// <summary>
    /// Index 0 plays once on cast, index 1 loops while the taunt lasts, and index 2 plays on clear;
    /// StateOnComplete destroys the effect when index 2 finishes.
    /// </summary>
    private readonly string[] _animationNames =  {
                                                     "AngryTotemAnim1",
                                                     "AngryTotemAnim2",
                                                     "AngryTotemAnim3"
                                                 };

    public override void SkillStart(CharacterBehaviour target)
    {
        Character.SkillToBeUsed = 0;

        Log.Write("GladiatorBattleCry.cs: SkillStart", string.Empty);

        SkillLevel = Character.HeroInfos.SpentSkillPoints[SkillId];

        Character.CurrentStatus = CharacterStatus.Skill;
        
        Character.UsingSkill = true;

        Vector3 spawnPosition;

        // The same facing test as the other skills mirrors the offset: the effect sits 0.05 units
        // to one side of the character and 0.07 units above it.
        if (Character.SpineAnimation.transform.rotation.y > 0)
            spawnPosition = new Vector3(Character.transform.position.x - 0.05f, Character.transform.position.y + 0.07f);
        else
            spawnPosition = new Vector3(Character.transform.position.x + 0.05f, Character.transform.position.y + 0.07f);

        _skill = ((GameObject)Instantiate(Resources.Load("Skills/Gladiator/BattleCry"), spawnPosition, Quaternion.identity)).transform;

        _skeletonAnimation = _skill.GetComponent<SkeletonAnimation>();

        _skill.transform.parent = Character.CharacterTransform;

        // The scale is reset to one after parenting, so the effect follows the parent's scale
        // instead of the compensating scale Unity keeps when an object is reparented.
        _skill.transform.localScale = Vector3.one;
        
        _skeletonAnimation.state.SetAnimation(0, _animationNames[0], false);

        _skeletonAnimation.state.Complete += StateOnComplete;

        StartCoroutine("SkillTick");

        SkillTickStarted = true;
    }

    private void StateOnComplete(Spine.AnimationState state, int trackIndex, int loopCount)
    {
        // Only two completions matter: the intro switches to the looping animation, and the outro
        // destroys the object. Each loop of the middle animation also fires Complete, but neither
        // branch matches it.
        if (_skeletonAnimation.AnimationName == _animationNames[0])
            _skeletonAnimation.state.SetAnimation(0, _animationNames[1], true);
        else if (_skeletonAnimation.AnimationName == _animationNames[2] && _skill != null)
            Destroy(_skill.gameObject);
    }

    public override System.Collections.IEnumerator SkillTick()
    {
        Log.Write("GladiatorBattleCry.cs: SkillTick", string.Empty);

        PlaySkillAudio();

        Character.CanUseSkill = false;

        Character.CharacterTransform.GetComponent<Collider>().enabled = false;

        SkillData.SkillInfo skillInfo = LT.SkillInfos[SkillId];

        // Both times are divided by the inherited TimeDivisionCount; unlike the axe skill, this
        // class does not set that value.
        float waitingTime = skillInfo.TimeToWaitBeforeExecution / TimeDivisionCount;
        float skillDuration = skillInfo.SkillEffectsPerLevel[(SkillData.SkillTier)SkillLevel].Duration / TimeDivisionCount;

        Effect = 0;

        LT.GameController.GameCycleEnded += Game_GameCycleEnded;
        
        LT.GameController.CharacterDead += GameController_CharacterDead;

        LT.Game.SkillActivated += GameOnSkillActivated;

        // The character is deselected while it taunts, with its collider and skill use already
        // turned off.
        LT.GameController.DeselectCharacter(Character);

        yield return new WaitForSeconds(waitingTime);

        // Effect stays zero outside Genie mode or before this point, so SkillClear subtracts
        // only armour that was added.
        if((LT.Game.CurrentBattleMode) >= BattleModes.Genie)
        {
            Effect = CalculateEffect(Character.HeroInfos.SpentSkillPoints[SkillId]);

            Character.IncreaseArmor(Effect);
        }

        SkillOperations();

        // This blocks until the base helper has run for the full duration at SkillTickFactor.
        // Stopping SkillTick by name ends this wait too.
        yield return StartCoroutine(ProcessSkillDependentOnFixedTime(skillDuration, SkillTickFactor, this));

        // Status is rearranged only when the run ends normally; the early exits through the
        // handlers go straight to SkillClear.
        StatusArrangmentAfterSkill();

        SkillClear();
    }

    private void GameController_CharacterDead(CharacterBehaviour characterBehaviour)
    {
        if (characterBehaviour != Character)
            return;

        StopCoroutine("SkillTick");

        SkillClear();
    }

    private void Game_GameCycleEnded(bool isSuccessfull)
    {
        StopCoroutine("SkillTick");

        SkillClear();
    }

    private void GameOnSkillActivated(int team,
                                      CharacterData.CharacterTypes character,
                                      CharacterData.CharacterTypes target,
                                      int skillId)
    {
        // The taunt is cancelled only when the event names this character's type on this
        // character's team.
        if (character != Character.Character.CharacterType || team != Character.CharacterTeam)
            return;

        StopCoroutine("SkillTick");

        SkillClear();
    }

    public void SkillOperations()
    {
        // This picks the opposing list: a character found in OtherTeam taunts MyTeam, and any
        // other character taunts OtherTeam.
        foreach (CharacterBehaviour characterBehaviour in LT.GameController.OtherTeam.Contains(Character) ? LT.GameController.MyTeam : LT.GameController.OtherTeam)
        {
            characterBehaviour.CurrentTargetBehaviour = Character;

            characterBehaviour.CurrentTarget = Character.CharacterTransform;
        }
    }

    public override void SkillClear()
    {
        Log.Write("GladiatorBattleCry.cs: SkillClear", string.Empty);

        // This starts the outro animation; the object is destroyed later by StateOnComplete, not
        // here.
        _skeletonAnimation.state.SetAnimation(0, _animationNames[2], false);

        LT.GameController.GameCycleEnded -= Game_GameCycleEnded;

        LT.GameController.CharacterDead -= GameController_CharacterDead;

        LT.Game.SkillActivated -= GameOnSkillActivated;

        SkillTickStarted = false;
        
        Character.IsTakeDamageActive = true;

        Character.CanUseSkill = true;
        
        Character.CharacterTransform.GetComponent<Collider>().enabled = true;
        
        // Only what was added is removed, because Effect stays zero whenever the armour increase
        // was skipped.
        Character.DecreaseArmor(Effect);

        Character.UsingSkill = false;
    }

    public override float CalculateEffect(int level)
    {
        Log.Write("GladiatorDefender.cs: CalculateEffect", string.Empty);

        // The bonus scales with the armour at cast time: 40 armour with EffectModifier1 of 0.25
        // adds 10.
        float effect = Character.CurrentArmor;

        effect *= LT.SkillInfos[SkillId].SkillEffectsPerLevel[(SkillData.SkillTier)level].EffectModifier1;
        
        return effect; 
    }
}
