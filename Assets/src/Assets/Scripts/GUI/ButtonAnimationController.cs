/*
 * Switches a button's animations on or off as a group. StartAnimations enables every UISprite in
 * UIAnimationSprites and then every UITweener in UIAnimations. StopAnimations disables the same
 * two lists in the same order. Both lists are set from the Inspector.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.GUI
{
    public class ButtonAnimationController : MonoBehaviour
    {
        public List<UITweener> UIAnimations;
        public List<UISprite> UIAnimationSprites;

        public void StartAnimations()
        {
            foreach (var animation in UIAnimationSprites)
            {
                animation.enabled = true;
            }

            foreach (var animation in UIAnimations)
            {
                animation.enabled = true;
            }
        }

        public void StopAnimations()
        {
            foreach (var animation in UIAnimationSprites)
            {
                animation.enabled = false;
            }

            foreach (var animation in UIAnimations)
            {
                animation.enabled = false;
            }
        }
    }
}
