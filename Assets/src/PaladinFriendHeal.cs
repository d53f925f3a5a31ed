using System.Collections;
using LegendaryLibrary.Models.General;
using UnityEngine;

public class PaladinFriendHeal : LegendarySkill
{
    private Transform _skill;
    private Transform _target;

    /// <summary>
    /// This skill is buff our most wounded friend by increaing their health
    /// healing base depends on the friend's max health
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

        Log.Write("PaladinFriendHeal.cs: SkillStart", string.Empty);

        //Save skill level
        SkillLevel = Character.HeroInfos.SpentSkillPoints[SkillId];

        Character.CurrentStatus = CharacterStatus.Skill;

        // Starting below zero means even an unhurt ally can be picked, so a target is found
        // whenever the team has at least one non-pet member.
        var currentDif = -1f;

        // The heal goes to whichever team list holds the caster, so it never reaches the opposing
        // side.
        if (LT.GameController.MyTeam.Contains(Character))
        {
            foreach (var hero in LT.GameController.MyTeam)
            {
                // A strict greater-than keeps the first hero with the largest missing health when
                // two are tied.
                if (hero.Character.CharacterType != CharacterData.CharacterTypes.Pet && (hero.HeroInfos.FinalCharacterStats.HitPoints - hero.CurrentHealth) > currentDif)
                {
                    currentDif = hero.HeroInfos.FinalCharacterStats.HitPoints - hero.CurrentHealth;
                    _target = hero.transform;

                    //Set target for online games
                    Target = hero;
                }
            }
        }
        else
        {
            foreach (var hero in LT.GameController.OtherTeam)
            {
                if (hero.Character.CharacterType != CharacterData.CharacterTypes.Pet && (hero.HeroInfos.FinalCharacterStats.HitPoints - hero.CurrentHealth) > currentDif)
                {
                    currentDif = hero.HeroInfos.FinalCharacterStats.HitPoints - hero.CurrentHealth;
                    _target = hero.transform;

                    //Set target for online games
                    Target = hero;
                }
            }
        }

        // The effect is placed under the target's parent at the target's local position, moved 15
        // units along z.
        _skill = ((GameObject)Instantiate(Resources.Load("Skills/Paladin/FriendHeal"), transform.position, Quaternion.identity)).transform;

        _skill.transform.parent = _target.parent.transform;
        _skill.transform.localPosition = new Vector3(_target.localPosition.x, _target.localPosition.y, _target.localPosition.z - 15);

        //Status is shield
        Character.SpineAnimation.state.SetAnimation(1, "DivineShield", false);

        StartCoroutine("SkillTick");
        SkillTickStarted = true;
    }

    /// <summary>
    /// This coroutine is responsible increasing health
    /// </summary>
    /// <returns>IEnumerator</returns>
    public override IEnumerator SkillTick()
    {
        Log.Write("PaladinFriendHeal.cs: SkillTick", string.Empty);

        PlaySkillAudio();

        LT.GameController.GameCycleEnded += GameController_GameCycleEnded;
        LT.GameController.CharacterDead += GameController_CharacterDead;

        // Damage to the caster stays off until SkillClear sets it back on.
        Character.IsTakeDamageActive = false;

        // Battle modes numbered 2 and above apply the heal here; lower modes only play the
        // visuals.
        if ((int)LT.Game.CurrentBattleMode >= 2)
        {
            Target = _target.GetComponent<CharacterBehaviour>();

            //Calculate health to give here
            Effect = CalculateEffect(Character.HeroInfos.SpentSkillPoints[SkillId]);

            //If additional heal help
            if (Character.HeroInfos.SpentSkillPoints.ContainsKey(19))
            {
                // When skill 19 is learned, its modifier at skill 19's own level multiplies the
                // heal.
                Effect *= LT.SkillInfos[19].SkillEffectsPerLevel[(SkillData.SkillTier)Character.HeroInfos.SpentSkillPoints[19]].EffectModifier1;
            }

            //Increase health
            Target.IncreaseHealth(Effect, DamageTypes.Normal);
        }

        // The skill has no duration, so this fixed delay only keeps the visual effect on screen
        // before it is cleared.
        yield return new WaitForSeconds(2.5f);

        //This skill has no effect time so it will clear itself
        SkillClear();
    }

    /// <summary>
    /// If any of characters are dead skill should be clean
    /// </summary>
    /// <param name="characterBehaviour">dead character</param>
    private void GameController_CharacterDead(CharacterBehaviour characterBehaviour)
    {
        // The death of either the caster or the healed ally ends the skill early.
        if (characterBehaviour == Character || characterBehaviour == Target)
        {
            StopCoroutine("SkillTick");
            SkillClear();
        }
    }

    /// <summary>
    /// If game was finished stop coroutine and call skillclear
    /// </summary>
    /// <param name="isSuccessfull">bool</param>
    private void GameController_GameCycleEnded(bool isSuccessfull)
    {

        // A failed cycle end leaves the skill running, so it finishes on its own timer.
        if (!isSuccessfull)
        {
            return;
        }

        StopCoroutine("SkillTick");
        SkillClear();
    }
    
    public override void SkillClear()
    {
        Log.Write("PaladinFriendHeal.cs: SkillClear", string.Empty);

        // Unsubscribing here means SkillClear can be reached from the timer or from an event and
        // the handlers are still removed only once.
        LT.GameController.GameCycleEnded -= GameController_GameCycleEnded;
        LT.GameController.CharacterDead -= GameController_CharacterDead;

        SkillTickStarted = false;

        Character.IsTakeDamageActive = true;

        if (_skill != null)
        {
            Destroy(_skill.gameObject);
        }

        StatusArrangmentAfterSkill();
    }

    /// <summary>
    /// Effect is health amount to increase
    /// </summary>
    /// <param name="level">skill level</param>
    /// <returns>health to increase</returns>
    public override float CalculateEffect(int level)
    {
        Log.Write("GladiatorDefender.cs: CalculateEffect", string.Empty);

        // The heal is based on the target's maximum health; with 800 max HP and a modifier of 0.25
        // it gives 200.
        var effect = Target.HeroInfos.FinalCharacterStats.HitPoints;
        effect *= LT.SkillInfos[SkillId].SkillEffectsPerLevel[(SkillData.SkillTier)level].EffectModifier1;
        return effect;
    }
}
