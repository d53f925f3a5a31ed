/*
 * Runs the map's continent chest panel. On enable it totals completed stage tasks for each
 * difficulty and continent, and it listens for difficulty changes, the chest reward window opening
 * and closing, and currency animations starting and finishing. ArrangeContinentChestStatus sets
 * each chest button to Claimed, Claimable or Passive from the map progress and those totals, and
 * slides the panel in or out depending on whether the player has reached the continent. A claim
 * goes to the server, and the response applies the gift to user data by its type; MapRewardClaimed
 * then marks the active chest, either at once or after the currency animation. The claim and sell
 * requests read ActiveChestContinentRewardTier and ActiveChestInGameRewardContent, so those must
 * describe the chosen chest before either request is sent.
 */
using System;
using System.Collections.Generic;
using ExitGames.Client.Photon;
using Assets.Dranolio.PanLog;
using Assets.Scripts.GUI.Window;
using LegendaryLibrary.Models.Documents.User;
using LegendaryLibrary.Models.General;
using LegendaryLibrary.Models.General.ItemData;
using LegendaryLibrary.Models.General.MapData;
using MapProgress = LegendaryLibrary.Models.General.MapData.MapProgress;
using LegendaryLibrary.Models.General.RewardData;
using LegendaryLibrary.Models.General.SocialData;
using LegendaryLibrary.Photon.Operations;
using UnityEngine;

public class ContinentRewardController : MonoBehaviour
{
    #region Enums

    /// <summary>
    /// Values start at 1 (Claimable = 1, Claimed = 2, Passive = 3), so zero matches no member.
    /// </summary>
    public enum ContinentChestStages
    {
        Claimable = 1, Claimed, Passive
    }
    #endregion

    #region Public Properties

    private LegendaryTeam _lt;
    public LegendaryTeam LT
    {
        // The backing field is filled only by this getter. Code that reads _lt directly needs LT
        // to have been read at least once before, which OnEnable does.
        get { return _lt ?? (_lt = LegendaryTeam.Instance); }
    }

    #endregion
    /// <summary>
    /// Each button's list index is also its reward tier: index i is cast to
    /// MapProgress.ContinentRewardTier both when states are arranged and when MapRewardClaimed
    /// refreshes a button.
    /// </summary>
    public List<Button_Map_ContinentReward> ContinentRewardButtons;

    /// <summary>
    /// Maps difficulty to continent to the number of completed stage tasks. It is rebuilt only in
    /// OnEnable, so tasks completed while this component stays enabled are not reflected.
    /// </summary>
    public Dictionary<MapModes, Dictionary<MapTypes, int>> CompletedTaskCountDictionary;

    [HideInInspector]
    public InGameRewardContent ActiveChestInGameRewardContent;
    [HideInInspector]
    public MapProgress.ContinentRewardTier ActiveChestContinentRewardTier;
    /// <summary>
    /// When true, EquipItem follows a granted item into the inventory with a request to move it
    /// into the hero's equipment slot for that item type.
    /// </summary>
    public bool EquipAfterPurchase { get; set; }
    private PanLog _log = new PanLog("ContinentRewardController", DebugLevels.Error);
    /// <summary>
    /// True once the panel has slid out to left anchor 909, false once it is back at 743. It
    /// changes only in a tween's completion callback, so it keeps the old value while a slide is
    /// running.
    /// </summary>
    private bool _isContinentRewardPanelHidden;

    public UILabel ContinentTitleLabel, StarCountLabel;
    public GameObject ActiveClaimButton;

    #region Mono Behaviour Methods
    void OnEnable()
    {
        // The dictionary is filled before the handlers are attached, because
        // SelectedStageDifficultySetted reads it as soon as it fires.
        PopulateTaskCountDictionary();

        LT.MapController.SelectedStageDifficultySetted += SelectedStageDifficultySetted;
        WindowController.WindowOpened += WindowController_WindowOpened;
        WindowController.WindowClosed += WindowController_WindowClosed;

        //Register Increase Currency Event
        LT.CommonUIController.IncreaseCurrencyAnimationStarted += ContinentRewardController_OnIncreaseCurrencyAnimationStarted;
        // The finished event is static on CommonUIController, while the started event belongs to
        // the LT instance. That is why one handler is attached through the instance and the other
        // through the type.
        CommonUIController.IncreaseCurrencyAnimationFinished += ContinentRewardController_OnIncreaseCurrencyAnimationFinished;
    }

