/*
 * Fills the arena selection window from the player's PvP data: current and next league, rank
 * progress, fight statistics, a ranked list of friends and the league reward that can be claimed.
 * Awake asks the server for the next leaderboard reset time, and OnEnable redraws everything
 * through InitiliazeArenaWindow. That method runs SetFriends before SetStats because the
 * statistics read the sorted GameFriends list. Claiming sends a Photon request, and its response
 * equips the received item, marks the chosen reward status claimed and reruns SetReward. Friend
 * rows are created on enable and destroyed on disable.
 */
using LegendaryLibrary.Models.Documents.Guild;
using LegendaryLibrary.Models.Documents.User;
using LegendaryLibrary.Models.General;
using LegendaryLibrary.Models.General.CharacterData;
using LegendaryLibrary.Models.General.MapData.MapProgress;
using LegendaryLibrary.Models.General.RewardData;
using LegendaryLibrary.Models.General.SocialData;
using LegendaryLibrary.Photon.Operations;
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.GUI.Window;
using ExitGames.Client.Photon;
using UnityEngine;
using LegendaryLibrary.Models.General.ItemData;

public class ArenaSelectionController : MonoBehaviour
{
    public UIProgressBar RankProgressBar;
    public UILabel RankProgressBarLabel;
    public UISprite CurrentLeagueSprite;
    public UILabel CurrentLeagueLabel;
    public UISprite NextLeagueSprite;
    public UILabel NextLeagueLabel;
    public UILabel NextRankLabel;
    public UILabel RankLabel;
    public UILabel PlayedFightsLabel;
    public UILabel WinLabel;
    public UILabel LoseLabel;
    public UILabel PercentageWonFights;
    public UILabel ConsecutiveFightLabel;
    public UILabel ReachedRank;
    public UILabel PercentageInPlayers;
    public UISprite RewardSprite;
    public UISprite BackgroundFront_Sprite;
    public UISprite BackgroundBack_Sprite;
    [HideInInspector]
    public UIAtlas Atlas;
    public UILabel ClaimRewardButtonLabel;
    public UILabel ResetTimeLabel;
    public UISprite ArrowSprite;
    public ArenaSelection_ClaimReward ClaimButton;
    /// <summary>
    /// Friends' map progress in display order. SetFriends rebuilds it, SortFriends reorders it in
    /// place, and SetStats reads it to place the player among them.
    /// </summary>
    public List<PlayerMapProgress> GameFriends;
    private List<PlayerMapProgress> sortedGameFriends = new List<PlayerMapProgress>();
    public Transform PvpFriendsItem;
    public Transform PvpFriendsContainer;

    /// <summary>
    /// Set by SetReward and read by the claim button to choose between sending the claim and
    /// showing a hint.
    /// </summary>
    [HideInInspector]
    public bool IsRewardClaimable;

    private UserPvPData PvpData;
    private InGameRewardContent _inGameRewardContent;
    private InGameRewardStatus _rewardStatus;
    /// <summary>
    /// League whose reward SetReward picked; its byte value is sent with the claim request.
    /// </summary>
    private Leagues _clamableRewardLeague;
    private Item _currentRewardItem;
    private DateTime _resetTime;
    /// <summary>
    /// Rows created by SetFriends; OnDisable destroys them so the next enable starts with an empty
    /// container.
    /// </summary>
    private List<ArenaSelection_Friends_ScrollViewItem> FriendItemsList;
    private LegendaryTeam _lt;

    /// <summary>
    /// Looks up the shared LegendaryTeam instance on first use and caches it.
    /// </summary>
    public LegendaryTeam LT { get { return _lt ?? (_lt = LegendaryTeam.Instance); } }

    /// <summary>
    /// Awake runs once per component, so the reset time is requested only once even though the
    /// window is enabled many times.
    /// </summary>
    private void Awake()
    {
        GetNextPVPLeaderBoardResetRequest();
    }

    private void OnEnable()
    {
        InitiliazeArenaWindow();
    }

