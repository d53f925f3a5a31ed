/*
 * Spawns a punch effect in front of the caster, then after the cast delay hits every enemy inside
 * a box on the facing side once per Period for the level's Duration. SkillStart sets the status
 * and starts SkillTick by name. SkillTick locks the caster, subscribes to death and cycle-end
 * events, and calls SkillOperations on each tick. The end of the loop, the caster's death or the
 * end of a game cycle all lead to SkillClear, which unsubscribes, restores the caster's flags and
 * destroys the effect.
 */
using System.Collections;
using LegendaryLibrary.Models.General;
using UnityEngine;

/// <summary>
/// Active skill: after the cast delay it hits enemies inside a box in front of the caster once per
/// Period for the level's Duration.
/// </summary>
public class MonkGatlingPuch : LegendarySkill
{
    /// <summary>
    /// The spawned effect instance, parented to the caster; a new cast destroys any leftover one,
    /// and SkillClear destroys it too.
    /// </summary>
    private Transform _skill;

    public override void SkillStart(CharacterBehaviour target)
    {
        base.SkillStart(target);
        // CanUseSkill is read after base.SkillStart, so if it is false the cast is abandoned
        // before anything is spawned or changed.
        if (!CanUseSkill) return;

        Character.SkillToBeUsed = 0;
        if (_skill != null)
            Destroy(_skill.gameObject);

        Log.Write("MonkGatlingPuch.cs: SkillStart");

        Character.CurrentStatus = CharacterStatus.Skill;
        Target = target;
        Character.UsingSkill = true;
		// SkillTick sizes its loop from this level, while CalculateEffect reads the spent points
		// again on each tick.
		SkillLevel = Character.HeroInfos.SpentSkillPoints[SkillId];
		_skill = ((GameObject) Instantiate(Resources.Load("Skills/Monk/GatlingPuch"), transform.position, Quaternion.identity)).transform;
        _skill.transform.parent = Character.CharacterTransform;

        // When flipped, the effect is placed 5 units forward on z from the character's local
        // position and turned around.
        if (Character.SpineAnimation.transform.rotation.y > 0)
        {
            _skill.transform.localPosition = new Vector3(Character.transform.localPosition.x, Character.transform.localPosition.y,
                                                    Character.transform.localPosition.z + 5);
            _skill.transform.Rotate(0, 180, 0);
        }
        Character.SpineAnimation.state.SetAnimation(1, "GatlingPuch", false);
        // Started by name because both event handlers stop it through StopCoroutine with the same
        // string.
        StartCoroutine("SkillTick");
        SkillTickStarted = true;
    }

    public override IEnumerator SkillTick()
    {
        Log.Write("MonkGatlingPuch.cs: SkillTick");

	    PlaySkillAudio();
	    // Damage immunity and the skill lock last the whole skill, including every tick, and are
	    // lifted only in SkillClear.
	    Character.IsTakeDamageActive = false;
        Character.CanUseSkill = false;
	    
		// These handlers are removed in SkillClear, so each cast subscribes once and leaves no
		// handler behind.
		LT.GameController.CharacterDead += GameController_CharacterDead;
		LT.GameController.GameCycleEnded += GameController_GameCycleEnded;

        yield return new WaitForSeconds(LT.SkillInfos[SkillId].TimeToWaitBeforeExecution / TimeDivisionCount);
        // Tick count is Duration / Period; each tick waits before hitting, so no damage lands
        // right after the cast delay.
        for (int i = 0;
            i < LT.SkillInfos[SkillId].SkillEffectsPerLevel[(SkillData.SkillTier)SkillLevel].Duration /
            TimeDivisionCount / (LT.SkillInfos[SkillId].SkillEffectsPerLevel[(SkillData.SkillTier)SkillLevel].Period / TimeDivisionCount); i++)
        {
            // With TimeDivisionCount 1, a Duration of 2 and a Period of 0.5 give 4 ticks, with
            // hits 0.5, 1.0, 1.5 and 2.0 seconds after the cast delay.
            yield return new WaitForSeconds(LT.SkillInfos[SkillId].SkillEffectsPerLevel[(SkillData.SkillTier)SkillLevel].Period / TimeDivisionCount);
            if(LT.Game.CurrentBattleMode >= BattleModes.Online)
            {
                // In modes below Online the loop still runs its waits but deals no damage.
                SkillOperations();
            }
        }

        SkillClear();
    }