    void OnDisable()
    {
        // Mirrors every subscription made in OnEnable, so a disabled controller no longer reacts
        // to map or window events.
        LT.MapController.SelectedStageDifficultySetted -= SelectedStageDifficultySetted;
        WindowController.WindowOpened -= WindowController_WindowOpened;
        WindowController.WindowClosed -= WindowController_WindowClosed;

        //Unregister Increase Currency Event
        LT.CommonUIController.IncreaseCurrencyAnimationStarted -= ContinentRewardController_OnIncreaseCurrencyAnimationStarted;
        CommonUIController.IncreaseCurrencyAnimationFinished -= ContinentRewardController_OnIncreaseCurrencyAnimationFinished;
    }

    #endregion

    #region Event Handling Methods
    /// <summary>
    /// This pairs with WindowController_WindowOpened: map navigation stays locked for as long as
    /// the map chest reward window is open.
    /// </summary>
    private void WindowController_WindowClosed(WindowData windowData)
    {
        if (windowData.WindowIdentifier != WindowIdentifiers.MapChestRewardWindow)
            return;

        // Navigation is unlocked again only when no tutorial is marking (none is, past the tutorial, when there is no
        // tutorial controller).
        if (LT.TutorialController == null || !LT.TutorialController.IsMarking)
        {
            LT.MapController.DisableMapNavigate = false;
        }
    }

    private void WindowController_WindowOpened(WindowData windowData)
    {
        if (windowData.WindowIdentifier != WindowIdentifiers.MapChestRewardWindow)
            return;

        // Locks map navigation so the map cannot be dragged behind the reward window.
        LT.MapController.DisableMapNavigate = true;
    }

    #endregion

    #region Private Methods

    /// <summary>
    /// Each continent owns five consecutive stages. One (1) starts at stage 1, Two (2) at 5*1+1
    /// = 6, and so on. Loops rely on the enum values being contiguous from Normal to Legendary and
    /// from One to Five.
    /// </summary>
    private void PopulateTaskCountDictionary()
    {
        // A fresh dictionary is built on each call, so counts from an earlier enable never add up.
        CompletedTaskCountDictionary = new Dictionary<MapModes, Dictionary<MapTypes, int>>();

        for (MapModes i = MapModes.Normal; i <= MapModes.Legendary; i = i + 1)
        {
            var continentTasks = new Dictionary<MapTypes, int>();

            for (MapTypes j = MapTypes.One; j <= MapTypes.Five; j = j + 1)
            {
                //from the stageID to the stageID+4 sum the ones present
                var stageIdstart = LT.StageTaskController.GetStageId(i, 5 * ((int)j - 1) + 1);
                var completedtaskCount = 0;
                // Skips a stage with no completed-task entry, so tasks on later stages after a gap
                // are counted too.
                for (var iteration = stageIdstart; iteration <= stageIdstart + 4; iteration++)
                {
                    if (!LT.UserData.CompletedStageTaskIndexes.ContainsKey(iteration))
                        continue;
                    // Adds the number of completed task indexes stored for that stage. A stage
                    // with three completed tasks adds 3.
                    completedtaskCount += LT.UserData.CompletedStageTaskIndexes[iteration].Count;
                }

                // For example, if each of the five stages of continent One on Normal has three
                // tasks done, 15 is stored here.
                continentTasks.Add(j, completedtaskCount);
            }

            CompletedTaskCountDictionary.Add(i, continentTasks);
        }
    }

