/*
 * Places a line effect in front of the caster and, for its duration, periodically damages every
 * member of the opposing team. SkillStart spawns the effect as a child of the caster and starts
 * SkillTick. SkillTick steps through the duration in SkillTickFactor increments and hides the
 * effect while the game is paused. In Online or higher modes it applies damage each Period.
 * SkillClear runs when the loop ends, when the caster dies, or when a cycle ends successfully.
 */
using System.Collections;
using LegendaryLibrary.Models.General;
using UnityEngine;

public class WizardLine : LegendarySkill
{
    private Transform _skill;

    public WizardLine()
    {

    }

    public override void SkillStart(CharacterBehaviour target)
    {
        if (_skill != null)
            Destroy(_skill.gameObject);

        Character.SkillToBeUsed = (int) SkillData.FixedSkillIds.NormalAttack;
        Log.Write("WizardLine.cs: SkillStart", string.Empty);
        SkillLevel = (byte) Character.HeroInfos
            .SpentSkillPoints[SkillId];
        Character.CurrentStatus = CharacterStatus.Skill;

        _skill =
            ( (GameObject)
                Instantiate(Resources.Load("Skills/Wizard/Line"),
                    Character.CharacterTransform.position, Quaternion.identity) )
                .transform;

        _skill.transform.parent =
            Character.CharacterTransform;

        // The effect sits at half of the right border's local x, at the border's local y.
        _skill.transform.localPosition = new
            Vector3(LT.GameController.RightBorderTransform.transform.localPosition.x/2
                , LT.GameController.RightBorderTransform.transform.localPosition.y
                , 0);

        StartCoroutine("SkillTick");

        SkillTickStarted = true;
    }

    public override IEnumerator SkillTick()
    {
        Log.Write("WizardLine.cs: SkillTick", string.Empty);
        PlaySkillAudio();
        LT.GameController.GameCycleEnded += GameController_GameCycleEnded;
        LT.GameController.CharacterDead +=
            GameController_CharacterDead;

        yield return new WaitForSeconds(0.5f);

        StatusArrangmentAfterSkill();

        float timerCounter = 0f;

        var skillInfo = LT.SkillInfos[SkillId];

        var currentSkillEffectInfo =
            skillInfo.SkillEffectsPerLevel[ ( SkillData.SkillTier) SkillLevel ];


        // The counter advances by one SkillTickFactor per pass. Time spent paused is not counted,
        // so the effect lasts Duration / TimeDivisionCount seconds of unpaused play.
        for ( float i = 0 ; i < currentSkillEffectInfo.Duration/TimeDivisionCount ; i += SkillTickFactor )
        {
            while ( LT.GameController.GameIsPaused )
            {
                _skill.gameObject.SetActive(false);
                yield return new WaitForFixedUpdate();
            }

            // Shows the effect again after a pause has hidden it.
            if ( !_skill.gameObject.activeInHierarchy && _skill.gameObject != null )
                _skill.gameObject.SetActive(true);

            yield return new WaitForSeconds(SkillTickFactor);
            timerCounter += SkillTickFactor;


            // timerCounter builds up across ticks and resets after each hit. For example, with a
            // Period / TimeDivisionCount of 1 and a SkillTickFactor of 0.25, damage lands every
            // fourth tick.
            if (LT.Game.CurrentBattleMode >= BattleModes.Online &&
                timerCounter >=
                currentSkillEffectInfo.Period/TimeDivisionCount )
            {
                timerCounter = 0;

                // The enemy team is whichever team the caster is not in: MyTeam if OtherTeam
                // contains the caster, otherwise OtherTeam.
                foreach ( var enemy
                    in LT.GameController.OtherTeam.Contains(Character) ? LT.GameController.MyTeam : LT.GameController.OtherTeam )
                {
                    // Each enemy gets its own call to CalculateEffect, so each one gets its own
                    // damage roll.
                    enemy.DecreaseHealth(Character, CalculateEffect(Character.HeroInfos.SpentSkillPoints[SkillId] ), DamageTypes.Normal);
                }
            }
        }

        SkillClear();
    }

    private void GameController_CharacterDead(CharacterBehaviour characterBehaviour)
    {
        if (characterBehaviour != Character)
            return;

        StopCoroutine("SkillTick");
        SkillClear();
    }

    private void GameController_GameCycleEnded(bool isSuccessfull)
    {
        if (!isSuccessfull)
            return;

        StopCoroutine("SkillTick");
        SkillClear();
    }

    public override void SkillClear()
    {
        Log.Write("WizardLine.cs: SkillClear", string.Empty);
        LT.GameController.GameCycleEnded -= GameController_GameCycleEnded;
        LT.GameController.CharacterDead -=
            GameController_CharacterDead;
        SkillTickStarted = false;

        if (_skill != null)
            Destroy(_skill.gameObject);
    }

    public override float CalculateEffect(int level)
    {
        Log.Write("WizardLine.cs: CalculateEffect", string.Empty);

        // A value is drawn between the caster's final minimum and maximum damage, then scaled by
        // the tier's EffectModifier1.
        float effect = RandomNumberGenerator.Instance.ArrangedRandom(Character.HeroInfos.FinalCharacterStats.MinDamage,
            Character.HeroInfos.FinalCharacterStats.MaxDamage );

        effect *= LT
                      .SkillInfos[SkillId]
                      .SkillEffectsPerLevel[ ( SkillData.SkillTier) level ]
                      .EffectModifier1;

        return effect;
    }
}
