/*
 * Runs the hunter's Bleeding Shot, a damage-over-time skill. SkillStart spawns the effect at the
 * throwing bone with both parts hidden and starts SkillTick. After the wind-up, SkillTick flies
 * the self part toward the target, swaps it for the target part and deals Effect once per Period
 * over the level's duration. The game controller's death and game-cycle handlers stop the
 * coroutine and call SkillClear, which also runs when the damage loop ends.
 */
using LegendaryLibrary.Models.General.SkillData;
using Spine;
using UnityEngine;
using System.Collections;

public class HunterBleedingShot : LegendarySkill
{
    private Transform _skill;
    private Transform _target;
    private Transform _weapon;

    public AudioClip HitAudio;

    public override void SkillStart(CharacterBehaviour target)
    {
        Log.Write("HunterBleedingShot.cs: SkillStart");
        base.SkillStart(target);
        if (CanUseSkill == false)
            return;
        Character.SkillToBeUsed = 0;
        //Check clone skill
        if (_skill != null) Destroy(_skill.gameObject);

        SkillLevel = Character.HeroInfos.SpentSkillPoints[SkillId];
        _target = target.transform;
        Target = target;
        _weapon = Character.ThrowingBoneTransform;
        SkillLevel = Character.HeroInfos.SpentSkillPoints[SkillId];
        Character.CurrentStatus = CharacterStatus.Skill;
        _skill = ((GameObject)Instantiate(Resources.Load("Skills/Hunter/BleedingShoot"), _weapon.position, Quaternion.identity)).transform;
        _skill.transform.parent = Character.CharacterTransform;
        // The target part is placed now, and is moved onto the target again when the shot lands
        // and on each hit.
        _skill.FindChild("BleedingShotTarget").position = _target.position;
        _skill.FindChild("BleedingShotSelf").gameObject.SetActive(false);
        _skill.FindChild("BleedingShotTarget").gameObject.SetActive(false);

        Character.SpineAnimation.state.SetAnimation(1, "Attack", false);
        StartCoroutine("SkillTick");
        SkillTickStarted = true;
    }

