/*
 * Runs a boss slam that lands just in front of the boss and hits nearby heroes of MyTeam in
 * repeated pulses. SkillStart spawns the slam effect one collider width ahead on the facing side,
 * loops the Attack4 animation, starts SkillTick by name and plays its audio. SkillTick stops the
 * boss from taking damage or choosing targets, waits out the wind-up, shakes the screen and fires
 * one SkillOperations pulse per period. SkillClear, also run by the death and cycle-end handlers,
 * stops the quake audio and shake, lifts the blocks and returns the boss to attacking or chasing.
 * All values come from the Orange tier.
 */
using System.Collections;
using LegendaryLibrary.Models.General;
using UnityEngine;
using System.Collections.Generic;

using lib = LegendaryLibrary.Models.General;

public class BanditBossSlam : LegendarySkill
{
    private Transform _skill;
    public AudioSource QuakeAudioSource;
    public override void SkillStart(CharacterBehaviour target)
    {
        if (_skill != null)
            Destroy(_skill.gameObject);
        Character.SkillToBeUsed = 0;
        Log.Write("BanditBossSlam.cs: SkillStart");
        Character.CurrentStatus = CharacterStatus.Skill;
        _skill = ((GameObject) Instantiate(Resources.Load("Skills/Bosses/BanditBoss/SlamLast"),
                    transform.position, Quaternion.identity)).transform;
        _skill.transform.parent = Character.CharacterTransform;
        // rotation.y is the quaternion component and is positive when the boss is turned about y.
        // The effect's local x is then plus the box collider's size.x, otherwise minus it, so a
        // collider 2 wide puts the slam 2 units to one side.
        if (Character.SpineAnimation.transform.rotation.y > 0)
        {
            _skill.transform.localPosition = new Vector3(Character.CharacterTransform.GetComponent<BoxCollider>().size.x, 0, 0);
        }
        else
            _skill.transform.localPosition = new Vector3(-Character.CharacterTransform.GetComponent<BoxCollider>().size.x, 0, 0);
            
        Character.SpineAnimation.state.SetAnimation(1, "Attack4", true);
        StartCoroutine("SkillTick");
        PlaySkillAudio();
        SkillTickStarted = true;
    }

    private void Game_CharacterDead(CharacterBehaviour characterBehaviour)
    {
        if (characterBehaviour != Character) return;
        StopCoroutine("SkillTick");
        SkillClear();
    }

    public override IEnumerator SkillTick()
    {
        Log.Write("BanditBossSlam.cs: SkillTick");
        LT.GameController.CharacterDead += Game_CharacterDead;
        LT.GameController.GameCycleEnded += GameController_GameCycleEnded;
        Character.IsTakeDamageActive = false;
        Character.CanChooseTarget = false;
        Character.UsingSkill = true;
        yield return new WaitForSeconds(LT.SkillInfos[SkillId].TimeToWaitBeforeExecution / TimeDivisionCount);
        LT.GameController.StartCoroutine("ShakeScreen", 0.8f);
        // The pulse count is Duration over Period, so 4 and 1 give four pulses, each after a full
        // period.
        for (int i = 0; i < LT.SkillInfos[SkillId].SkillEffectsPerLevel[lib.SkillData.SkillTier.Orange].Duration / TimeDivisionCount / (LT.SkillInfos[SkillId].SkillEffectsPerLevel[lib.SkillData.SkillTier.Orange].Period / TimeDivisionCount); i++)
        {
            yield return new WaitForSeconds(LT.SkillInfos[SkillId].SkillEffectsPerLevel[lib.SkillData.SkillTier.Orange].Period / TimeDivisionCount);
            SkillOperations();
            // After each pulse, every mesh renderer under the effect moves to the below-character
            // render queue so the slam is drawn beneath the characters.
            foreach (var mesh in _skill.GetComponentsInChildren<MeshRenderer>())
                mesh.material.renderQueue = Constants.RenderQueues[RenderPurpose.InGameBelowCharacter];
        }
        SkillClear();
    }

    private void GameController_GameCycleEnded(bool isSuccessfull)
    {
        StopCoroutine("SkillTick");
        SkillClear();
    }

    public override void SkillClear()
    {
        Log.Write("BanditBossSlam.cs: SkillClear");
        LT.GameController.CharacterDead -= Game_CharacterDead;
        LT.GameController.GameCycleEnded -= GameController_GameCycleEnded;
        // The audio is stopped here, so it ends whether the slam finishes or is interrupted.
        QuakeAudioSource.Stop();
        Character.UsingSkill = false;
        SkillTickStarted = false;
        Character.IsTakeDamageActive = true;
        Character.CanChooseTarget = true;
        LT.GameController.StopShakeScreen();
        if (_skill != null)
            Destroy(_skill.gameObject);
        Character.SpineAnimation.skeleton.SetToSetupPose();
        if (Character.CurrentTargetBehaviour == null)
            Character.AutomaticAttack();
        else
            Character.CurrentStatus = CharacterStatus.Chasing;
    }

    public void SkillOperations()
    {
        // One roll per pulse is shared by every hero hit.
        Effect = CalculateEffect(1);
        for (int i = 0; i < LT.GameController.MyTeam.Count; i++)
        {
            CharacterBehaviour hero = LT.GameController.MyTeam[i];
            // Unlike the quake, the radius check is centred on the slam effect, while the damage
            // falloff below still uses the distance to the boss itself.
            bool isInsideBossEffectiveRadius = IsHeroInsideTheEffectiveRadius(hero.transform.position.x,
                hero.transform.position.y, _skill.transform.position.x,
                _skill.transform.position.y,
                LT.SkillInfos[SkillId].SkillEffectsPerLevel[lib.SkillData.SkillTier.Orange].EffectModifier2);
            if (!isInsideBossEffectiveRadius) continue;
            float distanceBetweenHeroAndBoss = Vector2.Distance(hero.transform.position,
                Character.transform.position);
            // Damage scales with 1 / distance to the boss, so 100 at 4 units gives 25; within one
            // unit the full effect is dealt.
            float tempEffect = Effect / Mathf.Max(1f, distanceBetweenHeroAndBoss);
            hero.DecreaseHealth(Character, tempEffect, DamageTypes.Normal);
        }
    }

    public override float CalculateEffect(int level)
    {
        Log.Write("BanditBossSlam.cs: CalculateEffect");
        float effect = RandomNumberGenerator.Instance.ArrangedRandom(Character.CurrentMinDamage,
            Character.CurrentMaxDamage);
        // The value between the current min and max damage is multiplied directly by
        // EffectModifier1, and the level argument is not used.
        effect *= LT.SkillInfos[SkillId].SkillEffectsPerLevel[lib.SkillData.SkillTier.Orange].EffectModifier1;
        return effect;
    }
}
