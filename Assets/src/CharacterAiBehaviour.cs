/*
 * Drives one character's reactions when it takes damage: it may start a counterattack, and at
 * three health bands it picks a skill and asks the shared AIController to use it. Awake caches the
 * CharacterBehaviour and the maximum hit points. OnEnable subscribes to
 * GameController.BeingAttacked, copies the heal priority into the character priority, clears the
 * per-band flags and refills HeroSkillPoints with the type points of each spent, non-passive
 * skill. Each band sends at most one request per enable.
 */
using Assets.Scripts.AI;
using UnityEngine;
using System.Linq;
using System.Collections.Generic;
using LegendaryLibrary.Models.General;
using LegendaryLibrary.Models.General.SkillData;


public class CharacterAiBehaviour : MonoBehaviour {
	/// <summary>
	/// One flag per health band, set once that band has sent its request and cleared again in
	/// ResetVariables.
	/// </summary>
	private Dictionary<HealthStatus, bool> _isUsedSkill;

	protected AIController AIController {
		get { return LegendaryTeam.Instance.AIController; }
	}

	public float CharacterPriorityPoint { get; set; }
	public float HealPriorityPoint { get; set; }
	public CharacterData.CharacterTypes CharacterType { get; set; }
	public CharacterBehaviour CharacterBehaviour { get; set; }
	public CharacterBehaviour CurrentTargetBehaviour { get; set; }
	public CharacterBehaviour NextTargetBehaviour { get; set; }
	public Skill SkillToBeUsed { get; set; }
	public float MaxHitPoint { get; set; }
	public float CurrentHealth { get; set; }
	public float CurrentHealthPercentage { get; set; }
	public Dictionary<Skill, int> HeroSkillPoints { get; set; }

	private void Awake()
	{
		// Needs a CharacterBehaviour on the same object whose Character and HeroInfos are already
		// set.
		CharacterBehaviour = transform.GetComponent<CharacterBehaviour>();
		CharacterType = CharacterBehaviour.Character.CharacterType;
		MaxHitPoint = CharacterBehaviour.HeroInfos.FinalCharacterStats.HitPoints;
		CurrentHealth = MaxHitPoint;
		_isUsedSkill = new Dictionary<HealthStatus, bool>()
		{
			{ HealthStatus.Full, false },
			{ HealthStatus.SeventyFivePercent, false },
			{ HealthStatus.Half, false },
			{ HealthStatus.TwentyFivePercent, false }
		};
		HeroSkillPoints = new Dictionary<Skill, int>();
	}

	private void OnEnable()
	{
		LegendaryTeam.Instance.GameController.BeingAttacked += OnBeingAttacked;
		AIController.CalculateHealPriorityPoint(this);
		CharacterPriorityPoint = HealPriorityPoint;
		// Clearing before the loop matters: Dictionary.Add throws on a duplicate key, so
		// re-enabling without clearing would fail.
		ResetVariables();
		foreach (var pair in CharacterBehaviour.HeroInfos.SpentSkillPoints)
		{
			var skill = CharacterBehaviour.Character.CharacterSkills[pair.Key];
			if(skill.IsPassive) continue;
			// AIController.SkillTypePoints must contain the type of every non-passive skill.
			HeroSkillPoints.Add(skill, AIController.SkillTypePoints[skill.SkillType]);
		}
	}

	private void OnDisable()
	{
		LegendaryTeam.Instance.GameController.BeingAttacked -= OnBeingAttacked;
	}

	void ResetVariables()
	{
		var keyList = _isUsedSkill.Keys.ToList();
		foreach (var key in keyList)
		{
			_isUsedSkill[key] = false;
		}
		HeroSkillPoints.Clear();
	}

	public virtual void ChooseRandomTarget()
	{ 
	}

	void OnBeingAttacked(CharacterBehaviour character, CharacterBehaviour attacker, float damageTaken)
	{
		// Reacts only to hits on its own character.
		if (character == CharacterBehaviour)
		{
			if (character.IsHealer)
			{
				// A healer that is the last member of its team stops here, with no counterattack
				// and no skill.
				if (
					(LegendaryTeam.Instance.GameController.OtherTeam.Contains(character) &&
					 LegendaryTeam.Instance.GameController.OtherTeam.Count <= 1) ||
					(LegendaryTeam.Instance.GameController.MyTeam.Contains(character) &&
					 LegendaryTeam.Instance.GameController.MyTeam.Count <= 1)) return;
			}
			// A counterattack starts only when the character is standing and has no target.
			if (CharacterBehaviour.CurrentStatus == CharacterStatus.Standing && CharacterBehaviour.CurrentTargetBehaviour == null)
			{
				LegendaryTeam.Instance.Game.BeginAttack(CharacterBehaviour, attacker,false);
			}
			CurrentHealth = CharacterBehaviour.CurrentHealth;
			// Example: 180 of 240 hit points gives 0.75, which falls in the 70 to 75 percent band.
			CurrentHealthPercentage = (CurrentHealth) / MaxHitPoint;
			// Detect current health status of the character
			if (CurrentHealthPercentage <= 0.25f && CurrentHealthPercentage >= 0.20f)
			{
				if(_isUsedSkill[HealthStatus.TwentyFivePercent]) return;
				_isUsedSkill[HealthStatus.TwentyFivePercent] = true;
				// Picks at random among the skills with the fewest points. With points A=1, B=3
				// and C=5, this band uses A, the middle band uses B and the top band uses C.
				var minSkill = (from s in HeroSkillPoints where s.Value == HeroSkillPoints.Values.Min() select s).ToList().GetRandomElement();
				SkillToBeUsed = minSkill.Key;
				AIController.SendRequest(new AiRequest()
				{
					RequestType = AiRequestTypes.UseSkill,
					RequestSender = this,
					RequestData = CurrentHealthPercentage
				});
			}
			else if (CurrentHealthPercentage <= 0.5f && CurrentHealthPercentage >= 0.45f)
			{
				if (_isUsedSkill[HealthStatus.Half]) return;
				_isUsedSkill[HealthStatus.Half] = true;
				var midSkill = (from s in HeroSkillPoints where s.Value > HeroSkillPoints.Values.Min() && s.Value < HeroSkillPoints.Values.Max() select s).ToList();
				// When no skill lies strictly between the minimum and the maximum, as with A=2 and
				// B=2, any skill is picked at random.
				if (midSkill.Count <= 0)
				{
					SkillToBeUsed = HeroSkillPoints.Keys.ToList().GetRandomElement();
				}
				else
				{
					SkillToBeUsed = midSkill.GetRandomElement().Key;
				}
				AIController.SendRequest(new AiRequest()
				{
					RequestType = AiRequestTypes.UseSkill,
					RequestSender = this,
					RequestData = CurrentHealthPercentage
				});
			}
			else if (CurrentHealthPercentage <= 0.75f && CurrentHealthPercentage >= 0.70f)
			{
				if (_isUsedSkill[HealthStatus.SeventyFivePercent]) return;
				_isUsedSkill[HealthStatus.SeventyFivePercent] = true;
				var maxSkill = (from s in HeroSkillPoints where s.Value == HeroSkillPoints.Values.Max() select s).ToList().GetRandomElement();
				SkillToBeUsed = maxSkill.Key;
				AIController.SendRequest(new AiRequest()
				{
					RequestType = AiRequestTypes.UseSkill,
					RequestSender = this,
					RequestData = CurrentHealthPercentage
				});
			}
		}
	}
}
