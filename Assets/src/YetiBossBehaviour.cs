/*
 * Sets up the yeti boss. Its transformation spawns a crack effect under the boss on the side it
 * faces, then plays Transform with its sound and waits for the clip. ResetVariables sets the scale
 * to 0.8. ArrangeNewStats sets multiplier 6 and boosts four stats.
 */
using LegendaryLibrary.Models.General.SkillData;
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class YetiBossBehaviour : BossBehaviour
{
	/// <summary>
	/// Refers only to the latest crack; each transformation creates a new one.
	/// </summary>
	Transform _skill;
	public override IEnumerator BossBoneAnimationOperations()
	{
		// Loads the crack prefab from Resources and parents it to the boss so that it follows the
		// boss.
		_skill = ((GameObject)Instantiate(Resources.Load("Skills/Bosses/YetiBoss/Crack"), Vector3.zero, Quaternion.identity)).transform;
		
		_skill.transform.parent = CharacterTransform;

		// Uses the y component of the rotation quaternion as a facing test. A positive y puts the
		// crack 220 units to the right in local space; otherwise it goes 290 units to the left.
		if (SpineAnimation.transform.rotation.y > 0)
		{
			_skill.localPosition = Vector3.right * 220;
		}
		else
		{
			_skill.localPosition = Vector3.right * -290;
		}
		
		SpineAnimation.state.SetAnimation(1, "Transform", false);
		WaitAndPlaySound(AudioSource, TransformationAudioClip, 0.8f);
		// Waits the length of the Transform clip just set on track 1.
		yield return new WaitForSeconds(SpineAnimation.state.GetCurrent(1).Animation.Duration);
	}
	
	
	public override void ResetVariables()
	{
		base.ResetVariables();
		transform.localScale = Vector3.one * 0.8f;
	}
	
	public override void ArrangeNewStats()
	{
		DamageDeductionTimeMultipler = 6f;
		// The boost compounds on repeated calls.
		CurrentMovementSpeed *= 1.3f;
		CurrentAttackSpeed *= 1.3f;
		CurrentAggro *= 1.3f;
		CurrentArmor *= 1.3f;
	}
}
