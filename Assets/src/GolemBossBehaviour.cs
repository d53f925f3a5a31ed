/*
 * Sets up the golem boss. Start runs the base Start, then sets the multiplier to 2.5. The
 * transformation coroutine plays Transform with its sound and waits for the clip to finish.
 * ResetVariables sets the scale to 0.8. ArrangeNewStats sets the multiplier to 5 and boosts four
 * stats.
 */
using LegendaryLibrary.Models.General.SkillData;
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class GolemBossBehaviour : BossBehaviour
{
	protected override void Start()
	{
		base.Start();
	    DamageDeductionTimeMultipler = 2.5f;
	}
	
	public override IEnumerator BossBoneAnimationOperations()
	{
		SpineAnimation.state.SetAnimation(1, "Transform", false);
		WaitAndPlaySound(AudioSource, TransformationAudioClip, 0.0f);
		// The wait uses the duration of the clip just set on track 1, so the caller resumes when
		// Transform ends.
		yield return new WaitForSeconds(SpineAnimation.state.GetCurrent(1).Animation.Duration);
	}
	
	public override void ResetVariables()
	{
		base.ResetVariables();
		transform.localScale = Vector3.one * 0.8f;
	}
	
	public override void ArrangeNewStats()
	{
		DamageDeductionTimeMultipler = 5f;
		// Multiplies the current values, so the boost compounds: two calls give 1.3*1.3 = 1.69
		// times.
		CurrentMovementSpeed *= 1.3f;
		CurrentAttackSpeed *= 1.3f;
		CurrentAggro *= 1.3f;
		CurrentArmor *= 1.3f;
	}
}
