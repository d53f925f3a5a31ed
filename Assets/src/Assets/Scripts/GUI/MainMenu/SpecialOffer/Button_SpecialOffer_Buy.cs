/*
 * Pulses the buy button between normal size and 1.1 times in two-second ping-pong loops while
 * enabled, and forwards clicks to the special offer window's Buy.
 */
using UnityEngine;

namespace Assets.Scripts.GUI.MainMenu.SpecialOffer
{
    public class Button_SpecialOffer_Buy : MonoBehaviour
    {
        private LTDescr _scaleAnimation;

        
        private void OnEnable()
        {
            _scaleAnimation = LeanTween.scale(this.gameObject, new Vector3(1.1f, 1.1f, 1.1f), 2.0f).setLoopType(LeanTweenType.pingPong).setEase(LeanTweenType.easeInOutSine);
        }

        private void OnDisable()
        {
            // Resets and cancels the tween so the next OnEnable starts a fresh one.
            _scaleAnimation.reset();
            _scaleAnimation.cancel();
        }

        public void OnClick()
        {
            LegendaryTeam.Instance.MainMenuController.SpecialOfferController.SpecialOfferWindow.Buy();
        }
    }
}
