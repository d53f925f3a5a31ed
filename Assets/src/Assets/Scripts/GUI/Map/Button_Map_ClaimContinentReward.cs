/*
 * Map button that paints itself in the common green colours on Awake and, when clicked, plays its
 * clip, asks the continent reward controller to send a claim to the server, and then records its
 * own game object as that controller's active claim button.
 */
using UnityEngine;

namespace Assets.Scripts.GUI.Map
{
    public class Button_Map_ClaimContinentReward : MonoBehaviour {
        public UISprite Sprite;
        public UILabel Label;
        public AudioClip ClaimClip;

        void Awake()
        {
            Sprite.color = CommonUIController.CommonBgGreenColor;
            Label.color = CommonUIController.CommonLabelGreenColor;
        }

        void OnClick()
        {
            LegendaryTeam.Instance.AudioController.PlayGuiAudio(ClaimClip);
            LegendaryTeam.Instance.ContinentRewardController.SendClaimRequestToServer();
            LegendaryTeam.Instance.ContinentRewardController.ActiveClaimButton = gameObject;
        }
    }
}