    /// <summary>
    /// Refreshes every chest button and the title and star labels for targetContinent at the
    /// selected difficulty. If the player has not reached the continent, it clears the buttons and
    /// slides the panel out instead.
    /// </summary>
    public void ArrangeContinentChestStatus(MapTypes targetContinent)
    {
        if (IsContinentAvaliableForPlayer(targetContinent))
        {
            var lastClaimedChestIndexList = GetContinentLastClaimedChestIndex(targetContinent);
            // The unlocked index comes from the task total: 12 completed tasks give floor(12/5) -
            // 1 = 1, so tiers 0 and 1 can be claimed and tier 2 stays passive.
            var lastUnlockedChestIndex = GetContinentLastUnlockedChestIndex(targetContinent);

            //Chest Avaliable
            for (var i = 0; i < ContinentRewardButtons.Count; i++)
            {
                // Reads the map progress at tier i, so the button list must not have more entries
                // than the map has reward tiers for this continent and difficulty.
                var continentInGameRewardContent = LT.LevelSelectionController.MapProgress.ContinentRewards[targetContinent][LT.MapController.SelectedStageDifficulty][(MapProgress.ContinentRewardTier)i].RewardContent;
                ContinentChestStages chestStage;
                // Claimed is tested first, so a claimed tier is never shown as claimable again,
                // even though its index is still at or below the unlocked index.
                if (lastClaimedChestIndexList.Contains(i))
                    chestStage = ContinentChestStages.Claimed;
                else if (i <= lastUnlockedChestIndex)
                    chestStage = ContinentChestStages.Claimable;
                else
                    chestStage = ContinentChestStages.Passive;

                ContinentRewardButtons[i].InitializeVariables(continentInGameRewardContent);
                ContinentRewardButtons[i].RefreshButtonState(chestStage);
            }

            // Slides the panel's left anchor from 909 back to 743 over 0.3 seconds, re-anchoring
            // the widget on each tween update.
            if (_isContinentRewardPanelHidden)
                LeanTween.value(gameObject, 909f, 743f, .3f).setOnUpdate(value =>
                {
                    LT.MapController.ContinentRewardPanelWidget.leftAnchor.absolute = (int)value;
                    LT.MapController.ContinentRewardPanelWidget.ResetAndUpdateAnchors();
                }).setEase(LeanTweenType.easeInOutQuart).setOnComplete(
                    () => { _isContinentRewardPanelHidden = false; });
        }
        else
        {
            //Chest Unavaliable
            for (var i = 0; i < ContinentRewardButtons.Count; i++)
            {
                ContinentRewardButtons[i].ResetButtonState();
            }

            // The reverse slide, from 743 out to 909, runs only if the panel is not already marked
            // as hidden.
            if (!_isContinentRewardPanelHidden)
                LeanTween.value(gameObject, 743f, 909f, .3f).setOnUpdate(value =>
                {
                    LT.MapController.ContinentRewardPanelWidget.leftAnchor.absolute = (int)value;
                    LT.MapController.ContinentRewardPanelWidget.ResetAndUpdateAnchors();
                }).setEase(LeanTweenType.easeInOutQuart).setOnComplete(
                    () => { _isContinentRewardPanelHidden = true; });
        }


        // The title and star labels are set on both branches, so a continent the player has not
        // reached still shows its name and its task count.
        ContinentTitleLabel.text = Loc.Get("ContinentTitle_" + targetContinent);
        StarCountLabel.text = CompletedTaskCountDictionary[LT.MapController.SelectedStageDifficulty][targetContinent].ToString();
    }


    public void SendClaimRequestToServer()
    {
        // Removing the handler before adding it keeps just one subscription, even if the claim is
        // sent several times before a response arrives.
        PhotonGameClient.OperationResponseReceived -= ClaimRewardResponse;
        PhotonGameClient.OperationResponseReceived += ClaimRewardResponse;
        // The continent sent is MapController.CurrentContinent, not the continent last passed to
        // ArrangeContinentChestStatus, together with the selected difficulty and the active
        // chest's tier.
        PhotonGameClient.Instance.SendOperationRequest(OperationCode.ClaimMapReward, new Dictionary<byte, object>
        {
            {      
                (byte)ParameterCode.MapMapType, LT.MapController.CurrentContinent
            },
            {
                (byte)ParameterCode.MapMode, LT.MapController.SelectedStageDifficulty
            },
            {
                (byte)ParameterCode.RewardContinentTier, ActiveChestContinentRewardTier
            },
        });
    }

