using System.Collections;
using LegendaryLibrary.Models.General;
using UnityEngine;

public class PaladinSelfHeal : LegendarySkill
{
    private Transform _skill;

    /// <summary>
    /// This skill will heal ourselfs a bit
    /// </summary>
    /// <param name="target">CharacterBehaviour</param>
    public override void SkillStart(CharacterBehaviour target)
    {
        //Destroy the old skill object if there is one
        if (_skill != null)
        {
            Destroy(_skill.gameObject);
        }

        //Don't let to use another skill
        Character.SkillToBeUsed = 0;

        //Save skill level for effect calculation
        SkillLevel = Character.HeroInfos.SpentSkillPoints[SkillId];

        Log.Write("PaladinSelfHeal.cs: SkillStart", string.Empty);

        Character.CurrentStatus = CharacterStatus.Skill;

        _skill = ((GameObject)Instantiate(Resources.Load("Skills/Paladin/SelfHeal"), transform.position, Quaternion.identity)).transform;
        _skill.transform.parent = Character.CharacterTransform;

        // This sets the component's timeScale, not the state's, and SkillClear sets it back to 1.
        Character.SpineAnimation.timeScale = 1.2f;
        Character.SpineAnimation.state.SetAnimation(1, "DivineShield", false);

        StartCoroutine("SkillTick");
        SkillTickStarted = true;
    }

    /// <summary>
    /// Starting point for the skill
    /// </summary>
    /// <returns>IEnumerator</returns>
    public override IEnumerator SkillTick()
    {
        Log.Write("PaladinSelfHeal.cs: SkillTick", string.Empty);

        PlaySkillAudio();

        LT.GameController.GameCycleEnded += GameController_GameCycleEnded;
        LT.GameController.CharacterDead += GameController_CharacterDead;

        Character.IsTakeDamageActive = false;

        // The heal lands only after the wind-up, so dying during it cancels the heal through the
        // death handler.
        yield return new WaitForSeconds(LT.SkillInfos[SkillId].TimeToWaitBeforeExecution / TimeDivisionCount);

        if ((int)LT.Game.CurrentBattleMode >= 2)
        {
            //Calculate health to give here
            Effect = CalculateEffect(Character.HeroInfos.SpentSkillPoints[SkillId]);

            //If additional heal help
            if (Character.HeroInfos.SpentSkillPoints.ContainsKey(19))
            {
                // Skill 19's modifier is read at skill 19's own level.
                Effect *= LT.SkillInfos[19].SkillEffectsPerLevel[(SkillData.SkillTier)Character.HeroInfos.SpentSkillPoints[19]].EffectModifier1;
            }

            Character.IncreaseHealth(Effect, DamageTypes.Normal);
        }

        // The fixed two-second wait keeps the visual effect alive after the heal.
        yield return new WaitForSeconds(2f);

        SkillClear();
    }

    /// <summary>
    /// If our character dies, skill is canceled
    /// </summary>
    /// <param name="characterBehaviour">dead character</param>
    private void GameController_CharacterDead(CharacterBehaviour characterBehaviour)
    {
        if (characterBehaviour == Character)
        {
            StopCoroutine("SkillTick");
            SkillClear();
        }
    }

    /// <summary>
    /// If game is finish skill is done
    /// </summary>
    /// <param name="isSuccessfull">bool</param>
    private void GameController_GameCycleEnded(bool isSuccessfull)
    {
        // This handler clears on any cycle end, whether it succeeded or failed.
        StopCoroutine("SkillTick");
        SkillClear();
    }

    public override void SkillClear()
    {
        Log.Write("PaladinSelfHeal.cs: SkillClear", string.Empty);

        LT.GameController.GameCycleEnded -= GameController_GameCycleEnded;
        LT.GameController.CharacterDead -= GameController_CharacterDead;

        SkillTickStarted = false;

        Character.SpineAnimation.timeScale = 1f;
        Character.IsTakeDamageActive = true;

        // _skill is not null-checked here, so this assumes SkillStart has created it.
        Destroy(_skill.gameObject);

        StatusArrangmentAfterSkill();
    }

    /// <summary>
    /// Effect is health changing
    /// </summary>
    /// <param name="level">skill level</param>
    /// <returns>health amount</returns>
    public override float CalculateEffect(int level)
    {
        Log.Write("GladiatorDefender.cs: CalculateEffect", string.Empty);

        // With 1200 max HP and a modifier of 0.15 the heal is 180.
        var effect = Character.HeroInfos.FinalCharacterStats.HitPoints;
        effect *= LT.SkillInfos[SkillId].SkillEffectsPerLevel[(SkillData.SkillTier)level].EffectModifier1;
        return effect;
    }
}