	private void GameController_GameCycleEnded(bool isSuccessful)
	{
	    StopCoroutine("SkillTick");
	    SkillClear();
	}

	private void GameController_CharacterDead(CharacterBehaviour characterBehaviour)
	{
        // The target's death does not end the skill, because the hits land on whoever stands in
        // the box.
        if (characterBehaviour == Character)
        {
            StopCoroutine("SkillTick");
            SkillClear();
        }
	}

	public void SkillOperations()
	{
		Effect = CalculateEffect(Character.HeroInfos.SpentSkillPoints[SkillId]);
		// Unflipped at x 2, y 1, start is (3.5, 1.4) and end is (2, 0.6), so a unit at (3, 1) is
		// hit and one at (3.5, 1) is not.
		Vector3 startPosition = Vector3.zero, endPosition = Vector3.zero;
        // The box reaches 1.5 to the facing side, covers 0.4 above and below, and has a ±0.05 z
        // span that the checks below never use.
        if (Character.SpineAnimation.transform.rotation.y > 0)
		{
			endPosition = new Vector3(Character.transform.position.x - 1.5f, Character.transform.position.y - 0.4f, Character.transform.position.z - 0.05f);
			startPosition = new Vector3(Character.transform.position.x, Character.transform.position.y + 0.4f, Character.transform.position.z + 0.05f);
		}
		else
		{
			startPosition = new Vector3(Character.transform.position.x + 1.5f, Character.transform.position.y + 0.4f, Character.transform.position.z + 0.05f);
			endPosition = new Vector3(Character.transform.position.x, Character.transform.position.y - 0.4f, Character.transform.position.z - 0.05f);
		}

		// The enemy team is chosen by the caster's own membership in MyTeam.
		if (LT.GameController.MyTeam.Contains(Character))
        {
            foreach (var character in LT.GameController.OtherTeam)
            {
                // Both bounds are strict, so a unit exactly on an edge is not hit.
                if (character.transform.position.x > endPosition.x && character.transform.position.y > endPosition.y)
                {
                    if (character.transform.position.x < startPosition.x && character.transform.position.y < startPosition.y)
                    { 
                        // Effect is rolled once per tick, so every unit hit in the same tick takes
                        // the same amount, with no falloff by distance.
                        character.DecreaseHealth(Character, Effect, DamageTypes.Normal);
                    }
                }
            }
        }
        else
        {
            foreach (var character in LT.GameController.MyTeam)
            {
				if (character.transform.position.x > endPosition.x && character.transform.position.y > endPosition.y)
				{
					if (character.transform.position.x < startPosition.x && character.transform.position.y < startPosition.y)
					{
						character.DecreaseHealth(Character, Effect, DamageTypes.Normal);
					}
				}
			}
        }
    }

    public override void SkillClear()
    {
        Log.Write("MonkGatlingPuch.cs: SkillClear");

        LT.GameController.CharacterDead -= GameController_CharacterDead;
		LT.GameController.GameCycleEnded -= GameController_GameCycleEnded;

        SkillTickStarted = false;
        Character.IsTakeDamageActive = true;
        Character.CanUseSkill = true;
        Character.UsingSkill = false;
        if (_skill != null)
            Destroy(_skill.gameObject);

        StatusArrangmentAfterSkill();
    }

    public override bool IsUsable()
    {
        Log.Write("MonkGatlingPuch.cs: IsUsable");
        // Usable only while the caster has a target and is attacking.
        return Character.CurrentTarget != null && Character.CurrentStatus == CharacterStatus.Attacking;
    }

    public override float CalculateEffect(int level)
    {
        Log.Write("GladiatorDefender.cs: CalculateEffect");

	    bool isCritical;
        // The critical flag is rolled but not used here.
        float normalDmg = RandomNumberGenerator.Instance.CalculateDamage((int) Character.CurrentMinDamage,
            (int) Character.CurrentMaxDamage, 0, out isCritical, (int) Character.HeroInfos.FinalCharacterStats.CriticalChance,
            Character.HeroInfos.FinalCharacterStats.CriticalMultipler);
		// With no +1 added, an EffectModifier1 of 0.5 turns a rolled 100 into 50.
		normalDmg *= LT.SkillInfos[SkillId].SkillEffectsPerLevel[(SkillData.SkillTier)level].EffectModifier1;

        return normalDmg;
    }
}