    /// <summary>
    /// Responses for other operations are ignored. The handler unsubscribes only when the
    /// ClaimMapReward response arrives, so it handles a single claim response.
    /// </summary>
    private void ClaimRewardResponse(OperationCode operationCode, OperationResponse response, bool isSuccess)
    {
        if (operationCode != OperationCode.ClaimMapReward)
            return;

        PhotonGameClient.OperationResponseReceived -= ClaimRewardResponse;

        // The branch taken depends on the server's return code. Return codes not matched below
        // change nothing.
        var returnCode = (ErrorCode)response.ReturnCode;
        _log.Error("Return Code >>> " + returnCode, String.Empty);
        if (returnCode == ErrorCode.Success)
        {
            //Set user data (increase and currency number | add item)
            switch ((GiftTypes)((byte)response[(byte)ParameterCode.Result]))
            {
                case GiftTypes.Energy:

                    // The server sends both times as long tick counts, which are turned straight
                    // into DateTime values.
                    var lastEnergyCalculationTime = new DateTime((long)response[(byte)ParameterCode.LastEnergyCalculationTime]);
                    var lastServerTime = new DateTime((long)response[(byte)ParameterCode.ServerTime]);
                    _lt.UserData.LastEnergyCalculationTime = lastEnergyCalculationTime;
                    LegendaryTeamUtils.ServerTimeStamp = lastServerTime;

                    // The old value is saved first so the currency panel can animate from the old
                    // amount to the new one. The same pattern is used for Crystal and Gold.
                    LT.CommonUIController.PreviousEnergy = LT.UserData.Energy;
                    LegendaryTeam.Instance.UserData.Energy = (int)response[(byte)ParameterCode.CurrentEnergy];
                    // Currency gifts mark the chest as claimed only after the increase animation
                    // ends, through MapController_IncreaseCurrencyAnimationFinished.
                    CommonUIController.IncreaseCurrencyAnimationFinished += MapController_IncreaseCurrencyAnimationFinished;

                    LT.CommonUIController.ReloadCurrencyPanel(CurrencyPanelAnimationTypes.IncreaseEnergy);

                    break;
                case GiftTypes.Crystal:
                    LT.CommonUIController.PreviousCrystal = LT.UserData.Crystal;
                    LegendaryTeam.Instance.UserData.Crystal = (int)response[(byte)ParameterCode.CurrentPrCrystal];
                    CommonUIController.IncreaseCurrencyAnimationFinished += MapController_IncreaseCurrencyAnimationFinished;

                    LT.CommonUIController.ReloadCurrencyPanel(CurrencyPanelAnimationTypes.IncreaseCrystal);

                    break;
                case GiftTypes.Gold:
                    LT.CommonUIController.PreviousGold = LT.UserData.Gold;
                    LegendaryTeam.Instance.UserData.Gold = (int)response[(byte)ParameterCode.CurrentGold];
                    CommonUIController.IncreaseCurrencyAnimationFinished += MapController_IncreaseCurrencyAnimationFinished;

                    LT.CommonUIController.ReloadCurrencyPanel(CurrencyPanelAnimationTypes.IncreaseGold);

                    break;
                case GiftTypes.Item:
                    // EquipItem may log and return without adding the item, but the chest is still
                    // marked as claimed on the next line.
                    EquipItem((int)response[(byte)ParameterCode.CharacterEarnedItemId]);

                    MapRewardClaimed();

                    break;
                case GiftTypes.Material:
                    var upgradeGemSlot = LT.UserData.UpgradeGemSlot;
                    var upgradeGemAmount = (int)response[(byte)ParameterCode.UpgradeGemTypeAmount];
                    var upgradeGemType = (UpgradeGemTypes)((byte)response[(byte)ParameterCode.UpgradeGemType]);

                    // Adds to an existing gem stack, or creates the entry when this gem type has
                    // none yet.
                    if (upgradeGemSlot.UpgradeGemInventory.ContainsKey(upgradeGemType))
                        upgradeGemSlot.UpgradeGemInventory[upgradeGemType] += upgradeGemAmount;
                    else
                        upgradeGemSlot.UpgradeGemInventory.Add(upgradeGemType, upgradeGemAmount);

                    MapRewardClaimed();
                    break;
            }
        }
        else if (returnCode == ErrorCode.ChestClaimDateNotValid)
        {
            // A claim made before its allowed time only logs. The chest state and the window stay
            // as they are.
            _log.Write("Yangs Chest Claim Time Unfinished", String.Empty);
            return;
        }
        else if (returnCode == ErrorCode.InventoryFullLackHeroSlot)
        {
            // When the hero has no free slot, the sell window opens so the player can free space.
            OpenSellWindow();
        }
        else if (returnCode == ErrorCode.InventoryFull)
        {
            LT.InformationScreenController.InitializeInformationScreen(
                InformationScreenTypes.Information,
                "InventoryFull",
                0,
                0, "InformationScreen_", true,
                string.Empty,
                string.Empty,
                InformationScreenButtons.None);
        }
        return;
    }