    private void OnDisable()
    {
        // Destroys both the row objects and their components, then empties the list that
        // SetFriends refills.
        for (int i = 0; i < FriendItemsList.Count; i++)
        {
            Destroy(FriendItemsList[i].gameObject);
            Destroy(FriendItemsList[i]);
        }
        FriendItemsList.Clear();
    }

    public void InitiliazeArenaWindow()
    {
        PvpData = LegendaryTeam.Instance.UserData.PvpData;

        // Until the reset-time response arrives, _resetTime keeps its default value;
        // GetNextPVPLeaderBoardResetResponse rewrites this label once the server value is known.
        var reaminingTime = _resetTime.Subtract(LegendaryTeamUtils.LTDateTimeNow);
        ResetTimeLabel.text = String.Format(Loc.ArenaSelection_ResetLeague, LegendaryTeamUtils.GetHighestTwoTimesWithLongString(reaminingTime));

        CurrentLeagueSprite.spriteName = String.Format("crystal{0}", PvpData.League);
        CurrentLeagueLabel.text = Loc.Get(String.Format("Pvp_{0}", PvpData.League));

        // Only the Glorious league shows rank numbers, with rank 1 as the target; other leagues
        // hide both rank labels.
        if (PvpData.League == Leagues.Glorious)
        {
            RankLabel.text = PvpData.Rank.ToString();
            NextRankLabel.text = "1";
            NextLeagueLabel.text = Loc.Get(String.Format("Pvp_{0}", PvpData.League.ToString()));
        }
        else
        {
            RankLabel.gameObject.SetActive(false);
            NextRankLabel.gameObject.SetActive(false);
        }


        if (PvpData.League != Leagues.Glorious)
        {
            // Adds 5 to the league's byte value to reach the next league, so consecutive leagues
            // are expected to be numbered in steps of 5. Glorious is the top league and shows
            // itself as the next one.
            var nextLeague = (Leagues)((byte)PvpData.League + 5);
            NextLeagueSprite.spriteName = String.Format("crystal{0}", nextLeague);
            NextLeagueLabel.text = Loc.Get(String.Format("Pvp_{0}", nextLeague.ToString()));
        }
        else
        {
            NextLeagueSprite.spriteName = String.Format("crystal{0}", PvpData.League);
            NextLeagueLabel.text = Loc.Get(String.Format("Pvp_{0}", PvpData.League.ToString()));
        }

        // The bar fills as rank falls: rank 25 gives 0, rank 10 gives 0.6 and rank 0 gives 1. The
        // label shows the rank as the fight count still needed.
        RankProgressBar.value = 0.04f * (25 - PvpData.Rank);
        RankProgressBarLabel.text = String.Format(Loc.ArenaSelection_FightCountToNextLeague, PvpData.Rank);

        // At Glorious rank 1 there is nowhere left to climb, so the bar is full and the label is
        // empty.
        if (PvpData.League == Leagues.Glorious && PvpData.Rank == 1)
        {
            RankProgressBar.value = 1;
            RankProgressBarLabel.text = String.Empty;
        }

        // SetFriends must run before SetStats, which reads the GameFriends list that SetFriends
        // builds and sorts.
        SetFriends();
        SetStats();
        SetReward();
    }

