/*
 * Throws a shuriken that homes in on one target and damages it on contact. SkillStart either only
 * marks the skill as pending when it has no target, or spawns the hidden projectile at the
 * throwing bone, plays the throw animation and starts SkillTick by name. SkillTick waits out the
 * wind-up, steers the projectile toward the moving target and deals the hit. SkillClear then
 * unsubscribes the game events, restores the character flags and destroys the projectile, and the
 * event handlers stop SkillTick early and run the same cleanup.
 */
using System.Collections;
using LegendaryLibrary.Models.General;
using UnityEngine;

public class AssassinShruiken : LegendarySkill
{
    public AudioClip HitAudio;
    private Transform _skill;
    private Transform _target;
    private Transform _weapon;
    private float _tempRange;

    public override void SkillStart(CharacterBehaviour target)
    {
        // With no target, the skill is only stored in SkillToBeUsed and flagged as needing range,
        // so nothing is spawned or animated on this call.
        if (target == null)
        {
            Character.SkillToBeUsed = SkillId;
            Character.IsSkillRequireRange = true;
            return;
        }
        Character.SkillToBeUsed = 0;
        Log.Write("AssassinShruiken.cs: SkillStart");
        Character.CurrentStatus = CharacterStatus.Skill;
        if (_skill != null)
            Destroy(_skill.gameObject);
        SkillLevel = Character.HeroInfos.SpentSkillPoints[SkillId];
        _weapon = Character.ThrowingBoneTransform;
        _target = target.transform;
        Target = target;
        _skill =
            ((GameObject)
                Instantiate(Resources.Load("Skills/Assassin/Shuriken"), _weapon.position, Quaternion.identity))
                .transform;
        // When the caster stands to the right of the target, this child is turned 180 degrees
        // about y so it faces left.
        if (transform.position.x > target.transform.position.x)
        {
            _skill.FindChild("Rune 12").transform.Rotate(0, 180, 0);
        }
        _skill.gameObject.SetActive(false);
        Character.SpineAnimation.state.SetAnimation(1, "Shuriken", false);
        // SkillTick is started by string name because the handlers stop it with
        // StopCoroutine("SkillTick"), which only matches coroutines started by name.
        StartCoroutine("SkillTick");
        SkillTickStarted = true;
    }

    public override IEnumerator SkillTick()
    {
        Log.Write("AssassinShruiken.cs: SkillTick");
        PlaySkillAudio();
        LT.GameController.GameCycleEnded += GameController_GameCycleEnded;
        LT.GameController.CharacterDead += GameController_CharacterDead;
        Character.IsTakeDamageActive = false;
        yield return new WaitForSeconds(LT.SkillInfos[SkillId].TimeToWaitBeforeExecution/TimeDivisionCount);
        _skill.gameObject.SetActive(true);
        _skill.position = _weapon.position;
        var tempPos = _target.position + Vector3.up*0.3f;
        while (Vector2.Distance(_target.position, _skill.transform.position) > 0.4f)
        {
            // Each step moves the projectile 1/15 unit toward a point 0.3 above the target, so a
            // target 3 units away takes about 45 steps of at least 0.01 s. The aim point is
            // refreshed after each step, so the projectile follows a moving target.
            Vector2 normalizedDist = ((tempPos - _skill.transform.position).normalized)/15;
            tempPos = _target.position + Vector3.up*0.3f;
            _skill.transform.position = _skill.transform.position + (Vector3) normalizedDist;
            yield return new WaitForSeconds(0.01f);
        }
        PlaySelectedSkillAudio(HitAudio);
        // From Online upward the damage is rolled through CalculateEffect; other modes deal the
        // caster's plain AttackPower.
        if (LT.Game.CurrentBattleMode >= BattleModes.Online)
            Target.DecreaseHealth(Character, CalculateEffect(Character.HeroInfos.SpentSkillPoints[SkillId]),
                DamageTypes.Normal);
        else
        {
            Target.DecreaseHealth(Character, Character.AttackPower, DamageTypes.Normal);
        }
        SkillClear();
    }

    private void GameController_CharacterDead(CharacterBehaviour characterBehaviour)
    {
        if (characterBehaviour == Character || characterBehaviour == Target)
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

    public override void SkillClear()
    {
        Log.Write("AssassinShruiken.cs: SkillClear");
        LT.GameController.GameCycleEnded -= GameController_GameCycleEnded;
        LT.GameController.CharacterDead -= GameController_CharacterDead;
        SkillTickStarted = false;
        Character.IsTakeDamageActive = true;
        Character.IsSkillRequireRange = false;
        if (_skill != null)
            Destroy(_skill.gameObject);
        StatusArrangmentAfterSkill();
    }

    public override bool IsUsable()
    {
        Log.Write("AssassinShruiken.cs: IsUsable");
        return Character.CurrentTarget != null;
    }

    public override float CalculateEffect(int level)
    {
        Log.Write("GladiatorDefender.cs: CalculateEffect");
        bool isMiss;
        float effect = RandomNumberGenerator.Instance.CalculateDamage((int) Character.CurrentMinDamage,
            (int) Character.CurrentMaxDamage, 0, out isMiss,
            (int) Character.HeroInfos.FinalCharacterStats.CriticalChance,
            Character.HeroInfos.FinalCharacterStats.CriticalMultipler);
        // The roll is scaled by one plus the tier's EffectModifier1, so a roll of 100 with a
        // modifier of 0.5 gives 150.
        effect *=
            (1 +
             LT.SkillInfos[SkillId].SkillEffectsPerLevel[(SkillData.SkillTier) level].EffectModifier1);
        return effect;
    }
}
