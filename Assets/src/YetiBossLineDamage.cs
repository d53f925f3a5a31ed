/*
 * Runs a boss ice-slash throw at one random hero. SkillStart picks the hero and saves its speeds.
 * It faces the boss toward the hero, starts adjusting the sword bone and spawns the prefab at that
 * bone with its projectile and frost children hidden. SkillTick waits, then moves the projectile
 * toward the hero until it arrives. On arrival it shows the frost effect, tints the hero and
 * multiplies its movement and attack speed for Duration. SkillClear, reached by the timer, the
 * boss's death or a cycle end, restores the saved speeds and colour and destroys the prefab.
 */
using UnityEngine;
using System.Collections;
using LegendaryLibrary.Models.General;

public class YetiBossLineDamage : LegendarySkill
{
    /// <summary>
    /// The prefab root, parented to the boss; IceSlash2 and FrostEffect are its children.
    /// </summary>
    private Transform _skill;

    /// <summary>
    /// The chosen hero; the projectile steers toward this transform on every step.
    /// </summary>
    private Transform _target;
    /// <summary>
    /// Speeds read before the slow, written back unchanged by SkillClear.
    /// </summary>
    private float _tempMovementSpeed;
    private float _tempAttackSpeed;
    private Transform _weapon;

    public float Speed = 1;

    /// <summary>
    /// Bounds tested by the first damage pass in SkillOperations.
    /// </summary>
    private Vector3 _arrowPositionMax;
    private Vector3 _arrowPositionMin;
    /// <summary>
    /// Plays LineAudioClip while the projectile flies; stopped on arrival.
    /// </summary>
    public AudioSource LineAudioSource;
    public AudioClip LineAudioClip;
    private Transform _iceSlash;
    private Transform _frostEffect;

    public override void SkillStart(CharacterBehaviour target)
    {
        if (_skill != null)
        {
            Destroy(_skill.gameObject);
        }

        // With no heroes there is no one to target, so the skill returns before the boss's status
        // changes.
        if (LT.GameController.MyTeam.Count <= 0)
        {
            return;
        }

        Character.SkillToBeUsed = 0;

        Log.Write(string.Format("YetiBossLineDamage.cs: SkillStart"));

        Character.CurrentStatus = CharacterStatus.Skill;

        int random = RandomNumberGenerator.Instance.ArrangedRandom(0, LT.GameController.MyTeam.Count - 1);
        _target = LT.GameController.MyTeam[random].transform;
        Target = _target.GetComponent<CharacterBehaviour>();

        // Saved before anything changes them, so SkillClear can put the hero back exactly.
        _tempMovementSpeed = Target.CurrentMovementSpeed;
        _tempAttackSpeed = Target.CurrentAttackSpeed;

        Character.ArrangeCharacterRotation(_target.localPosition);

        // Set back to false in SkillClear.
        WillBeArrangeBoneTransform = true;
        StartCoroutine(ArrangeBone("sword", Character.ThrowingBoneTransform, -250f, -115f));
        _weapon = Character.ThrowingBoneTransform;

        // The prefab is spawned at the sword bone and parented to the boss, and both children are
        // hidden until SkillTick times them.
        _skill = ((GameObject)Instantiate(
            Resources.Load("Skills/Bosses/YetiBoss/IceSlash2"), _weapon.position, Quaternion.identity)).
                    transform;
        _skill.transform.parent = Character.CharacterTransform;

        _iceSlash = _skill.FindChild("IceSlash2");
        _frostEffect = _skill.FindChild("FrostEffect");

        _frostEffect.gameObject.SetActive(false);
        _iceSlash.gameObject.SetActive(false);

        // The flight sound plays only when game sound is on.
        if (LegendaryTeam.Instance.SoundStatus == AudioStatus.On)
        {
            LegendaryTeamUtils.PlayAudio(LineAudioSource, LineAudioClip, false, false, 0f);
        }
        Character.SpineAnimation.state.SetAnimation(1, "Attack3", false);

        StartCoroutine("SkillTick");
    }

    public override IEnumerator SkillTick()
    {
        Log.Write(string.Format("YetiBossLineDamage.cs: SkillTick"));

        LT.GameController.CharacterDead += Game_CharacterDead;
        LT.GameController.GameCycleEnded += GameController_GameCycleEnded;

        Character.IsTakeDamageActive = false;
        Character.CanChooseTarget = false;
        Character.UsingSkill = true;

        yield return new WaitForSeconds(LT.SkillInfos[SkillId].TimeToWaitBeforeExecution / TimeDivisionCount);

        // The projectile starts from wherever the sword bone is after the wait.
        _iceSlash.position = _weapon.position;
        _iceSlash.gameObject.SetActive(true);

        // The aim point is 0.3 above the hero's pivot.
        var tempPos = new Vector3(_target.position.x, _target.position.y + 0.3f, _target.position.z);

        // Each step moves one twentieth of a unit vector times SpeedOfThrower, about 0.05 when
        // that is 1, and waits at least 0.01 s. A hero 2 units away is reached in about 32 steps,
        // when within 0.4 of its pivot. The direction uses the aim point from the previous step.
        while (Vector2.Distance( _target.position,  _iceSlash.transform.position) > 0.4f)
        {
            var normalizedDist = (Vector2) ((tempPos -  _iceSlash.transform.position).normalized/20);
            tempPos = new Vector3(_target.position.x, _target.position.y + 0.3f, _target.position.z);
             _iceSlash.transform.position += new Vector3(normalizedDist.x, normalizedDist.y) * SpeedOfThrower;
            yield return new WaitForSeconds(.01f);
        }

        PlaySkillAudio();
        LineAudioSource.Stop();
        _iceSlash.gameObject.SetActive(false);

        // The frost effect appears 0.1 above the hero's pivot.
        _frostEffect.transform.position = new Vector3(_target.position.x, _target.position.y + .1f, _target.position.z);
        _frostEffect.gameObject.SetActive(true);

        Target.SpineAnimation.color = new Color(.352f, .65f, .827f);
        // Speeds are multiplied by EffectModifier1 and EffectModifier2; movement 3 with 0.5
        // becomes 1.5. They are later restored from the saved values, so any other change to them
        // during the slow is overwritten.
        Target.CurrentMovementSpeed = Target.CurrentMovementSpeed*LT.SkillInfos[SkillId].SkillEffectsPerLevel[SkillData.SkillTier.One].EffectModifier1;
        Target.CurrentAttackSpeed = Target.CurrentAttackSpeed*LT.SkillInfos[SkillId].SkillEffectsPerLevel[SkillData.SkillTier.One].EffectModifier2;

        // The boss is freed while the slow keeps running for Duration below.
        Character.IsTakeDamageActive = true;
        Character.CanChooseTarget = true;
        Character.UsingSkill = false;
        Character.SpineAnimation.skeleton.SetToSetupPose();
        if (Character.CurrentTargetBehaviour == null)
        {
            Character.AutomaticAttack();
        }
        else
        {
            Character.CurrentStatus = CharacterStatus.Chasing;
        }

        yield return new WaitForSeconds(LT.SkillInfos[SkillId].SkillEffectsPerLevel[SkillData.SkillTier.One].Duration / TimeDivisionCount);

        SkillClear();
    }

