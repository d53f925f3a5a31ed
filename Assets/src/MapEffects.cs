/*
 * Drives a clickable Spine-animated map decoration. When enabled, it either hides itself or starts
 * a looping animation, depending on its kind. When clicked, it hands itself to the map controller
 * and then ignores further clicks for the length of the current animation. The _isAnimationWorking
 * flag is the only link between OnClick and the WaitForAnimation coroutine.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public enum MapEffectsEnum
{
    Cloud,
    Flower,
    IceWorld,
    Graveyard,
    Desert,
    Light,
}
public class MapEffects : MonoBehaviour
{
    public MapEffectsEnum MapEffectsEnum;

    public SkeletonAnimation EffectAnimation;
    public SkeletonDataAsset DataAsset;
    public bool IsFlowerOpen { get; set; }
    public string CurrentAnimationName { get; set; }
    public BoxCollider Collider;
    private bool _isAnimationWorking;
    void Start()
    {
        EffectAnimation.skeletonDataAsset = DataAsset;
        // The map controller can only track this effect once Start has run, so an effect that
        // never becomes active is never registered.
        LegendaryTeam.Instance.MapController.RegisterMapEffect(this);
    }

    void OnEnable()
    {
        // Cloud, Light and Desert start invisible. Flower, IceWorld and Graveyard loop "animation"
        // on track 1 at full alpha, but only once the skeleton state exists; otherwise nothing
        // changes and CurrentAnimationName keeps its old value.
        switch (MapEffectsEnum)
        {
            case MapEffectsEnum.Cloud:
            case MapEffectsEnum.Light:
            case MapEffectsEnum.Desert:
                EffectAnimation.alpha = 0;
                break;
            case MapEffectsEnum.Flower:
            case MapEffectsEnum.IceWorld:
            case MapEffectsEnum.Graveyard:
                if (EffectAnimation.state != null)
                {
                    EffectAnimation.state.SetAnimation(1, "animation", true);
                    CurrentAnimationName = "animation";
                    EffectAnimation.alpha = 1;
                }
                break;
            default:
                break;
        }
        
    }

    void OnDisable()
    {

    }


    void OnClick()
    {
        // Clicks during a running wait are dropped, so the controller hears of no new press until
        // the animation length has passed.
        if (_isAnimationWorking) return;
        if (LegendaryTeam.Instance.MapController.DisableMapEffects) return;
        
        
        LegendaryTeam.Instance.MapController.MapEffectPressed(this);

        // Only Flower toggles IsFlowerOpen, and it flips on every accepted click.
        if (MapEffectsEnum == MapEffectsEnum.Flower)
            IsFlowerOpen = !IsFlowerOpen;

        StartCoroutine(WaitForAnimation());
    }

    private IEnumerator WaitForAnimation()
    {
        _isAnimationWorking = true;
        // The duration is looked up when the coroutine starts, after MapEffectPressed, using
        // whatever CurrentAnimationName holds at that moment.
        var duration = EffectAnimation.skeleton.data.FindAnimation(CurrentAnimationName).Duration;
        yield return new WaitForSeconds(duration);
        _isAnimationWorking = false;
    }
}
