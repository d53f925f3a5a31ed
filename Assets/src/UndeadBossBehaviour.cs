/*
 * Sets up the undead boss. Start runs the base Start, then sets multiplier 2.5. Transform plays
 * with its sound after a 0.5 delay, and the coroutine waits for the clip. ResetVariables sets the
 * scale to 0.8. ArrangeNewStats sets multiplier 9 and boosts four stats.
 */
using LegendaryLibrary.Models.General.SkillData;
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class UndeadBossBehaviour : BossBehaviour
{
	protected override void Start()
	{
		base.Start();
		DamageDeductionTimeMultipler = 2.5f;
	}
	
	public override IEnumerator BossBoneAnimationOperations()
	{
		SpineAnimation.state.SetAnimation(1, "Transform", false);
		WaitAndPlaySound(AudioSource, TransformationAudioClip, 0.5f);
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
		DamageDeductionTimeMultipler = 9f;
		// Multiplies the current values, so repeated calls compound, for example 1.69 times after
		// two.
		CurrentMovementSpeed *= 1.3f;
		CurrentAttackSpeed *= 1.3f;
		CurrentAggro *= 1.3f;
		CurrentArmor *= 1.3f;
	}
}
