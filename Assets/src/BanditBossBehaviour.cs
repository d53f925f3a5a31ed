using System.Collections;
using UnityEngine;

/// <summary>
/// Special behaviour for bandit boss
/// </summary>
public class BanditBossBehaviour : BossBehaviour
{
    /// <summary>
    /// Bone animation operations for boss transformation
    /// </summary>
    /// <returns></returns>
    public override IEnumerator BossBoneAnimationOperations()
    {
        // The animation plays on track 1, so the transform runs over the normal animations on
        // track 0.
        SpineAnimation.state.SetAnimation(1, "Transform", false);
        // The sound is delayed by half a second to line up with the animation.
        WaitAndPlaySound(this.AudioSource, TransformationAudioClip, 0.5f);
        // Waiting for the full duration of the track 1 animation keeps the transformation, and the
        // time stop it holds, running until the animation ends.
        yield return new WaitForSeconds(SpineAnimation.state.GetCurrent(1).Animation.Duration);
    }

    /// <summary>
    /// Time based reset operations
    /// </summary>
    public override void ResetVariables()
    {
        base.ResetVariables();
        // The boss is drawn at 80% scale whenever its variables are reset.
        transform.localScale = Vector3.one * 0.8f;
    }

    /// <summary>
    /// Stat operations after transform
    /// </summary>
    public override void ArrangeNewStats()
    {
        // The transformed boss is 30% faster in movement and attack, and gets 30% more aggro and
        // armor. The multipliers compound if this is called again.
        DamageDeductionTimeMultipler = 5f;
        CurrentMovementSpeed *= 1.3f;
        CurrentAttackSpeed *= 1.3f;
        CurrentAggro *= 1.3f;
        CurrentArmor *= 1.3f;
    }

    /// <summary>
    /// Decreases target health with the attack power
    /// </summary>
    public override void Attack()
    {
        CalculateDamage();
        CurrentTargetBehaviour.DecreaseHealth(this, AttackPower, LastDamageType);
    }
}
