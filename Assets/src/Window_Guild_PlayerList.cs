using LegendaryLibrary.Models.Documents.Guild;
using LegendaryLibrary.Photon.Operations;
using UnityEngine;
using ExitGames.Client.Photon;
using System.Collections.Generic;

/// <summary>
/// Shows guild members other than the current user, ordered by team score, and sends rank changes
/// and kicks to the server. Enabling sets the shared guild title, builds the list and toggles the
/// empty-state label and top bar. Each request method subscribes a response handler before sending,
/// and that handler filters on its operation code. A successful kick rebuilds the list from the
/// guild profile, and a successful rank change updates the row's summary in place. SetPlayerList
/// copies and sorts the members and defers filling the scroll view until after a fixed update.
/// </summary>
public class Window_Guild_PlayerList : MonoBehaviour
{
    public GuildPlayerListScrollView GuildPlayerListScrollView;
    public Transform TopBarTransform;

    private GuildProfilePlayerScrollViewItem _currentGuildProfilePlayerScrollViewItem;
    private GuildRanks _newGuildRank;

    private List<GuildMemberSummary> _guildMemberSummaries = new List<GuildMemberSummary>();
    private LegendaryTeam _lt;
    public LegendaryTeam LT
    {
        get
        {
            // The singleton is fetched on first access and cached for later calls.
            return _lt ?? (_lt = LegendaryTeam.Instance);
        }
    }

    private void OnEnable()
    {
        LT.GuildController.LabelCommonGuildTitle.text = Loc.Guild_GuildPlayerList_Title;
        LT.GuildController.LabelCommonGuildTitle.transform.localPosition = new Vector3(-303, 290, 0);
        LT.GuildController.LabelCommonGuildTitle.gameObject.SetActive(true);
        SetPlayerList();
        // With no other members, the empty-state label is shown and the top bar hidden.
        LT.GuildController.LabelCommonNoObjectTitle.gameObject.SetActive(_guildMemberSummaries.Count <= 0);
        LT.GuildController.LabelCommonNoObjectTitle.text = Loc.Guild_Profile_NoUser;
        TopBarTransform.gameObject.SetActive(_guildMemberSummaries.Count > 0);
    }
    public void ChangePlayerGuildRank(GuildProfilePlayerScrollViewItem guildProfilePlayerScrollViewItem, GuildRanks guildRank)
    {
        // The row and rank are kept so the response handler knows what to update; a second call
        // before the response arrives overwrites them.
        _currentGuildProfilePlayerScrollViewItem = guildProfilePlayerScrollViewItem;
        _newGuildRank = guildRank;
        // The handler is subscribed before the request is sent, so the response cannot arrive
        // unheard.
        PhotonGameClient.OperationResponseReceived += ChangePlayerGuildRankResponse;
        LT.GuildController.ChangePlayerGuildRank(guildProfilePlayerScrollViewItem.GuildMemberSummary.ProfileSummary.UserID, guildRank);
    }
    private void ChangePlayerGuildRankResponse(OperationCode operationCode, OperationResponse operationResponse, bool isSuccess)
    {
        if (operationCode != OperationCode.ChangePlayerGuildRank) return;
        // A non-OK return code is only logged; the isSuccess flag decides whether the rank is
        // applied.
        if (operationResponse.ReturnCode != (short)ErrorCode.Ok) Debug.LogWarning("SetPlayerAsModeratorResponse with error code : " + (ErrorCode)operationResponse.ReturnCode);
        
        PhotonGameClient.OperationResponseReceived -= ChangePlayerGuildRankResponse;
        if (isSuccess) _currentGuildProfilePlayerScrollViewItem.GuildMemberSummary.ProfileSummary.GuildInfo.GuildRank = _newGuildRank;
    }
    public void KickPlayer(GuildProfilePlayerScrollViewItem guildProfilePlayerScrollViewItem)
    {
        PhotonGameClient.OperationResponseReceived += KickFromGuildResponse;
        LT.GuildController.KickFromGuildGuild(guildProfilePlayerScrollViewItem.GuildMemberSummary.ProfileSummary.UserID);
    }
    private void KickFromGuildResponse(OperationCode operationCode, OperationResponse operationResponse, bool isSuccess)
    {
        if (operationCode != OperationCode.KickFromGuild) return;
        if (!isSuccess) return;
        if(operationResponse.ReturnCode != (short)ErrorCode.Ok)
        {
            Debug.LogWarning("Kick From Guild Response with error code : " + (ErrorCode)operationResponse.ReturnCode);
        }

        PhotonGameClient.OperationResponseReceived -= KickFromGuildResponse;
        // The list is rebuilt from the guild profile, so the kicked player is shown only if the
        // profile still lists them.
        SetPlayerList();
    }

    public void SetPlayerList()
    {
        // Nothing is rebuilt when there is no profile, the window is inactive, or the current
        // user's rank is Member or lower in the enum order.
        if (LT.GuildController.GuildProfile == null || !gameObject.activeInHierarchy || LT.GuildController.CurrentUserGuildRank <= GuildRanks.Member) return;

        // The list is cleared before refilling, so repeated calls do not duplicate members.
        _guildMemberSummaries.Clear();
        foreach (var guildMemberSummary in LT.GuildController.GuildProfile.Members)
        {
            // Do not add itself
            if (guildMemberSummary.ProfileSummary.UserID != LT.UserData.UserId)
            _guildMemberSummaries.Add(guildMemberSummary);
        }

        SortPlayerList();

        // On the first fill the scroll view is initialized, later fills update its data, and it is
        // reset either way.
        LT.DoAfterFixedUpdate(() =>
        {
            GuildPlayerListScrollView.ClearData();
            if (!GuildPlayerListScrollView.IsInitialized)
            {
                GuildPlayerListScrollView.Initialize(_guildMemberSummaries);
            }
            else
            {
                GuildPlayerListScrollView.UpdateData(_guildMemberSummaries);
            }
            GuildPlayerListScrollView.Reset();
        });
        // The empty-state label is updated at once, while the scroll view itself is filled later
        // in the deferred step.
        LT.GuildController.LabelCommonNoObjectTitle.gameObject.SetActive(_guildMemberSummaries.Count <= 0);
        LT.GuildController.LabelCommonNoObjectTitle.text = Loc.Guild_Profile_NoUser;
    }

    public void SortPlayerList()
    {
        _guildMemberSummaries.Sort(SortPlayersByScore);
    }

    /// <summary>
    /// Sorts by descending team score: with scores 500 and 300 the result is -1, so 500 comes
    /// first; equal scores return 0.
    /// </summary>
    public int SortPlayersByScore(GuildMemberSummary x, GuildMemberSummary y)
    {
        if (x.ProfileSummary.TeamScore > y.ProfileSummary.TeamScore)
            return -1;
        if (x.ProfileSummary.TeamScore == y.ProfileSummary.TeamScore)
            return 0;
        return 1;
    }

    public void ClearAllData()
    {
        _guildMemberSummaries.Clear();
        GuildPlayerListScrollView.ClearData();
    }

    /// <summary>
    /// Logging out clears the member list and the scroll view data.
    /// </summary>
    public void LogOut()
    {
        ClearAllData();
    }
}
