/*
 * Mirrors the current guild profile into a settings window: both toggles are cleared and then
 * exactly one is set from the profile's privacy flag, and the description label gets the current
 * description. The starting privacy and description are stored in the two public fields so other
 * code can compare edits against them. While the component is enabled it listens for server
 * operation responses and acts only on the ChangeGuildFeatures result. On success it closes the
 * settings child window and then shows a message; on failure it only shows a message. In both
 * cases the message is queued through DoAfterFixedUpdate.
 */
using ExitGames.Client.Photon;
using LegendaryLibrary.Photon.Operations;
using Assets.Scripts.GUI.Window;

public class GuildSettings : UnityEngine.MonoBehaviour
{
    public UIToggle RequiresApprovalToggle;
    public UIToggle EveryoneCanJoinToggle;
    public UILabel DescriptionLabel;
    [UnityEngine.HideInInspector]
    public string OldDescription;
    [UnityEngine.HideInInspector]
    public bool IsPrivateBefore;

    /// <summary>
    /// Awake runs once, before the first OnEnable, and OnEnable repeats the same sync, so the
    /// window is refreshed from the profile each time it is shown again.
    /// </summary>
    private void Awake()
    {
        // Clearing both toggles before setting one leaves exactly one of them on.
        RequiresApprovalToggle.value = false;
        EveryoneCanJoinToggle.value = false;
        if (LegendaryTeam.Instance.GuildController.GuildProfile.IsPrivate)
        {
            IsPrivateBefore = true;
            RequiresApprovalToggle.value = true;
        }
        else
        {
            EveryoneCanJoinToggle.value = true;
        }
        DescriptionLabel.text = LegendaryTeam.Instance.GuildController.GuildProfile.GuildDescription;
        OldDescription = LegendaryTeam.Instance.GuildController.GuildProfile.GuildDescription;
    }
    private void OnEnable()
    {
        // This is paired with the removal in OnDisable, so the handler only receives responses
        // while the window is enabled.
        PhotonGameClient.OperationResponseReceived += ChangeGuildFeaturesResponse;

        RequiresApprovalToggle.value = false;
        EveryoneCanJoinToggle.value = false;
        if (LegendaryTeam.Instance.GuildController.GuildProfile.IsPrivate)
        {
            IsPrivateBefore = true;
            RequiresApprovalToggle.value = true;
        }
        else
        {
            EveryoneCanJoinToggle.value = true;
            IsPrivateBefore = false;
        }
        DescriptionLabel.text = LegendaryTeam.Instance.GuildController.GuildProfile.GuildDescription;
        OldDescription = LegendaryTeam.Instance.GuildController.GuildProfile.GuildDescription;
    }

    private void ChangeGuildFeaturesResponse(OperationCode operationCode, OperationResponse operationResponse, bool isSuccess)
    {
        // The event carries responses for every operation, so anything other than
        // ChangeGuildFeatures is ignored here.
        if (operationCode != OperationCode.ChangeGuildFeatures) return;

        if (isSuccess)
        {

            WindowController.Instance.CloseChildWindow(WindowIdentifiers.Guild_RequirementsToGuildSettingsWindow, VisibleResourceBars.Automatic);
            // The success message is queued to run after the next fixed update, after the close
            // call has already been issued.
            LegendaryTeam.Instance.DoAfterFixedUpdate(() =>
            {
                LegendaryTeam.Instance.InformationScreenController.InitializeInformationScreen(InformationScreenTypes.Success, Loc.Guild_Settings_EditSuccessful, 0, 0, "InformationScreen_", true, string.Empty, string.Empty, InformationScreenButtons.None);
            });
        }
        else
        {
            LegendaryTeam.Instance.DoAfterFixedUpdate(() =>
            {
                LegendaryTeam.Instance.InformationScreenController.InitializeInformationScreen(InformationScreenTypes.Success, Loc.Guild_Settings_EditUnsuccessful, 0, 0, "InformationScreen_", true, string.Empty, string.Empty, InformationScreenButtons.None);
            });
        }
    }

    private void OnDisable()
    {
        // Without this removal a disabled window would keep reacting to later responses.
        PhotonGameClient.OperationResponseReceived -= ChangeGuildFeaturesResponse;
    }
}