    private void GameController_GameCycleEnded(bool isSuccessfull)
    {
        // Any cycle end lifts the slow and clears the skill.
        StopCoroutine("SkillTick");
        SkillClear();
    }

    private void Game_CharacterDead(CharacterBehaviour characterBehaviour)
    {
        if (characterBehaviour != Character)
        {
            return;
        }

        StopCoroutine("SkillTick");
        SkillClear();
    }
    /// <summary>
    /// Reached early or on time, it always restores the hero's colour and speeds.
    /// </summary>
    public override void SkillClear()
    {
        Log.Write(string.Format("YetiBossLineDamage.cs: SkillClear"));

        LT.GameController.CharacterDead -= Game_CharacterDead;
        LT.GameController.GameCycleEnded -= GameController_GameCycleEnded;

        WillBeArrangeBoneTransform = false;

        Character.IsTakeDamageActive = true;
        Character.CanChooseTarget = true;
        Character.UsingSkill = false;
        
        Target.SpineAnimation.color = new Color(1f, 1f, 1f);
        Target.CurrentMovementSpeed = _tempMovementSpeed;
        Target.CurrentAttackSpeed = _tempAttackSpeed;

        if (_skill != null)
        {
            Destroy(_skill.gameObject);
        }
    }

    public void SkillOperations()
    {
        // The first pass hits a hero strictly above and right of _arrowPositionMin, or strictly
        // below and left of _arrowPositionMax.
        Effect = CalculateEffect(1);

        for (var index = 0; index < LT.GameController.MyTeam.Count; index++)
        {
            CharacterBehaviour characterBehaviour = LT.GameController.MyTeam[index];

            if ((characterBehaviour.transform.position.x > _arrowPositionMin.x && characterBehaviour.transform.position.y > _arrowPositionMin.y)
                || (characterBehaviour.transform.position.x < _arrowPositionMax.x && characterBehaviour.transform.position.y < _arrowPositionMax.y))
            {
                characterBehaviour.DecreaseHealth(Character, Effect, DamageTypes.Normal);
            }
        }

        // A fresh roll is made for the second pass, a radius of EffectModifier2 around the prefab
        // root, so a hero matching both passes takes two separate hits.
        Effect = CalculateEffect(1);

        for (var index = 0; index < LT.GameController.MyTeam.Count; index++)
        {
            CharacterBehaviour characterBehaviour = LT.GameController.MyTeam[index];

            if (IsHeroInsideTheEffectiveRadius(characterBehaviour.transform.position.x,
                                               characterBehaviour.transform.position.y,
                                               _skill.transform.position.x,
                                               _skill.transform.position.y,
                                               LT.SkillInfos[SkillId].SkillEffectsPerLevel[SkillData.SkillTier.One].EffectModifier2))
            {
                characterBehaviour.DecreaseHealth(Character, Effect, DamageTypes.Normal);
            }
        }
    }

    // calculates skil effect
    public override float CalculateEffect(int level)
    {
        Log.Write(string.Format("YetiBossLineDamage.cs: CalculateEffect"));

        float effect;

        // With a current target, damage comes from CalculateDamage using that target's armour and
        // the boss's critical stats; otherwise it is a plain min-max roll. The int casts truncate,
        // so 12.9 becomes 12.
        if (Character.CurrentTargetBehaviour != null)
        {
            bool isCriticalStrike;
            effect = RandomNumberGenerator.Instance.CalculateDamage((int) Character.CurrentMinDamage,
                                                                    (int) Character.CurrentMaxDamage,
                                                                    (int) Character.CurrentTargetBehaviour.CurrentArmor,
                                                                    out isCriticalStrike,
                                                                    (int) Character.Character.BaseCharacterStats.CriticalChance,
                                                                    Character.Character.BaseCharacterStats.CriticalMultipler);
        }
        else
        {
            effect = RandomNumberGenerator.Instance.ArrangedRandom(Character.CurrentMinDamage,
                                                                   Character.CurrentMaxDamage);
        }

        // Either result is then scaled by tier One's EffectModifier1.
        effect *= LT.SkillInfos[SkillId].SkillEffectsPerLevel[SkillData.SkillTier.One].EffectModifier1;

        return effect;
    }
}
