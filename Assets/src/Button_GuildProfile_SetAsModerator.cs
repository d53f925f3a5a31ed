/*
 * Promotes a guild member to moderator or demotes a moderator to peon after confirmation. The
 * click records the member's current rank, opens a promote or demote question, and subscribes to
 * both the answer and the server response. An OK answer sends the rank change; the matching
 * response then swaps the row's promote and demote icons and role sprite, using the rank recorded
 * at click time.
 */
using UnityEngine;
using LegendaryLibrary.Photon.Operations;
using ExitGames.Client.Photon;
using LegendaryLibrary.Models.Documents.Guild;

public class Button_GuildProfile_SetAsModerator : MonoBehaviour
{
    GuildProfilePlayerScrollViewItem _guildProfilePlayerScrollViewItem;

    private bool _isPlayerRankChanged;
    private bool _isPlayerModerator;
    
    private void OnClick()
    {
        LegendaryTeam.Instance.CommonUIController.FireGuiButtonPressed();
        // Subscribes to the response before the dialog opens; a cancel detaches it again.
        PhotonGameClient.OperationResponseReceived += ChangePlayerGuildRank_OperationResponseReceived;
        // Found through any ancestor rather than a fixed parent, and looked up again on every
        // click.
        _guildProfilePlayerScrollViewItem = GetComponentInParent<GuildProfilePlayerScrollViewItem>();
        
        // Decides both the question shown and, later, which rank is requested and how the row is
        // redrawn.
        _isPlayerModerator = _guildProfilePlayerScrollViewItem.GuildMemberSummary.ProfileSummary.GuildInfo.GuildRank == GuildRanks.Moderator;      
        LegendaryTeam.Instance.InformationScreenController.ConfirmationAnswerSelected += ChangePlayerGuildRank_ConfirmationAnswerSelected;
        
        if (!_isPlayerModerator)        
            LegendaryTeam.Instance.InformationScreenController.InitializeInformationScreen(InformationScreenTypes.Confirmation, string.Format(Loc.Guild_PromoteQuestion, _guildProfilePlayerScrollViewItem.GuildMemberSummary.ProfileSummary.UserName), 0, 0, string.Empty, false, Loc.InformationScreen_OK, Loc.InformationScreen_CANCEL, InformationScreenButtons.None);
        else
            LegendaryTeam.Instance.InformationScreenController.InitializeInformationScreen(InformationScreenTypes.Confirmation, string.Format(Loc.Guild_DemoteQuestion, _guildProfilePlayerScrollViewItem.GuildMemberSummary.ProfileSummary.UserName), 0, 0, string.Empty, false, Loc.InformationScreen_OK, Loc.InformationScreen_CANCEL, InformationScreenButtons.None);
    }

    private void ChangePlayerGuildRank_ConfirmationAnswerSelected(bool isOK)
    {
        LegendaryTeam.Instance.InformationScreenController.ConfirmationAnswerSelected -= ChangePlayerGuildRank_ConfirmationAnswerSelected;

        if (!isOK)
        {
            PhotonGameClient.OperationResponseReceived -= ChangePlayerGuildRank_OperationResponseReceived;
            return;
        }

        _isPlayerRankChanged = isOK;

        // Any rank other than moderator is promoted; a moderator goes back to Peon.
        if (!_isPlayerModerator)       
            _guildProfilePlayerScrollViewItem.ChangePlayerGuildRank(_guildProfilePlayerScrollViewItem, GuildRanks.Moderator);       
        else      
            _guildProfilePlayerScrollViewItem.ChangePlayerGuildRank(_guildProfilePlayerScrollViewItem, GuildRanks.Peon);         
    }

    void ChangePlayerGuildRank_OperationResponseReceived(OperationCode operationCode, OperationResponse operationResponse, bool isSuccess)
    {
        // Promotion and demotion both answer with the MakeModerator code; other operations pass
        // through and keep the handler attached.
        if (operationCode != OperationCode.MakeModerator)
            return;
        // The return code is logged as a warning for every matching response, successful or not.
        Debug.LogWarning(@"SetPlayerAsModeratorResponse with error code : " + (ErrorCode)operationResponse.ReturnCode);

        PhotonGameClient.OperationResponseReceived -= ChangePlayerGuildRank_OperationResponseReceived;
        // The handler is detached before this check, so a failed response leaves the row unchanged
        // and nothing further is awaited.
        if (!isSuccess)
            return;

        // Set only after an OK answer, so the row is redrawn only for a change this button asked
        // for.
        if (_isPlayerRankChanged)
        {
            // Uses the rank from before the change. A new moderator gets the moderator sprite and
            // the demote icon, and a former moderator now shows the promote icon.
            if (!_isPlayerModerator)
            {
                _guildProfilePlayerScrollViewItem.ChangePlayerUserRankModeratorIcon.gameObject.SetActive(false);
                _guildProfilePlayerScrollViewItem.ChangePlayerUserRankPeonIcon.gameObject.SetActive(true);
                _guildProfilePlayerScrollViewItem.UserRoleSprite.gameObject.SetActive(true);
                _guildProfilePlayerScrollViewItem.UserRoleSprite.spriteName = "guildModerator";
            }
            else
            {
                _guildProfilePlayerScrollViewItem.ChangePlayerUserRankModeratorIcon.gameObject.SetActive(true);
                _guildProfilePlayerScrollViewItem.ChangePlayerUserRankPeonIcon.gameObject.SetActive(false);
                _guildProfilePlayerScrollViewItem.UserRoleSprite.gameObject.SetActive(false);
            }
        }
    }

}
