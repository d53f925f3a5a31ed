/*
 * Channels a drain from a target to the caster: after a wind-up, each period takes Effect from the
 * target and adds it to the caster, in battle modes at or above Online. SkillStart spawns the
 * effect on the caster, moves its target marker onto the target and hides both parts. SkillTick
 * shows them, subscribes to interrupting events and runs the periodic loop before SkillClear. The
 * caster moving, attacking or dying, a character of the caster's type activating a skill, the
 * target dying, or any cycle end stops the coroutine by name and clears. SkillClear removes the
 * tints, returns the marker and arranges the caster's status, which stays Skill for the whole
 * channel.
 */
using System.Collections;
using LegendaryLibrary.Models.General;
using LegendaryLibrary.Models.General.CharacterData;
using LegendaryLibrary.Models.General.SkillData;
using UnityEngine;

public class SinLordLifeSuck : LegendarySkill
{
    Transform _skill;
    Transform _target;

    public override void SkillStart(CharacterBehaviour target)
    {
        base.SkillStart(target);

        if (!CanUseSkill)
        {
            return;
        }

        Character.SkillToBeUsed = (int)Skills.Pass;

#pragma warning disable 612,618
        if (_skill != null) Destroy(_skill.gameObject);
#pragma warning restore 612,618

        Log.Write("SinLordLifeSuck.cs: SkillStart");

        SkillLevel = Character.HeroInfos.SpentSkillPoints[SkillId];

        _target = target.transform;
        Target = target;

        Character.CurrentStatus = CharacterStatus.Skill;

        _skill = ((GameObject)Instantiate(Resources.Load("Skills/SinLord/SinLordLifeSuck"), transform.position, Quaternion.identity)).transform;
        _skill.transform.parent = Character.CharacterTransform;

        _skill.FindChild("LifeSuckTarget").position = new Vector3(_target.position.x, _target.position.y, _target.position.z);
        // The marker is moved under the target so it follows the target; SkillClear moves it back
        // before destroying _skill.
        _skill.FindChild("LifeSuckTarget").transform.parent = Target.CharacterTransform;

        // Both visible parts stay hidden until the wind-up ends.
        _skill.FindChild("lifeSuck").gameObject.SetActive(false);
        Target.CharacterTransform.FindChild("LifeSuckTarget").gameObject.SetActive(false);

        Character.SpineAnimation.state.SetAnimation(trackIndex: 1, animationName: "Rise", loop: true);

        StartCoroutine("SkillTick");
        SkillTickStarted = true;
    }

    public override IEnumerator SkillTick()
    {
        Character.IsTakeDamageActive = false;

        PlaySkillAudio();

        yield return new WaitForSeconds(LT.SkillInfos[SkillId].TimeToWaitBeforeExecution / TimeDivisionCount);

        Character.IsTakeDamageActive = true;

        Target.CharacterTransform.FindChild("LifeSuckTarget").gameObject.SetActive(true);
        _skill.FindChild("lifeSuck").gameObject.SetActive(true);
        // Damage is switched off again for the channel itself and only restored in SkillClear.
        Character.IsTakeDamageActive = false;

        LT.GameController.MoveBegin += GameOnMoveBegin;
        LT.GameController.AttackBegin += GameOnAttackBegin;
        LT.GameController.CharacterDead += GameOnCharacterDead;
        LT.Game.SkillActivated += GameOnSkillActivated;
        LT.GameController.GameCycleEnded += GameController_GameCycleEnded;

        Effect = CalculateEffect(Character.HeroInfos.SpentSkillPoints[SkillId]);

        // When skill 21 has points, its modifier adds a share: Effect 50 with modifier 0.2 becomes
        // 60.
        if (Character.HeroInfos.SpentSkillPoints.ContainsKey(21))
        {
            Effect *= (1 + LT.SkillInfos[21].SkillEffectsPerLevel[(SkillTier)Character.HeroInfos.SpentSkillPoints[21]].EffectModifier1);
        }

        // Runs Duration / Period times, with TimeDivisionCount cancelling out; because the int i
        // is compared with a float, 6 / 2 gives 3 iterations and 5 / 2 also gives 3.
        for (int i = 0; i < LT.SkillInfos[SkillId].SkillEffectsPerLevel[(SkillTier)SkillLevel].Duration / TimeDivisionCount / (LT.SkillInfos[SkillId].SkillEffectsPerLevel[(SkillTier)SkillLevel].Period / TimeDivisionCount); i++)
        {
            if (LT.Game.CurrentBattleMode >= BattleModes.Online)
            {
                Target.DecreaseHealth(Character, Effect);
            }

            // The tint is applied in every mode, even when no health changes.
            Target.SpineAnimation.color = new Color(0.68f, 0.39f, 1, 1);

            if (LT.Game.CurrentBattleMode >= BattleModes.Online)
            {
                Character.IncreaseHealth(Effect);
            }

            Character.SpineAnimation.color = new Color(0.68f, 0.39f, 1, 1);

            yield return
                new WaitForSeconds(LT.SkillInfos[SkillId].SkillEffectsPerLevel[(SkillTier)SkillLevel].Period /
                                   TimeDivisionCount);
        }

        SkillClear();
    }

