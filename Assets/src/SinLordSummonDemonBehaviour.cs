/*
 * Runs a summoned form that takes OldCharacter's place for a limited time. Start puts the form on
 * its team's layer and starts SkillTick. SkillTick subscribes to game events, computes a hit point
 * value from the skill level, uses it as this form's health and writes it into OldCharacter's
 * HitPoints after saving the old value. After 15.5 seconds, or when the form dies, DieOperations
 * puts OldCharacter back into the team and on-screen lists and reactivates it at the form's
 * position. A successful game-cycle end does the same at once. Both paths finish in SkillClear,
 * which unsubscribes, restores OldCharacter's HitPoints and destroys the skill parent.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using LegendaryLibrary.Models.General.SkillData;
using UnityEngine;

public class SinLordSummonDemonBehaviour : CharacterBehaviour
{
	#region Variables	

	/// <summary>
	/// Hit points from CalculateEffect, used both as this form's health and as OldCharacter's
	/// temporary HitPoints.
	/// </summary>
	private float _effect;

	/// <summary>
	/// The parent object of the form, captured in Start and destroyed in SkillClear together with
	/// its children.
	/// </summary>
	private Transform _skill;
	
	public CharacterBehaviour OldCharacter;

	/// <summary>
	/// OldCharacter's HitPoints saved by SkillTick, written back in SkillClear.
	/// </summary>
	private float _tempHitPoints;

	#endregion
	
	#region UnityFunctions	

	/// <summary>
	/// Sets only the summon flags; the base Awake is not run.
	/// </summary>
	protected override void Awake()
	{
		IsSummoned = true;
		IsAI = false;
		IsTakeDamageActive = true;
	}



	protected override void Start()
	{
		_skill = CharacterTransform.parent;

		CurrentAttackRange = 0.5f;
		CurrentAttackSpeed = 2f;
		CurrentMovementSpeed = 0.8f;	
		HealthScript.ResetHealthBar();

		// The layer is chosen from team membership at Start, so the form must already be in MyTeam
		// to get "MyTeam"; anything else gets "OtherTeam".
		CharacterTransform.gameObject.layer = LayerMask.NameToLayer(LegendaryTeam.Instance.GameController.MyTeam.Contains(this) ? "MyTeam" : "OtherTeam");

		// Started by name so that StopCoroutine("SkillTick") can cancel it.
		StartCoroutine("SkillTick");
	}

	protected override void OnEnable()
	{
		base.OnEnable();
	}

	#endregion

	#region CustomizedFunctions	

	public IEnumerator SkillTick()
	{
		// These subscriptions are removed again in DieOperations, GameOnCycleEnded and SkillClear.
		LegendaryTeam.Instance.GameController.CharacterDead += GameOnCharacterDead;
		LegendaryTeam.Instance.GameController.GameCycleEnded += GameOnCycleEnded;

		// If the player's character under key 5 is OldCharacter, the skill level comes from the
		// player's hero data. Otherwise it comes from the enemy character under key 5.
		if (LegendaryTeam.Instance.Heroes.ContainsKey(5) && LegendaryTeam.Instance.Characters[5] == OldCharacter)
		{
			_effect =
				CalculateEffect(
					LegendaryTeam.Instance.Heroes[5].SpentSkillPoints[45]);
		}
		else
		{
			_effect =
				CalculateEffect(
					LegendaryTeam.Instance.EnemyCharacters[5]
						.HeroInfos.SpentSkillPoints[
							45]);
		}

		CurrentHealth = _effect;
		// Saved before the overwrite on the next line; SkillClear restores it.
		_tempHitPoints = OldCharacter.HeroInfos.FinalCharacterStats.HitPoints;
		OldCharacter.HeroInfos.FinalCharacterStats.HitPoints = _effect;

		// The two waits total 15.5 seconds before the form expires on its own.
		yield return new WaitForSeconds(0.5f);

		yield return new WaitForSeconds(15);

		StartCoroutine(DieOperations());
	}

	void GameOnCycleEnded(bool isSuccessfull)
	{
		// After an unsuccessful cycle end the form keeps running until it expires or dies.
		if(!isSuccessfull)
			return;

		LegendaryTeam.Instance.GameController.GameCycleEnded -= GameOnCycleEnded;
		LegendaryTeam.Instance.GameController.CharactersOnScreen.Remove(this);

		// Stopping SkillTick prevents its timed DieOperations from running the swap a second time.
		StopCoroutine("SkillTick");
		LegendaryTeam.Instance.GameController.CharacterDead -= GameOnCharacterDead;

		// Unlike DieOperations, a form in neither team list causes no list change here.
		if (LegendaryTeam.Instance.GameController.MyTeam.Contains(this))
		{
			LegendaryTeam.Instance.GameController.MyTeam.Remove(this);
			LegendaryTeam.Instance.GameController.MyTeam.Add(OldCharacter);
		}
		else if (LegendaryTeam.Instance.GameController.OtherTeam.Contains(this))
		{
			LegendaryTeam.Instance.GameController.OtherTeam.Remove(this);
			LegendaryTeam.Instance.GameController.OtherTeam.Add(OldCharacter);
		}
		
		if (!LegendaryTeam.Instance.GameController.CharactersOnScreen.Contains(OldCharacter))
		{
			LegendaryTeam.Instance.GameController.CharactersOnScreen.Add(OldCharacter);
		}

		// OldCharacter reappears where the form stands.
		OldCharacter.CharacterTransform.position = CharacterTransform.position;
		OldCharacter.CharacterTransform.gameObject.SetActive(true);

		SkillClear();
	}
	
	/// <summary>
	/// Reverts the swap when the form dies or expires. It replaces this form with OldCharacter in
	/// its team list and on screen, then after 0.7 seconds moves and shows OldCharacter. Opponents
	/// that targeted the form then pick a new target.
	/// </summary>
	IEnumerator DieOperations()
	{		
		LegendaryTeam.Instance.GameController.CharacterDead -= GameOnCharacterDead;

		var isInMyTeam = LegendaryTeam.Instance.GameController.MyTeam.Contains(this);
		if (isInMyTeam)
		{
			LegendaryTeam.Instance.GameController.MyTeam.Remove(this);
			LegendaryTeam.Instance.GameController.MyTeam.Add(OldCharacter);
		}
		else
		{
			// Anything not in MyTeam is handled as OtherTeam.
			LegendaryTeam.Instance.GameController.OtherTeam.Remove(this);
			LegendaryTeam.Instance.GameController.OtherTeam.Add(OldCharacter);
		}

			
		
		if (!LegendaryTeam.Instance.GameController.CharactersOnScreen.Contains(OldCharacter))
		{
			LegendaryTeam.Instance.GameController.CharactersOnScreen.Add(OldCharacter);
		}

		LegendaryTeam.Instance.GameController.CharactersOnScreen.Remove(this);

		yield return new WaitForSeconds(0.7f);
		OldCharacter.CharacterTransform.position = CharacterTransform.position;
		OldCharacter.CharacterTransform.gameObject.SetActive(true);

		if (isInMyTeam)
		{
			
			// Opponents still aiming at this form clear their target and call AutomaticAttack to
			// choose another.
			foreach (var enemy in LegendaryTeam.Instance.GameController.OtherTeam.Where(enemy => enemy.CurrentTarget == CharacterTransform))
			{
				enemy.CurrentTarget = null;
				enemy.AutomaticAttack();
			}
		}
		else
		{
			foreach (var enemy in LegendaryTeam.Instance.GameController.MyTeam.Where(enemy => enemy.CurrentTarget == CharacterTransform))
			{
				enemy.CurrentTarget = null;
				enemy.AutomaticAttack();
			}
		}

		IsTakeDamageActive = true;
		CurrentStatus = CharacterStatus.Standing;

		SkillClear();
	}

	/// <summary>
	/// Ignores other characters' deaths. For its own death it cancels the timed expiry first, so
	/// DieOperations runs only once.
	/// </summary>
	void GameOnCharacterDead(CharacterBehaviour characterBehaviour)
	{
		if (characterBehaviour != this)
			return;
		StopCoroutine("SkillTick");
		StartCoroutine(DieOperations());
	}
	
	/// <summary>
	/// Removing a handler that is not attached has no effect, so this can follow the earlier
	/// unsubscribes.
	/// </summary>
	public void SkillClear()
	{
		Debug.Log("SinlordSumonDemon.cs: SkillClear");
		LegendaryTeam.Instance.GameController.CharacterDead -= GameOnCharacterDead;
		LegendaryTeam.Instance.GameController.GameCycleEnded -= GameOnCycleEnded;
		OldCharacter.HeroInfos.FinalCharacterStats.HitPoints = _tempHitPoints;

		// _skill stays null if Start never ran.
		if(_skill != null)
		Destroy(_skill.gameObject);
	}

	/// <summary>
	/// Multiplies a base value by EffectModifier1 of skill 45 at the given tier. The base is the
	/// HitPoints of the player's character under key 5 when that is OldCharacter, else a fixed 100.
	/// Example: a non-player OldCharacter with a modifier of 0.5 gives 100*0.5 = 50.
	/// </summary>
	public float CalculateEffect(int level)
	{
		Debug.Log("SinLordReanimation.cs: CalculateEffect");
		var tempOldCharacterHp = 100f;
		if (LegendaryTeam.Instance.Heroes.ContainsKey(5) && LegendaryTeam.Instance.Characters[5] == OldCharacter)
		{
			tempOldCharacterHp = LegendaryTeam.Instance.Characters[5].HeroInfos.FinalCharacterStats.HitPoints;
		}

		// The int level is cast straight to SkillTier to index the per-level effects.
		tempOldCharacterHp *= LegendaryTeam.Instance.SkillInfos[45].SkillEffectsPerLevel[(SkillTier)level].EffectModifier1;
		return tempOldCharacterHp;
	}

	#endregion
}
