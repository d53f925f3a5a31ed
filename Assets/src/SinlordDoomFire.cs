/*
 * Puts a damage-over-time curse on one target. SkillStart attaches a ground mark to the target and
 * a fire effect to the caster's weapon. SkillTick computes the damage once, frees the caster, then
 * hits the target once per period while tinting it. SkillClear gathers both effects back under the
 * skill object before destroying it, and the target's death is the only event that ends the skill
 * early.
 */
using UnityEngine;
using System.Collections;
using LegendaryLibrary.Models.General;
using Quaternion = UnityEngine.Quaternion;

public class SinlordDoomFire : LegendarySkill
{
	private Transform _skill;
	private Transform _target;
	private Transform _weapon;

	/// <summary>
	/// Skill order and actions are determined for the selected skill
	/// </summary>
	public override void SkillStart(CharacterBehaviour target)
	{
		base.SkillStart(target);
		if (!CanUseSkill)
			return;

		Character.SkillToBeUsed = 0;

		if (_skill != null)
			Destroy(_skill.gameObject);

		Log.Write("SinlordDoomFire.cs: SkillStart", string.Empty); 	
		Character.CurrentStatus = CharacterStatus.Skill; //Charactera yeni bir statü atıyor
		SkillLevel = Character.HeroInfos.SpentSkillPoints[SkillId]; //O anki Skill Leveli
		_target = target.transform; //Targetin transformunu kullanmak için 
		Target = target;
		WillBeArrangeBoneTransform = true; //Kolu konumlandırma işlemini aktif ediyor. Fırlatma işlemleri için. 
		StartCoroutine(ArrangeBone("basicWeaponMainHand", Character.ThrowingBoneTransform, 25, 130)); //Kolu konumlandırma
		_weapon = Character.ThrowingBoneTransform; //Kol

		// The prefab spawns at this component's own position and only serves as a container for
		// its children.
		_skill = ((GameObject)Instantiate(Resources.Load("Skills/SinLord/Doom"), transform.position, Quaternion.identity)).transform; //Skilli kopyalıyor.
		_skill.transform.parent = Character.CharacterTransform; //Parenti Hero. 
		_skill.FindChild("Dot").position = _target.position; //Duranın efct pozisyonu.
		_skill.FindChild("Dot").transform.parent = target.CharacterTransform; //Duranın Parenti Target.Yükselen çember

		_skill.FindChild("DoomFire").transform.position = _weapon.position; //Skill efect pozisyonu
		_skill.FindChild("DoomFire").transform.parent = _weapon.transform; //Skillin parenti sağ elin weaponu

		Character.SpineAnimation.state.SetAnimation(1, "Attack", false); //Atak efekti
		StartCoroutine("SkillTick"); //Skill başlatma
		SkillTickStarted = true;
	}

	public override IEnumerator SkillTick()
	{
		Log.Write("PriestMassHeal.cs: SkillTick", string.Empty);

		PlaySkillAudio(); 

		LT.GameController.CharacterDead += Game_CharacterDead;
		Character.IsTakeDamageActive = false; //Vurma durdurma
		yield return new WaitForSeconds(LT.SkillInfos[SkillId].TimeToWaitBeforeExecution / TimeDivisionCount); //Efect geçiş süresi
		Character.IsTakeDamageActive = true; //Vurma aktif etme

		// Damage is rolled once and reused for every tick, which includes the same skill-21 bonus
		// as the other bolts.
		Effect = CalculateEffect(Character.HeroInfos.SpentSkillPoints[SkillId]);
		if (Character.HeroInfos.SpentSkillPoints.ContainsKey(21))
			Effect *= (1 + LT.SkillInfos[21].SkillEffectsPerLevel[(SkillData.SkillTier)Character.HeroInfos.SpentSkillPoints[21]].EffectModifier1);

		// The caster is released before the ticks, so it can act while the curse keeps running.
		StatusArrangmentAfterSkill();

		// Both terms are divided by TimeDivisionCount, which cancels out, so the count is Duration
		// / Period; 6 and 2 give three ticks.
		for (var i = 0; i < LT.SkillInfos[SkillId].SkillEffectsPerLevel[(SkillData.SkillTier)SkillLevel].Duration / TimeDivisionCount / (LT.SkillInfos[SkillId].SkillEffectsPerLevel[(SkillData.SkillTier)SkillLevel].Period / TimeDivisionCount); i++)
		{
			if (LT.Game.CurrentBattleMode >= BattleModes.Online)
				Target.DecreaseHealth(Character, Effect, DamageTypes.Normal);

			// The purple tint is reapplied each tick and reset to white in SkillClear.
			Target.SpineAnimation.color = new Color(0.68f, 0.39f, 1f);
			yield return new WaitForSeconds(LT.SkillInfos[SkillId].SkillEffectsPerLevel[(SkillData.SkillTier)SkillLevel].Period/ TimeDivisionCount);
		}

		SkillClear();
	}

	private void Game_CharacterDead(CharacterBehaviour characterBehaviour)
	{
		// Only the target's death stops the curse. If the caster dies, the remaining ticks still
		// run.
		if (Target == null || characterBehaviour == null || characterBehaviour != Target)
			return;

		StopCoroutine("SkillTick");
		SkillClear();
	}

	/// <summary>
	/// Here are the actions to clear the character
	/// </summary>
	public override void SkillClear()
	{
		Log.Write("SinlordDoomFre.cs: SkillClear", string.Empty);
		LT.GameController.CharacterDead -= Game_CharacterDead;
		SkillTickStarted = false;
		Character.IsTakeDamageActive = true;
		WillBeArrangeBoneTransform = false;

		// Both effects were reparented away from _skill, so they are pulled back under it first
		// and a single Destroy then removes everything.
		if (_weapon.FindChild("DoomFire") != null)
			_weapon.FindChild("DoomFire").transform.parent = _skill.transform;

		if (_target.FindChild("Dot") != null)
			_target.FindChild("Dot").transform.parent = _skill.transform;

		if (Target != null)
			Target.SpineAnimation.color = new Color(1, 1, 1);

		if (_skill != null)
			Destroy(_skill.gameObject);
	}

	/// <summary>
	/// Checked if this skills usable
	/// </summary>
	public override bool IsUsable()
	{
		Log.Write("SinlordDoomFire.cs: IsUsable", string.Empty);
		return Character.CurrentTarget != null;
	}

	/// <summary>
	/// Calculates skill outcomes
	/// </summary>
	public override float CalculateEffect(int level)
	{
		Log.Write("SinLordReanimation.cs: CalculateEffect", string.Empty);
		bool critical;
		float effect = RandomNumberGenerator.Instance.CalculateDamage((int)Character.CurrentMinDamage, (int)Character.CurrentMaxDamage, 0, out critical, (int)Character.HeroInfos.FinalCharacterStats.CriticalChance, Character.HeroInfos.FinalCharacterStats.CriticalMultipler);
		// A roll of 100 with a modifier of 0.25 gives 125.
		effect *= LT.SkillInfos[SkillId].SkillEffectsPerLevel[(SkillData.SkillTier)level].EffectModifier1 + 1;
		return effect;
	}
}