    private void SetFriends()
    {
        bool hasGuild = LT.GuildController.GuildProfile != null;
        bool isTablet = LT.PlatformType == PlatformTypes.Tablet;

        // Both lists are made fresh each time, so after the early return below SetStats and
        // OnDisable still get empty, non-null lists.
        GameFriends = new List<PlayerMapProgress>();
        FriendItemsList = new List<ArenaSelection_Friends_ScrollViewItem>();

        // ONLY GUILD MEMBERS OR TABLET!
        if (hasGuild == false && isTablet == false) return;
                
        // Works from a sorted copy of all game friends. Without a guild (tablet only), the loop
        // keeps only friends who also appear among the Facebook friends' progresses; guild members
        // see everyone.
        GameFriends = LT.SocialControl.GameFriendsPlayerProgresses.Values.ToList();
        SortFriends();
        for (int i = 0; i < GameFriends.Count; i++)
        {
            if (hasGuild == false && LT.SocialControl.FacebookFriendsPlayerProgresses.ContainsKey(GameFriends[i].PlatformUserID) == false) continue;
            
            // Each row is cloned from the template, put under the container, reset to unit scale
            // and activated before it is filled.
            var item = Instantiate(PvpFriendsItem.gameObject);
            var pvpFriendsItem = item.GetComponent<ArenaSelection_Friends_ScrollViewItem>();
            item.transform.parent = PvpFriendsContainer;
            item.transform.localScale = Vector3.one;
            item.gameObject.SetActive(true);
            FriendItemsList.Add(pvpFriendsItem);

            //SET ITEM
            pvpFriendsItem.PopulateItem(GameFriends[i]);
        }

        // Lays out the new rows once all of them have been added.
        PvpFriendsContainer.GetComponent<UIGrid>().Reposition();
    }

    /// <summary>
    /// Reorders GameFriends in place by league first (Glorious, Gold, Silver, Bronze) and then by
    /// ascending rank within each league. Glorious rank 10, Gold rank 3 and Gold rank 1 come out as
    /// Glorious 10, Gold 1, Gold 3. A league value outside these four matches no case and is
    /// dropped from the list.
    /// </summary>
    public void SortFriends()
    {
        List<PlayerMapProgress> bronze = new List<PlayerMapProgress>();
        List<PlayerMapProgress> silver = new List<PlayerMapProgress>();
        List<PlayerMapProgress> gold = new List<PlayerMapProgress>();
        List<PlayerMapProgress> glorious = new List<PlayerMapProgress>();

        foreach (PlayerMapProgress player in GameFriends)
        {
            switch (player.UserPvPLeague)
            {
                case Leagues.Bronze: bronze.Add(player); break;
                case Leagues.Silver: silver.Add(player); break;
                case Leagues.Gold: gold.Add(player); break;
                case Leagues.Glorious: glorious.Add(player); break;

            }
        }

        GameFriends.Clear();

        if (glorious.Count > 0)
        {
            glorious.Sort(SortGameFriendsByRank);
            GameFriends.AddRange(glorious);
        }
        if (gold.Count > 0)
        {
            gold.Sort(SortGameFriendsByRank);
            GameFriends.AddRange(gold);
        }
        if (silver.Count > 0)
        {
            silver.Sort(SortGameFriendsByRank);
            GameFriends.AddRange(silver);
        }
        if (bronze.Count > 0)
        {
            bronze.Sort(SortGameFriendsByRank);
            GameFriends.AddRange(bronze);
        }
    }

    private void SetStats()
    {
        // With no fights the rate is 0, which avoids dividing by zero. Otherwise the rate is
        // floored: 7 wins and 3 losses give 70, and 2 wins and 1 loss give 66.
        if ((PvpData.LossCount + PvpData.WinCount) > 0)
        {
            PercentageWonFights.text = String.Format(Loc.ArenaSelection_PercentageOfWonFights, Mathf.Floor(PvpData.WinCount / ((float)PvpData.LossCount + (float)PvpData.WinCount) * 100));
        }
        else
        {
            PercentageWonFights.text = String.Format(Loc.ArenaSelection_PercentageOfWonFights, 0);
        }

        // The player's 1-based position in the sorted list as a share of it: index 1 of 4 gives
        // round(2/4*100) = 50. If the player is absent, Find returns null, IndexOf gives -1 and
        // the result is 0. An empty list shows 1.
        if (GameFriends.Count > 0)
        {
            var index = GameFriends.IndexOf(GameFriends.Find(f => f.UserID == LT.UserData.UserId));
            PercentageInPlayers.text = String.Format(Loc.ArenaSelection_PercentageOfPlayer, Mathf.RoundToInt((((float)index + 1) / GameFriends.Count) * 100));
        }
        else
        {
            PercentageInPlayers.text = String.Format(Loc.ArenaSelection_PercentageOfPlayer, 1);
        }

        PlayedFightsLabel.text = String.Format(Loc.ArenaSelection_PlayedFights, PvpData.LossCount + PvpData.WinCount);
        WinLabel.text = String.Format(Loc.ArenaSelection_WonFights, PvpData.WinCount);
        LoseLabel.text = String.Format(Loc.ArenaSelection_LostFights, PvpData.LossCount);
        ConsecutiveFightLabel.text = String.Format(Loc.ArenaSelection_WonFightsInARow, PvpData.ConsecutiveWinCount);
        ReachedRank.text = String.Format(Loc.ArenaSelection_MaxReachedRankAndLeague, PvpData.MaxAchievedRank, PvpData.MaxAchievedLeague);
    }

