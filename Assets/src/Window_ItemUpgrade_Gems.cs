/*
 * Drives the gem production panel of the item-upgrade screen. It shows three gem tiers on a
 * centering scroll view, their stock, the produce, use, boost and cancel buttons, and a countdown
 * for the gem being produced. OnEnable subscribes to the server completion events, the boost
 * button, the centering callback and inventory slot presses, then refreshes the panel and centers
 * on the gem in production. Each server result updates the shared UpgradeGemSlot in user data
 * locally, starts or stops the countdown coroutine, and calls InitializeGemsWindow to redraw. The
 * coroutine's running flag is shared state: it blocks a second countdown and decides which buttons
 * are shown.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System;
using LegendaryLibrary.Models.Documents.User;
using Assets.Scripts.GUI.Window;
using LegendaryLibrary.Models.General;

public class Window_ItemUpgrade_Gems : MonoBehaviour
{
    // references
    private LegendaryTeam _lt;
    /// <summary>
    /// Resolves the singleton lazily on first access and caches it in _lt.
    /// </summary>
    public LegendaryTeam LT { get { return _lt ?? (_lt = LegendaryTeam.Instance); } }
    
    // editor references
    [HideInInspector]
    public UpgradeGemTypes CurrentSelectedGemType;
    /// <summary>
    /// The gem component of the scroll item that was centered last; CentereItem sets it together
    /// with ActiveGemType.
    /// </summary>
    [HideInInspector]
    public ItemUpgrade_Gem_OnTheScene ActiveGem;
    /// <summary>
    /// The tier that the labels, use button, fee and progress bar describe, as opposed to
    /// CurrentSelectedGemType, which is the tier being produced or just requested.
    /// </summary>
    [HideInInspector]
    public UpgradeGemTypes ActiveGemType;
    /// <summary>
    /// When true, the next CenterProducingGem call only clears it and leaves the scroll position as
    /// it is.
    /// </summary>
    [HideInInspector]
    public bool UpgradeAgain;

    public Transform[] Gems;
    /// <summary>
    /// Indices 0, 1 and 2 show the stock of Tier1, Tier2 and Tier3.
    /// </summary>
    public UILabel[] GemAmountLabels;
    public UILabel UpgradeChanceLabel;
    public UILabel UpgradeDurationLabel;
    public UILabel GemNameLabel;
    public UILabel DurationLabel;
    public UILabel BoostPriceLabel;
    
    public Button_ItemUpgrade_CreateGem ProduceGemButton;
    public Button_ItemUpgrade_UpgradeItem UseGemButton;
    public Transform GemBoostButtonTransform;
    public Transform GemCancelButtonTransform;
    public Transform ButtonBoostUpgrade;

    // references
    public UIScrollView GemsScrollView;
    public UICenterOnChild CenterOnChild;
    public UIProgressBar ProgressBar;
    public Transform ProgressBarTransform;

    // editor preparations
    public Color Tier1ProgressBarColor;
    public Color Tier2ProgressBarColor;
    public Color Tier3ProgressBarColor;

    // other
    private bool _itemUpgradeTimeCoroutineWorking;

    // events
    public event Action GemProducingIsFinished;
    public event Action SelectItemButtonClicked;

    void OnEnable()
    {
        // add event for network communication.
        LT.Game.PrepareUpgradeGemCompleted += Game_PrepareUpgradeGemCompleted;
        LT.Game.CancelPrepareUpgradeGemCompleted += Game_CancelPrepareUpgradeGemCompleted;
        LT.Game.BoostPrepareUpgradeGemSpeedCompleted += Game_BoostPrepareUpgradeGemSpeedCompleted;
        LT.Game.ClaimPreparedGemCompleted += Game_ClaimPreparedGemCompleted;

        // add button events
        UIEventListener.Get(ButtonBoostUpgrade.gameObject).onClick += BoostButtonClicked;

        // add events for UICenterOnChild
        CenterOnChild.onCenter += CentereItem;

        // item deselection event
        InventorySystemRoot.SlotPressed += InventorySystemRoot_SlotPressed;

        // initialize producing gem type
        CurrentSelectedGemType = LT.UserData.UpgradeGemSlot.UpgradeGemType;

        // initialize time label coroutine setter
        _itemUpgradeTimeCoroutineWorking = false;

        // The countdown only starts when the slot already holds a gem in production.
        if (CurrentSelectedGemType != UpgradeGemTypes.None)
        {
            // Started by name so that the string-based StopCoroutine calls in this class can stop
            // it.
            StartCoroutine("ItemUpgradeTimeCoroutine");
        }

        // Passing true also rebuilds the fee and duration labels, which the refreshes that pass
        // false leave untouched.
        LT.DoAfterFixedUpdate(() =>
        {
            // fill the labels
            InitializeGemsWindow(true);
        });

        // initial position
        LT.DoAfterGivenTime(0.1f, CenterProducingGem);
    }

    void OnDisable()
    {
        // remove event for network communication.
        LT.Game.PrepareUpgradeGemCompleted -= Game_PrepareUpgradeGemCompleted;
        LT.Game.CancelPrepareUpgradeGemCompleted -= Game_CancelPrepareUpgradeGemCompleted;
        LT.Game.BoostPrepareUpgradeGemSpeedCompleted -= Game_BoostPrepareUpgradeGemSpeedCompleted;
        LT.Game.ClaimPreparedGemCompleted -= Game_ClaimPreparedGemCompleted;

        // remove button events
        UIEventListener.Get(ButtonBoostUpgrade.gameObject).onClick -= BoostButtonClicked;
        
        // remove events possible to raised
        CenterOnChild.onCenter -= CentereItem;
        InventorySystemRoot.SlotPressed -= InventorySystemRoot_SlotPressed;

        // stop products behavior
        if (_itemUpgradeTimeCoroutineWorking)
        {
            StopCoroutine("ItemUpgradeTimeCoroutine");
        }
    }

    private void CenterProducingGem()
    {
        // During the special item analysis tutorial step, the view is not recentered.
        if(LT.CurrentTutorialStep == TutorialSteps.ItemAnalysisSpecial)
        {
            return;
        }

        if (UpgradeAgain)
        {
            UpgradeAgain = false;
            return;
        }

        // Clicks the centering component of the gem matching the tier in production; with nothing
        // in production, it falls back to the first gem.
        if (CurrentSelectedGemType != UpgradeGemTypes.None)
        {
            foreach (var gem in Gems)
            {
                if (gem.GetComponent<ItemUpgrade_Gem_OnTheScene>().GemType == CurrentSelectedGemType)
                {
                    gem.GetComponent<UICenterOnClick>().OnClick();
                }
            }
        }
        else
        {
            Gems[0].GetComponent<UICenterOnClick>().OnClick();
        }
    }

    void InventorySystemRoot_SlotPressed(int id, SlotTypes slotType, InventorySystemDragDropSlot pressedSlot)
    {
        // reaching to proper item and information screen requirement
        var invId = id - 1;
        var pressedSlotType = slotType;
        var pressedSlotItem = pressedSlot;
        UserItem selectedUserItem = null;

        // Any other slot type leaves the selection null, which hides the use gem button on the
        // refresh below.
        switch (pressedSlotType)
        {
            case SlotTypes.Paperdoll:
                selectedUserItem =
                    LT.Heroes[(int)pressedSlotItem.ItemInfo.CharacterType].Gear[
                        pressedSlot.ItemType];
                break;
            case SlotTypes.Storage:
                selectedUserItem =
                    LT.Heroes[(int)pressedSlotItem.ItemInfo.CharacterType].Inventory[
                        invId];
                break;
        }

        LT.VaultController.ItemUpgrade.SelectedUserItem = selectedUserItem;

        // initialize buttons
        InitializeGemsWindow(true);
    }

    void BoostButtonClicked(GameObject go)
    {
        // Ignores clicks from any object other than the boost button.
        if (go != ButtonBoostUpgrade.gameObject) return;

        // trigger button pressed animation
        LT.CommonUIController.FireGuiButtonPressed();

        // save the tempCrystal which is prior the boostcost.
        LT.CommonUIController.PreviousCrystal = _lt.UserData.Crystal;

        //set events
        _lt.Game.BoostPrepareUpgradeGemSpeedCompleted += Game_BoostUpgradeGemSpeedCompleted;

        //do network process
        _lt.Game.BoostPrepareUpgradeGemSpeed();
    }

    //----------------------------------------------
    // EVENT LISTENERS
    //----------------------------------------------

    private void Game_BoostUpgradeGemSpeedCompleted(bool isSuccessful)
    {
        // handle event.
        _lt.Game.BoostPrepareUpgradeGemSpeedCompleted -= Game_BoostUpgradeGemSpeedCompleted;

        // This handler and Game_BoostPrepareUpgradeGemSpeedCompleted, subscribed in OnEnable, both
        // receive the boost result. This one marks the slot finished and animates the crystal
        // decrease; the other stops the countdown and claims the gem.
        if (isSuccessful)
        {
            // do client modifications

            // upgradebutton passed.
            UpgradeGemSlots upgradeGemSlot = _lt.UserData.UpgradeGemSlot;
            // A completion time of now hides the progress bar on the next refresh, since the bar
            // only shows while CompleteAt is in the future.
            upgradeGemSlot.CompleteAt = LegendaryTeamUtils.LTDateTimeNow;

            LT.CommonUIController.ReloadCurrencyPanel(CurrencyPanelAnimationTypes.DecreaseCrystal, true, false);
            LT.DoAfterFixedUpdate(() =>
            {
                //stop the window as it is.
                InitializeGemsWindow(true);
            });
        }
        else
        {
            // there is an error, and let's show an information in that case.
            _lt.InformationScreenController.InitializeInformationScreen(InformationScreenTypes.Information, _lt.Game.LatestError,
                0, 0, "InformationScreen_", true, string.Empty, string.Empty, InformationScreenButtons.None);
        }
    }

    /// <summary>
    /// Runs when the scroll view centers an item; the gem component is searched on the centered
    /// object and its children.
    /// </summary>
    private void CentereItem(GameObject item)
    {
        // initialize ui elements
        ActiveGem = item.transform.GetComponentInChildren<ItemUpgrade_Gem_OnTheScene>();
        ActiveGemType = ActiveGem.GemType;

        InitializeGemsWindow(true);
    }

    private void Game_ClaimPreparedGemCompleted(bool isSuccesful)
    {
        if (isSuccesful)
        {
            // reset upgradeGemSlot
            UpgradeGemSlots upgradeGemSlot = LT.UserData.UpgradeGemSlot;
            upgradeGemSlot.CompleteAt = LegendaryTeamUtils.LTDateTimeNow;

            // Adds the claimed gem to stock, creating the entry with 1 if this tier has none yet;
            // for example, a Tier2 count of 2 becomes 3.
            if (upgradeGemSlot.UpgradeGemInventory.ContainsKey(upgradeGemSlot.UpgradeGemType))
            {
                upgradeGemSlot.UpgradeGemInventory[upgradeGemSlot.UpgradeGemType]++;
            }
            else
            {
                upgradeGemSlot.UpgradeGemInventory.Add(upgradeGemSlot.UpgradeGemType, 1);
            }

            // Clearing the type marks the slot as idle, and OnEnable reads that to skip starting
            // the countdown.
            upgradeGemSlot.UpgradeGemType = UpgradeGemTypes.None;
            CurrentSelectedGemType = UpgradeGemTypes.None;

            // The flag is cleared by hand because a stopped coroutine never reaches its own reset.
            _itemUpgradeTimeCoroutineWorking = false;
            StopCoroutine("ItemUpgradeTimeCoroutine");

            LT.DoAfterFixedUpdate(() =>
            {
                //stop the window as it is.
                InitializeGemsWindow(false);
            });
        }
        else
        {
            // there is an error, and let's show an information in that case.
            LT.InformationScreenController.InitializeInformationScreen(InformationScreenTypes.Error,
                string.Format("InformationScreen_{0}", LT.Game.LatestError), 0, 0, "InformationScreen_", true, string.Empty,
                string.Empty, InformationScreenButtons.None);
        }
    }

    private void Game_BoostPrepareUpgradeGemSpeedCompleted(bool isSuccesful)
    {
        if (isSuccesful)
        {
            // Copies the tier from the slot so that the panel treats it as the producing gem.
            CurrentSelectedGemType = LT.UserData.UpgradeGemSlot.UpgradeGemType;

            // Now, stop the simulated products produce act, and prepare gem produce.
            StopCoroutine("ItemUpgradeTimeCoroutine");
            _itemUpgradeTimeCoroutineWorking = false;

            // After a successful boost, the gem is claimed at once instead of waiting for the
            // countdown; the claim's handler then adds it to stock and clears the slot.
            if (LT.UserData.UpgradeGemSlot.UpgradeGemType != UpgradeGemTypes.None)
            {
                // Now, make the simualted products produce act of the player logic.
                LT.Game.ClaimPreparedGem();
            }

            LT.DoAfterFixedUpdate(() =>
            {
                //stop the window as it is.
                InitializeGemsWindow(false);
            });
        }
        else
        {
            // there is an error, and let's show an information in that case
            LT.InformationScreenController.InitializeInformationScreen(InformationScreenTypes.Error,
                string.Format("InformationScreen_{0}", LT.Game.LatestError), 0, 0, "InformationScreen_", true, string.Empty,
                string.Empty, InformationScreenButtons.None);
        }
    }

    private void Game_CancelPrepareUpgradeGemCompleted(bool isSuccesful)
    {
        if (isSuccesful)
        {
            // reset upgradeGemSlot
            UpgradeGemSlots upgradeGemSlot = LT.UserData.UpgradeGemSlot;
            // Resets the slot to idle locally; the refresh below passes true, so the fee and full
            // duration labels are rebuilt.
            upgradeGemSlot.CompleteAt = LegendaryTeamUtils.LTDateTimeNow;
            upgradeGemSlot.UpgradeGemType = UpgradeGemTypes.None;
            CurrentSelectedGemType = UpgradeGemTypes.None;

            StopCoroutine("ItemUpgradeTimeCoroutine");
            _itemUpgradeTimeCoroutineWorking = false;

            LT.DoAfterFixedUpdate(() =>
            {
                //stop the window as it is.
                InitializeGemsWindow(true);
            });

            // Plays the gold increase animation for the cancelled production.
            LT.CommonUIController.ReloadCurrencyPanel(CurrencyPanelAnimationTypes.IncreaseGold, true, false);
        }
        else
        {
            // there is an error, and let's show an information in that case.
            LT.InformationScreenController.InitializeInformationScreen(InformationScreenTypes.Error,
                string.Format("InformationScreen_{0}", LT.Game.LatestError), 0, 0, "InformationScreen_", true, string.Empty,
                string.Empty, InformationScreenButtons.None);
        }
    }

    private void Game_PrepareUpgradeGemCompleted(bool isSuccesful)
    {
        if (isSuccesful)
        {
            // reset upgradeGemSlot.
            UpgradeGemSlots upgradeGemSlot = LT.UserData.UpgradeGemSlot;
            // Completion is now plus the tier's duration in minutes, indexed by the enum's byte
            // value; for example, an entry of 30 puts CompleteAt 30 minutes ahead.
            // CurrentSelectedGemType was set in GemProduceClicked before the request.
            upgradeGemSlot.CompleteAt =
                LegendaryTeamUtils.LTDateTimeNow.Add(TimeSpan.FromMinutes(
                    LT.GameServerConstants.VaultPrepareItemUpgradeGemDurations[((byte)(CurrentSelectedGemType))]));
            upgradeGemSlot.UpgradeGemType = CurrentSelectedGemType;

            // listen for decrease currency animation.
            CommonUIController.DecreaseCurrencyAnimationFinished += CommonUIController_DecreaseCurrencyAnimationFinished;
            // Starting the countdown waits for the gold decrease animation; the handler below
            // removes itself and then starts it.
            LT.CommonUIController.ReloadCurrencyPanel(CurrencyPanelAnimationTypes.DecreaseGold, true, false);
        }
        else
        {
            // there is an error, and let's show an information in that case.
            LT.InformationScreenController.InitializeInformationScreen(InformationScreenTypes.Error,
                string.Format("InformationScreen_{0}", LT.Game.LatestError), 0, 0, "InformationScreen_", true, string.Empty,
                string.Empty, InformationScreenButtons.None);
        }
    }

    private void CommonUIController_DecreaseCurrencyAnimationFinished()
    {
        CommonUIController.DecreaseCurrencyAnimationFinished -= CommonUIController_DecreaseCurrencyAnimationFinished;

        // Cleared first, since the coroutine exits at once while the flag is still set.
        _itemUpgradeTimeCoroutineWorking = false;
        StartCoroutine("ItemUpgradeTimeCoroutine");

        CurrentSelectedGemType = LT.UserData.UpgradeGemSlot.UpgradeGemType;

        LT.DoAfterFixedUpdate(() =>
        {
            //stop the window as it is.
            InitializeGemsWindow(false);
        });
    }

    public void GemProduceClicked(UpgradeGemTypes gemType)
    {
        // Stored before the request because Game_PrepareUpgradeGemCompleted reads
        // CurrentSelectedGemType to pick the duration and the slot's new tier.
        CurrentSelectedGemType = gemType;

        // save the current gold information.
        LT.CommonUIController.PreviousGold = LT.UserData.Gold;

        //do necessary network process.
        LT.Game.PrepareUpgradeGem(gemType);
    }

    /// <summary>
    /// Redraws the panel from user data, ActiveGemType, the selected item and the countdown flag. A
    /// tier missing from the stock shows x 0, and the fee and duration labels only change when
    /// isConstantFieldsReloaded is true.
    /// </summary>
    public void InitializeGemsWindow(bool isConstantFieldsReloaded = false)
    {
        //isConstantFieldsReloaded parameter is passed as true value while initializing this window.

        GemAmountLabels[0].text = LT.UserData.UpgradeGemSlot.UpgradeGemInventory.ContainsKey(UpgradeGemTypes.Tier1) ? string.Format("x {0}", LT.UserData.UpgradeGemSlot.UpgradeGemInventory[UpgradeGemTypes.Tier1]) : "x 0";
        GemAmountLabels[1].text = LT.UserData.UpgradeGemSlot.UpgradeGemInventory.ContainsKey(UpgradeGemTypes.Tier2) ? string.Format("x {0}", LT.UserData.UpgradeGemSlot.UpgradeGemInventory[UpgradeGemTypes.Tier2]) : "x 0";
        GemAmountLabels[2].text = LT.UserData.UpgradeGemSlot.UpgradeGemInventory.ContainsKey(UpgradeGemTypes.Tier3) ? string.Format("x {0}", LT.UserData.UpgradeGemSlot.UpgradeGemInventory[UpgradeGemTypes.Tier3]) : "x 0";

        //initialize use gem button.
        if (LT.UserData.UpgradeGemSlot.UpgradeGemInventory.ContainsKey(ActiveGemType) &&
            LT.UserData.UpgradeGemSlot.UpgradeGemInventory[ActiveGemType] > 0 && LT.VaultController.ItemUpgrade.SelectedUserItem != null)
        {
            // Reached only when the centered tier has stock above zero and an item is selected.
            UseGemButton.Sprite.color = CommonUIController.CommonBgGreenColor;
            UseGemButton.Label.color = CommonUIController.CommonLabelGreenColor;
            UseGemButton.gameObject.SetActive(true);
        }
        else
        {
            UseGemButton.Sprite.color = CommonUIController.CommonBgNormalColor;
            UseGemButton.Label.color = CommonUIController.CommonLabelNormalColor;
            UseGemButton.gameObject.SetActive(false);
        }

        //initialize produce gem button.
        if (!_itemUpgradeTimeCoroutineWorking)
        {
            // An active use button already implies stock above zero, so this depends on stock
            // alone: the produce button is green only when the centered tier has none.
            if (UseGemButton.gameObject.activeInHierarchy || (LT.UserData.UpgradeGemSlot.UpgradeGemInventory.ContainsKey(ActiveGemType) &&
            LT.UserData.UpgradeGemSlot.UpgradeGemInventory[ActiveGemType] > 0))
            {
                ProduceGemButton.Sprite.color = CommonUIController.CommonBgNormalColor;
                ProduceGemButton.Label.color = CommonUIController.CommonLabelNormalColor;
            }
            else
            {
                ProduceGemButton.Sprite.color = CommonUIController.CommonBgGreenColor;
                ProduceGemButton.Label.color = CommonUIController.CommonLabelGreenColor;
            }

            ProduceGemButton.gameObject.SetActive(true);
        }
        else
        {
            // While the countdown runs, the produce button is hidden.
            ProduceGemButton.Sprite.color = CommonUIController.CommonBgNormalColor;
            ProduceGemButton.Label.color = CommonUIController.CommonLabelNormalColor;
            ProduceGemButton.gameObject.SetActive(false);
        }

        //initialize progress bar.
        if (LT.UserData.UpgradeGemSlot.CompleteAt > LegendaryTeamUtils.LTDateTimeNow &&
            LT.UserData.UpgradeGemSlot.UpgradeGemType == ActiveGemType)
        {
            // The bar only shows for the tier in production while its completion time is still
            // ahead; otherwise the full duration label takes its place.
            ProgressBarTransform.gameObject.SetActive(true);
            DurationLabel.gameObject.SetActive(false);
        }
        else
        {
            ProgressBarTransform.gameObject.SetActive(false);
            DurationLabel.gameObject.SetActive(true);
        }

        // Any other value, including None, leaves the name, chance and bar colour unchanged.
        switch (ActiveGemType)
        {
            case UpgradeGemTypes.Tier1:
                GemNameLabel.text = Loc.ItemUpgrade_GemName_1;
                UpgradeChanceLabel.text = Loc.ItemUpgrade_Gem_LowerChance;
                ProgressBar.GetComponent<UISprite>().color = Tier1ProgressBarColor;
                break;
            case UpgradeGemTypes.Tier2:
                GemNameLabel.text = Loc.ItemUpgrade_GemName_2;
                UpgradeChanceLabel.text = Loc.ItemUpgrade_Gem_ModerateChance;
                ProgressBar.GetComponent<UISprite>().color = Tier2ProgressBarColor;
                break;
            case UpgradeGemTypes.Tier3:
                GemNameLabel.text = Loc.ItemUpgrade_GemName_3;
                UpgradeChanceLabel.text = Loc.ItemUpgrade_Gem_HighChance;
                ProgressBar.GetComponent<UISprite>().color = Tier3ProgressBarColor;
                break;
        }

        // Boost and cancel only show when the centered tier is the one in production and the
        // countdown is running.
        if (CurrentSelectedGemType != UpgradeGemTypes.None && CurrentSelectedGemType == ActiveGemType)
        {
            GemBoostButtonTransform.gameObject.SetActive(_itemUpgradeTimeCoroutineWorking);

            GemCancelButtonTransform.gameObject.SetActive(_itemUpgradeTimeCoroutineWorking);
        }
        else
        {
            GemBoostButtonTransform.gameObject.SetActive(false);

            GemCancelButtonTransform.gameObject.SetActive(false);
        }


        // initialize made static, be sure that this updated when window enabled.
        if (isConstantFieldsReloaded)
        {
            //initialize prices
            ProduceGemButton.FeeLabel.text = LT.CurrentTutorialStep == TutorialSteps.ItemAnalysisSpecial ? "0" : LT.GameServerConstants.VaultItemUpgradeGemPrices[((byte)(ActiveGemType))].ToString();

            //initialize durations
            if (_itemUpgradeTimeCoroutineWorking &&
                LT.UserData.UpgradeGemSlot.UpgradeGemType == ActiveGemType)
            {
                // Shows the time still left when the producing tier matches, else the tier's full
                // duration.
                UpgradeDurationLabel.text = CurrentSelectedGemType == ActiveGemType ? LegendaryTeamUtils.GetShortTimeWithLongString(
                    LT.UserData.UpgradeGemSlot.CompleteAt.Subtract(LegendaryTeamUtils.LTDateTimeNow)) : string.Format("{0}", LegendaryTeamUtils.GetShortTimeWithLongString
                    (TimeSpan.FromMinutes(LT.GameServerConstants.VaultPrepareItemUpgradeGemDurations[((byte)(ActiveGemType))]))); 
            }
            else
            {
                // Idle tiers show the full duration from the server constants, converted from
                // minutes.
                DurationLabel.text = string.Format("{0}", LegendaryTeamUtils.GetShortTimeWithLongString(TimeSpan.FromMinutes(LT.GameServerConstants.VaultPrepareItemUpgradeGemDurations[((byte)(ActiveGemType))])));
            }
        }
    }

    //enumerator that produces given gem type.
    private IEnumerator ItemUpgradeTimeCoroutine()
    {
        // Guard against a second countdown; callers clear the flag first when they want a restart.
        if (_itemUpgradeTimeCoroutineWorking) yield break;

        _itemUpgradeTimeCoroutineWorking = true;

        // With an idle slot, no countdown runs, but the steps after the block still refresh the
        // panel and raise the finished event.
        if (CurrentSelectedGemType != UpgradeGemTypes.None)
        {
            var upgradeCompleteTime = LT.UserData.UpgradeGemSlot.CompleteAt;
            var timeLeft = upgradeCompleteTime.Subtract(LegendaryTeamUtils.LTDateTimeNow);
            var totalProducingTime =
                TimeSpan.FromMinutes(LT.GameServerConstants.VaultPrepareItemUpgradeGemDurations[((byte)(CurrentSelectedGemType))]);
            var timePassed = totalProducingTime.Subtract(timeLeft);

            // TotalDays is positive for any time left, so the loop ends once the count reaches
            // zero or below.
            while (timeLeft.TotalDays > 0)
            {
                UpgradeDurationLabel.text = LegendaryTeamUtils.GetShortTimeWithLongString(timeLeft);
                // The bar value falls from 1 toward 0 as time runs out; for example, 15 of 60
                // minutes left gives 0.25.
                ProgressBar.value = (float)(timeLeft.TotalSeconds / totalProducingTime.TotalSeconds);
                // The price is the remaining minutes times the server rate, rounded up and kept at
                // 0 or more. For example, 90 seconds at 3 per minute gives 5. The tutorial step
                // shows 0.
                BoostPriceLabel.text = LT.CurrentTutorialStep == TutorialSteps.ItemAnalysisSpecial ? "0" : Math.Max(0, Convert.ToInt32(Math.Ceiling(timeLeft.TotalMinutes * LT.GameServerConstants.CrystalsPerUpgradeMinute))).ToString();
                yield return new WaitForSeconds(1);
                // The time left is counted down locally rather than re-read, so changes to
                // CompleteAt during the loop do not affect it.
                timeLeft = timeLeft.Subtract(TimeSpan.FromSeconds(1));
            }

            // Reached only when the countdown runs out rather than being stopped; the claim's
            // handler then adds the gem to stock.
            LT.Game.ClaimPreparedGem();
        }

        _itemUpgradeTimeCoroutineWorking = false;
        LT.DoAfterFixedUpdate(() =>
        {
            //stop the window as it is.
            InitializeGemsWindow(false);
        });


        // Checks the enum's byte value against the durations array length before indexing, then
        // resets the label to the tier's full duration in short form.
        if (LT.GameServerConstants.VaultPrepareItemUpgradeGemDurations.Length > ((byte)(CurrentSelectedGemType)) &&
            CurrentSelectedGemType != UpgradeGemTypes.None)
        {
            UpgradeDurationLabel.text = string.Format("{0}", LegendaryTeamUtils.GetShortTimeWithShortString
                (TimeSpan.FromMinutes(LT.GameServerConstants.VaultPrepareItemUpgradeGemDurations[((byte)(CurrentSelectedGemType))]), false));
        }

        // Also raised when the slot was idle and no countdown ran.
        FireGemProducingIsFinishedEvent();
    }

    // Event Maintainer Methods
    private void FireGemProducingIsFinishedEvent()
    {
        // With no subscribers the event is null, and nothing is raised.
        if (GemProducingIsFinished != null)
        {
            GemProducingIsFinished();
        }
    }

    public void FireSelectItemButtonClickedEvent()
    {
        // Raises SelectItemButtonClicked and does nothing when no handler is subscribed.
        if (SelectItemButtonClicked != null)
        {
            SelectItemButtonClicked();
        }
    }
}