    public override IEnumerator SkillTick()
    {
        Log.Write("HunterBleedingShot.cs: SkillTick");
        PlaySkillAudio();
        Character.IsTakeDamageActive = false;
        // UsingSkill and the damage block both last until the projectile lands.
        Character.UsingSkill = true;

        var timerCounter = 0f;

        LT.GameController.CharacterDead += GameOnCharacterDead;
        LT.GameController.GameCycleEnded += GameController_GameCycleEnded;

        var skillInfo = LT.SkillInfos[SkillId];
        var waitingTime = skillInfo.TimeToWaitBeforeExecution / TimeDivisionCount;
        // The level entry is captured before the wait, and its Period is used in the damage loop.
        var currentSkillLevel = skillInfo.SkillEffectsPerLevel[(SkillTier)SkillLevel];

        yield return new WaitForSeconds(waitingTime);

        // Ends the coroutine with no further steps if the character is gone after the wait.
        if(Character == null) yield break;

        var goBleedingShotSelf = _skill.FindChild("BleedingShotSelf").gameObject;
        var goBleedingShotTarget = _skill.FindChild("BleedingShotTarget").gameObject;

        goBleedingShotSelf.SetActive(true);
        // The aim point is 0.1 units above the target; it is read again every step so the shot
        // follows a moving target.
        Vector3 tempPos = _target.position + Vector3.up * 0.1f;
        //If is not reache the target, fly to the _ts.position += normalized speed
        while (Vector2.Distance(tempPos, goBleedingShotSelf.transform.position) > 0.2)
        {
            //Calculate and store the dist between hook's current pos and _ts.pos
            Vector2 normalizedDist = (tempPos - goBleedingShotSelf.transform.position).normalized / 20;
            tempPos = _target.position + Vector3.up * 0.1f;
            SetRotation(tempPos, goBleedingShotSelf.transform);
            // Each step moves 4/20 = 0.2 units, every 0.01 s, along the direction computed before
            // the aim was refreshed. The loop stops within 0.2 units, measured in x and y only, so
            // a shot 2 units away lands after about 10 steps.
            goBleedingShotSelf.transform.position += (Vector3) normalizedDist * 4;
            yield return new WaitForSeconds(0.01f);
        }

        goBleedingShotSelf.SetActive(false);
        goBleedingShotTarget.transform.position = Target.transform.position;
        goBleedingShotTarget.SetActive(true);
        Character.IsTakeDamageActive = true;
        Character.UsingSkill = false;
        StatusArrangmentAfterSkill();

        // Effect is rolled once after landing, so every bleed tick deals the same amount.
        Effect = CalculateEffect(Character.HeroInfos.SpentSkillPoints[SkillId]);

        // The iteration count is the divided duration over SkillTickFactor: a duration of 4 with a
        // factor of 0.5 gives 8 iterations.
        for (float i = 0; i < skillInfo.SkillEffectsPerLevel[(SkillTier)SkillLevel].Duration / TimeDivisionCount; i += SkillTickFactor)
        {
            // While the game is paused, the effect is hidden and the loop waits on fixed updates
            // without advancing its counter.
            while (LT.GameController.GameIsPaused)
            {
                _skill.gameObject.SetActive(false);
                yield return new WaitForFixedUpdate();
            }

            if (!_skill.gameObject.activeInHierarchy)
            {
                if (_skill.gameObject != null)
                _skill.gameObject.SetActive(true);
            }
            // timerCounter adds SkillTickFactor per iteration. When it reaches Period /
            // TimeDivisionCount, damage is dealt and the counter resets, so a period of 1 with a
            // factor of 0.5 hits every second iteration, 4 times over the 8 above.
            yield return new WaitForSeconds(SkillTickFactor);
            timerCounter += SkillTickFactor;

            // The hit sound plays on every iteration, including outside the local battle modes and
            // between damage hits.
            PlaySelectedSkillAudio(HitAudio);
            if (LT.Game.CurrentBattleMode > BattleModes.Online)
            {
                if (timerCounter >= currentSkillLevel.Period/TimeDivisionCount)
                {
                    _skill.gameObject.SetActive(true);
                    goBleedingShotTarget.transform.position = Target.transform.position;
                    ((ParticleEmitter) goBleedingShotTarget.transform.FindChild("spark 14").GetComponent("ParticleEmitter")).Emit();
                    Target.DecreaseHealth(Character, Effect, DamageTypes.Normal);
                    timerCounter = 0;
                }
            }
        }
        SkillClear();
    }


    private void GameController_GameCycleEnded(bool isSuccessfull)
    {
        StopCoroutine("SkillTick");
        SkillClear();
    }

    private void GameOnCharacterDead(CharacterBehaviour characterBehaviour)
    {
        if (characterBehaviour == Target || characterBehaviour == Character)
        {
            StopCoroutine("SkillTick");
            SkillClear();
        }
    }

    public override void SkillClear()
    {
        // Stops the skill audio and clears UsingSkill, which covers a shot that is stopped before
        // it lands.
        StopSkillAudio();
        Character.UsingSkill = false;
        Log.Write("HunterBleedingShot.cs: SkillClear");
        LT.GameController.CharacterDead -= GameOnCharacterDead;
        LT.GameController.GameCycleEnded -= GameController_GameCycleEnded;
        Character.IsTakeDamageActive = true;
        SkillTickStarted = false;
        if (_skill != null) Destroy(_skill.gameObject);
    }

    public override float CalculateEffect(int level)
    {
        Log.Write("GladiatorDefender.cs: CalculateEffect");
        bool isCritical;
        float effect = RandomNumberGenerator.Instance.CalculateDamage((int)Character.CurrentMinDamage,
                (int)Character.CurrentMaxDamage, 0, out isCritical,
                (int)Character.HeroInfos.FinalCharacterStats.CriticalChance,
                Character.HeroInfos.FinalCharacterStats.CriticalMultipler);
        // The value from CalculateDamage, taken over current min and max damage and the critical
        // stats, is scaled by EffectModifier1, so 0.2 turns 50 into 10 per hit.
        effect *= LT.SkillInfos[SkillId].SkillEffectsPerLevel[(SkillTier)level].EffectModifier1;
        return effect;
    }
}