    /// <summary>
    /// Picks which league reward to offer and styles the claim button. A claimable reward gets
    /// white colours and IsRewardClaimable true; otherwise the button is grey and the label half
    /// transparent. It also keeps the reward content for the icon and the status that
    /// PvPRewardClaimed later marks claimed.
    /// </summary>
    public void SetReward()
    {
        // With no league rewards, the button and icon keep their previous state.
        if (PvpData.PvPLeagueRewards.Count == 0) return;

        _clamableRewardLeague = PvpData.League;
        _inGameRewardContent = PvpData.PvPLeagueRewards[_clamableRewardLeague].RewardContent;
        _rewardStatus = PvpData.PvPLeagueRewards[_clamableRewardLeague];

        ArrowSprite.gameObject.SetActive(true);
        ClaimButton.GetComponent<UISprite>().color = new Color32(255, 255, 255, 255);
        ClaimRewardButtonLabel.color = new Color32(255, 255, 255, 255);
        IsRewardClaimable = true;

        // The Bronze reward needs 25 wins and must not be claimed yet.
        if (_clamableRewardLeague == Leagues.Bronze)
        {
            if (PvpData.WinCount < 25 || PvpData.PvPLeagueRewards[_clamableRewardLeague].IsClaimed)
            {
                ArrowSprite.gameObject.SetActive(true);
                ClaimButton.GetComponent<UISprite>().color = new Color32(128, 128, 128, 255);
                ClaimRewardButtonLabel.color = new Color32(255, 255, 255, 128);
                IsRewardClaimable = false;
            }
        }
        else
        {
            // One league below the current one (byte value minus 5). An unclaimed reward there is
            // offered first, so a Gold player who skipped the Silver reward claims Silver before
            // Gold. Glorious skips this check.
            var earliest_league = (Leagues)((byte)PvpData.League - 5);

            if (PvpData.League != Leagues.Glorious && PvpData.PvPLeagueRewards[earliest_league].IsClaimed == false)
            {
                _inGameRewardContent = PvpData.PvPLeagueRewards[earliest_league].RewardContent;
                _clamableRewardLeague = earliest_league;
                _rewardStatus = PvpData.PvPLeagueRewards[earliest_league];

                ClaimButton.GetComponent<UISprite>().color = new Color32(255, 255, 255, 255);
                ClaimRewardButtonLabel.color = new Color32(255, 255, 255, 255);
                ArrowSprite.gameObject.SetActive(true);
                IsRewardClaimable = true;
            }
            else if (PvpData.WinCount < 20 || PvpData.PvPLeagueRewards[_clamableRewardLeague].IsClaimed)
            {
                ArrowSprite.gameObject.SetActive(false);
                ClaimButton.GetComponent<UISprite>().color = new Color32(128, 128, 128, 255);
                ClaimRewardButtonLabel.color = new Color32(255, 255, 255, 128);
                IsRewardClaimable = false;
            }
            else
            {
                ArrowSprite.gameObject.SetActive(true);
                ClaimButton.GetComponent<UISprite>().color = new Color32(255, 255, 255, 255);
                ClaimRewardButtonLabel.color = new Color32(255, 255, 255, 255);
                IsRewardClaimable = true;
            }
        }

        // Only item rewards set the icon and _currentRewardItem, which the reward tooltip shows;
        // other reward types leave the previous icon in place.
        if (_inGameRewardContent.RewardType == GiftTypes.Item)
        {
            _currentRewardItem = LegendaryTeam.Instance.Items[_inGameRewardContent.ItemId];
            LegendaryTeamUtils.GetAndSetItemIcon(LegendaryTeam.Instance.Items[_inGameRewardContent.ItemId], ref RewardSprite);
            LegendaryTeamUtils.SlotIconControl(LegendaryTeam.Instance.Items[_inGameRewardContent.ItemId], RewardSprite, BackgroundBack_Sprite, BackgroundFront_Sprite, Atlas, 15, 13);
        }

        RewardSprite.MakePixelPerfect();
    }

