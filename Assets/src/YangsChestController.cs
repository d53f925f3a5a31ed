/*
 * Shows a scrolling strip of chest reward buttons and handles claiming and selling them through
 * server requests. CreateInitialButtons builds the strip from LastClaimedChestIndex and the reward
 * list on enable, and RecycleItems clears it on disable. A claim stores the reward content and
 * sends a request. A self-removing response handler then updates currencies, gems or inventory.
 * RearrangeYangsChestRewardPosition may then drop the oldest button, append the next one, advance
 * LastClaimedChestIndex and stamp ClaimedAt. Selling reuses ToBeSentRewardContent, ends in the
 * same rearrangement, and the static YangChestItemClaimed event fires at the end of each
 * rearrangement.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.GUI.Window;
using ExitGames.Client.Photon;
using LegendaryLibrary.Models.Documents.User;
using LegendaryLibrary.Models.General;
using LegendaryLibrary.Models.General.ItemData;
using LegendaryLibrary.Models.General.RewardData;
using LegendaryLibrary.Models.General.SocialData;
using LegendaryLibrary.Photon.Operations;
using UnityEngine;

public class YangsChestController : MonoBehaviour
{
	/// <summary>
	/// Caps the buttons in the initial strip: past slots, the next unclaimed slot and upcoming
	/// slots together are 17, plus up to three tail slots.
	/// </summary>
	private const int MaxButtonNumber = 17;

    public static event Action YangChestItemClaimed;

    public readonly string EnergySpriteString = "EnergyBar_Icon";

    public readonly string GoldSpriteString = "Golds-2";

    public readonly string CrystalSpriteString = "Crystals-2";

    public readonly string YellowCrystalSpriteString = "YellowCrystal";

    public readonly string GreenCrystalSpriteString = "GreenCrystal";

    public readonly string BlueCrystalSpriteString = "BlueCrystal";

	/// <summary>
	/// Index of the most recently spawned reward; ReplaceButtons spawns the one after it.
	/// </summary>
	private int _lastItemIndex;

	public InGameRewardContent ToBeSentRewardContent;

	public UIScrollView YangsChestScrollView;

	public UIGrid YangsChestGrid;

	public Transform YangsChestItemPrefab;

	public UICenterOnChild CenterOnChild;

	public UILabel Title;

	private LegendaryTeam _lt;

	/// <summary>
	/// Looks up the singleton once and caches it in _lt, so later reads of _lt are filled only
	/// after the first LT access.
	/// </summary>
	public LegendaryTeam LT
	{
		get
		{
			return _lt ?? (_lt = LegendaryTeam.Instance);
		}
	}

	private void Awake()
	{
		Title.text = Loc.MainMenu_YangsChest.ToUpper(CommonUIController.UserCultereInfo);
	}

	private void OnEnable()
	{
		// The strip is rebuilt on every enable from current user data; OnDisable destroys it.
		CreateInitialButtons();
		// Centering is deferred through DoAfterFixedUpdate instead of running right after the
		// buttons are spawned.
		LT.DoAfterFixedUpdate(delegate
		{
			foreach (Transform item in YangsChestGrid.GetChildList())
			{
				if (item.GetComponent<YangsChestScrollViewItem>().IsActive)
				{
					CenterOnChild.CenterOn(item);
				}
			}
		});
		// Dragging the strip closes an open item tooltip so it does not stay over a moved button.
		YangsChestScrollView.onDragStarted += delegate
		{
			if (LT.CommonUIController.CommonItemToolTip.IsToolTipOpened)
			{
				LT.CommonUIController.CommonItemToolTip.CloseToolTip(true);
			}
		};
		// Paired with the removal in OnDisable so the handler is attached only while the strip is
		// shown.
		WindowController.WindowClosed += OnWindowClosed;
	}

	private void OnDisable()
	{
		WindowController.WindowClosed -= OnWindowClosed;
		RecycleItems();
	}

	private void SpawnButton(int index)
	{
		// Each button shows LT.YangChestRewards[index]; AddChild appends it to the grid, so grid
		// order follows spawn order.
		Transform transform = UnityEngine.Object.Instantiate(YangsChestItemPrefab);
		transform.GetComponent<YangsChestScrollViewItem>().PopulateItem(LT.YangChestRewards[index]);
        YangsChestGrid.AddChild(transform);
        transform.localScale = Vector3.one;

		_lastItemIndex = index;
	}

	private void ReplaceButtons()
	{
		// With fewer than three past slots shown, nothing is removed; the strip keeps growing
		// leftwards until three past slots exist.
		if (LT.UserData.YangChestSlot.LastClaimedChestIndex < 2) return;
		// Child 0 is the leftmost, oldest claimed button.
		NGUITools.Destroy(YangsChestGrid.transform.GetChild(0).gameObject);
		// Spawns the reward after the last spawned index only if it exists in the list.
		if (LT.YangChestRewards.Count > _lastItemIndex + 1)
		{
			SpawnButton(_lastItemIndex + 1);
		}
	}

	private void CreateInitialButtons()
	{
		// Shows up to three already claimed rewards: LastClaimedChestIndex of -1 gives 0, 1 gives
		// 2, and 5 gives 3.
		int pastSlotCount = ((LT.UserData.YangChestSlot.LastClaimedChestIndex < 2) ? (LT.UserData.YangChestSlot.LastClaimedChestIndex + 1) : 3);
		int upcomingSlotCount = MaxButtonNumber - pastSlotCount - 1;
		int lastSpawnedIndex = 0;
		// Example: LastClaimedChestIndex 5 gives past 3 and upcoming 13, so this loop spawns
		// indices 3 to 5.
		for (int i = LT.UserData.YangChestSlot.LastClaimedChestIndex + 1 - pastSlotCount; i < LT.UserData.YangChestSlot.LastClaimedChestIndex + 1; i++)
		{
			SpawnButton(i);
			lastSpawnedIndex = i;
		}
		// Spawns the next unclaimed reward and the ones after it, stopping at the end of the
		// reward list. After the loop, lastSpawnedIndex holds the last index spawned.
		for (int j = LT.UserData.YangChestSlot.LastClaimedChestIndex + 1; j <= LT.UserData.YangChestSlot.LastClaimedChestIndex + 1 + upcomingSlotCount; j++)
		{
			if (j == LT.YangChestRewards.Count)
			{
				break;
			}
			lastSpawnedIndex = j;
			SpawnButton(j);
		}
		// Tail slots at the very end of the list. Near the end this is Count - lastSpawnedIndex - 1, so nothing
		// past Count is spawned. If the middle loop already reached Count, this is 0.
		int tailSlotCount = ((lastSpawnedIndex >= LT.YangChestRewards.Count - 3) ? (LT.YangChestRewards.Count - lastSpawnedIndex - 1) : 3);
		for (int k = LT.YangChestRewards.Count - tailSlotCount; k < LT.YangChestRewards.Count; k++)
		{
			SpawnButton(k);
		}
	}

	/// <summary>
	/// Destroys every grid child so nothing is left over for the next OnEnable rebuild.
	/// </summary>
	private void RecycleItems()
	{
		foreach (Transform child in YangsChestGrid.GetChildList())
		{
			UnityEngine.Object.Destroy(child.gameObject);
		}
	}

	public void FireYangChestItemClaimed()
	{
	    // Raised after each rearrangement, whether it came from a claim or a sale.
	    if (YangChestItemClaimed != null) YangChestItemClaimed();
	}

	public void ClaimYangChestReward(InGameRewardContent rewardContent, int index)
	{
		// Kept so the sell flow and the item information window can read the item id after the
		// claim.
		ToBeSentRewardContent = rewardContent;
		SendClaimRequestToServer(rewardContent, index);
	}

	private void OnWindowClosed(WindowData windowData)
	{
		if (windowData.WindowIdentifier == WindowIdentifiers.GameInventory)
		{
			LT.CommonUIController.CloseButton.gameObject.SetActive(true);
		}
	}

	private void SendClaimRequestToServer(InGameRewardContent rewardContent, int index)
	{
		// The handler is subscribed before sending so the response cannot arrive unhandled; it
		// removes itself once the matching operation code comes back.
		PhotonGameClient.OperationResponseReceived += ClaimRewardResponse;
		PhotonGameClient.Instance.SendOperationRequest(OperationCode.ClaimYangChestReward, new Dictionary<byte, object> { { 238, index } }, RequestTypes.Normal);
	}

	/// <summary>
	/// Ignores responses for other operations. Error codes other than the four handled here do
	/// nothing.
	/// </summary>
	private void ClaimRewardResponse(OperationCode operationCode, OperationResponse response, bool isSuccess)
	{
		if (operationCode != OperationCode.ClaimYangChestReward) return;
		PhotonGameClient.OperationResponseReceived -= ClaimRewardResponse;
		var errorCode = (ErrorCode)response.ReturnCode;
		if (errorCode == ErrorCode.Ok)
		{
			switch ((GiftTypes)(byte)response[(byte)ParameterCode.GiftType])
			{
				case GiftTypes.Energy:
					// Stored times are rebuilt from tick counts sent by the server.
					DateTime lastEnergyCalculationTime = new DateTime((long)response[(byte)ParameterCode.LastEnergyCalculationTime]);
					DateTime serverTimeStamp = new DateTime((long)response[(byte)ParameterCode.ServerTimeStamp]);
					_lt.UserData.LastEnergyCalculationTime = lastEnergyCalculationTime;
					LegendaryTeamUtils.ServerTimeStamp = serverTimeStamp;
					int newEnergy = (int)response[(byte)ParameterCode.UserEnergy];
					// Energy itself is not written here; the previous value and the difference
					// feed the currency panel animation. For example, energy 40 and a server value
					// of 55 give an increase of 15.
					LT.CommonUIController.PreviousEnergy = LT.UserData.Energy;
					LT.CommonUIController.EnergyToBeIncreased = newEnergy - LT.UserData.Energy;
					LT.CommonUIController.ReloadCurrencyPanel(CurrencyPanelAnimationTypes.IncreaseEnergy, true, false);
					break;
				case GiftTypes.Crystal:
					// The previous value must be saved before the user value is overwritten so the
					// panel can animate from old to new.
					LT.CommonUIController.PreviousCrystal = LT.UserData.Crystal;
					LegendaryTeam.Instance.UserData.Crystal = (int)response[(byte)ParameterCode.UserCreditsCrystal];
					LT.CommonUIController.ReloadCurrencyPanel(CurrencyPanelAnimationTypes.IncreaseCrystal, true, false);
					break;
				case GiftTypes.Gold:
					LT.CommonUIController.PreviousGold = LT.UserData.Gold;
					LegendaryTeam.Instance.UserData.Gold = (int)response[(byte)ParameterCode.UserCreditsGold];
					LT.CommonUIController.ReloadCurrencyPanel(CurrencyPanelAnimationTypes.IncreaseGold, true, false);
					break;
                case GiftTypes.Equipment:
					EquipItem((int)response[(byte)ParameterCode.ItemID]);
					break;
				case GiftTypes.UpgradePiece:
					UpgradeGemSlots upgradeGemSlot = LT.UserData.UpgradeGemSlot;
					int gemAmount = (int)response[(byte)ParameterCode.UpgradeGemTypeAmount];
					var upgradeGemType = (UpgradeGemTypes)(byte)response[(byte)ParameterCode.UpgradeGemType];
					// Adds to an existing gem count or creates the entry for a first gem of that
					// type.
					if (upgradeGemSlot.UpgradeGemInventory.ContainsKey(upgradeGemType))
					{
						upgradeGemSlot.UpgradeGemInventory[upgradeGemType] += gemAmount;
					}
					else
					{
						upgradeGemSlot.UpgradeGemInventory.Add(upgradeGemType, gemAmount);
					}
					break;
			}
			// Runs after every Ok response, including a gift type not listed above.
			RearrangeYangsChestRewardPosition();
		}
		else if (errorCode == ErrorCode.YangChestClaimTimeUnfinished)
		{
			Debug.Log("Yangs Chest Claim Time Unfinished");
		}
		else if (errorCode == ErrorCode.SellItemNotFound)
		{
            // This error opens the sell choice window; selling continues through
            // SendSellItemRequestToServer using ToBeSentRewardContent.
            OpenSellWindow();
        }
		else if (errorCode == ErrorCode.InventoryFull)
		{
			LT.InformationScreenController.InitializeInformationScreen(InformationScreenTypes.Information, "InventoryFull", 0, 0, "InformationScreen_", true, string.Empty, string.Empty, InformationScreenButtons.None);
		}
	}

	public void SendSellItemRequestToServer()
    {
        PhotonGameClient.OperationResponseReceived += SellItemResponse;
		// Sends the item id of the stored reward, so ClaimYangChestReward must have run first.
		PhotonGameClient.Instance.SendOperationRequest(OperationCode.SellYangsChestItem, new Dictionary<byte, object> { { ParameterCode.ItemID, ToBeSentRewardContent.ItemId } }, RequestTypes.Normal);
	}

    public void SellItemResponse(OperationCode operationCode, OperationResponse response, bool isSuccess)
    {
        if (operationCode != OperationCode.SellYangsChestItem) return;
        PhotonGameClient.OperationResponseReceived -= SellItemResponse;
        // The handler is removed before the success check, so a failed sale still unsubscribes.
        if (!isSuccess) return;

	    // The slot is advanced before the gold update and before the child window closes.
	    RearrangeYangsChestRewardPosition();

        LT.CommonUIController.PreviousGold = LT.UserData.Gold;
        LegendaryTeam.Instance.UserData.Gold = (int)response[(byte)ParameterCode.UserCreditsGold];
        LT.CommonUIController.ReloadCurrencyPanel(CurrencyPanelAnimationTypes.IncreaseGold, true, false);
        WindowController.Instance.CloseChildWindow(VisibleResourceBars.Automatic);
    }

    private void ResetYangChestRequest()
    {
	    PhotonGameClient.OperationResponseReceived += ResetYangResponse;
		PhotonGameClient.Instance.SendOperationRequest(OperationCode.ResetYangChest, null, RequestTypes.Normal);
    }

    private void ResetYangResponse(OperationCode operationCode, OperationResponse response, bool isSuccess)
    {
        if (operationCode != OperationCode.ResetYangChest) return;
        PhotonGameClient.OperationResponseReceived -= ResetYangResponse;
        // The local index is set to -1 once any reset response arrives, so the next
        // CreateInitialButtons starts from reward 0.
        LT.UserData.YangChestSlot.LastClaimedChestIndex = -1;
    }

    private void FetchOrDiscardOperations(int itemID)
    {
        if (!LT.Items.ContainsKey(itemID)) return;

		LegendaryTeam.Instance.GameController.StageFinalItemEarned = itemID;
		WindowController.Instance.OpenChildWindow(WindowIdentifiers.LootNew, false, true, VisibleResourceBars.None);

		// Subscribes to the fetch completion; a successful fetch advances the strip through
		// RearrangeYangsChestRewardPosition.
		LegendaryTeam.Instance.Game.FetchWaitingItemCompleted += YangsChest_FetchWaitingItemCompleted;
    }
	
	void YangsChest_FetchWaitingItemCompleted(bool isSuccessful, int arg2)
	{
		if(isSuccessful)
			RearrangeYangsChestRewardPosition();
	}

    private void RearrangeYangsChestRewardPosition()
    {
        if (LT.CommonUIController.CommonItemToolTip.IsToolTipOpened)
        {
            LT.CommonUIController.CommonItemToolTip.CloseToolTip(true);
        }

        // ReplaceButtons runs before the increment, so its check of fewer than two uses the index
        // from before this claim.
        ReplaceButtons();
        LT.UserData.YangChestSlot.LastClaimedChestIndex++;
        // ClaimedAt is the start point for CalculateTimeDiff.
        LT.UserData.YangChestSlot.ClaimedAt = LegendaryTeamUtils.LTDateTimeNow;
        foreach (Transform child in YangsChestGrid.GetChildList())
        {
            var scrollViewItem = child.gameObject.GetComponent<YangsChestScrollViewItem>();
            // Each button refreshes its own status from the updated index, and the one reporting
            // active is centered.
            scrollViewItem.SetItemStatus();
            if (scrollViewItem.IsActive) CenterOnChild.CenterOn(child);
        }
        FireYangChestItemClaimed();
    }

    public void EquipItem(int itemID)
    {
        Queue<int> emptySlots = null;
        Item item = null;
        if (LT.Items.ContainsKey(itemID))
        {
            item = LT.Items[itemID];
            // Asks for one empty slot in the inventory of the hero matching the item's
            // CharacterType.
            emptySlots = LT.Game.FindEmptySlots(LT.Heroes[(int)item.CharacterType], 1);
        }
        // The item is added at level 0. An unknown item id, a missing inventory or no empty slot
        // only logs an error.
        if (item != null && LT.Heroes[(int)item.CharacterType].Inventory != null && emptySlots != null && emptySlots.Count > 0)
            LT.Heroes[(int)item.CharacterType].Inventory.Add(emptySlots.Dequeue(), new UserItem() { ItemId = item.ItemId, Level = 0 });
        else
            Debug.LogError("Error When Finding Item > " + itemID);
    }

    private bool CheckIfEnergyCanBeClaimed()
    {
        // A total above 90 and below 100 is refused with a message, and so is energy already at
        // 100; any other total is allowed.
        if (_lt.UserData.Energy + ToBeSentRewardContent.Amount > 90 && _lt.UserData.Energy + ToBeSentRewardContent.Amount < 100)
        {
            _lt.InformationScreenController.InitializeInformationScreen(InformationScreenTypes.Success, Loc.Facebook_Request_More_Enough_Energy, 0, 0, "InformationScreen_", true, string.Empty, string.Empty, InformationScreenButtons.None);
            return false;
        }
        if (_lt.UserData.Energy == 100)
        {
            _lt.InformationScreenController.InitializeInformationScreen(InformationScreenTypes.Success, Loc.Facebook_Request_Maximum_Energy, 0, 0, "InformationScreen_", true, string.Empty, string.Empty, InformationScreenButtons.None);
            return false;
        }
        return true;
    }

	public void OpenSellWindow()
	{
		WindowController.Instance.OpenChildWindow(WindowIdentifiers.ChoseToSellWindow, false, true, VisibleResourceBars.Current);
	}

	public void ResetYangsChest()
	{
		ResetYangChestRequest();
	}

	public TimeSpan CalculateTimeDiff()
	{
		// Elapsed time since the last claim; this is negative if ClaimedAt lies ahead of the
		// current time.
		TimeSpan timeDiff = LegendaryTeamUtils.LTDateTimeNow.Subtract(LT.UserData.YangChestSlot.ClaimedAt);
		return timeDiff;
	}

    public float CalculateCooldown()
    {
        // The wait grows linearly with claims and is capped. Example: multiplier 5 and
        // LastClaimedChestIndex 2 give 5 × 3 × 60 = 900; with an upper limit of 10 the result is
        // 600.
        float timeToWait = LT.GameServerConstants.YangChestTimeMultiplier * (LT.UserData.YangChestSlot.LastClaimedChestIndex + 1) * 60;
        return timeToWait > LT.GameServerConstants.YangChestUpperTimeLimit * 60
                ? LT.GameServerConstants.YangChestUpperTimeLimit * 60
                : timeToWait;
    }
}
