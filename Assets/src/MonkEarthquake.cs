/*
 * Active area skill that pulses damage around the caster. SkillStart spawns the quake effect,
 * marks the character as using a skill and starts SkillTick by name; unlike the other active
 * skills here, it neither calls base.SkillStart nor checks CanUseSkill. SkillTick disables the
 * character's collider and skill use, waits the pre-execution delay, and then, once per period,
 * deals distance-scaled damage to the opposing team in online modes. SkillClear runs at the end,
 * or when the caster dies or the cycle ends; it restores the collider and skill use and destroys
 * the effect.
 */
using System.Collections;
using LegendaryLibrary.Models.General;
using UnityEngine;

public class MonkEarthquake : LegendarySkill
{
    private Transform _skill;

    public override void SkillStart(CharacterBehaviour target)
    {
        if (_skill != null)
            Destroy(_skill.gameObject);

        Character.SkillToBeUsed = 0;
        Log.Write("MonkEarthquake.cs: SkillStart");
        Character.CurrentStatus = CharacterStatus.Skill;
		Character.UsingSkill = true;
		SkillLevel = Character.HeroInfos.SpentSkillPoints[SkillId];

        _skill = ((GameObject) Instantiate(Resources.Load("Skills/Monk/EarthQuake"), transform.position, Quaternion.identity)).transform;
        _skill.transform.parent = Character.CharacterTransform;

        Character.SpineAnimation.state.SetAnimation(1, "EarthQuake", false);
        StartCoroutine("SkillTick");
        SkillTickStarted = true;
    }

    public override IEnumerator SkillTick()
    {
        Log.Write("MonkEarthquake.cs: SkillTick");

	    PlaySkillAudio();
        Character.CanUseSkill = false;
        // The collider stays off for the whole skill and is turned back on in SkillClear.
        Character.CharacterTransform.GetComponent<Collider>().enabled = false;
	    
		LT.GameController.GameCycleEnded += Game_GameCycleEnded;
		LT.GameController.CharacterDead += GameController_CharacterDead;

        yield return new WaitForSeconds(LT.SkillInfos[SkillId].TimeToWaitBeforeExecution / TimeDivisionCount);
        // The tick count is Duration divided by Period; TimeDivisionCount cancels out. Duration 3
        // and Period 0.5 give 6 ticks, and a fractional count rounds up because of i < count, so
        // 2.5 gives 3 ticks.
        for (var i = 0;
            i < LT.SkillInfos[SkillId].SkillEffectsPerLevel[(SkillData.SkillTier)SkillLevel].Duration /
            TimeDivisionCount / (LT.SkillInfos[SkillId].SkillEffectsPerLevel[(SkillData.SkillTier)SkillLevel].Period / TimeDivisionCount); i++)
        {
            if (LT.Game.CurrentBattleMode >= BattleModes.Online)
            {
                // Outside online modes the ticks only wait and no damage is dealt.
                SkillOperations();
            }
            yield return new WaitForSeconds(LT.SkillInfos[SkillId].SkillEffectsPerLevel[(SkillData.SkillTier)SkillLevel].Period / TimeDivisionCount);
        }

        SkillClear();
    }

	private void GameController_CharacterDead(CharacterBehaviour characterBehaviour)
	{
		// Only the caster's death ends this skill, since it has no single target.
		if (characterBehaviour == Character)
		{
			StopCoroutine("SkillTick");
			SkillClear();
		}
	}

	private void Game_GameCycleEnded(bool isSuccessfull)
	{
		StopCoroutine("SkillTick");
		SkillClear();
	}

	public override void SkillClear()
    {
        Log.Write("MonkEarthquake.cs: SkillClear");

        LT.GameController.GameCycleEnded -= Game_GameCycleEnded;
		LT.GameController.CharacterDead -= GameController_CharacterDead;

        SkillTickStarted = false;
        Character.CharacterTransform.GetComponent<Collider>().enabled = true;
        Character.CanUseSkill = true;
		Character.UsingSkill = false;
		if (_skill != null)
            Destroy(_skill.gameObject);

        StatusArrangmentAfterSkill();
    }

    public void SkillOperations()
    {
        // One damage roll per tick is shared by every character hit in that tick.
        Effect = CalculateEffect(Character.HeroInfos.SpentSkillPoints[SkillId]);
        // The caster's team membership decides which list counts as the opposing team.
        if (LT.GameController.MyTeam.Contains(Character))
        {
            foreach (var character in LT.GameController.OtherTeam)
            {
                // The radius comes from EffectModifier2 of the Level1 tier, whatever the current
                // SkillLevel is.
                if (IsHeroInsideTheEffectiveRadius(character.transform.position.x, character.transform.position.y,
                    Character.transform.position.x, Character.transform.position.y,
                    LT.SkillInfos[SkillId].SkillEffectsPerLevel[SkillData.SkillTier.Level1].EffectModifier2))
                {
                    // Damage falls off with distance as Effect / distance, so 100 at 2 units deals
                    // 50; within one unit the full effect is dealt.
                    var damageDealt = Effect / Mathf.Max(1f, Vector2.Distance(character.transform.position,Character.transform.position));
                    character.DecreaseHealth(Character, damageDealt, DamageTypes.Normal);
                }
            }
        }
        else
        {
            foreach (var character in LT.GameController.MyTeam)
            {
                if (IsHeroInsideTheEffectiveRadius(character.transform.position.x, character.transform.position.y,
                    Character.transform.position.x, Character.transform.position.y,
                    LT.SkillInfos[SkillId].SkillEffectsPerLevel[SkillData.SkillTier.Level1].EffectModifier2))
                {
                    var damageDealt = Effect / Mathf.Max(1f, Vector2.Distance(character.transform.position,Character.transform.position));
                    character.DecreaseHealth(Character, damageDealt, DamageTypes.Normal);
                }
            }
        }
    }

    public override float CalculateEffect(int level)
    {
        Log.Write("MonkEarthquake.cs: CalculateEffect");

        // Base damage is drawn between the hero's final min and max damage and multiplied by
        // EffectModifier1 with no 1 added, so 40 with 1.5 gives 60.
        float normalDmg = RandomNumberGenerator.Instance.ArrangedRandom(Character.HeroInfos.FinalCharacterStats.MinDamage, Character.HeroInfos.FinalCharacterStats.MaxDamage);
        normalDmg *= LT.SkillInfos[SkillId].SkillEffectsPerLevel[(SkillData.SkillTier)level].EffectModifier1;

        return normalDmg;
    }
}
