/*
 * Keeps the PVP and PVE leaderboards for the ranking window and builds one NGUI row per entry from
 * server replies. Awake subscribes to the game's top-players event. Each successful reply stores
 * the player's standings and refills two private summary lists: the top entries come first,
 * without duplicate users, and then, depending on the standing, the entries around the player.
 * Rows are created only when SetPVERankings or SetPVPRankings runs, because the reply handler does
 * not create them. While the object is enabled, a named coroutine requests fresh data after an
 * interval that depends on the client environment. Tab changes swap the window title.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.GUI.Window;
using LegendaryLibrary.Models.General;
using LegendaryLibrary.Models.General.ProfileData;
using UnityEngine;

public class RankingController : MonoBehaviour
{
    private int _countdownTimer;
    private bool _isCountdownInProgress;
    /// <summary>
    /// Seconds between automatic refreshes. OnEnable sets this from the client environment and
    /// passes it to the refresh coroutine.
    /// </summary>
    private float _updateTimeInterval;

    /// <summary>
    /// The rows to show for each mode, rebuilt on every successful reply: the top entries first,
    /// then the player's neighbourhood.
    /// </summary>
    private List<ProfileSummary> _playerPVPProfileSummaries;
    private List<ProfileSummary> _playerPVEProfileSummaries;

    public UILabel RankingTitle;
    /// <summary>
    /// The player's own standings from the last successful reply; a 0 here means no neighbourhood
    /// rows are appended. RankingPVEScrollViewItem reads CurrentPVEStanding to number rows from
    /// index 20 on.
    /// </summary>
    [HideInInspector]
    public int CurrentPVPStanding;
    [HideInInspector]
    public int CurrentPVEStanding;
    public PanTabController RankingTabController;
    public RankingPVEScrollViewItem RankingPVEItem;
    public RankingScrollViewItem RankingPVPItem;
    /// <summary>
    /// Row items from the last SetPVPRankings or SetPVERankings call; OnEnable hides every item in
    /// these lists.
    /// </summary>
    public List<RankingScrollViewItem> RankingPvPList;
    public List<RankingPVEScrollViewItem> RankingPvEList;
    public Transform RankingPVEItemContainer;
    public Transform RankingPVPItemContainer;

    public bool IsCountdownInProgress
    {
        get { return _isCountdownInProgress; }
        set { _isCountdownInProgress = value; }
    }

    public float UpdateTimeInterval
    {
        get { return _updateTimeInterval; }
        set { _updateTimeInterval = value; }
    }

    private void Awake()
    {
        RankingTitle.text = Loc.Get(Loc.Ranking_Title_PVP);
        _playerPVPProfileSummaries = new List<ProfileSummary>();
        _playerPVEProfileSummaries = new List<ProfileSummary>();

        // Replies to GetTopPlayers arrive through this event. The subscription is made once here
        // rather than in OnEnable, so the lists are also refilled while the object is disabled.
        LegendaryTeam.Instance.Game.GetTopPlayersReceived += PlayerController_GetTopPlayersReceived;
    }

    private void PanTabController_TabChanged(string tabTag)
    {
        // TabChanged is reached through the type, so every tab controller shares it. This check
        // stops tab switches in other windows, and events for a tab not selected here, from
        // changing this title.
        if (!WindowController.Instance.IsWindowOpened(WindowIdentifiers.Ranking) || !RankingTabController.CurrentSelectedTabObject.TabTag.Equals(tabTag)) return;

        // Tags other than these two leave the title unchanged.
        if (tabTag == "PVERank")
        {
            RankingTitle.text = Loc.Get(Loc.Ranking_Title_Team);
        }

        if (tabTag == "PVPRank")
        {
            RankingTitle.text = Loc.Get(Loc.Ranking_Title_PVP);
        }
    }

    private void OnEnable()
    {
        // 60 seconds in test, develop and pre-release builds, 1800 in publish and live.
        DetermineClientEnvironmentForUpdateInterval(60, 1800);

        PanTabController.TabChanged += PanTabController_TabChanged;
        // The coroutine is started by name so OnDisable can stop it by name, since Unity's string
        // StopCoroutine only stops coroutines started with the string overload. The first refresh
        // comes one full interval after enabling, not at once.
        StartCoroutine("UpdateRankingDataInCertainAmountOfTime", UpdateTimeInterval);

        // Hides every row built earlier. Rows made by the next Set call are activated as they are
        // created.
        for (int i = 0; i < RankingPvPList.Count; i++)
        {
            RankingPvPList[i].gameObject.SetActive(false);
        }

        for (int i = 0; i < RankingPvEList.Count; i++)
        {
            RankingPvEList[i].gameObject.SetActive(false);
        }
    }

    private void OnDisable()
    {
        PanTabController.TabChanged -= PanTabController_TabChanged;
        StopCoroutine("UpdateRankingDataInCertainAmountOfTime");
    }

    private void PlayerController_GetTopPlayersReceived(bool isSuccessful, PlayerRanks playerRankInfos)
    {
        // A failed reply keeps the previous standings and lists.
        if (!isSuccessful) return;

        // The standings are stored before the lists are rebuilt. Rows are not recreated here; that
        // happens only when SetPVERankings or SetPVPRankings is called.
        CurrentPVEStanding = playerRankInfos.CurrentPlayerPVEStanding;
        CurrentPVPStanding = playerRankInfos.CurrentPlayerPVPStanding;
        InitializePVEList(playerRankInfos);
        InitializePVPList(playerRankInfos);
    }
    /// <summary>
    /// Clones the RankingPVEItem template once per stored summary into RankingPVEItemContainer. The
    /// list index passed to PopulateItem becomes the row's rank position, so the order built by
    /// InitializePVEList is the display order.
    /// </summary>
    public void SetPVERankings()
    {
        RankingPvEList = new List<RankingPVEScrollViewItem>();

        for (int i = 0; i < _playerPVEProfileSummaries.Count; i++)
        {
            GameObject go = Instantiate(RankingPVEItem.gameObject) as GameObject;
            var rankingScrollViewItem = go.GetComponent<RankingPVEScrollViewItem>();
            // Reparenting through transform.parent keeps the world scale, so the local scale is
            // reset to one to let the container's scale apply.
            go.transform.parent = RankingPVEItemContainer;
            go.transform.localScale = Vector3.one;
            // Activated explicitly so the clones show even when the template object is inactive.
            go.gameObject.SetActive(true);
            RankingPvEList.Add(rankingScrollViewItem);
            rankingScrollViewItem.PopulateItem(_playerPVEProfileSummaries[i], i);
        }
        // Lays out the new children in the NGUI grid. With an empty list no rows are made and the
        // grid is only repositioned.
        RankingPVEItemContainer.GetComponent<UIGrid>().Reposition();
    }

    /// <summary>
    /// Works like SetPVERankings, using the PVP template, container and list.
    /// </summary>
    public void SetPVPRankings()
    {
        RankingPvPList = new List<RankingScrollViewItem>();

        for (int i = 0; i < _playerPVPProfileSummaries.Count; i++)
        {
            GameObject go = Instantiate(RankingPVPItem.gameObject) as GameObject;
            var rankingScrollViewItem = go.GetComponent<RankingScrollViewItem>();
            go.transform.parent = RankingPVPItemContainer;
            go.transform.localScale = Vector3.one;
            go.gameObject.SetActive(true);
            RankingPvPList.Add(rankingScrollViewItem);
            rankingScrollViewItem.PopulateItem(_playerPVPProfileSummaries[i], i);
        }
        RankingPVPItemContainer.GetComponent<UIGrid>().Reposition();
    }

    public void LogOut()
    {
        // Only the reference lists are emptied; the row objects stay under their containers.
        RankingPvEList.Clear();
        RankingPvPList.Clear();
    }

    public void GetTopPlayers()
    {
        // No request is sent before user data exists. The reply comes back through
        // GetTopPlayersReceived.
        if (LegendaryTeam.Instance.UserData != null)
        {
            PhotonGameClient.Instance.PostGetTopPlayersRequest();
        }
    }

    /// <summary>
    /// Rebuilds the PVP summaries from a reply. Top entries are added first, skipping any UserID
    /// already present, so the first occurrence wins. Then entries around the player are appended
    /// according to the PVP standing: 19, 20, 21, 22, 23, and 24 or more each have their own
    /// branch. Standings from 1 to 18 append nothing.
    /// </summary>
    private void InitializePVPList(PlayerRanks playerRankInfos)
    {
        _playerPVPProfileSummaries.Clear();
        foreach (var playerRankInfo in playerRankInfos.PVPRankInfo)
        {
            // A linear search for each entry, so duplicate user IDs in the reply collapse into one
            // row.
            if (_playerPVPProfileSummaries.Find(rankInfo => rankInfo.UserID == playerRankInfo.UserID) != null)
                continue;

            _playerPVPProfileSummaries.Add(playerRankInfo);
        }

        // Both standings must be nonzero; otherwise only the top entries are kept.
        if (playerRankInfos.CurrentPlayerPVEStanding == 0 || playerRankInfos.CurrentPlayerPVPStanding == 0) return;

        // Standing 19 appends only the first after-entry, without the UserID check used in the
        // other branches.
        if (playerRankInfos.CurrentPlayerPVPStanding == 19)
        {
            if (playerRankInfos.PVPRankInfoAfter.Count != 0)
            {
                _playerPVPProfileSummaries.Add(playerRankInfos.PVPRankInfoAfter[0]);
            }            
        }

        else if (playerRankInfos.CurrentPlayerPVPStanding == 20)
        {
            if (playerRankInfos.PVPRankInfoAfter.Count != 0)
            {
                foreach (var playerRankInfo in playerRankInfos.PVPRankInfoAfter)
                {
                    if (_playerPVPProfileSummaries.Find(rankInfo => rankInfo.UserID == playerRankInfo.UserID) != null)
                        continue;

                    _playerPVPProfileSummaries.Add(playerRankInfo);
                }
            }
        }

        else if (playerRankInfos.CurrentPlayerPVPStanding == 21)
        {
            // The player's own summary is added without a UserID check. The after-entries are then
            // checked against it and against the top entries.
            _playerPVPProfileSummaries.Add(playerRankInfos.MyProfileSummary);

            foreach (var playerRankInfo in playerRankInfos.PVPRankInfoAfter)
            {
                if (_playerPVPProfileSummaries.Find(rankInfo => rankInfo.UserID == playerRankInfo.UserID) != null)
                    continue;

                _playerPVPProfileSummaries.Add(playerRankInfo);
            }
        }

        else if (playerRankInfos.CurrentPlayerPVPStanding == 22)
        {
            if (playerRankInfos.PVPRankInfoBefore.Count != 0)
            {
                // Only the entry directly before the player, the last item of the before list, is
                // added.
                _playerPVPProfileSummaries.Add(playerRankInfos.PVPRankInfoBefore[playerRankInfos.PVPRankInfoBefore.Count - 1]);
            }

            _playerPVPProfileSummaries.Add(playerRankInfos.MyProfileSummary);

            if (playerRankInfos.PVPRankInfoAfter.Count != 0)
            {
                foreach (var playerRankInfo in playerRankInfos.PVPRankInfoAfter)
                {
                    if (_playerPVPProfileSummaries.Find(rankInfo => rankInfo.UserID == playerRankInfo.UserID) != null)
                        continue;

                    _playerPVPProfileSummaries.Add(playerRankInfo);
                }
            }
        }

        else if (playerRankInfos.CurrentPlayerPVPStanding == 23)
        {
            // With fewer than two before-entries, none are added. When there are two or more, the
            // last two are appended last item first.
            if (playerRankInfos.PVPRankInfoBefore.Count >= 2)
            {
                _playerPVPProfileSummaries.Add(playerRankInfos.PVPRankInfoBefore[playerRankInfos.PVPRankInfoBefore.Count - 1]);
                _playerPVPProfileSummaries.Add(playerRankInfos.PVPRankInfoBefore[playerRankInfos.PVPRankInfoBefore.Count - 2]);
            }

            _playerPVPProfileSummaries.Add(playerRankInfos.MyProfileSummary);

            if (playerRankInfos.PVPRankInfoAfter.Count != 0)
            {
                foreach (var playerRankInfo in playerRankInfos.PVPRankInfoAfter)
                {
                    if (_playerPVPProfileSummaries.Find(rankInfo => rankInfo.UserID == playerRankInfo.UserID) != null)
                        continue;

                    _playerPVPProfileSummaries.Add(playerRankInfo);
                }
            }
        }

        else if (playerRankInfos.CurrentPlayerPVPStanding >= 24)
        {
            // Every before-entry is appended in list order, without a UserID check, but only when
            // there are at least three.
            if (playerRankInfos.PVPRankInfoBefore.Count >= 3)
            {
                foreach (var playerRankInfo in playerRankInfos.PVPRankInfoBefore)
                {
                    _playerPVPProfileSummaries.Add(playerRankInfo);
                }
            }

            _playerPVPProfileSummaries.Add(playerRankInfos.MyProfileSummary);

            if (playerRankInfos.PVPRankInfoAfter.Count != 0)
            {
                foreach (var playerRankInfo in playerRankInfos.PVPRankInfoAfter)
                {
                    if (_playerPVPProfileSummaries.Find(rankInfo => rankInfo.UserID == playerRankInfo.UserID) != null)
                        continue;

                    _playerPVPProfileSummaries.Add(playerRankInfo);
                }
            }
        }
    }
    /// <summary>
    /// Mirrors InitializePVPList, using the PVE fields and the PVE standing.
    /// </summary>
    private void InitializePVEList(PlayerRanks playerRankInfos)
    {
        _playerPVEProfileSummaries.Clear();
        foreach (var playerRankInfo in playerRankInfos.PVERankInfo)
        {
            if (_playerPVEProfileSummaries.Find(rankInfo => rankInfo.UserID == playerRankInfo.UserID) != null)
                continue;

            _playerPVEProfileSummaries.Add(playerRankInfo);
        }

        // This guard also tests the PVP standing, so a zero PVP standing leaves only the top PVE
        // entries.
        if (playerRankInfos.CurrentPlayerPVEStanding == 0 || playerRankInfos.CurrentPlayerPVPStanding == 0) return;

        // RankingPVEScrollViewItem.FindAndReturnItemStanding numbers the rows added here. For
        // example, standing 30 with 20 top entries, three before and two after gives 26 rows, and
        // rows 20 to 25 show 27, 28, 29, 30 (the player), 31 and 32.
        if (playerRankInfos.CurrentPlayerPVEStanding == 19)
        {
            if (playerRankInfos.PVERankInfoAfter.Count != 0)
            {
                _playerPVEProfileSummaries.Add(playerRankInfos.PVERankInfoAfter[0]);
            }            
        }

        else if (playerRankInfos.CurrentPlayerPVEStanding == 20)
        {
            if (playerRankInfos.PVERankInfoAfter.Count != 0)
            {
                foreach (var playerRankInfo in playerRankInfos.PVERankInfoAfter)
                {
                    if (_playerPVEProfileSummaries.Find(rankInfo => rankInfo.UserID == playerRankInfo.UserID) != null)
                        continue;

                    _playerPVEProfileSummaries.Add(playerRankInfo);
                }
            }
        }

        else if (playerRankInfos.CurrentPlayerPVEStanding == 21)
        {
            _playerPVEProfileSummaries.Add(playerRankInfos.MyProfileSummary);

            foreach (var playerRankInfo in playerRankInfos.PVERankInfoAfter)
            {
                if (_playerPVEProfileSummaries.Find(rankInfo => rankInfo.UserID == playerRankInfo.UserID) != null)
                    continue;

                _playerPVEProfileSummaries.Add(playerRankInfo);
            }
        }

        else if (playerRankInfos.CurrentPlayerPVEStanding == 22)
        {
            if (playerRankInfos.PVERankInfoBefore.Count != 0)
            {
                _playerPVEProfileSummaries.Add(playerRankInfos.PVERankInfoBefore[playerRankInfos.PVERankInfoBefore.Count - 1]);
            }

            _playerPVEProfileSummaries.Add(playerRankInfos.MyProfileSummary);

            if (playerRankInfos.PVERankInfoAfter.Count != 0)
            {
                foreach (var playerRankInfo in playerRankInfos.PVERankInfoAfter)
                {
                    if (_playerPVEProfileSummaries.Find(rankInfo => rankInfo.UserID == playerRankInfo.UserID) != null)
                        continue;

                    _playerPVEProfileSummaries.Add(playerRankInfo);
                }
            }
        }

        else if (playerRankInfos.CurrentPlayerPVEStanding == 23)
        {
            if (playerRankInfos.PVERankInfoBefore.Count >= 2)
            {
                _playerPVEProfileSummaries.Add(playerRankInfos.PVERankInfoBefore[playerRankInfos.PVERankInfoBefore.Count - 1]);
                _playerPVEProfileSummaries.Add(playerRankInfos.PVERankInfoBefore[playerRankInfos.PVERankInfoBefore.Count - 2]);
            }

            _playerPVEProfileSummaries.Add(playerRankInfos.MyProfileSummary);

            if (playerRankInfos.PVERankInfoAfter.Count != 0)
            {
                foreach (var playerRankInfo in playerRankInfos.PVERankInfoAfter)
                {
                    if (_playerPVEProfileSummaries.Find(rankInfo => rankInfo.UserID == playerRankInfo.UserID) != null)
                        continue;

                    _playerPVEProfileSummaries.Add(playerRankInfo);
                }
            }
        }

        else if (playerRankInfos.CurrentPlayerPVEStanding >= 24)
        {
            if (playerRankInfos.PVERankInfoBefore.Count >= 3)
            {
                foreach (var playerRankInfo in playerRankInfos.PVERankInfoBefore)
                {
                    _playerPVEProfileSummaries.Add(playerRankInfo);
                }
            }

            _playerPVEProfileSummaries.Add(playerRankInfos.MyProfileSummary);

            if (playerRankInfos.PVERankInfoAfter.Count != 0)
            {
                foreach (var playerRankInfo in playerRankInfos.PVERankInfoAfter)
                {
                    if (_playerPVEProfileSummaries.Find(rankInfo => rankInfo.UserID == playerRankInfo.UserID) != null)
                        continue;

                    _playerPVEProfileSummaries.Add(playerRankInfo);
                }
            }
        }
    }

    /// <summary>
    /// Waits the given seconds in one-second WaitForSeconds steps, which follow scaled game time,
    /// and then requests fresh rankings. It then starts a new copy of itself by name, so the loop
    /// continues and stays stoppable by name.
    /// </summary>
    private IEnumerator UpdateRankingDataInCertainAmountOfTime(float time)
    {
        var tempTime = time;

        // A fractional time rounds up to whole waits: 60.5 gives 61 one-second steps.
        while (tempTime > 0)
        {
            yield return new WaitForSeconds(1f);
            tempTime--;
        }

        GetTopPlayers();
        StartCoroutine("UpdateRankingDataInCertainAmountOfTime", time);
    }

    /// <summary>
    /// Leaves UpdateTimeInterval unchanged for any environment not listed here.
    /// </summary>
    private void DetermineClientEnvironmentForUpdateInterval(float testDevelopAndPreReleaseTimeInSeconds, float publishTimeInSeconds)
    {
        switch (ClientEnvironmentController.Instance.ClientEnvironment)
        {
            case ClientEnvironment.Test:
            case ClientEnvironment.Develop:
            case ClientEnvironment.PreRelease:
                {
                    UpdateTimeInterval = testDevelopAndPreReleaseTimeInSeconds;

                    break;
                }

            case ClientEnvironment.Publish:
            case ClientEnvironment.LiveServer:
                {
                    UpdateTimeInterval = publishTimeInSeconds;

                    break;
                }
        }
    }
}
