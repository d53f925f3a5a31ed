/*
 * Runs a chest's claim button. On wake it colours the button green and finds the scroll-view item
 * on its parent transform. A click asks that item to claim its reward and listens for server
 * operation responses. The _isInTransaction flag blocks repeat clicks until a ClaimChestReward
 * response arrives or the object is enabled again.
 */
using ExitGames.Client.Photon;
using LegendaryLibrary.Models.General;
using LegendaryLibrary.Photon.Operations;
using UnityEngine;

namespace Assets.Scripts.GUI.MainMenu.YangsChest {
    public class Button_YangsChest_Claim : MonoBehaviour
    {
        public UISprite Sprite;
        public UILabel Label;

        private YangsChestScrollViewItem _yangsChestScrollViewItem;
        private bool _isInTransaction;

        private void Awake()
        {
            Sprite.color = CommonUIController.CommonBgGreenColor;
            Label.color = CommonUIController.CommonLabelGreenColor;
            // Expects YangsChestScrollViewItem on the direct parent transform; OnClick calls it
            // without a null check.
            _yangsChestScrollViewItem = transform.parent.transform.GetComponent<YangsChestScrollViewItem>();
        }

        private void OnEnable()
        {
            _isInTransaction = false;
        }

        private void OnClick()
        {
            if (_isInTransaction)
                return;

            _isInTransaction = true;

            LegendaryTeam.Instance.CommonUIController.FireGuiButtonPressed();
            // This subscription is removed only in ClaimRewardResponse, and only once a
            // ClaimChestReward code arrives.
            PhotonGameClient.OperationResponseReceived += ClaimRewardResponse;
            _yangsChestScrollViewItem.ClaimReward();

            if (LegendaryTeam.Instance.CurrentTutorialStep == TutorialSteps.ScrollsChest)
            {
                LegendaryTeam.Instance.CommonUIController.CloseButton.SetActive(true);
            }
        }

        private void ClaimRewardResponse(OperationCode operationCode, OperationResponse response, bool isSuccess)
        {
            // Responses to other operations are ignored, so the handler stays subscribed and the
            // click stays blocked.
            if (operationCode != OperationCode.ClaimChestReward)
                return;

            PhotonGameClient.OperationResponseReceived -= ClaimRewardResponse;

            _isInTransaction = false;
        }
    }
}