    private void MapController_IncreaseCurrencyAnimationFinished()
    {
        // Unsubscribes itself so later currency animations do not mark the chest again.
        // MapRewardClaimed is then deferred until after a fixed update.
        CommonUIController.IncreaseCurrencyAnimationFinished -= MapController_IncreaseCurrencyAnimationFinished;
        LT.DoAfterFixedUpdate(MapRewardClaimed);
    }

    public void SendSellItemRequestToServer()
    {
        // Sells the item of the active chest's reward content. SellItemResponse removes this
        // handler once the SellItem response arrives.
        PhotonGameClient.OperationResponseReceived += SellItemResponse;
        PhotonGameClient.Instance.SendOperationRequest(OperationCode.SellItem, new Dictionary<byte, object>
        {
            {      
                (byte)ParameterCode.InventoryItemId, ActiveChestInGameRewardContent.ItemId
            }
        });
    }

    public void SellItemResponse(OperationCode operationCode, OperationResponse response, bool isSuccess)
    {
        if (operationCode != OperationCode.SellItem)
            return;

        PhotonGameClient.OperationResponseReceived -= SellItemResponse;

        // On failure it only logs the server's code; the chest stays unclaimed.
        if (!isSuccess)
        {
            _log.Error("Item Sell Failed with error code: " + (ErrorCode)response.ReturnCode, String.Empty);
            return;
        }

        // A successful sale counts as claiming the chest. The gold is then updated with the same
        // animate-from-previous pattern used for currency gifts.
        MapRewardClaimed();

        LT.CommonUIController.PreviousGold = LT.UserData.Gold;
        LegendaryTeam.Instance.UserData.Gold = (int)response[(byte)ParameterCode.CurrentGold];
        LT.CommonUIController.ReloadCurrencyPanel(CurrencyPanelAnimationTypes.IncreaseGold);

        WindowController.Instance.CloseChildWindow(VisibleResourceBars.Automatic, null);
    }

    /// <summary>
    /// Marks the active tier as claimed in the local map progress for CurrentContinent and the
    /// selected difficulty, shows that tier's button as Claimed, and closes the open child window.
    /// </summary>
    private void MapRewardClaimed()
    {
        LT.LevelSelectionController.MapProgress.ContinentRewards[LT.MapController.CurrentContinent][LT.MapController.SelectedStageDifficulty][ActiveChestContinentRewardTier].IsClaimed = true;
        ContinentRewardButtons[(int)ActiveChestContinentRewardTier].RefreshButtonState(ContinentChestStages.Claimed);
        WindowController.Instance.CloseChildWindow(VisibleResourceBars.Automatic, null);
    }

    /// <summary>
    /// An unknown itemID is logged and stops here. Otherwise the item is stored as the stage's
    /// final earned item and the EndOfWaveReward window opens; the chest is marked as claimed only
    /// when the GameInventory window later closes.
    /// </summary>
    private void FetchOrDiscardOperations(int itemID)
    {
        if (!LT.Items.ContainsKey(itemID))
        {
            _log.Error("Items doesn't contain corresponding itemID > " + itemID, String.Empty);
            return;
        }
        LegendaryTeam.Instance.GameController.StageFinalItemEarned = itemID;
        WindowController.WindowClosed += ContinentReward_WindowClosed;
        WindowController.Instance.OpenChildWindow(WindowIdentifiers.EndOfWaveReward, false, false);
    }

