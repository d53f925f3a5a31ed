/*
 * Sets up the werewolf boss. Transform plays with its sound after a 0.6 delay, and the coroutine
 * waits for the clip. ResetVariables sets the scale to 0.8. ArrangeNewStats sets multiplier 4 and
 * multiplies four stats by 1.3.
 */
using LegendaryLibrary.Models.General.SkillData;
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class WereWolfBossBehaviour : BossBehaviour
{
	public override IEnumerator BossBoneAnimationOperations()
	{
		SpineAnimation.state.SetAnimation(1, "Transform", false);
		WaitAndPlaySound(AudioSource, TransformationAudioClip, 0.6f);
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
		DamageDeductionTimeMultipler = 4f;
		// The boost compounds on repeated calls.
		CurrentMovementSpeed *= 1.3f;
		CurrentAttackSpeed *= 1.3f;
		CurrentAggro *= 1.3f;
		CurrentArmor *= 1.3f;
	}
}
