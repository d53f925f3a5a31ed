/*
 * Switches the guild list area between the guild list, a guild's profile and the create-guild
 * form, and handles creating a guild. CreateGuild subscribes to Photon operation responses before
 * sending the request. CreateGuildResponse ignores other operations, shows messages for known
 * errors, and on success parses the returned GuildProfile. A coroutine then animates the gold
 * cost, stores the profile as the user's guild with Leader rank, and subscribes chat to the guild.
 * Finally it starts the guild controller's GetGuildProfileCoroutine.
 */
using System.Collections;
using Assets.Scripts.GUI.Window;
using LegendaryLibrary.Models.Documents.Guild;
using LegendaryLibrary.Photon.Operations;
using UnityEngine;

public class GuildListWindowController : MonoBehaviour
{
    #region Private Variables

    private LegendaryTeam _lt;

    #endregion Private Variables

    #region Properties

    public Window_Guild_CreateGuild CreateGuildWindow;
    public Window_Guild_GuildList GuildListWindow;

    public LegendaryTeam LT
    {
        // Looks up LegendaryTeam.Instance on first access and caches it.
        get { return _lt ?? (_lt = LegendaryTeam.Instance); }
    }

    #endregion Properties

    #region Voids

    private void OnEnable()
    {
        // Enabling this controller always shows the guild list view first.
        OpenWindow(GuildListWindows.GuildList);
    }

    public void OpenWindow(GuildListWindows guildListWindow)
    {
        // The shared profile window is reparented under this controller before any case shows or
        // hides it.
        LT.GuildController.GuildMainWindowController.GuildProfileWindow.transform.parent = transform;
        // Each case hides the other two views and then activates the requested one; a value not
        // listed only reparents.
        switch (guildListWindow)
        {
            case GuildListWindows.GuildList:
                LT.GuildController.GuildMainWindowController.GuildProfileWindow.gameObject.SetActive(false);
                CreateGuildWindow.gameObject.SetActive(false);

                GuildListWindow.gameObject.SetActive(true);
                break;

            case GuildListWindows.GuildDetails:
                GuildListWindow.gameObject.SetActive(false);
                CreateGuildWindow.gameObject.SetActive(false);

                LT.GuildController.GuildMainWindowController.GuildProfileWindow.gameObject.SetActive(true);
                break;

            case GuildListWindows.CreateGuild:
                LT.GuildController.GuildMainWindowController.GuildProfileWindow.gameObject.SetActive(false);
                GuildListWindow.gameObject.SetActive(false);

                CreateGuildWindow.gameObject.SetActive(true);
                break;
        }
    }

    public void CreateGuild(string guildName, string guildDescription, bool isPrivate)
    {
        // Subscribed once at most; the handler unsubscribes only when a CreateGuild response
        // arrives, so repeated taps before a reply keep a single subscription.
        PhotonGameClient.OperationResponseReceived -= CreateGuildResponse;
        PhotonGameClient.OperationResponseReceived += CreateGuildResponse;

        LT.GuildController.CreateGuild(guildName, guildDescription, isPrivate);
    }

    private void CreateGuildResponse(OperationCode operationCode, ExitGames.Client.Photon.OperationResponse operationResponse, bool isSuccess)
    {
        // While subscribed, this handler receives every operation response, so replies for other
        // operations return early and keep the subscription.
        if (operationCode != OperationCode.CreateGuild) return;
        // Logged as a warning for every CreateGuild reply, successful or not.
        Debug.LogWarning("Create Guild Response with error code : " + (ErrorCode)operationResponse.ReturnCode);
        // The handler unsubscribes on the first CreateGuild reply, and CreateGuild subscribes
        // again for each new request.
        PhotonGameClient.OperationResponseReceived -= CreateGuildResponse;
        // Known error codes are checked before isSuccess, so each shows its own message whatever
        // that flag says.
        if (operationResponse.ReturnCode == (short)ErrorCode.Guild_AlreadyExist)
        {
            LT.InformationScreenController.InitializeInformationScreen(InformationScreenTypes.Information, Loc.Guild_AlreadyExist_Name, 0, 0, string.Empty, true, string.Empty, string.Empty, InformationScreenButtons.None);
        }
        else if (operationResponse.ReturnCode == (int)ErrorCode.NotEnoughGold)
        {
            LT.InformationScreenController.InitializeInformationScreen(InformationScreenTypes.Information, Loc.Guild_Create_InsufficentFunds, 0, 0, string.Empty, true, string.Empty, string.Empty, InformationScreenButtons.None);
        }
        else if (isSuccess)
        {
            // On success the reply carries the serialized GuildProfile under the RawData
            // parameter.
            var rawData = (byte[])operationResponse.Parameters[(byte)ParameterCode.RawData];
            var byteStream = new LegendaryLibrary.ByteStream(rawData, false);
            GuildProfile guildProfile = new GuildProfile(byteStream);
            // The creator is found by user ID and set to Leader in the parsed profile; if no
            // member matches, the profile is kept as received.
            var guildMember = guildProfile.Members.Find((member) => member.ProfileSummary.UserID == LT.UserData.UserId);
            if (guildMember != null)
            {
                guildMember.ProfileSummary.GuildInfo.GuildRank = GuildRanks.Leader;
            }

            // The currency bar is shown so the gold decrease can be seen; the coroutine hides it
            // again after its wait.
            WindowController.Instance.SetVisibleResourceBars(VisibleResourceBars.Currency);

            StartCoroutine(DecreaseGoldAnimationAndSetGuildProfileCoroutine(guildProfile));
        }
        else
        {
            // Any other failed reply shows the generic internal server error message.
            LT.InformationScreenController.InitializeInformationScreen(InformationScreenTypes.Information, Loc.InformationScreen_InternalServerError, 0, 0, string.Empty, true, string.Empty, string.Empty, InformationScreenButtons.None);
        }
    }

    IEnumerator DecreaseGoldAnimationAndSetGuildProfileCoroutine(GuildProfile guildProfile)
    {
        // Stores the current gold before deducting the creation price locally, which gives the
        // currency panel a start and an end value for the decrease animation.
        LT.CommonUIController.PreviousGold = LT.UserData.Gold;
        LT.UserData.Gold -= CreateGuildWindow.GuildCreatePriceRequirement;
        LT.CommonUIController.ReloadCurrencyPanel(CurrencyPanelAnimationTypes.DecreaseGold, true, false);
        // Waits 1.5 seconds for the gold animation before switching windows.
        yield return new WaitForSeconds(1.5f);

        WindowController.Instance.SetVisibleResourceBars(VisibleResourceBars.None);

        // The chat channel is named by the new guild's ID.
        LT.ChatController.SubscribeToChannel(guildProfile.GuildID);
        // User data takes the profile and Leader rank before the main window picks which window to
        // open for the current user.
        LT.GuildController.SetUserDataAndGuildProfile(guildProfile, GuildRanks.Leader);
        LT.GuildController.GuildMainWindowController.OpenAppropriateWindowForCurrentUser();

        LT.InformationScreenController.InitializeInformationScreen(InformationScreenTypes.Information, Loc.Guild_Create_Successful, 0, 0, string.Empty, true, string.Empty, string.Empty, InformationScreenButtons.None);

        // Marks the profile as just fetched. The coroutine is started by name on the guild
        // controller, so it runs on that component and not on this one.
        LT.GuildController.LastGuildProfileUpdateTime = LegendaryTeamUtils.LTDateTimeNow;

        LT.GuildController.StartCoroutine("GetGuildProfileCoroutine");
    }

    #endregion Voids
}
