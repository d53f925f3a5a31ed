/*
 * Runs the wheel-of-fortune window. A spin starts from a press release or from an up or left swipe
 * over the wheel. SpinFeeOperations takes the fee in this order: daily spin, then free spin, then
 * crystals. The speed goes to Game.StartSpin, and the server result comes back through
 * StartSpinCompleted with a move count, prize and wheel position. RotationHandler tweens the
 * wheel, StopRotation opens the reward window after a pause, and SetRewards applies the prize. The
 * flags _isSpinStarted, _isRewardGiven, _isWofReady and IsRunning block input from the moment a
 * spin is requested until the reward window closes and a delay has passed. A countdown coroutine
 * gives back the daily spin 24 hours after it was last used.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.GUI.Window;
using LegendaryLibrary.Models.Documents.User;
using UnityEngine;
using LegendaryLibrary.Models.General;

/// <summary>
/// Wheel reward is calculated on server side and also determined on server
/// Client should just calculates spin animation and shows the prize which comes from server
/// </summary>
public class WoFController : MonoBehaviour
{
    /// <summary>
    /// Crystal cost of one spin. It is charged only when no daily spin and no free spin is left.
    /// </summary>
    private const int SpinFee = 25;

    /// <summary>
    /// Upper limit used only when an energy prize is granted.
    /// </summary>
    private const int MaxEnergy = 100;

    /// <summary>
    /// Maps a saved wheel slot (1 to 16) to the wheel's z rotation in degrees. A saved position of
    /// 0 means there is nothing to restore.
    /// </summary>
    private Dictionary<int, float> _wheelRotationDict;
    private LegendaryTeam _lt;


    /// <summary>
    /// Static, so it is shared across instances. It is true from the start of the rotation tween
    /// until StopRotation, and swipes are ignored while it is set.
    /// </summary>
    public static bool IsRunning = false;
    [HideInInspector]
    public UpgradeGemTypes CurrentGemType;
    [HideInInspector]
    public int CurrentGemAmount;

    private const float _maxSpeed = 0.95f;
    private const float _minSpeed = 0.15f;

    private float _wheelPosition;

    public float AnimationTimeScale
    {
        get { return _animationTimeScale; }
        set { _animationTimeScale = value; }
    }
    [HideInInspector]
    public float AnimationRoundTripDuration;
    private float _animationTimeScale;
    private float _targetAnimDuration;
    [HideInInspector]
    public int RoutineCounter;
    [HideInInspector]
    public int WheelPosition;
    [HideInInspector]
    public bool LetPlayTheSound;
    /// <summary>
    /// Set once the prize has been applied. While it is true, presses and swipes are ignored and
    /// ShowRewardWindow does not open the window again.
    /// </summary>
    private bool _isRewardGiven;

    public WoFResult Result;
    public RewardWindowController RewardWindowController;
    public WoFPrize Prize;
    public UILabel FreeSpinAmountLabel;

    public UILabel FreeSpinTimeLabel;
    public UILabel CurrentReward;
    public UILabel SpinLabel;
    public Transform WheelAnimation;
    public SkeletonAnimation WheelRot;
    public SkeletonAnimation HowToSpinAnimation;
    public Transform RewardWindow;
    public Transform RewardWindowAnimationContainer;
    public Transform HowToSpinCrystal;
    public Transform HowToSpinFree;
    public Transform FreeSpinPanel;

    public Transform SpinButton;
    public Transform SpinButtonCrystalIcon;
    public Transform SpinButtonFreeSpinIcon;
    public UISprite SpinButtonIcon;
    public UISprite SpinButtonIconPressed;
    /// <summary>
    /// Set as soon as a spin is requested, so a second press or swipe before the server reply does
    /// not call StartSpin again.
    /// </summary>
    private bool _isSpinStarted;

    public WoFPrizeTypes CurrentPrizeType { get; set; }

    public int MoveCount { get; set; }

    public List<WoFSlot> SlotList;

    public AudioSource WheelOfFortuneAudioSource;

    public AudioClip WheelOfFortuneRewardWindowAudioSource;

    public float WheelSpeed { get; set; }

    public int FreeSpins;

    /// <summary>
    /// True while the daily-spin countdown runs. ReloadFreeSpin reads it to decide whether to show
    /// the remaining time.
    /// </summary>
    private bool _isTimerCoroutineWorking;
    public static bool MoveRod;
    public SpinFeeType CurrentSpinFeeType { get; set; }
    /// <summary>
    /// False until a short delay after opening, or after the reward window closes. The button
    /// handler requires it.
    /// </summary>
    private bool _isWofReady;
    private void Awake()
    {
        _lt = LegendaryTeam.Instance;
        // Each value is the wheel angle that puts that slot under the pointer. For example, slot
        // 10 is -156°.
        _wheelRotationDict = new Dictionary<int, float>
        {
             { 1, -9f },
            {2, 17f},
            {3, 35f},
            {4, 63f},
            {5, 88f},
            {6, 110f},
            {7, 130f},
            {8, 154f},
            {9, 178f},
            {10, -156f},
            {11, -140f},
            {12, -115f},
            {13, -95f},
            {14, -70f},
            {15, -52f},
            {16, -26f},
        };
    }
    /// <summary>
    /// The countdown is started by name so that the StopCoroutine("TimerCoroutine") calls can find
    /// it.
    /// </summary>
    void OnEnable()
    {
        CommonUIController.IncreaseCurrencyAnimationFinished += IncreaseCurrencyAnimationFinished;
        _lt.CloseSubwindowButtonClicked += CloseButtonClicked;
        _lt.Game.StartSpinCompleted += StartSpinCompleted;

        if (_lt.UserData.WoFDailySpin < 1)
        {
            StartCoroutine("TimerCoroutine");
        }
        else
        {
            ReloadFreeSpin();
        }
        WheelOfFortuneOpen();
    }

    /// <summary>
    /// The countdown is stopped on focus loss and started again on return. Each start measures the
    /// elapsed time from the clock again, instead of relying on the per-second steps that stop
    /// while the app is in the background.
    /// </summary>
    private void OnApplicationFocus(bool focusStatus)
    {
        if (focusStatus)
        {
            if (_lt.UserData.WoFDailySpin < 1)
            {
                StartCoroutine("TimerCoroutine");
            }
            else
            {
                ReloadFreeSpin();
            }
        }
        else
        {
            StopCoroutine("TimerCoroutine");
        }
    }

    private void SpinButtonOnPress(GameObject go, bool isPressed)
    {
        // Press events are ignored while a spin or reward is in progress, while the reward window
        // is visible, or before input has been re-armed.
        if (_isSpinStarted || _isRewardGiven || RewardWindow.gameObject.activeInHierarchy || !_isWofReady)
        {
            return;
        }

        if (isPressed)
        {
            SpinButtonIcon.gameObject.SetActive(false);
            SpinButtonIconPressed.gameObject.SetActive(true);
        }
        else
        {
            SpinButtonIcon.gameObject.SetActive(true);
            SpinButtonIconPressed.gameObject.SetActive(false);

            SpinFeeOperations();

            // A button spin has no swipe velocity, so it sends a random speed between 0.1 and 2.0.
            // The prize itself comes from the server result.
            var speed = RandomNumberGenerator.Instance.Random(0.1f, 2.0f);

            if (!_isSpinStarted)
            {
                _lt.Game.StartSpin(speed);
            }
            _isSpinStarted = true;
            _isWofReady = false;
        }
    }
 
	/// <summary>
	/// Reverses OnEnable's subscriptions, resets the window state, stops the countdown and unloads
	/// the wheel asset.
	/// </summary>
	void OnDisable () 
	{
        CommonUIController.IncreaseCurrencyAnimationFinished -= IncreaseCurrencyAnimationFinished;
        _lt.Game.StartSpinCompleted -= StartSpinCompleted;

        _lt.CloseSubwindowButtonClicked -= CloseButtonClicked;
        WheelOfFortuneClose();

        RemoveEventHandlers();
        StopCoroutine("TimerCoroutine");

        _lt.AssetBundleController.UnloadWofAsset();
    }

    /// <summary>
    /// Waits 0.3 seconds after opening before the wheel accepts button input and swipes.
    /// </summary>
    private IEnumerator WaitForSwipeHandler()
    {
        yield return new WaitForSeconds(0.3f);
        _isWofReady = true;
        AddEventHandlers();
        StopCoroutine(WaitForSwipeHandler());
    }

    private void AddEventHandlers()
    {
        VallarixGestureManager.OnSwipe += SwipeHandler;
    }

    private void RemoveEventHandlers()
    {
        VallarixGestureManager.OnSwipe -= SwipeHandler;
    }

    public void WheelOfFortuneOpen()
    {
        _lt.MainMenuController.ArrangeCurrenyAndEnergyBarsPositions(false);

        // In offline mode an error screen is shown and the method returns early, so input is never
        // armed.
        if (LegendaryTeam.Instance.Game is OfflineMode)
        {
            _lt.InformationScreenController.InitializeInformationScreen(InformationScreenTypes.Error, Loc.GoOnline_Error,0,0, "InformationScreen_", true,string.Empty,string.Empty,InformationScreenButtons.None);
            return;
        }
        
        FreeSpinPanelOpen();
        ReloadFreeSpin();
        
        // The hint shows the free-spin version when any daily or free spin is left, and the
        // crystal version otherwise.
        var isSpinFree = _lt.UserData.WoFFreeSpins > 0 || _lt.UserData.WoFDailySpin > 0;

        HowToSpinAnimation.gameObject.SetActive(true);
        HowToSpinFree.gameObject.SetActive(isSpinFree);
        HowToSpinCrystal.gameObject.SetActive(!isSpinFree);

        // Puts the wheel back on the last slot the server returned. The world rotation is reset
        // first, then the local z angle is set from the table.
        if (_lt.UserData.WoFWheelPos != 0)
        {
            _wheelPosition = _wheelRotationDict[_lt.UserData.WoFWheelPos];
            WheelAnimation.gameObject.transform.rotation = Quaternion.Euler(0, 0, 0);
            WheelAnimation.gameObject.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, _wheelPosition));
        }

        _isRewardGiven = false;

        // If the reward window is still open, input is re-armed later by WaitForRewardGiven
        // instead.
        if (!RewardWindow.gameObject.activeInHierarchy)
        {
            StartCoroutine(WaitForSwipeHandler());
        }
    }

    /// <summary>
    /// Resets the spin flags and turns the top-bar buttons back on. It does not touch the countdown
    /// or the event subscriptions.
    /// </summary>
    public void WheelOfFortuneClose()
    {
        WheelOfFortuneAudioSource.volume = 1;
        FreeSpinPanelClose();
        IsRunning = false;
        _isSpinStarted = false;
        _isRewardGiven = false;
        MoveRod = false;
        SetActiveEnergyAndCrystalPanels(true);
    }

    /// <summary>
    /// A close request is ignored while an information screen is showing.
    /// </summary>
    private void CloseButtonClicked()
    {
        if (_lt.InformationScreenController.gameObject.activeInHierarchy)
        {
            return;
        }

        WheelOfFortuneClose();
    }

    /// <summary>
    /// The reward window closes only after the shared currency counter animation finishes.
    /// </summary>
    private void IncreaseCurrencyAnimationFinished()
    {
        RewardWindowClose();
    }

    /// <summary>
    /// Swipes are dropped at once. After a one-second pause the window opens, unless the reward was
    /// already given.
    /// </summary>
    private IEnumerator ShowRewardWindow()
    {
        RemoveEventHandlers();
        yield return new WaitForSeconds(1f);

        if (!_isRewardGiven)
        {
            RewardWindowOpen();
        }
    }

    /// <summary>
    /// Applies the prize through SetRewards and pops the window in from 30% scale. When a slot was
    /// saved, it snaps the wheel to that slot's exact angle, then runs Close followed by Open to
    /// reset the flags and the hints. That pass clears _isRewardGiven again. Because the reward
    /// window is already active, Open does not re-arm input here.
    /// </summary>
    public void RewardWindowOpen()
    {
        RemoveEventHandlers();

        _lt.AudioController.PlayGuiAudio(WheelOfFortuneRewardWindowAudioSource, null, 0f, false);

        RewardWindowAnimationContainer.transform.localScale = Vector2.one*0.3f;
        RewardWindow.gameObject.SetActive(true);

        SetRewards();
        LeanTween.scale(RewardWindowAnimationContainer.gameObject, Vector3.one, 0.3f).setEase(LeanTweenType.easeOutBack);
        _isRewardGiven = true;
        if (_lt.UserData.WoFWheelPos != 0)
        {
            _wheelPosition = _wheelRotationDict[_lt.UserData.WoFWheelPos];
            WheelAnimation.gameObject.transform.rotation = Quaternion.Euler(0, 0, 0);
            WheelAnimation.gameObject.transform.rotation = Quaternion.Euler(0, 0,_wheelPosition);
            WheelRot.state.SetAnimation(1, "ArrowStand", false);
            WheelOfFortuneClose();
            WheelOfFortuneOpen();
        }

        LegendaryTeam.Instance.CommonUIController.ButtonAddCrystal.gameObject.SetActive(false);
        // This runs after WheelOfFortuneClose turned the top-bar buttons back on, so they stay
        // disabled while the reward shows.
        SetActiveEnergyAndCrystalPanels(false);
    }

    /// <summary>
    /// Applies the server prize to the local user data and fills the matching reward panel. Gold,
    /// crystals and free spins are added directly. Energy is not added here: only
    /// CommonUIController.EnergyToBeIncreased is set, capped at MaxEnergy. For example, energy 90
    /// with a prize of 25 gives 10, and energy at 100 or more sets nothing.
    /// </summary>
    public void SetRewards()
    {
        switch (CurrentPrizeType)
        {
            case WoFPrizeTypes.Currency:
                RewardWindowController.CurrencyReward.gameObject.SetActive(true);
                RewardWindowController.CurrencyRewardAmount.text = "+" + Prize.Amount + " " + Loc.Game_Golds;
                _lt.UserData.Gold += Prize.Amount;
                break;
            case WoFPrizeTypes.Energy:
                RewardWindowController.EnergyReward.gameObject.SetActive(true);
                RewardWindowController.EnergyAmountLabel.text = "+" + Prize.Amount + " " + Loc.Game_Energy;
                if (_lt.UserData.Energy < MaxEnergy)
                {
	                if (_lt.UserData.Energy + Prize.Amount > MaxEnergy)
	                {
		                var increaseAmount = MaxEnergy - _lt.UserData.Energy;
		                _lt.CommonUIController.EnergyToBeIncreased = increaseAmount;
	                }
	                else
	                {
		                _lt.CommonUIController.EnergyToBeIncreased = Prize.Amount;
	                }
                    
                }
                break;
            case WoFPrizeTypes.PremiumCurrency:
                RewardWindowController.PremiumCurrencyReward.gameObject.SetActive(true);
                RewardWindowController.PremiumCurrencyRewardAmount.text = "+" + Prize.Amount + " " + Loc.Game_Crystals;
                _lt.UserData.Crystal += Prize.Amount;

                break;
            case WoFPrizeTypes.FreeSpin:
                RewardWindowController.FreeSpinReward.gameObject.SetActive(true);
				RewardWindowController.FreSpinCurrencyAmount.text = "+" + string.Format(Loc.Wof_FreeSpin, Prize.Amount);
                _lt.UserData.WoFFreeSpins += Prize.Amount;
                break;

            case WoFPrizeTypes.FreeGem:
                RewardWindowController.FreeGemReward.gameObject.SetActive(true);
                // CurrentGemAmount is the new total, not an increase. The label shows the
                // difference: an existing 3 with a total of 5 shows "+2". The inventory entry is
                // then set to the total.
                var gemExistingAmount = _lt.UserData.UpgradeGemSlot.UpgradeGemInventory.ContainsKey(CurrentGemType) ? _lt.UserData.UpgradeGemSlot.UpgradeGemInventory[CurrentGemType] : 0;
                RewardWindowController.FreeGemAmount.text = "+" + (CurrentGemAmount - gemExistingAmount ) + " " + Loc.ItemUpgrade_GemName_1;

                if (!_lt.UserData.UpgradeGemSlot.UpgradeGemInventory.ContainsKey(CurrentGemType))
                {
                    _lt.UserData.UpgradeGemSlot.UpgradeGemInventory.Add(CurrentGemType,
                        CurrentGemAmount);
                }
                else
                {
                    _lt.UserData.UpgradeGemSlot.UpgradeGemInventory[CurrentGemType] = CurrentGemAmount;
                }

            break;
        }

        _isRewardGiven = true;
    }

    /// <summary>
    /// Turns the add-crystal and add-energy buttons on or off, so they cannot be used during a spin
    /// or while the reward shows.
    /// </summary>
    private void SetActiveEnergyAndCrystalPanels(bool isActive)
    {
        _lt.CommonUIController.ButtonAddCrystal.gameObject.GetComponent<BoxCollider>().enabled = isActive;
        _lt.CommonUIController.ButtonAddCrystal.gameObject.GetComponent<Button_CommonUI_AddCurrency>().enabled = isActive;
        _lt.CommonUIController.ButtonEnergyAddMore.gameObject.GetComponent<BoxCollider>().enabled = isActive;
    }
    /// <summary>
    /// Shrinks the window back to 30% scale. When the tween completes it hides every reward
    /// variant, recomputes the spin hints, restores the top bar and the close button, then re-arms
    /// input one second later.
    /// </summary>
    public void RewardWindowClose()
    {
        LeanTween.scale(RewardWindowAnimationContainer.gameObject, Vector3.one*0.3f, 0.3f).setEase(LeanTweenType.easeInBack).setOnComplete(() =>
        {
            RewardWindowController.PremiumCurrencyReward.gameObject.SetActive(false);
            RewardWindowController.CurrencyReward.gameObject.SetActive(false);
            RewardWindowController.FreeSpinReward.gameObject.SetActive(false);
            RewardWindowController.FreeGemReward.gameObject.SetActive(false);
            RewardWindowController.EnergyReward.gameObject.SetActive(false);
            RewardWindowController.Fail.gameObject.SetActive(false);
            HowToSpinFree.gameObject.SetActive(_lt.UserData.WoFFreeSpins > 0 || _lt.UserData.WoFDailySpin > 0);
            HowToSpinCrystal.gameObject.SetActive(_lt.UserData.WoFFreeSpins < 1 && _lt.UserData.WoFDailySpin < 1);

            LegendaryTeam.Instance.CommonUIController.CrystalPanelAnimator.enabled = true;
            LegendaryTeam.Instance.CommonUIController.ButtonAddCrystal.gameObject.SetActive(true);
            SetActiveEnergyAndCrystalPanels(true);

            RewardWindow.gameObject.SetActive(false);
            WindowController.Instance.SetCloseButtonVisibility(true);

            StartCoroutine(WaitForRewardGiven());
        });
        
    }

    /// <summary>
    /// Re-arms swipes and button presses one second after the reward window has closed.
    /// </summary>
    private IEnumerator WaitForRewardGiven()
    {
        yield return new WaitForSeconds(1f);
        AddEventHandlers();
        StopCoroutine(WaitForRewardGiven());
        _isWofReady = true;
    }

    public void FreeSpinPanelOpen()
    {
        FreeSpinPanel.gameObject.SetActive(true);
    }

    public void FreeSpinPanelClose()
    {
        FreeSpinPanel.gameObject.SetActive(false);
    }

    /// <summary>
    /// Turns the server move count into a relative rotation, degrees = MoveCount × 360 / 16, one
    /// sixteenth of a turn per slot. For example, 40 moves give 900°, which is two and a half
    /// turns. The time scale is MoveCount / 48 (0.0208333 per move), so 40 moves give about 0.83.
    /// The 4-second easeOutExpo tween calls StopRotation when it completes. Because the rotation is
    /// relative, the landing slot depends on the wheel starting from the restored previous slot.
    /// </summary>
    void RotationHandler()
    {
        float movecount = MoveCount;

        float moveDegree = (movecount*360)/16;

        float moveSpeed;
        moveSpeed = (movecount)*0.0208333333f;

        AnimationTimeScale = moveSpeed;

        LeanTween.rotateAroundLocal(WheelAnimation.gameObject, Vector3.forward, moveDegree, 4f).setEase(LeanTweenType.easeOutExpo).setOnComplete(StopRotation);
        _isSpinStarted = true;

        // The wheel sound follows the global sound setting: it plays at full volume, or is muted
        // and stopped.
        if (_lt.SoundStatus == AudioStatus.On)
        {
            WheelOfFortuneAudioSource.volume = 1;
            WheelOfFortuneAudioSource.Play();

        }
      
        else
        {
            WheelOfFortuneAudioSource.volume = 0;
            WheelOfFortuneAudioSource.Stop();
        }

        RoutineCounter = 0;
        // Freezes the pointer skeleton animation for the duration of the tween.
        WheelRot.timeScale = 0;
        IsRunning = true;
        SetActiveEnergyAndCrystalPanels(false);
        WindowController.Instance.SetCloseButtonVisibility(false);
    }

    /// <summary>
    /// Runs at the end of the tween. It clears the running flags, silences the wheel and schedules
    /// the reward window.
    /// </summary>
    public void StopRotation()
    {
        
        AnimationTimeScale = 0;
        RoutineCounter = 0;
        IsRunning = false;
        _isSpinStarted = false;

        LetPlayTheSound = false;
        WheelOfFortuneAudioSource.volume = 0;

        WheelOfFortuneAudioSource.Stop();
        WheelRot.timeScale = 0;

        StartCoroutine(ShowRewardWindow());
    }

    /// <summary>
    /// Spins the wheel from a swipe. Down and right swipes are ignored, and so is any swipe whose
    /// pointer is not over a collider on layer 21. That check casts a ray of length 1 along +z from
    /// one unit in front of the pointer.
    /// </summary>
    void SwipeHandler(Vector2 startPosition,Vector2 endPos, SwipeDirection direction, Vector2 velocity)
    {
        if (IsRunning || _isSpinStarted || RewardWindow.gameObject.activeInHierarchy || _isRewardGiven || 
            direction == SwipeDirection.Down || direction == SwipeDirection.Right)
        {
            return;
        }

        if (LegendaryTeam.Instance.Game is OfflineMode)
        {
            _lt.InformationScreenController.InitializeInformationScreen(InformationScreenTypes.Error, Loc.GoOnline_Error,0,0, "InformationScreen_", true, string.Empty, string.Empty, InformationScreenButtons.None);
            return;
        }

        if (!Physics.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition) - Vector3.forward, Vector3.forward, 1f, 1 << 21))
        {
            return;
        }

        SpinFeeOperations();

        // Swipe speed is the sum of the absolute velocity components, plus 10%, divided by 10000.
        // For example, a velocity of (3000, -1000) gives 4000, then 4400, then 0.44.
        var speed = Mathf.Abs(velocity.x) + Mathf.Abs(velocity.y);

        speed += speed*0.1f; // these are for physical swipe calculation  
        WheelSpeed = speed/10000; // these are for physical swipe calculation

        if (!_isSpinStarted)
        {
            _lt.Game.StartSpin(WheelSpeed);
        }
        _isSpinStarted = true;
    }

    /// <summary>
    /// Restores the daily spin at once if more than a day has passed since it was last used.
    /// Otherwise it counts down from 24 hours minus the elapsed time and updates the label each
    /// second. For example, 20h30m elapsed shows 03:30:00. The remaining time is reduced in
    /// one-second steps rather than read from the clock again, which is why focus changes restart
    /// the coroutine.
    /// </summary>
    private IEnumerator TimerCoroutine()
    {
        _isTimerCoroutineWorking = true;

        var timeDiff = LegendaryTeamUtils.LTDateTimeNow.Subtract(_lt.UserData.LastWoFDailySpinDate);

        if (timeDiff.TotalDays > 1)
        {
            _lt.UserData.WoFDailySpin = 1;
            _isTimerCoroutineWorking = false;
            yield break;
        }
       
        var timeLeft = TimeSpan.FromHours(24f) - timeDiff;

        while (timeLeft.TotalDays > 0)
        {
            // Only hours, minutes and seconds are formatted. Any whole-day part of the remaining
            // time is not shown.
            FreeSpinAmountLabel.text = string.Format(Loc.Wof_FreeSpin_RemainingTime, FreeSpins,
                string.Format("{0:00}:{1:00}:{2:00}", timeLeft.Hours,timeLeft.Minutes,timeLeft.Seconds));
          
            yield return new WaitForSeconds(1f);
            timeLeft = timeLeft.Subtract(TimeSpan.FromSeconds(1f));
        }

        _lt.UserData.WoFDailySpin = 1;
        _isTimerCoroutineWorking = false;

        ReloadFreeSpin();
    }

    /// <summary>
    /// FreeSpins is the sum of free and daily spins. While the countdown runs, the label shows that
    /// count together with the remaining time. Otherwise it uses the singular text, with "s" added
    /// for 2 or more.
    /// </summary>
    public void ReloadFreeSpin()
    {
        FreeSpins = _lt.UserData.WoFFreeSpins + _lt.UserData.WoFDailySpin;
        _lt.MainMenuController.SetFreeSpin(null);

        if (_isTimerCoroutineWorking)
        {
            // This test passes whenever the last daily spin date is in the past. The count-only
            // text is used when that date is later than the current time.
            if (LegendaryTeamUtils.LTDateTimeNow.Subtract(_lt.UserData.LastWoFDailySpinDate).TotalDays > 0 )
            {
                var  timeDiff = LegendaryTeamUtils.LTDateTimeNow.Subtract(_lt.UserData.LastWoFDailySpinDate);
                var timeLeft =  TimeSpan.FromHours(24f) - timeDiff;
                FreeSpinAmountLabel.text = string.Format(Loc.Wof_FreeSpin_RemainingTime, FreeSpins,
                string.Format("{0:00}:{1:00}:{2:00}", timeLeft.Hours, timeLeft.Minutes, timeLeft.Seconds));
                _lt.MainMenuController.WheelOfFortuneAnimationController.StartAnimations();
            }
            else
            {
                FreeSpinAmountLabel.text = FreeSpins < 2 ? string.Format(Loc.Wof_FreeSpin, FreeSpins) : string.Format(Loc.Wof_FreeSpin + "s", FreeSpins);
            }
        }
        else
        {
            FreeSpinAmountLabel.text = FreeSpins < 2 ? string.Format(Loc.Wof_FreeSpin, FreeSpins) : string.Format(Loc.Wof_FreeSpin + "s", FreeSpins);
        }
    }

  

    /// <summary>
    /// Stores the server result for the rotation and for SetRewards. The wheel position is saved
    /// into user data before spinning, so later restores land on the new slot.
    /// </summary>
    void StartSpinCompleted(float wheelSpeed, WoFResult woFResult, UpgradeGemTypes gemType, int gemAmount)
    {
        var moveCount = woFResult.MoveCount;
        var prize = woFResult.Prize;
        var wheelPos = woFResult.WhellPos;

        CurrentPrizeType = prize.Type;
        Result = woFResult;
        MoveCount = moveCount;
        Prize = prize;
        WheelPosition = wheelPos;
        CurrentGemType = gemType;
        CurrentGemAmount = gemAmount;
        _lt.UserData.WoFWheelPos = wheelPos;
        this.Spin();
    }

    public void Spin()
    {
        LetPlayTheSound = true;
        RotationHandler();
    }

    /// <summary>
    /// Records the previous energy, gold and crystal values for the currency animation, then takes
    /// the fee. If crystals are below SpinFee and no spins are left, it opens the crystal window
    /// and charges nothing. A daily spin is used before a free spin, and using it stamps the
    /// current time as its last-use date.
    /// </summary>
    public void SpinFeeOperations()
    {
        _lt.CommonUIController.PreviousEnergy = _lt.UserData.Energy;
        _lt.CommonUIController.PreviousGold = _lt.UserData.Gold;
        _lt.CommonUIController.PreviousCrystal = _lt.UserData.Crystal;

        // CrystalCount Check
        if (_lt.UserData.Crystal < SpinFee && _lt.UserData.WoFFreeSpins == 0 && _lt.UserData.WoFDailySpin == 0)
        {
            WindowController.Instance.OpenChildWindow(WindowIdentifiers.CrystalWindow, false, true, VisibleResourceBars.Current, null);
            return;
        }

        HowToSpinAnimation.gameObject.SetActive(false);

        if (_lt.UserData.WoFDailySpin + _lt.UserData.WoFFreeSpins > 0)
        {
            if (_lt.UserData.WoFDailySpin > 0)
            {
                _lt.UserData.WoFDailySpin --;
                _lt.UserData.LastWoFDailySpinDate = LegendaryTeamUtils.LTDateTimeNow;
            }
            else if (_lt.UserData.WoFFreeSpins > 0)
            {
                _lt.UserData.WoFFreeSpins--;
            }

            // The countdown is started whenever no daily spin remains, whichever kind of spin was
            // used.
            if (_lt.UserData.WoFDailySpin <= 0)
            {
                _isTimerCoroutineWorking = true;
                StartCoroutine("TimerCoroutine");
            }            
            ReloadFreeSpin();
            CurrentSpinFeeType = SpinFeeType.Spin;
        }
        else
        {
            // The crystal charge runs the decrease animation, then resets PreviousCrystal to the
            // new balance.
            _lt.UserData.Crystal -= SpinFee;
            _lt.CommonUIController.ReloadCurrencyPanel(CurrencyPanelAnimationTypes.DecreaseCrystal, true, false);
            _lt.CommonUIController.PreviousCrystal = _lt.UserData.Crystal;
            CurrentSpinFeeType = SpinFeeType.Crystal;
        }
    }    
}
