/*
 * Drives a reward-picking screen. InitializeRewardScreen opens the child window and, once it is
 * open, either plays a chest drop-and-burst sequence that waits for a tap before showing the
 * reward boxes, or fills the boxes from SpecialRewardBox straight away. Clicking a box opens it
 * and reveals every box's reward, then raises RewardBoxOpened. A discarded box can be hidden and
 * taken out of RewardBoxList for a repick, and CloseRewardScreen puts it back. ClaimReward sends a
 * server request, and the response handler applies gold, energy, gem or item rewards to the user
 * data before raising ClaimOperationCompletedEvent.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using Assets.Scripts.GUI.Window;

using ExitGames.Client.Photon;

using LegendaryLibrary;
using LegendaryLibrary.Models.Documents.User;
using LegendaryLibrary.Models.General;
using LegendaryLibrary.Models.General.ItemData;
using LegendaryLibrary.Models.General.SpecialRewardBox;
using LegendaryLibrary.Photon.Operations;

using UnityEngine;

public class Window_RewardScreen : MonoBehaviour
{
    //References
    public List<RewardBox> RewardBoxList;

    public Button_VictoryMenu_Left PlayAgainButton;
    public Button_RewardBox_Shuffle RepickButton;
    public Button_VictoryMenu_Right MainMenuButton;

    public Color CrystalRewardLabelColor, GoldRewardLabelColor, EnergyRewardLabelColor, OtherRewardLabelColor;
    public Color UnSelectedColor;

    public UIGrid ButtonsContainer;
    public UIGrid RewardBoxesContainer;
    public UILabel SelectRewardBoxLabel;
    public UILabel ClaimRewardsLabel;
    public Transform ChestScreenTransform;
    public Transform RewardBoxScreenTransform;
    public SkeletonAnimation ChestSkeletonAnimation;
    public AudioClip RewardBoxOpenAudioClip;

    //Keys
    public static string ChestBounceAnimString = "animation", ChestBlowAnimString = "animation2";
    /// <summary>
    /// ChangeChestSkin only ever reads Tier3SkinString; the other three strings are not read in
    /// this class.
    /// </summary>
    private static string Tier1SkinString = "chest", Tier2SkinString = "chest1", Tier3SkinString = "chest2", Tier4SkinString = "chest3";
    
    //Indexes
    [HideInInspector]
    public int SelectedRewardBoxIndex;
    /// <summary>
    /// Set by HideDiscardedRewardBox. On close it is the position where the removed box is
    /// reinserted, clamped to the list length.
    /// </summary>
    [HideInInspector]
    public int DiscardedRewardBoxIndex;
    /// <summary>
    /// Set in OpenRewardBox to the last SpecialRewards index whose gift type matches the opened
    /// box's first reward type. If two rewards share a type, the later index wins.
    /// </summary>
    [HideInInspector]
    public int ClaimedRewardIndex;

    //Flags
    [HideInInspector]
    public bool RewardBoxesOpened;
    /// <summary>
    /// True only when a claimed hero item was placed into an empty inventory slot.
    /// InitializeRewardScreen and every non-item claim path leave or reset it false.
    /// </summary>
    [HideInInspector]
    public bool IsItemEquippedAlready;
    [HideInInspector]
    public bool IsBoxOpenAnimationComplete;

    /// <summary>
    /// Raised with the opened box's index, after every box's reward has been revealed and the
    /// buttons shown.
    /// </summary>
    public event Action<int> RewardBoxOpened;
    public event Action<SpecialRewardBox> ShuffleCompleted;
    public event Action<bool> ClaimOperationCompletedEvent;
    public event Action<PaymentTypes, SpecialRewardBox> RepickUsed;

    private readonly float ButtonsVerticalPos = -260;
    private readonly float ButtonThreeLayoutPositionX = 260;
    private readonly float ButtonTwoLayoutPositionX = 130;
    private readonly float ShuffleVerticalPos = 230;

    public SpecialRewardBox SpecialRewardBox { get; set; }
    public RewardBox_EarnedReward CurrentSelectedReward { get; set; }
    /// <summary>
    /// Looks up LegendaryTeam.Instance on the first read and caches it in _lt for later reads.
    /// </summary>
    public LegendaryTeam LT { get { return _lt ?? (_lt = LegendaryTeam.Instance); } }

    private SocialData.GiftTypes _rewardType;
    /// <summary>
    /// Together with _isChestTapped, this lets a tap made while the chest is still dropping be
    /// remembered and replayed once the bounce ends.
    /// </summary>
    private bool _isChestBounceAnimationFinished;
    private LegendaryTeam _lt;
    private bool _isChestTapped;
    /// <summary>
    /// Holds the box hidden by HideDiscardedRewardBox until InsertLastRemovedRewardBox puts it back
    /// and clears this field.
    /// </summary>
    private RewardBox _lastRemovedRewardBox;
    
    /// <summary>
    /// Asks WindowController on every read rather than keeping a flag of its own.
    /// </summary>
    public bool IsRewardScreenOpened { get { return WindowController.Instance.IsWindowOpened(WindowIdentifiers.CommonRewardScreen); } }
    
    /// <summary>
    /// Shows the add-energy and add-crystal buttons again. It runs only in the close callback,
    /// pairing with DisableEnviorenmentObjects in InitializeRewardScreen.
    /// </summary>
    private void EnableEnviorenmentObjects()
    {
        LT.CommonUIController.ButtonEnergyAddMore.EnableAddEnergyButton();
        LT.CommonUIController.ButtonAddCrystal.GetComponent<Button_CommonUI_AddCurrency>().ShowAddCurrencyButton();
    }

    /// <summary>
    /// Hides the currency shortcut buttons for as long as the reward screen is shown.
    /// </summary>
    private void DisableEnviorenmentObjects()
    {
        LT.CommonUIController.ButtonEnergyAddMore.DisableAddEnergyButton();
        LT.CommonUIController.ButtonAddCrystal.GetComponent<Button_CommonUI_AddCurrency>().HideAddCurrencyButton();

    }

    /// <summary>
    /// Resets the per-showing flags and hides every sub-screen before the window opens. The content
    /// is chosen only in the open callback, after the window exists.
    /// </summary>
    public void InitializeRewardScreen(bool showChestScreen, 
                                       bool closeOtherWindows = false, 
                                       bool showCloseButton = true, 
                                       VisibleResourceBars visibleResourceBar = VisibleResourceBars.Automatic,
                                       Action actionToInvoke = null)
    {
        RewardBoxesOpened = false;
        IsBoxOpenAnimationComplete = false;
        IsItemEquippedAlready = false;

        ButtonsContainer.transform.gameObject.SetActive(false);
        ChestScreenTransform.gameObject.SetActive(false);
        RewardBoxScreenTransform.gameObject.SetActive(false);
        ClaimRewardsLabel.gameObject.SetActive(false);
        
        // Reads SpecialRewardBox.SpecialRewards, so SpecialRewardBox must be assigned before this
        // method is called.
        ResetAllRewardBoxObjects();
        DisableEnviorenmentObjects();

        // actionToInvoke runs right after the screen is chosen. On the chest path, the bounce
        // coroutine has only been started at that point and has not finished.
        WindowController.Instance.OpenChildWindow(WindowIdentifiers.CommonRewardScreen, closeOtherWindows, showCloseButton, visibleResourceBar, () =>
                                                                        {
                                                                            if (showChestScreen)
                                                                                SetChestScreen();
                                                                            else
                                                                                SetRewardBoxScreen();

                                                                            if (actionToInvoke != null)
                                                                                actionToInvoke();
                                                                        });
    }

    /// <summary>
    /// Closes any open item tooltip first. Restoring the discarded box and the currency buttons
    /// waits for the close callback.
    /// </summary>
    public void CloseRewardScreen(VisibleResourceBars visibleResourceBar = VisibleResourceBars.Automatic,
                                  Action actionToInvoke = null)
    {
        if (LT.CommonUIController.CommonItemToolTip.IsToolTipOpened)
            LT.CommonUIController.CommonItemToolTip.CloseToolTip(true);

        WindowController.Instance.CloseChildWindow(WindowIdentifiers.CommonRewardScreen, visibleResourceBar, () =>
        {
            // Putting the discarded box back here means RewardBoxList is whole again before the
            // next InitializeRewardScreen indexes it.
            InsertLastRemovedRewardBox();
            EnableEnviorenmentObjects();

            if (actionToInvoke != null)
                actionToInvoke();
        });
    }

    #region Fresh Reward Screen

    private void SetChestScreen()
    {
        RewardBoxScreenTransform.gameObject.SetActive(false);
        ChestScreenTransform.gameObject.SetActive(true);

        StartCoroutine(StartChestBounceAnimation());
    }

    /// <summary>
    /// Plays the chest drop. It subscribes the tap handler, applies the tier skin, runs the bounce
    /// at 1.3 speed and shows the claim label after the bounce's data duration has passed.
    /// </summary>
    private IEnumerator StartChestBounceAnimation()
    {
        // Waits one frame, so the setup runs after the frame in which SetChestScreen activated the
        // chest.
        yield return null;

        _isChestTapped = false;
        _isChestBounceAnimationFinished = false;

        // Subscribed before the drop starts, so an early tap is caught. The handler removes itself
        // on its first accepted tap.
        VallarixGestureManager.OnTap += OnFingerTapBlowChest;

        var prevChestPos = ChestSkeletonAnimation.transform.localPosition;
        // The chest sits 1500 units above its saved position until DoAfterFixedUpdate moves it
        // back to prevChestPos.
        ChestSkeletonAnimation.transform.localPosition = Vector3.up * 1500;

        ChangeChestSkin(ChestSkeletonAnimation, SpecialRewardBox.SpecialRewardBoxTier);
        // The duration comes from the skeleton data at normal speed. With timeScale 1.3, a 1.3 s
        // animation finishes playing in about 1 s, yet the wait below still lasts 1.3 s.
        float firstAnimationDuration = ChestSkeletonAnimation.skeleton.data.FindAnimation(ChestBounceAnimString).Duration;

        ChestSkeletonAnimation.timeScale = 1.3f;
        ChestSkeletonAnimation.state.SetAnimation(1, ChestBounceAnimString, false);

        LT.DoAfterFixedUpdate(() => ChestSkeletonAnimation.transform.localPosition = prevChestPos);

        LT.AudioController.PlayGuiAudio(LT.GameController.VictoryScreenScript.AudioClipVictoryChestFalling);

        yield return new WaitForSeconds(firstAnimationDuration);

        _isChestBounceAnimationFinished = true;
        ClaimRewardsLabel.gameObject.SetActive(true);

        // Replays a tap that arrived during the drop. The position argument is not read by the
        // handler.
        if (_isChestTapped)
            OnFingerTapBlowChest(Vector2.one);
    }

    /// <summary>
    /// Ignores taps while the information screen or the OnlineOfflineDiffirences window is up, and
    /// keeps the subscription so a later tap still counts.
    /// </summary>
    private void OnFingerTapBlowChest(Vector2 fingerPos)
    {
        if (LT.InformationScreenController.gameObject.activeInHierarchy || WindowController.Instance.IsWindowOpened(WindowIdentifiers.OnlineOfflineDiffirences))
            return;

        // Each drop handles at most one accepted tap, since StartChestBounceAnimation subscribes
        // again on every showing.
        VallarixGestureManager.OnTap -= OnFingerTapBlowChest;

        // An early tap only sets the flag. It is already unsubscribed, so the bounce coroutine has
        // to replay it.
        if (!_isChestBounceAnimationFinished)
        {
            _isChestTapped = true;
            return;
        }

        ClaimRewardsLabel.gameObject.SetActive(false);
        ChestSkeletonAnimation.timeScale = 1.3f;

        StartCoroutine(StartChestBlowAnimation());
    }

    /// <summary>
    /// Plays the burst and switches to the boxes after 80% of the burst's data duration plus 0.2 s.
    /// For example, a 2 s burst gives a switch at 1.6 + 0.2 = 1.8 s.
    /// </summary>
    private IEnumerator StartChestBlowAnimation()
    {
        LT.AudioController.PlayGuiAudio(LT.GameController.VictoryScreenScript.AudioClipVictoryChestExplosion, null);

        float secondAnimationDuration = ChestSkeletonAnimation.skeleton.data.FindAnimation(ChestBlowAnimString).Duration;
        ChestSkeletonAnimation.state.SetAnimation(1, ChestBlowAnimString, false);

        yield return new WaitForSeconds(secondAnimationDuration * 0.8f);
        yield return new WaitForSeconds(0.2f);

        SetRewardBoxScreen();
    }

    private void SetRewardBoxScreen()
    {
        ChestScreenTransform.gameObject.SetActive(false);
        RewardBoxScreenTransform.gameObject.SetActive(true);

        SetRewardContents();
    }

    /// <summary>
    /// Copies each special reward into its box, and moves and shows the "select" label based on the
    /// reward count.
    /// </summary>
    public void SetRewardContents()
    {
        // Only counts of 2 and 3 move the label, each to a fixed Y. Any other count leaves its
        // position unchanged.
        if (SpecialRewardBox.SpecialRewards.Count == 3)
        {
            SelectRewardBoxLabel.transform.localPosition = new Vector3(
                SelectRewardBoxLabel.transform.localPosition.x, 340);
        }
        else if (SpecialRewardBox.SpecialRewards.Count == 2)
        {
            SelectRewardBoxLabel.transform.localPosition = new Vector3(
                SelectRewardBoxLabel.transform.localPosition.x, 502);
        }

        // Hidden when there is a single reward.
        SelectRewardBoxLabel.gameObject.SetActive(SpecialRewardBox.SpecialRewards.Count > 1);

        // Indexes RewardBoxList by reward index, so the list must hold at least as many boxes as
        // there are rewards.
        for (int i = 0; i < SpecialRewardBox.SpecialRewards.Count; i++)
        {
            RewardBoxList[i].Index = i;
            RewardBoxList[i].RewardCount = 1;

            for (int j = 0; j < RewardBoxList[i].BoxEarnedRewards.Length; j++)
            {
                // This method only ever sets IsThereItemReward to true; it never clears it.
                if (SpecialRewardBox.SpecialRewards[i].GiftType == SocialData.GiftTypes.HeroItem)
                {
                    RewardBoxList[i].IsThereItemReward = true;
                }

                // Every earned-reward slot in a box gets the same type and amount. For HeroItem,
                // the amount is the item id that the claim handler later reads.
                RewardBoxList[i].BoxEarnedRewards[j].RewardType = SpecialRewardBox.SpecialRewards[i].GiftType;
                RewardBoxList[i].BoxEarnedRewards[j].RewardAmount = SpecialRewardBox.SpecialRewards[i].Amount;
            }
        }

        RewardBoxesContainer.Reposition();
    }

    #endregion Fresh Reward Screen

    #region Old Reward Screen

    /// <summary>
    /// Shows only as many boxes as there are rewards. For example, with 2 rewards and 3 boxes,
    /// indexes 0 and 1 are active and index 2 is hidden.
    /// </summary>
    private void ResetAllRewardBoxObjects()
    {
        for(int rewardBoxIndex = 0; rewardBoxIndex < RewardBoxList.Count; rewardBoxIndex++)
        {
            RewardBoxList[rewardBoxIndex].gameObject.SetActive(SpecialRewardBox.SpecialRewards.Count > rewardBoxIndex);
        }
    }
    
    //Gets the disccarded rewardbox and hide the gameobjects
    public void HideDiscardedRewardBox(int discardedRewardBoxIndex)
    {
        // Recorded so InsertLastRemovedRewardBox can reinsert the box at the same position.
        DiscardedRewardBoxIndex = discardedRewardBoxIndex;
        RewardBox discardedRewardBox = RewardBoxList[discardedRewardBoxIndex];
        discardedRewardBox.gameObject.SetActive(false);
        _lastRemovedRewardBox = discardedRewardBox;

        //After the repick, the discarded rewardbox has to be removed from the list
        RewardBoxList.Remove(discardedRewardBox);

        // Repositions after the removal so the grid closes the gap left by the hidden box.
        RewardBoxesContainer.Reposition();

        // Hides the action buttons until a new box is picked.
        ButtonsContainer.transform.gameObject.SetActive(false);

        for (int i = 0; i < RewardBoxList.Count; i++)
        {
            //Re-enabling the collider of the new rewardboxes
            RewardBoxList[i].GetComponent<BoxCollider>().enabled = true;
        }
    }

    /// <summary>
    /// The first click opens the chosen box. Clicks after RewardBoxesOpened is set only mark a
    /// selection and show the buttons. Either way, CurrentSelectedReward becomes the clicked box's
    /// first earned reward, which ClaimReward's response later reads.
    /// </summary>
    public void RewardBoxClicked(int rewardBoxIndex)
    {
        SelectedRewardBoxIndex = rewardBoxIndex;
        CurrentSelectedReward = RewardBoxList[SelectedRewardBoxIndex].BoxEarnedRewards[0];

        SelectRewardBoxLabel.gameObject.SetActive(false);

        if (!RewardBoxesOpened)
        {
            //While the rewardboxes are opening right now, their colliders are going to be changed to false
            for (int i = 0; i < RewardBoxList.Count; i++)
            {
                RewardBoxList[i].GetComponent<BoxCollider>().enabled = false;
            }

            // RewardBoxesOpened is set inside OpenRewardBox, so any later click goes to the else
            // branch.
            OpenRewardBox(rewardBoxIndex);
        }
        else
        {
            ButtonsContainer.transform.gameObject.SetActive(true);
            ButtonsContainer.Reposition();

            for (int i = 0; i < RewardBoxList.Count; i++)
            {
                // Called on every box, including the selected one. The selected reward is set back
                // to white after the loop, so this order matters.
                RewardBoxList[i].BoxEarnedRewards[0].DisableUnselectedRewardBoxes();
            }

            CurrentSelectedReward.ActiveRewardIcon.color = Color.white;
            CurrentSelectedReward.RewardAmountLabel.color = Color.white;
        }
    }
    /// <summary>
    /// Plays the chosen box's open animation. The reveal and the event follow only in its
    /// completion callback.
    /// </summary>
    private void OpenRewardBox(int rewardBoxIndex)
    {
        var curSelected = RewardBoxList[rewardBoxIndex];
        // Set before the animation, so clicks during the animation take the selection branch
        // instead of opening again.
        RewardBoxesOpened = true;

        LT.AudioController.PlayGuiAudio(RewardBoxOpenAudioClip);
        
        curSelected.OpenRewardBox(() =>
        {
            // Runs once per special reward. Colliders stay disabled after the reveal until
            // HideDiscardedRewardBox turns them back on.
            for (int i = 0; i < SpecialRewardBox.SpecialRewards.Count; i++)
            {
                RewardBoxList[i].GetComponent<BoxCollider>().enabled = false;

                if (curSelected.BoxEarnedRewards[0].RewardType == SpecialRewardBox.SpecialRewards[i].GiftType)
                {
                    ClaimedRewardIndex = i;                 
                }
            }

            // The reveal happens before the event, so listeners of RewardBoxOpened see the rewards
            // and buttons already in place.
            InitializeRewardBoxScreen();
            FireRewardBoxOpened(rewardBoxIndex);
        });
    }

    //After the rewardboxes has been opened, the earned rewards are going to be on the screen
    private void InitializeRewardBoxScreen()
    {
        // Binds each earned reward to its owning box before SetEarnedRewardFeatures runs on it.
        for(int rewardBoxIndex = 0; rewardBoxIndex < RewardBoxList.Count; rewardBoxIndex++)
        {
            RewardBox rewardBox = RewardBoxList[rewardBoxIndex];

            for (int rewardIndex = 0; rewardIndex < rewardBox.BoxEarnedRewards.Length; rewardIndex++)
            {
                rewardBox.BoxEarnedRewards[rewardIndex].RewardBox = rewardBox;
                rewardBox.BoxEarnedRewards[rewardIndex].SetEarnedRewardFeatures();
            }
        }

        // Passing true lets the repick button appear outside the Game window.
        ArrangeButtons(true);
        ButtonsContainer.transform.gameObject.SetActive(true);
        ButtonsContainer.Reposition();

    }

    //After the rewardboxes are opened and shaked, all of them should be closed with animation and on the same position
    public void CloseActiveRewardBoxes(Action actionToInvoke = null)
    {
        // The same actionToInvoke goes to every box, so it can run once per box.
        // ShuffleRewardBoxesCoroutine counts on that.
        for (int i = 0; i < RewardBoxList.Count; i++)
        {
            RewardBoxList[i].CloseRewardBox(actionToInvoke);
            // Resets the scale right after the close call, without waiting for its callback.
            RewardBoxList[i].transform.localScale = Vector3.one;
        }
    }

    /// <summary>
    /// Removes itself first, so one currency animation raises only one completion event.
    /// </summary>
    private void CommonUIController_IncreaseCurrencyAnimationFinished()
    {
        CommonUIController.IncreaseCurrencyAnimationFinished -= CommonUIController_IncreaseCurrencyAnimationFinished;
        FireClaimOperationCompletedEvent(true);
    }

    private void FireRewardBoxOpened(int rewardBoxIndex)
    {
        if (RewardBoxOpened != null)
            RewardBoxOpened(rewardBoxIndex);
    }

    public void FireRepickUsed(PaymentTypes paymentType, SpecialRewardBox rewardBox)
    {
        if (RepickUsed != null)
            RepickUsed(paymentType, rewardBox);
    }

    /// <summary>
    /// Only sends the request. No response handler is subscribed in this method.
    /// </summary>
    public void RepickRewardBoxes(PaymentTypes paymentType, int discardedRewardIndex)
    {
        RepickRewardsRequest(paymentType, discardedRewardIndex);
    }

    /// <summary>
    /// Closes all boxes, waits until each close callback has fired, then slides the first three
    /// boxes to X = 230 and back to their OldPosition.
    /// </summary>
    public IEnumerator ShuffleRewardBoxesCoroutine()
    {
        ButtonsContainer.transform.gameObject.SetActive(false);
        int suffleItemsCount = RewardBoxList.Count;

        // The close is deferred past the next fixed update. The lambda captures suffleItemsCount,
        // so each callback decrements the same counter. With 3 boxes, 3 callbacks bring it to 0.
        LT.DoAfterFixedUpdate(() =>
        {
            CloseActiveRewardBoxes(() =>
            {
                suffleItemsCount--;
            });
        });

        // Polls once per fixed update. The loop ends only once every box has called back.
        while (suffleItemsCount > 0)
        {
            yield return new WaitForFixedUpdate();
        }

        // Vector3.right scales ShuffleVerticalPos along X. These lines index entries 0 to 2, so
        // the list needs at least three boxes.
        LeanTween.moveLocal(RewardBoxList[0].gameObject, Vector3.right * ShuffleVerticalPos, 0.1f);
        LeanTween.moveLocal(RewardBoxList[1].gameObject, Vector3.right * ShuffleVerticalPos, 0.1f);
        LeanTween.moveLocal(RewardBoxList[2].gameObject, Vector3.right * ShuffleVerticalPos, 0.1f);

        yield return new WaitForSeconds(0.5f);

        LeanTween.moveLocal(RewardBoxList[0].gameObject, RewardBoxList[0].OldPosition, 0.2f);
        LeanTween.moveLocal(RewardBoxList[1].gameObject, RewardBoxList[1].OldPosition, 0.2f);
        LeanTween.moveLocal(RewardBoxList[2].gameObject, RewardBoxList[2].OldPosition, 0.2f);
    }


    #endregion Old Reward Screen

    #region Network Operations

    /// <summary>
    /// Both values travel as bytes. The index is cast to byte, so for example 256 would be sent as
    /// 0.
    /// </summary>
    private void RepickRewardsRequest(PaymentTypes paymentType, int discardedRewardIndex)
    {
        var parameters = new Dictionary<byte, object>();
        parameters.Add((byte)ParameterCode.PaymentType, paymentType);
        parameters.Add((byte)ParameterCode.RewardIndex, (byte)discardedRewardIndex);

        PhotonGameClient.Instance.SendOperationRequest(OperationCode.RepickSpecialRewards, parameters, RequestTypes.Reliable);
    }
    
    /// <summary>
    /// Subscribes before sending, so a fast response is not missed. The handler unsubscribes
    /// itself.
    /// </summary>
    public void ClaimReward()
    {
        PhotonGameClient.OperationResponseReceived += SpecialRewardBoxClaimResponse;

        var parameters = new Dictionary<byte, object>();
        parameters.Add((byte)ParameterCode.RewardIndex, (byte)SelectedRewardBoxIndex);

        PhotonGameClient.Instance.SendOperationRequest(OperationCode.OpenSpecialRewardBox, parameters, RequestTypes.Reliable);
    }

    /// <summary>
    /// Skips responses for other operations and handles only the first OpenSpecialRewardBox
    /// response after ClaimReward.
    /// </summary>
    private void SpecialRewardBoxClaimResponse(OperationCode operationCode, OperationResponse operationResponse, bool issuccess)
    {
        if (operationCode != OperationCode.OpenSpecialRewardBox)
            return;

        Debug.LogWarning("Window_RewardScreen.cs : SpecialRewardBoxClaimResponse with error code : " + (ErrorCode)operationResponse.ReturnCode);
        PhotonGameClient.OperationResponseReceived -= SpecialRewardBoxClaimResponse;
        
        if (issuccess)
        {
            // The gift type arrives as a byte, and Data carries an int reward code.
            SocialData.GiftTypes giftType = (SocialData.GiftTypes)((byte)operationResponse.Parameters[(byte)ParameterCode.GiftType]);
            int rewardCode = (int)operationResponse.Parameters[(byte)ParameterCode.Data];

            switch (giftType)
            {
                case SocialData.GiftTypes.Gold:
                    // If the Gold key is absent, nothing is applied and no completion event is
                    // raised for this claim.
                    if (operationResponse.Parameters.ContainsKey((byte)ParameterCode.Gold))
                    {
                        int gold = (int)operationResponse.Parameters[(byte)ParameterCode.Gold];

                        // PreviousGold keeps the old balance before UserData.Gold takes the
                        // server's total.
                        LT.CommonUIController.PreviousGold = LT.UserData.Gold;
                        LT.UserData.Gold = gold;

                        // Completion is raised only when the currency increase animation finishes,
                        // through the handler subscribed here.
                        CommonUIController.IncreaseCurrencyAnimationFinished += CommonUIController_IncreaseCurrencyAnimationFinished;
                        LT.CommonUIController.ReloadCurrencyPanel(CurrencyPanelAnimationTypes.IncreaseGold, true);
                    }
                    break;
                case SocialData.GiftTypes.Energy:
                    if (operationResponse.Parameters.ContainsKey((byte)ParameterCode.Energy))
                    {
                        // Both timestamps arrive as tick counts and are rebuilt with
                        // DateTime(long).
                        var lastEnergyCalculationTime = new DateTime((long)operationResponse[(byte)ParameterCode.LastEnergyCalculationTime]);
                        var serverTimeStamp = new DateTime((long)operationResponse[(byte)ParameterCode.ServerTimeStampKey]);

                        int energy = (int)operationResponse.Parameters[(byte)ParameterCode.Energy];

                        LT.UserData.LastEnergyCalculationTime = lastEnergyCalculationTime;
                        LegendaryTeamUtils.ServerTimeStamp = serverTimeStamp;

                        LT.CommonUIController.PreviousEnergy = LT.UserData.Energy;
                        LT.UserData.Energy = energy;

                        CommonUIController.IncreaseCurrencyAnimationFinished += CommonUIController_IncreaseCurrencyAnimationFinished;
                        LT.CommonUIController.ReloadCurrencyPanel(CurrencyPanelAnimationTypes.IncreaseEnergy, true);
                    }
                    break;
                case SocialData.GiftTypes.UpgradeGem:
                    if (operationResponse.Parameters.ContainsKey((byte)ParameterCode.UpgradeGemType) && operationResponse.Parameters.ContainsKey((byte)ParameterCode.UpgradeGemAmount))
                    {
                        // The keys are checked, but the type and amount are decoded from Data. For
                        // example, a code of 305 gives gem type value 3 and an amount of 5.
                        var gemType = (UpgradeGemTypes)(byte)(rewardCode / 100);
                        var gemAmount = rewardCode % 100;

                        // Adds a new inventory entry or increments the existing one.
                        if (!LT.UserData.UpgradeGemSlot.UpgradeGemInventory.ContainsKey(gemType))
                            LT.UserData.UpgradeGemSlot.UpgradeGemInventory.Add(gemType, gemAmount);
                        else
                            LT.UserData.UpgradeGemSlot.UpgradeGemInventory[gemType] += gemAmount;

                        FireClaimOperationCompletedEvent(true);
                    }
                    break;
                case SocialData.GiftTypes.HeroItem:
                    
                    Queue<int> emptySlots = null;
                    Item item = null;

                    // The item id comes from the selected reward's amount, as filled in by
                    // SetRewardContents.
                    int itemId = CurrentSelectedReward.RewardAmount;
                    if (LT.Items.ContainsKey(itemId))
                    {
                        item = LT.Items[itemId];
                        emptySlots = LT.Game.FindEmptySlots(LT.Heroes[(int) item.CharacterType], 1);
                    }

                    // Set to -1 when the id is not in LT.Items.
                    LT.GameController.StageFinalItemEarned = item != null ? itemId : -1;
                    // The item is placed only if the hero has an inventory and at least one empty
                    // slot. FindEmptySlots is asked for 1 slot, and the first one dequeued is
                    // used.
                    if (item != null && LT.Heroes[(int) item.CharacterType].Inventory != null && emptySlots != null && emptySlots.Count > 0)
                    {
                        IsItemEquippedAlready = true;
                        int emptySlotNumber = emptySlots.Dequeue();

                        var lootedItem = new UserItem() { ItemId = item.ItemId, Level = 0 };

                        LT.Heroes[(int)item.CharacterType].Inventory.Add(emptySlotNumber, lootedItem);
                        
                    }
                    else
                    {
                        IsItemEquippedAlready = false;
                    }

                    // Raised whether or not the item was placed. IsItemEquippedAlready tells
                    // listeners which outcome happened.
                    FireClaimOperationCompletedEvent(true);
                    break;
            }

            // The tooltip is closed and the boxes are reset only on success.
            if (LT.CommonUIController.CommonItemToolTip.IsToolTipOpened)
                LT.CommonUIController.CommonItemToolTip.CloseToolTip(true);

            for (int rewardBoxIndex = 0; rewardBoxIndex < RewardBoxList.Count; rewardBoxIndex++)
            {
                RewardBoxList[rewardBoxIndex].ResetRewardBoxVariables();
            }
        }
        else
        {
            // On failure, the error code name is stored and shown, and listeners get false.
            LT.Game.LatestError = ((ErrorCode)operationResponse.ReturnCode).ToString();
            LT.InformationScreenController.InitializeInformationScreen(InformationScreenTypes.Information,
                                                                       LT.Game.LatestError,
                                                                       informationScreenText: "InformationScreen_");

            FireClaimOperationCompletedEvent(false);
        }
    }

    #endregion Network Operations

    /// <summary>
    /// Reactivates every listed box, then puts the discarded box back at its old index, clamped to
    /// the list end. For example, index 2 in a 2-box list inserts at 2, making 3 boxes.
    /// </summary>
    private void InsertLastRemovedRewardBox()
    {
        for (int i = 0; i < RewardBoxList.Count; i++)
        {
            RewardBoxList[i].gameObject.SetActive(true);
        }

        if (_lastRemovedRewardBox != null && !RewardBoxList.Contains(_lastRemovedRewardBox))
        {
            _lastRemovedRewardBox.gameObject.SetActive(true);
            RewardBoxList.Insert(Mathf.Min(DiscardedRewardBoxIndex, RewardBoxList.Count), _lastRemovedRewardBox);
        }
        _lastRemovedRewardBox = null;
    }

    private void FireClaimOperationCompletedEvent(bool isSuccessful)
    {
        if (ClaimOperationCompletedEvent != null)
            ClaimOperationCompletedEvent(isSuccessful);
    }

    private bool IsAdAvaible()
    {
        return LT.AdSalesController.CheckAllRequirements(AdSalesData.AdTypes.GoldReward);
    }

    /// <summary>
    /// In the Game window only the main menu button shows, whatever the flag. Elsewhere, play-again
    /// and main menu show, and repick shows only when isShuffleOpen is true. The grid repositions
    /// after the next fixed update, once the active children have changed.
    /// </summary>
    public void ArrangeButtons(bool isShuffleOpen)
    {
        //Victory
        if (!isShuffleOpen)
        {
            if (LT.CurrentWindow == LegendaryTeamWindows.Game)
            {
                PlayAgainButton.gameObject.SetActive(false);
                RepickButton.gameObject.SetActive(false);
                MainMenuButton.gameObject.SetActive(true);

                LT.DoAfterFixedUpdate(() => ButtonsContainer.Reposition());
            }
                //Lucky Dice
            else
            {
                RepickButton.gameObject.SetActive(false);
                PlayAgainButton.gameObject.SetActive(true);
                MainMenuButton.gameObject.SetActive(true);

                LT.DoAfterFixedUpdate(() => ButtonsContainer.Reposition());
            }
        }
        else
        {
            //Victory
            if (LT.CurrentWindow == LegendaryTeamWindows.Game)
            {
                PlayAgainButton.gameObject.SetActive(false);
                RepickButton.gameObject.SetActive(false);
                MainMenuButton.gameObject.SetActive(true);

                LT.DoAfterFixedUpdate(() => ButtonsContainer.Reposition());
            }
            //Lucky Dice
            else
            {
                RepickButton.gameObject.SetActive(true);
                PlayAgainButton.gameObject.SetActive(true);
                MainMenuButton.gameObject.SetActive(true);

                LT.DoAfterFixedUpdate(() => ButtonsContainer.Reposition());
            }
        }
    }

    /// <summary>
    /// All four listed tiers apply Tier3SkinString. Any other tier value sets no skin, but the
    /// slots are still reset.
    /// </summary>
    public static void ChangeChestSkin(SkeletonAnimation skeletonAnimation, SpecialRewardBoxTiers specialRewardBoxTier)
    {
        switch (specialRewardBoxTier)
        {
            case SpecialRewardBoxTiers.Tier1:
                skeletonAnimation.SetSkin(Tier3SkinString);
                break;
            case SpecialRewardBoxTiers.Tier2:
                skeletonAnimation.SetSkin(Tier3SkinString);
                break;
            case SpecialRewardBoxTiers.Tier3:
                skeletonAnimation.SetSkin(Tier3SkinString);
                break;
            case SpecialRewardBoxTiers.Tier4:
                skeletonAnimation.SetSkin(Tier3SkinString);
                break;
        }
        // Resets the slots so the attachments of the newly set skin are applied.
        skeletonAnimation.skeleton.SetSlotsToSetupPose();
    }
}