    /// <summary>
    /// Puts a level 0 copy of the item into the first empty inventory slot of the hero whose index
    /// matches the item's character type. It returns early if the item is unknown, the hero has no
    /// inventory, or no slot is free.
    /// </summary>
    private void EquipItem(int itemID)
    {
        Queue<int> slots = null;
        //Assing Inventory Slot
        //Move Item To InventorySlot --> 
        var usertItemId = 0;
        Item item = null;
        if (LT.Items.ContainsKey(itemID))
        {
            item = LT.Items[itemID];
            slots = LT.Game.FindEmptySlots(LT.Heroes[(int)item.CharacterType], 1);
        }

        if (item != null && LT.Heroes[(int)item.CharacterType].Inventory != null && slots != null && slots.Count > 0)
        {
            // The dequeued slot number also becomes the inventory key, and it is the ID passed to
            // MoveInventoryItem below.
            usertItemId = slots.Dequeue();
            LT.Heroes[(int)item.CharacterType].Inventory.Add(usertItemId, new UserItem() { ItemId = item.ItemId, Level = 0 });
        }
        else
        {
            _log.Error("Error When Finding Item > " + itemID, String.Empty);
            return;
        }

        if (!EquipAfterPurchase)
            return;

        LT.Game.MoveInventoryItemCompleted += MoveInventoryItemCompleted;
        // The target equipment slot is the item type's integer value.
        LT.Game.MoveInventoryItem(item.CharacterType, ItemPlace.Inventory, usertItemId, ItemPlace.Equipment, (int)item.ItemType);
    }

    private void MoveInventoryItemCompleted(bool obj)
    {
        // Unsubscribes on the first completion, so each equip request is paired with one callback.
        // The flag reports whether the move succeeded.
        LT.Game.MoveInventoryItemCompleted -= MoveInventoryItemCompleted;

        if (!obj) return;

        _log.Error("Item is moved!", String.Empty);

    }

    /// <summary>
    /// Returns false and shows a notice when the new total would land strictly between 90 and 100,
    /// or when energy is already at 100. For example, 85 + 10 = 95 is refused; 80 + 10 = 90 and 85
    /// + 20 = 105 pass.
    /// </summary>
    private bool CheckIfEnergyCanBeClaimed()
    {
        if (_lt.UserData.Energy + ActiveChestInGameRewardContent.Amount > 90 && _lt.UserData.Energy + ActiveChestInGameRewardContent.Amount < 100)
        {
            _lt.InformationScreenController.InitializeInformationScreen(
                InformationScreenTypes.Success,
                Loc.Facebook_Request_More_Enough_Energy,
                0,
                0, "InformationScreen_", true,
                string.Empty,
                string.Empty,
                InformationScreenButtons.None);
            return false;
        }
        else if (_lt.UserData.Energy == 100)
        {
            _lt.InformationScreenController.InitializeInformationScreen(
                InformationScreenTypes.Success,
                Loc.Facebook_Request_Maximum_Energy,
                0,
                0, "InformationScreen_", true,
                string.Empty,
                string.Empty,
                InformationScreenButtons.None);
            return false;
        }

        return true;
    }

    public void OpenSellWindow()
    {
        WindowController.Instance.OpenChildWindow(WindowIdentifiers.SellItems, false, true, VisibleResourceBars.Current);
    }

    private void ContinentReward_WindowClosed(WindowData windowData)
    {
        // Only the closing of the GameInventory window counts. It finishes the flow started by
        // FetchOrDiscardOperations and then detaches this handler.
        if (windowData.WindowIdentifier != WindowIdentifiers.GameInventory)
            return;
        WindowController.WindowClosed -= ContinentReward_WindowClosed;
        MapRewardClaimed();
    }

    #endregion

    #region Currency Update Animation

    private void ContinentRewardController_OnIncreaseCurrencyAnimationStarted(
        CurrencyPanelAnimationTypes currencyPanelAnimationTypes)
    {
        // Detaches itself on its first call, so each enable hides the close button for just one
        // animation start.
        LT.CommonUIController.IncreaseCurrencyAnimationStarted -= ContinentRewardController_OnIncreaseCurrencyAnimationStarted;

        LT.CommonUIController.CloseButton.gameObject.SetActive(false);
    }

    private void ContinentRewardController_OnIncreaseCurrencyAnimationFinished()
    {
        // Detaches itself too. After one increase animation finishes, the close button comes back
        // and both handlers stay off until the next OnEnable.
        CommonUIController.IncreaseCurrencyAnimationFinished -= ContinentRewardController_OnIncreaseCurrencyAnimationFinished;

        LT.CommonUIController.CloseButton.gameObject.SetActive(true);
    }
    #endregion

    #region Hlper Methods