    /// <summary>
    /// Closes any open item tooltip first, then opens the reward tooltip only if that close left
    /// none open.
    /// </summary>
    public void OpenInGameRewardToolTip()
    {
        LT.CommonUIController.CommonItemToolTip.CloseToolTip(true);
        if (LT.CommonUIController.CommonItemToolTip.IsToolTipOpened == false)
        {
            LT.CommonUIController.CommonItemToolTip.InitializeItemToolTip(_currentRewardItem, RewardSprite.transform, SlotTypes.None, false, true, true);
        }
    }

    /// <summary>
    /// Subscribes to the shared response event before sending, so the reply cannot be missed; the
    /// handler unsubscribes itself.
    /// </summary>
    public void GetNextPVPLeaderBoardResetRequest()
    {
        PhotonGameClient.OperationResponseReceived += GetNextPVPLeaderBoardResetResponse;
        PhotonGameClient.Instance.SendOperationRequest(OperationCode.GetNextPVPLeaderBoardReset);
    }

    private void GetNextPVPLeaderBoardResetResponse(OperationCode operationCode, OperationResponse response, bool isSuccess)
    {
        // The event carries every operation's response, so other responses are ignored and the
        // handler stays subscribed until this one arrives.
        if (operationCode != OperationCode.GetNextPVPLeaderBoardReset) return;

        PhotonGameClient.OperationResponseReceived -= GetNextPVPLeaderBoardResetResponse;

        var errorCode = (ErrorCode)response.ReturnCode;

        Debug.Log("GetNextPVPLeaderBoardResetResponse Return Code >>> " + errorCode);

        if (errorCode == ErrorCode.Ok)
        {
            // The server sends the reset time as a tick count, which is turned into a DateTime and
            // shown as the remaining time.
            var date = (long)response[(byte)ParameterCode.Data];

            _resetTime = new DateTime(date);

            var reaminingTime = _resetTime.Subtract(LegendaryTeamUtils.LTDateTimeNow);
            ResetTimeLabel.text = String.Format(Loc.ArenaSelection_ResetLeague, LegendaryTeamUtils.GetHighestTwoTimesWithLongString(reaminingTime));
        }
    }


    public void InGameRewardItemClaimRequest()
    {
        // Removing the handler before adding it keeps a single subscription when the button is
        // pressed again before the reply arrives.
        PhotonGameClient.OperationResponseReceived -= ClaimRewardResponse;
        PhotonGameClient.OperationResponseReceived += ClaimRewardResponse;
        // The chosen league's byte value tells the server which reward to grant.
        PhotonGameClient.Instance.SendOperationRequest(OperationCode.ClaimNextPvPLeagueItem,
            new Dictionary<byte, object>
            {
                {(byte) ParameterCode.ActionType, (byte)_clamableRewardLeague}
            });
    }