    void GameController_GameCycleEnded(bool isSuccessfull)
    {
        StopCoroutine("SkillTick");
        SkillClear();
    }

    void GameOnSkillActivated(int team, CharacterTypes character, CharacterTypes targetCharacter, int skillId)
    {
        // Only the character type is compared; the team argument is not checked.
        if (character != Character.Character.CharacterType)
        {
            return;
        }

        StopCoroutine("SkillTick");
        SkillClear();
    }

    void GameOnCharacterDead(CharacterBehaviour character)
    {
        if (character != Target && character != Character)
        {
            return;
        }

        StopCoroutine("SkillTick");
        SkillClear();
    }

    void GameOnAttackBegin(CharacterBehaviour characterBehaviour)
    {
        if (characterBehaviour != Character)
        {
            return;
        }

        StopCoroutine("SkillTick");
        SkillClear();
    }

    void GameOnMoveBegin(bool isSuccessfull, CharacterBehaviour characterBehaviour, Vector3 targetPosition)
    {
        if (characterBehaviour != Character)
        {
            return;
        }

        // A failed move does not interrupt the channel.
        if (!isSuccessfull)
        {
            return;
        }

        StopCoroutine("SkillTick");
        SkillClear();
    }

    public override void SkillClear()
    {
        Log.Write("SinLordLifeSuck.cs: SkillClear");

        LT.GameController.MoveBegin -= GameOnMoveBegin;
        LT.GameController.AttackBegin -= GameOnAttackBegin;
        LT.GameController.CharacterDead -= GameOnCharacterDead;
        LT.Game.SkillActivated -= GameOnSkillActivated;
        LT.GameController.GameCycleEnded -= GameController_GameCycleEnded;

        SkillTickStarted = false;

        StopSkillAudio();

        if (Character != null)
        {
            Character.IsTakeDamageActive = true;

            Character.SpineAnimation.color = new Color(1f, 1f, 1f, 1);
        }

        if (Target != null)
        {
            Target.SpineAnimation.color = new Color(1f, 1f, 1f, 1);

            // The marker may already be gone, so it is looked up first, then moved back under
            // _skill to be destroyed with it.
            if (Target.CharacterTransform.FindChild("LifeSuckTarget") != null)
            {
                Target.CharacterTransform.FindChild("LifeSuckTarget").transform.parent = _skill.transform;
            }
        }

#pragma warning disable 612,618
        if (_skill != null) Destroy(_skill.gameObject);
#pragma warning restore 612,618

        StatusArrangmentAfterSkill();
    }

    public override bool IsUsable()
    {
        Log.Write("SinLordLifeSuck.cs: IsUsable");

        return Character.CurrentTarget != null;
    }

    public override float CalculateEffect(int level)
    {
        Log.Write("SinLordReanimation.cs: CalculateEffect");

        bool isCriticalHit;
        // Damage roll with the crit settings times the level modifier: a roll of 100 with modifier
        // 0.5 gives 50.
        float calculatedEffect = RandomNumberGenerator.Instance.CalculateDamage((int)Character.CurrentMinDamage, (int)Character.CurrentMaxDamage, 0, out isCriticalHit, (int)Character.HeroInfos.FinalCharacterStats.CriticalChance, Character.HeroInfos.FinalCharacterStats.CriticalMultipler);
        calculatedEffect *= LT.SkillInfos[SkillId].SkillEffectsPerLevel[(SkillTier)level].EffectModifier1;

        return calculatedEffect;
    }
}