    /// <summary>
    /// Returns every claimed tier among tiers 0 to 2, not just the last one. If tiers 0 and 2 are
    /// claimed, the result is [0, 2].
    /// </summary>
    private List<int> GetContinentLastClaimedChestIndex(MapTypes mapType)
    {
        var claimedChestIndexes = new List<int>();

        for (var rewardTierIndex = 0; rewardTierIndex < 3; rewardTierIndex++)
        {
            if (LT.LevelSelectionController.MapProgress.
                ContinentRewards[mapType][LT.MapController.SelectedStageDifficulty][(MapProgress.ContinentRewardTier)rewardTierIndex].IsClaimed)
                claimedChestIndexes.Add(rewardTierIndex);
        }

        return claimedChestIndexes;
    }

    private int GetContinentLastUnlockedChestIndex(MapTypes mapType)
    {
        // Returns -1 when the player has no completed tasks on any stage, which leaves every chest
        // Passive.
        if (LT.UserData.CompletedStageTaskIndexes.Count == 0)
            return -1;

        // Every five tasks unlock one more tier: 4 tasks give -1, 5 give 0, and 15 give 2.
        var lastUnlockedChestIndex = (Mathf.FloorToInt(CompletedTaskCountDictionary[LT.MapController.SelectedStageDifficulty][mapType] / (float)5) - 1);

        return lastUnlockedChestIndex;
    }

    /// <summary>
    /// Sets whether each chest button reacts to taps; the button states stay as they are.
    /// </summary>
    public void EnableDisableChests(bool isEnabled)
    {
        for (var i = 0; i < ContinentRewardButtons.Count; i++)
        {
            ContinentRewardButtons[i].IsClickable = isEnabled;
        }
    }
    public bool IsContinentAvaliableForPlayer(MapTypes targetContinent)
    {
        // A player with a Legendary score above zero on the last map counts as having reached
        // every continent.
        if (LT.UserData.StageScores.ContainsKey(LT.GameServerConstants.MapMaximumNumberOfMaps) && LT.UserData.StageScores[LT.GameServerConstants.MapMaximumNumberOfMaps].ContainsKey(MapModes.Legendary)
            && LT.UserData.StageScores[LT.GameServerConstants.MapMaximumNumberOfMaps][MapModes.Legendary] > 0)
            return true;

        MapTypes playerCurrentMaxContinent;

        // Converts the furthest mode and map the player has reached into a stage ID, so it can be
        // compared with the stage IDs of maps 5, 10, 15 and 20 at the selected difficulty.
        var playerCurrentMaxStageIdPr = LT.StageTaskController.GetStageId(_lt.UserData.MaxAchievedMapMode, _lt.UserData.MaxAchievedMapId);

        if (playerCurrentMaxStageIdPr < LT.StageTaskController.GetStageId(_lt.MapController.SelectedStageDifficulty, 5))
            playerCurrentMaxContinent = MapTypes.Forest;
        else if (playerCurrentMaxStageIdPr < LT.StageTaskController.GetStageId(_lt.MapController.SelectedStageDifficulty, 10))
            playerCurrentMaxContinent = MapTypes.Lava;
        else if (playerCurrentMaxStageIdPr < LT.StageTaskController.GetStageId(_lt.MapController.SelectedStageDifficulty, 15))
            playerCurrentMaxContinent = MapTypes.Forge;
        else if (playerCurrentMaxStageIdPr < LT.StageTaskController.GetStageId(_lt.MapController.SelectedStageDifficulty, 20))
            playerCurrentMaxContinent = MapTypes.Ice;
        else
            playerCurrentMaxContinent = MapTypes.Ruins;

        // This depends on the enum order Forest < Lava < Forge < Ice < Ruins. For example, a
        // player placed at Forge reaches Forest, Lava and Forge, but not Ice.
        if (playerCurrentMaxContinent >= targetContinent)
            return true;

        return false;
    }
    #endregion


    #region Event Handlers

    /// <summary>
    /// When the difficulty changes, the star label and all chest states are rebuilt for the current
    /// continent, read from the dictionary built in OnEnable.
    /// </summary>
    private void SelectedStageDifficultySetted(MapModes mapMode)
    {
        StarCountLabel.text = CompletedTaskCountDictionary[LT.MapController.SelectedStageDifficulty][LT.MapController.CurrentContinent].ToString();

        LT.ContinentRewardController.ArrangeContinentChestStatus(LT.MapController.CurrentContinent);
    }
    #endregion

}