    private void ClaimRewardResponse(OperationCode operationCode, OperationResponse response, bool isSuccess)
    {
        if (operationCode != OperationCode.ClaimNextPvPLeagueItem) return;

        PhotonGameClient.OperationResponseReceived -= ClaimRewardResponse;

        var errorCode = (ErrorCode)response.ReturnCode;

        if (errorCode == ErrorCode.Ok)
        {
            // Only item gifts are handled: the item is put into the hero's inventory and equipped,
            // then the reward is marked claimed and the button restyled. Other gift types change
            // nothing here.
            var giftReceiveType = (GiftTypes)(byte)response[(byte)ParameterCode.MessageType];
            switch (giftReceiveType)
            {
                case GiftTypes.Item:
                    EquipItem((int)response[(byte)ParameterCode.ItemId]);

                    PvPRewardClaimed();
                    break;
            }
        }
        else if (errorCode == ErrorCode.IsNotReadyYet)
        {
            Debug.Log("Claim Time Unfinished");
        }
        else if (errorCode == ErrorCode.MaxItemCountReached)
        {
            // Reaching the item count limit opens the sell window so the player can free space
            // before claiming again.
            OpenSellWindow();
        }
        else if (errorCode == ErrorCode.InventoryTotalItemCountLimitReached)
        {
            LT.InformationScreenController.InitializeInformationScreen(InformationScreenTypes.Information,
                                                     "InventoryFull");
        }
    }

    /// <summary>
    /// Adds the item at level 0 to the first empty inventory slot of the hero matching its
    /// character type. It then asks the game to move the item from that slot into the equipment
    /// slot indexed by its item type. If the item is unknown or no slot is free, it logs an error
    /// and returns without moving, and the caller still marks the reward claimed.
    /// </summary>
    private void EquipItem(int itemID)
    {
        Queue<int> emptyNeededSlots = null;
        int emptyTmpSlot;
        Item item = null;

        if (LT.Items.ContainsKey(itemID))
        {
            item = LT.Items[itemID];
            emptyNeededSlots = LT.Game.FindEmptySlots(LT.Heroes[(int)item.CharacterType], 1);
        }

        if (item != null && LT.Heroes[(int)item.CharacterType].Inventory != null && emptyNeededSlots != null && emptyNeededSlots.Count > 0)
        {
            emptyTmpSlot = emptyNeededSlots.Dequeue();

            LT.Heroes[(int)item.CharacterType].Inventory.Add(emptyTmpSlot, new UserItem
            {
                ItemId = item.ItemId,
                Level = 0
            });
        }
        else
        {
            Debug.LogError("Error When Finding Item > " + itemID);
            return;
        }

        LT.Game.MoveInventoryItemCompleted += MoveInventoryItemCompleted;
        LT.Game.MoveInventoryItem(item.CharacterType, ItemPlace.Inventory, emptyTmpSlot, ItemPlace.Slots, (int)item.ItemType);

    }

    /// <summary>
    /// Unsubscribes on the first completion, whether or not it succeeded; only success is logged.
    /// </summary>
    private void MoveInventoryItemCompleted(bool obj)
    {
        LT.Game.MoveInventoryItemCompleted -= MoveInventoryItemCompleted;
        if (obj != true)
        {
            return;
        }
        Debug.Log("Item is moved!");
    }

    /// <summary>
    /// Marks the status that SetReward chose as claimed, then reruns SetReward so the next reward
    /// or a greyed button is shown.
    /// </summary>
    private void PvPRewardClaimed()
    {
        _rewardStatus.IsClaimed = true;
        SetReward();
    }

    public void OpenSellWindow()
    {
        WindowController.Instance.OpenChildWindow(WindowIdentifiers.OldSellWindow,
            false, true, VisibleResourceBars.Current);
    }

    /// <summary>
    /// Comparison for List.Sort: lower rank first, and equal ranks compare as equal.
    /// </summary>
    public int SortGameFriendsByRank(PlayerMapProgress x, PlayerMapProgress y)
    {
        if (x.UserPvPRank < y.UserPvPRank) return -1;
        if (x.UserPvPRank == y.UserPvPRank) return 0;
        return 1;
    }
}
