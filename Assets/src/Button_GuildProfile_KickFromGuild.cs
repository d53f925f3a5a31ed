/*
 * Kicks a guild member after confirmation: a click subscribes to the confirmation answer and to
 * window closing, then opens an OK/Cancel question naming the member. The answer handler only
 * records the choice; the kick is sent when the common information screen closes and the recorded
 * choice is true.
 */
using UnityEngine;
using Assets.Scripts.GUI.Window;
using LegendaryLibrary.Photon.Operations;
using ExitGames.Client.Photon;
using LegendaryLibrary.Models.Documents.Guild;

public class Button_GuildProfile_KickFromGuild : MonoBehaviour
{
    GuildProfilePlayerScrollViewItem _guildProfilePlayerScrollViewItem;
    private bool _isKickedFromGuild;

    private void OnEnable()
    {        
        // The member row is the button's direct parent and is looked up again each time the button
        // is enabled.
        _guildProfilePlayerScrollViewItem = transform.parent.GetComponent<GuildProfilePlayerScrollViewItem>();        
    }

    void OnClick()
    {
        LegendaryTeam.Instance.CommonUIController.FireGuiButtonPressed();
        WindowController.WindowClosed += KickPlayer_WindowClosed;
        LegendaryTeam.Instance.InformationScreenController.ConfirmationAnswerSelected += KickFromGuild_ConfirmationAnswerSelected;
        LegendaryTeam.Instance.InformationScreenController.InitializeInformationScreen(InformationScreenTypes.Confirmation, string.Format(Loc.Guild_KickPlayer_Question, _guildProfilePlayerScrollViewItem.GuildMemberSummary.ProfileSummary.UserName), 0, 0, string.Empty, false, Loc.InformationScreen_OK, Loc.InformationScreen_CANCEL, InformationScreenButtons.None);                  
    }

    void KickFromGuild_ConfirmationAnswerSelected(bool isOK)
    {
        LegendaryTeam.Instance.InformationScreenController.ConfirmationAnswerSelected -= KickFromGuild_ConfirmationAnswerSelected;
        _isKickedFromGuild = isOK;
    }

    void KickPlayer_WindowClosed(WindowData windowData)
    {
        // Other windows closing are ignored and keep this handler subscribed until the information
        // screen itself closes.
        if(windowData.WindowIdentifier != WindowIdentifiers.InformationScreenCommon) 
            return;

        WindowController.WindowClosed -= KickPlayer_WindowClosed;

        if (_isKickedFromGuild)
        {
            LegendaryTeam.Instance.GuildController.GuildPlayerListWindow.KickPlayer(_guildProfilePlayerScrollViewItem);
        }

    }

}
