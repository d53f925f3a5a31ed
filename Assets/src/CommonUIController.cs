/*
 * Drives a shared menu overlay that shows gold, crystal and energy, and animates changes to those
 * numbers. The ReloadCurrencyPanel overload that takes an animation type picks a coroutine. Each
 * coroutine counts a label from a stored Previous value toward the current user data, marks the
 * panel as busy, raises a start event, and at the end writes the exact user data values back. It
 * then raises a finish event. The same component keeps the achievement slider sound in step with
 * the game's sound settings, runs the infinite-energy countdown and resets panels on logout.
 */
using System;
using System.Collections;
using Assets.Scripts.GUI.CommonUI;
using UnityEngine;
using Debug = UnityEngine.Debug;
using System.Globalization;

public partial class CommonUIController : MonoBehaviour
{
	/// <summary>
	/// Panel and controller references assigned in the scene; the coroutines and LogOut use them
	/// without null checks, except the two currency animators in the NoAnimation branch and the
	/// achievement audio source.
	/// </summary>
	public AvatarPanelController AvatarPanelController;
	public EnergyPanelController EnergyPanelController;
	public Window_Common_VersusScreen VersusScreenController;
	public ServerSliderAndPopupController ServerSliderAndPopupController;
	public GiftController GiftController;
	public InboxController InboxController;
	public PlayerController PlayerController;
	public AvatarController AvatarController;
	public ConvertAccountAndShowBannersController ConvertAccountAndShowBannersController;
    public Window_RewardScreen RewardBoxScreen;

    public Transform ToolTipsTransform;
    public Window_Common_ItemToolTip CommonItemToolTip;
	public Window_Common_CharacterToolTip CommonCharacterToolTip;
	public Window_Common_HelperToolTip HelperItemToolTip;
	public RankItem RankItem;
	public RankPanelController RankPanel;

	public GameObject Background;
	public GameObject BackButton;
	public GameObject CloseButton;
	public GameObject CurrencyPanel;
	public GameObject ButtonAddCrystal;
	public GameObject AchievementSlider;
	public GameObject TransparentBgAboveCurrency;
	public GameObject TransparentBgBelowCurrency;
	public GameObject SceneCrossfadeSprite;
	public GameObject ButtonGoOnline;
	public Transform TopLeftBorder;
	public Transform BottomRightBorder;

	public Animator GoldPanelAnimator;
	public Animator CrystalPanelAnimator;
	public UILabel GoldLabel;
	public UILabel CrystalLabel;
	public AudioSource AchievementSliderAudioSource;
	public AudioClip AudioClipAchievementEnter;
	public AudioClip AudioClipAchievementExit;
	public UISprite TransparentBackgroundMenuTransition;
	public Button_Energy_AddMore ButtonEnergyAddMore;

	/// <summary>
	/// Shared colour constants; being static and readonly, every instance and every caller sees the
	/// same values.
	/// </summary>
	[HideInInspector]
	public static readonly Color CommonBgGreenColor = new Color32(155, 255, 0, 255);
	[HideInInspector]
	public static readonly Color CommonLabelGreenColor = new Color32(242, 223, 197, 255);
	[HideInInspector] 
	public static readonly Color CommonBgNormalColor = Color.white;
	[HideInInspector] 
	public static readonly Color CommonLabelNormalColor = new Color32(185, 166, 146, 255);
	/// <summary>
	/// Static finish events, raised at the end of each counting coroutine after the labels show
	/// their final values. A subscriber needs no reference to a particular controller.
	/// </summary>
	public static event Action DecreaseCurrencyAnimationFinished;
	public static event Action IncreaseCurrencyAnimationFinished;
	
	/// <summary>
	/// Each Previous value is the start point of a counting animation. Its setter treats any
	/// negative value as "use what the user has now". For example, setting PreviousGold = -1 while
	/// the user has 300 gold stores 300, so a later gold animation starts and ends at 300.
	/// </summary>
	private float _previousGold;
	public float PreviousGold
	{
		get { return _previousGold; }
		set { _previousGold = value < 0 ? LegendaryTeam.Instance.UserData.Gold : value; }
	}

	private float _previousCrystal;
	public float PreviousCrystal
	{
		get { return _previousCrystal; }
		set { _previousCrystal = value < 0 ? LegendaryTeam.Instance.UserData.Crystal : value; }
	}

	private float _previousEnergy;
	public float PreviousEnergy
	{
		get { return _previousEnergy; }
		set { _previousEnergy = value < 0 ? LegendaryTeam.Instance.UserData.Energy : value; }
	}

	/// <summary>
	/// Busy flag for the currency animations. Setting it also turns the back button's collider off
	/// while true and back on when false, so the back button cannot be pressed while numbers are
	/// counting.
	/// </summary>
	private bool _isAnimationWorking;
	public bool IsAnimationWorking
	{
		get { return _isAnimationWorking; }
		set
		{
			_isAnimationWorking = value;
			BackButton.GetComponent<Collider>().enabled = !_isAnimationWorking;
		}
	}

	/// <summary>
	/// Cultures built once in Awake. Because they are static, the most recent Awake of any instance
	/// decides their values. Passing false skips the user's system overrides for that culture.
	/// </summary>
	public static CultureInfo UserCultereInfo;
	public static CultureInfo EnglishCultereInfo;

	void Awake()
	{
		UserCultereInfo = new CultureInfo(PanLocManager.Instance.CurrentLanguage, false);
		EnglishCultereInfo = new CultureInfo("en", false);
	}

	/// <summary>
	/// Hides the cursor and clears any busy state left from a previous enable. It subscribes to
	/// sound changes and applies the current status and volume straight away, so the audio source
	/// is right before the first change event arrives.
	/// </summary>
	void OnEnable()
	{
		Cursor.visible = false;
		IsAnimationWorking = false;
		LegendaryTeam.Instance.SoundStatusChanged += SoundStatusChanged;
		InitializeSoundStatus(LegendaryTeam.Instance.SoundStatus);
		InitializeSoundVolume(LegendaryTeam.Instance.SoundVolume);
	}

	/// <summary>
	/// Removes the handler added in OnEnable, so a disabled controller does not react to sound
	/// changes.
	/// </summary>
	void OnDisable()
	{
		LegendaryTeam.Instance.SoundStatusChanged -= SoundStatusChanged;
	}

	private void SoundStatusChanged(AudioStatus currentStatus)
	{
		InitializeSoundStatus(currentStatus);
	}

	/// <summary>
	/// On enables the achievement audio source and reapplies the stored volume, because a source
	/// that was off may have missed volume changes. Off only disables the source. Any other status
	/// leaves it as it is.
	/// </summary>
	public void InitializeSoundStatus(AudioStatus status)
	{
		switch (status)
		{
			case AudioStatus.On:
				if (AchievementSliderAudioSource != null)
				{
					AchievementSliderAudioSource.enabled = true;
				}
				InitializeSoundVolume(LegendaryTeam.Instance.SoundVolume);
				break;
			case AudioStatus.Off:
				if (AchievementSliderAudioSource != null)
				{
					AchievementSliderAudioSource.enabled = false;
				}
				break;
		}
	}

	public void InitializeSoundVolume(float soundVolume)
	{
		if (AchievementSliderAudioSource != null)
		{
			AchievementSliderAudioSource.volume = soundVolume;
		}
	}

    /// <summary>
    /// Sets both labels straight to the user's values with no animation. It does nothing outside
    /// online mode or before user data exists. "{0:n0}" groups thousands and drops decimals, so
    /// 12345.6 becomes "12,346" under an English current culture.
    /// </summary>
    public void ReloadCurrencyPanel(bool isActive = true)
    {
        if (LegendaryTeam.Instance.Game is OnlineMode)
        {
            if (LegendaryTeam.Instance.UserData == null)
                return;

            GoldLabel.text = string.Format("{0:n0}", LegendaryTeam.Instance.UserData.Gold);
            CrystalLabel.text = string.Format("{0:n0}", LegendaryTeam.Instance.UserData.Crystal);
            CurrencyPanel.SetActive(isActive);
        }
    }
    /// <summary>
    /// Chooses how to move the panel to the current user data. NoAnimation writes the values and
    /// resets both "IsBigger" flags. Every other type starts a coroutine that counts from the
    /// Previous values, so those should hold the old amounts before this call. Like the other
    /// overload, it does nothing outside online mode or without user data.
    /// </summary>
    public void ReloadCurrencyPanel(CurrencyPanelAnimationTypes animationType, bool isActive = true, bool isEnergyActive = false)
	{
        if (LegendaryTeam.Instance.Game is OnlineMode)
        {
            if (LegendaryTeam.Instance.UserData == null)
                return;

            switch (animationType)
            {
                case CurrencyPanelAnimationTypes.NoAnimation:
                    GoldLabel.text = string.Format("{0:n0}", LegendaryTeam.Instance.UserData.Gold);
                    CrystalLabel.text = string.Format("{0:n0}", LegendaryTeam.Instance.UserData.Crystal);
                    if (GoldPanelAnimator != null)
                    {
                        GoldPanelAnimator.SetBool("IsBigger", false);
                    }
                    if (CrystalPanelAnimator != null)
                    {
                        CrystalPanelAnimator.SetBool("IsBigger", false);
                    }
                    CurrencyPanel.SetActive(isActive);
                    break;
                case CurrencyPanelAnimationTypes.IncreaseGold:
                case CurrencyPanelAnimationTypes.IncreaseCrystal:
                    // Single-currency types share one coroutine each for increase and decrease;
                    // the coroutine selects gold or crystal from the type.
                    StartCoroutine(IncreaseCurrencyAnimation(animationType, isActive));
                    break;
                case CurrencyPanelAnimationTypes.DecreaseGold:
                case CurrencyPanelAnimationTypes.DecreaseCrystal:
                    StartCoroutine(DecreaseCurrencyAnimation(animationType, isActive));
                    break;
                case CurrencyPanelAnimationTypes.IncreaseBoth:
                    StartCoroutine(IncreaseAllCurrencies(isActive));
                    break;
                case CurrencyPanelAnimationTypes.DecreaseBoth:
                    StartCoroutine(DecreaseAllCurrencies(isActive));
                    break;
                case CurrencyPanelAnimationTypes.IncreaseGoldDecreaseCrystal:
                    StartCoroutine(IncreaseGoldDecreaseCrystal(isActive));
                    break;
                case CurrencyPanelAnimationTypes.IncreaseCrystalDecreaseGold:
                    StartCoroutine(DecreaseGoldIncreaseCrystal(isActive));
                    break;
                case CurrencyPanelAnimationTypes.IncreaseEnergyDecreaseCrystal:
                    StartCoroutine(IncreaseEnergyDecreaseCrystal(isActive));
                    break;
                case CurrencyPanelAnimationTypes.IncreaseEnergy:
                    StartCoroutine(IncreaseEnergy(isActive));
                    break;
            }
        }
	}

	/// <summary>
	/// Counts one currency down from its Previous value to the user's value over 50 fixed updates.
	/// Each step is fixedDeltaTime times the drop. With fixedDeltaTime 0.02 and a drop from 1000 to
	/// 500, each step removes 10, and 50 steps remove exactly 500. With any other timestep the
	/// label can stop elsewhere, but the final writes show the true values.
	/// </summary>
	public IEnumerator DecreaseCurrencyAnimation(CurrencyPanelAnimationTypes animationType, bool isActive = true)
	{
        IsAnimationWorking = true;
        AvatarPanelController.DisableAvatarClick = true;
        Animator currentAnimator = null;
		float currencyNeeded = 0;
		UILabel currentLabel = null;
		float currentCurrency = 0;

		switch (animationType)
		{
			case CurrencyPanelAnimationTypes.DecreaseGold:
		        currentAnimator = GoldPanelAnimator;
                currentLabel = GoldLabel;
                currentCurrency = PreviousGold;
                currencyNeeded = currentCurrency - LegendaryTeam.Instance.UserData.Gold;
		        break;
			case CurrencyPanelAnimationTypes.DecreaseCrystal:
                currentAnimator = CrystalPanelAnimator;
                currentLabel = CrystalLabel;
                currentCurrency = PreviousCrystal;
                currencyNeeded = currentCurrency - LegendaryTeam.Instance.UserData.Crystal;
                break;
		}

		// Only the two decrease types set an animator. Any other type leaves it null and the
		// coroutine exits here without touching labels or raising events.
		var unitDecreaseAmount = Time.fixedDeltaTime*currencyNeeded;
		if (currentAnimator == null)
        {
            yield break;
        }

        FireDecreaseCurrencyAnimationStarted(animationType);
		currentAnimator.SetBool("IsBigger", true);
		// The label is rounded for display only; currentCurrency keeps its fractional part between
		// steps.
		for (int i = 0; i < 50; i++)
		{
			currentCurrency -= unitDecreaseAmount;
			currentLabel.text = currentCurrency.ToString("n0");
			yield return new WaitForFixedUpdate();
		}
		currentAnimator.SetBool("IsBigger", false);
	    IsAnimationWorking = false;
        // Both labels are rewritten from user data, not from currentCurrency, so rounding drift
        // from the steps never stays visible.
        GoldLabel.text = string.Format("{0:n0}", LegendaryTeam.Instance.UserData.Gold);
        CrystalLabel.text = string.Format("{0:n0}", LegendaryTeam.Instance.UserData.Crystal);
		AvatarPanelController.DisableAvatarClick = false;
		CurrencyPanel.SetActive(isActive);
		if (DecreaseCurrencyAnimationFinished != null)
		{
			DecreaseCurrencyAnimationFinished();
		}
	}

	/// <summary>
	/// The increase version of the single-currency count: step = fixedDeltaTime × (user value −
	/// Previous value), added 50 times. Going from 200 to 700 gold with fixedDeltaTime 0.02 adds 10
	/// per step and ends at 700.
	/// </summary>
	public IEnumerator IncreaseCurrencyAnimation(CurrencyPanelAnimationTypes animationType, bool isActive = true)
	{
        IsAnimationWorking = true;
        AvatarPanelController.DisableAvatarClick = true;
        Animator currentAnimator = null;
		float currencyNeeded = 0;
		UILabel currentLabel = null;
		float currentCurrency = 0;

		switch (animationType)
		{
			case CurrencyPanelAnimationTypes.IncreaseGold:
				currentAnimator = GoldPanelAnimator;
				currentLabel = GoldLabel;
				currentCurrency = PreviousGold;
				currencyNeeded = LegendaryTeam.Instance.UserData.Gold - currentCurrency;
				break;
			case CurrencyPanelAnimationTypes.IncreaseCrystal:
				currentAnimator = CrystalPanelAnimator;
				currentLabel = CrystalLabel;
				currentCurrency = PreviousCrystal;
				currencyNeeded = LegendaryTeam.Instance.UserData.Crystal - currentCurrency;
				break;
		}

		var unitDecreaseAmount = Time.fixedDeltaTime * currencyNeeded;
		// An animation type other than IncreaseGold or IncreaseCrystal leaves the animator null
		// and stops here, before the start event.
		if (currentAnimator == null)
		{
            yield break;
		}

		FireIncreaseCurrencyAnimationStarted(animationType);
		currentAnimator.SetBool("IsBigger", true);
		for (int i = 0; i < 50; i++)
		{
			currentCurrency += unitDecreaseAmount;
			currentLabel.text = currentCurrency.ToString("n0");
			yield return new WaitForFixedUpdate();
		}
		currentAnimator.SetBool("IsBigger", false);
	    IsAnimationWorking = false;
        GoldLabel.text = string.Format("{0:n0}", LegendaryTeam.Instance.UserData.Gold);
        CrystalLabel.text = string.Format("{0:n0}", LegendaryTeam.Instance.UserData.Crystal);
		AvatarPanelController.DisableAvatarClick = false;
		CurrencyPanel.SetActive(isActive);
		if (IncreaseCurrencyAnimationFinished != null)
		{
			IncreaseCurrencyAnimationFinished();
		}
	}

	/// <summary>
	/// Energy to add in the IncreaseEnergy animation. It must be set before that animation starts.
	/// The coroutine adds it to the user's energy and clears it to 0.
	/// </summary>
	public int EnergyToBeIncreased { get; set; }

    /// <summary>
    /// Counts the energy bar and label up from PreviousEnergy by EnergyToBeIncreased, not by the
    /// gap to the user's energy. The energy is changed only after the count, so the user data holds
    /// the old amount during the animation.
    /// </summary>
    private IEnumerator IncreaseEnergy(bool isActive)
    {
        IsAnimationWorking = true;

        AvatarPanelController.DisableAvatarClick = true;
        float currentEnergyCurrency = PreviousEnergy;

        var unitEnergyIncreaseAmount = Time.fixedDeltaTime * EnergyToBeIncreased;
        EnergyPanelController.FireIncreaseEnergyAnimationStarted();
        EnergyPanelController.EnergyBarAnimation.SetBool("IsBigger", true);
        for (var i = 0; i < 50; i++)
        {
            currentEnergyCurrency += unitEnergyIncreaseAmount;
            EnergyPanelController.EnergyBar.value = currentEnergyCurrency/LegendaryTeam.Instance.GameServerConstants.MaxEnergy;
            // Below MaxEnergy the label also shows the time until the next energy point in
            // brackets; at or above the maximum it shows the number alone.
            EnergyPanelController.EnergyLabel.text = string.Format(currentEnergyCurrency < LegendaryTeam.Instance.GameServerConstants.MaxEnergy ? "{0} ({1})" : "{0}" , currentEnergyCurrency.ToString("n0"), LegendaryTeamUtils.GetRemainingTimeString());
            yield return new WaitForFixedUpdate();
        }

        yield return new WaitForFixedUpdate();

        EnergyPanelController.EnergyBarAnimation.SetBool("IsBigger", false);
        IsAnimationWorking = false;
        EnergyPanelController.EnergyLabel.text = string.Format(currentEnergyCurrency < LegendaryTeam.Instance.GameServerConstants.MaxEnergy ? "{0} ({1})" : "{0}", currentEnergyCurrency, LegendaryTeamUtils.GetRemainingTimeString());
        AvatarPanelController.DisableAvatarClick = false;
        CurrencyPanel.SetActive(isActive);
        // The user's energy is raised here. The label written just before is then replaced by the
        // plain new total.
        LegendaryTeam.Instance.UserData.Energy += EnergyToBeIncreased;
        EnergyPanelController.EnergyLabel.text = LegendaryTeam.Instance.UserData.Energy.ToString();
        EnergyToBeIncreased = 0;
        if (IncreaseCurrencyAnimationFinished != null)
        {
            IncreaseCurrencyAnimationFinished();
        }
    }

    /// <summary>
    /// Counts gold and crystal up together. If only one of them grew, it hands over to the
    /// single-currency animation for that one, always passing true for isActive. If neither grew,
    /// it still runs the combined count with steps of zero or less.
    /// </summary>
    private IEnumerator IncreaseAllCurrencies(bool isActive)
	{
	    IsAnimationWorking = true;
        AvatarPanelController.DisableAvatarClick = true;
        float currentGoldCurrency = PreviousGold;
		float currentCrystalCurrency = PreviousCrystal;
		float goldToBeIncreased = LegendaryTeam.Instance.UserData.Gold - currentGoldCurrency;
		float crystalToBeIncreased = LegendaryTeam.Instance.UserData.Crystal - currentCrystalCurrency;
		if (goldToBeIncreased <= 0 && crystalToBeIncreased > 0)
		{
            // Only Crystal Animation
			ReloadCurrencyPanel(CurrencyPanelAnimationTypes.IncreaseCrystal, true, false);

			yield break;
		}
		else if (goldToBeIncreased > 0 && crystalToBeIncreased <= 0)
		{
            // Only Gold Animation
			ReloadCurrencyPanel(CurrencyPanelAnimationTypes.IncreaseGold, true, false);

			yield break;
		}

		// Both currencies use the same 50 steps, so they reach their targets on the same frame
		// whatever the size of each gap.
		var unitGoldIncreaseAmount = Time.fixedDeltaTime * goldToBeIncreased;
		var unitCrystalIncreaseAmount = Time.fixedDeltaTime * crystalToBeIncreased;

		// Only one start event is raised for the pair, tagged as a crystal increase.
		FireIncreaseCurrencyAnimationStarted(CurrencyPanelAnimationTypes.IncreaseCrystal);
		GoldPanelAnimator.SetBool("IsBigger", true);
		CrystalPanelAnimator.SetBool("IsBigger", true);
		for (int i = 0; i < 50; i++)
		{
			currentGoldCurrency += unitGoldIncreaseAmount;
			GoldLabel.text = currentGoldCurrency.ToString("n0");

			currentCrystalCurrency += unitCrystalIncreaseAmount;
			CrystalLabel.text = currentCrystalCurrency.ToString("n0");

			yield return new WaitForFixedUpdate();
		}
		GoldPanelAnimator.SetBool("IsBigger", false);
		CrystalPanelAnimator.SetBool("IsBigger", false);
	    IsAnimationWorking = false;
        GoldLabel.text = LegendaryTeam.Instance.UserData.Gold.ToString("n0");
        CrystalLabel.text = LegendaryTeam.Instance.UserData.Crystal.ToString("n0");
		AvatarPanelController.DisableAvatarClick = false;
		CurrencyPanel.SetActive(isActive);
		if (IncreaseCurrencyAnimationFinished != null)
		{
			IncreaseCurrencyAnimationFinished();
		}
	}

	/// <summary>
	/// Counts both currencies down together. The gaps are user value minus Previous value, which is
	/// negative after a spend. Adding that negative step lowers each label: going from 800 to 300
	/// gold with fixedDeltaTime 0.02 gives a step of −10.
	/// </summary>
	private IEnumerator DecreaseAllCurrencies(bool isActive)
	{
        IsAnimationWorking = true;
        AvatarPanelController.DisableAvatarClick = true;
        float currentGoldCurrency = PreviousGold;
		float currentCrystalCurrency = PreviousCrystal;
		float goldToBeDecreased = LegendaryTeam.Instance.UserData.Gold - currentGoldCurrency;
		float crystalToBeDecreased = LegendaryTeam.Instance.UserData.Crystal - currentCrystalCurrency;

		var unitGoldIncreaseAmount = Time.fixedDeltaTime*goldToBeDecreased;
		var unitCrystalIncreaseAmount = Time.fixedDeltaTime*crystalToBeDecreased;

		// One decrease start event covers both currencies, tagged as crystal.
		FireDecreaseCurrencyAnimationStarted(CurrencyPanelAnimationTypes.DecreaseCrystal);
		GoldPanelAnimator.SetBool("IsBigger", true);
		CrystalPanelAnimator.SetBool("IsBigger", true);
		for (int i = 0; i < 50; i++)
		{
			currentGoldCurrency += unitGoldIncreaseAmount;
			GoldLabel.text = currentGoldCurrency.ToString("n0");

			currentCrystalCurrency += unitCrystalIncreaseAmount;
			CrystalLabel.text = currentCrystalCurrency.ToString("n0");

			yield return new WaitForFixedUpdate();
		}
		GoldPanelAnimator.SetBool("IsBigger", false);
		CrystalPanelAnimator.SetBool("IsBigger", false);
	    IsAnimationWorking = false;
        GoldLabel.text = LegendaryTeam.Instance.UserData.Gold.ToString("n0");
        CrystalLabel.text = LegendaryTeam.Instance.UserData.Crystal.ToString("n0");
		AvatarPanelController.DisableAvatarClick = false;
		CurrencyPanel.SetActive(isActive);
		if (DecreaseCurrencyAnimationFinished != null)
		{
			DecreaseCurrencyAnimationFinished();
		}
	}

	/// <summary>
	/// Increase gold and decrease crystal at the same time
	/// </summary>
	/// <param name="isActive"></param>
	/// <returns></returns>
	private IEnumerator IncreaseGoldDecreaseCrystal(bool isActive = true)
	{
        IsAnimationWorking = true;
        AvatarPanelController.DisableAvatarClick = true;
        float currentGoldCurrency = PreviousGold;
		float currentCrystalCurrency = PreviousCrystal;

		float goldToBeIncreased = LegendaryTeam.Instance.UserData.Gold - currentGoldCurrency;
		float crystalToBeDecreased = currentCrystalCurrency - LegendaryTeam.Instance.UserData.Crystal;

		var unitGoldIncreaseAmount = Time.fixedDeltaTime * goldToBeIncreased;
		var unitCrystalDecreaseAmount = Time.fixedDeltaTime * crystalToBeDecreased;

		FireIncreaseCurrencyAnimationStarted(CurrencyPanelAnimationTypes.IncreaseGold);
		GoldPanelAnimator.SetBool("IsBigger", true);
		CrystalPanelAnimator.SetBool("IsBigger", true);
		for (int i = 0; i < 50; i++)
		{
			currentGoldCurrency += unitGoldIncreaseAmount;
			GoldLabel.text = currentGoldCurrency.ToString("n0");

			currentCrystalCurrency -= unitCrystalDecreaseAmount;
			CrystalLabel.text = currentCrystalCurrency.ToString("n0");

			yield return new WaitForFixedUpdate();
		}
		GoldPanelAnimator.SetBool("IsBigger", false);
		CrystalPanelAnimator.SetBool("IsBigger", false);
	    IsAnimationWorking = false;
        GoldLabel.text = LegendaryTeam.Instance.UserData.Gold.ToString("n0");
        CrystalLabel.text = LegendaryTeam.Instance.UserData.Crystal.ToString("n0");
        // Unlike the other counting coroutines, this one stores the final values as the new start
        // points, so a following animation counts from here.
        PreviousCrystal = LegendaryTeam.Instance.UserData.Crystal;
        PreviousGold = LegendaryTeam.Instance.UserData.Gold;
		AvatarPanelController.DisableAvatarClick = false;
		CurrencyPanel.SetActive(isActive);
		if (IncreaseCurrencyAnimationFinished != null)
		{
			IncreaseCurrencyAnimationFinished();
		}
	}
	
	/// <summary>
	/// Decrease gold and increase crystal at the same time
	/// </summary>
	/// <param name="isActive"></param>
	/// <returns></returns>
	private IEnumerator DecreaseGoldIncreaseCrystal(bool isActive = true)
	{
        IsAnimationWorking = true;

        AvatarPanelController.DisableAvatarClick = true;
        float currentGoldCurrency = PreviousGold;
		float currentCrystalCurrency = PreviousCrystal;
		float goldToBeDecreased = currentGoldCurrency - LegendaryTeam.Instance.UserData.Gold;
		float crystalToBeIncreased = LegendaryTeam.Instance.UserData.Crystal - currentCrystalCurrency;

		var unitGoldDecreaseAmount = Time.fixedDeltaTime * goldToBeDecreased;
		var unitCrystalIncreaseAmount = Time.fixedDeltaTime * crystalToBeIncreased;

		FireIncreaseCurrencyAnimationStarted(CurrencyPanelAnimationTypes.IncreaseCrystal);
		GoldPanelAnimator.SetBool("IsBigger", true);
		CrystalPanelAnimator.SetBool("IsBigger", true);
		for (int i = 0; i < 50; i++)
		{
			currentGoldCurrency -= unitGoldDecreaseAmount;
			GoldLabel.text = currentGoldCurrency.ToString("n0");

			currentCrystalCurrency += unitCrystalIncreaseAmount;
			CrystalLabel.text = currentCrystalCurrency.ToString("n0");

			yield return new WaitForFixedUpdate();
		}
		GoldPanelAnimator.SetBool("IsBigger", false);
		CrystalPanelAnimator.SetBool("IsBigger", false);
	    IsAnimationWorking = false;
        
        GoldLabel.text = LegendaryTeam.Instance.UserData.Gold.ToString("n0");
		CrystalLabel.text = LegendaryTeam.Instance.UserData.Crystal.ToString("n0");
		AvatarPanelController.DisableAvatarClick = false;
		CurrencyPanel.SetActive(isActive);
		if (IncreaseCurrencyAnimationFinished != null)
		{
			IncreaseCurrencyAnimationFinished();
		}
	}

	private IEnumerator IncreaseEnergyDecreaseCrystal(bool isActive)
	{
	    // Stops the energy panel's "EnergyTimeCounter" coroutine by name. In Unity, a coroutine
	    // stopped this way must have been started with that string name.
	    EnergyPanelController.StopCoroutine("EnergyTimeCounter");
        IsAnimationWorking = true;

        AvatarPanelController.DisableAvatarClick = true;
        // Energy starts from the energy panel's own PreviousEnergy, not from this controller's
        // PreviousEnergy.
        float currentEnergyCurrency = EnergyPanelController.PreviousEnergy;
		float currentCrystalCurrency = PreviousCrystal;

        Debug.LogWarning("Current Energy : " + LegendaryTeam.Instance.UserData.Energy);
		// The energy step is sized so that, at the default 0.02 timestep, 50 steps cover the gap
		// to the user's energy. The loop below, though, stops at MaxEnergy rather than after a set
		// count.
		float energyToBeIncreased = LegendaryTeam.Instance.UserData.Energy - currentEnergyCurrency;
        float crystalToBeDecreased = currentCrystalCurrency - LegendaryTeam.Instance.UserData.Crystal;

        Debug.LogWarning("Energy To Be Increased : " + energyToBeIncreased);
        Debug.LogWarning("Crystal To Be Increased : " + crystalToBeDecreased);

        var unitEnergyIncreaseAmount = Time.fixedDeltaTime * energyToBeIncreased;
		var unitCrystalDecreaseAmount = Time.fixedDeltaTime * crystalToBeDecreased;

		EnergyPanelController.FireIncreaseEnergyAnimationStarted();
        EnergyPanelController.EnergyBarAnimation.SetBool("IsBigger", true);
		CrystalPanelAnimator.SetBool("IsBigger", true);
		// The loop runs until the shown energy reaches MaxEnergy and clamps the last step to it.
		// With a maximum of 100, a start of 20 and a step of 1.6, the bar reaches 100 after 50
		// steps. Crystal moves once per pass, so its count ends when energy reaches the maximum.
		while (currentEnergyCurrency < LegendaryTeam.Instance.GameServerConstants.MaxEnergy)
		{
            currentEnergyCurrency += unitEnergyIncreaseAmount;
            if (currentEnergyCurrency > LegendaryTeam.Instance.GameServerConstants.MaxEnergy)
            {
                currentEnergyCurrency = LegendaryTeam.Instance.GameServerConstants.MaxEnergy;
            }
            EnergyPanelController.EnergyBar.value = currentEnergyCurrency / LegendaryTeam.Instance.GameServerConstants.MaxEnergy;
            EnergyPanelController.EnergyLabel.text = currentEnergyCurrency.ToString("n0");

			currentCrystalCurrency -= unitCrystalDecreaseAmount;
			CrystalLabel.text = currentCrystalCurrency.ToString("n0");

			yield return new WaitForFixedUpdate();
		}

        // After the loop the shown value is clamped to MaxEnergy. It differs from the maximum only
        // when the loop never ran because energy already exceeded it. In that case the user's
        // energy is set to the maximum and the label is redrawn.
        if ((int)Math.Truncate(currentEnergyCurrency) != LegendaryTeam.Instance.GameServerConstants.MaxEnergy)
        {
            LegendaryTeam.Instance.UserData.Energy = LegendaryTeam.Instance.GameServerConstants.MaxEnergy;
            EnergyPanelController.EnergyLabel.text = LegendaryTeam.Instance.UserData.Energy.ToString("n0");
        }
        EnergyPanelController.EnergyBarAnimation.SetBool("IsBigger", false);
		CrystalPanelAnimator.SetBool("IsBigger", false);
		
		// The wait in seconds is taken from the length of the clip-info array for layer 0 of the
		// crystal animator.
		yield return new WaitForSeconds(CrystalPanelAnimator.GetCurrentAnimatorClipInfo(0).Length);
		
		IsAnimationWorking = false;
		GoldLabel.text = LegendaryTeam.Instance.UserData.Gold.ToString("n0");
		CrystalLabel.text = LegendaryTeam.Instance.UserData.Crystal.ToString("n0");
		AvatarPanelController.DisableAvatarClick = false;
		CurrencyPanel.SetActive(isActive);
        if (IncreaseCurrencyAnimationFinished != null)
        {
            IncreaseCurrencyAnimationFinished();
        }
	}

	/// <summary>
	/// Clears session state in each dependent controller, puts the energy label back in its normal
	/// layout and ends any infinite-energy countdown.
	/// </summary>
	public void LogOut()
    {
        ConvertAccountAndShowBannersController.LogOut();
        PlayerController.LogOut();
        InboxController.Logout();
        GiftController.Logout();
        SetEnergyPanelLabel(false);
        StopInfiniteEnergyCoroutine();
    }

	/// <summary>
	/// Instance events that button handlers raise through the Fire methods below; each Fire method
	/// does nothing when there are no subscribers.
	/// </summary>
	public event Action GuiButtonPressed;
	public event Action OtherGuiButtonPressed;
	public event Action EnterFightButtonPressed;
    
	public void FireGuiButtonPressed()
	{
		if (GuiButtonPressed != null)
		{
			GuiButtonPressed();
		}
	}

	public void FireOtherGuiButtonPressed()
	{
		if (OtherGuiButtonPressed != null)
		{
			OtherGuiButtonPressed();
		}
	}

	public void FireEnterFightButtonPressed()
	{
		if (EnterFightButtonPressed != null)
		{
			EnterFightButtonPressed();
		}
	}

	/// <summary>
	/// Start events, raised by the counting coroutines with the animation type after any early exit
	/// and before the first step.
	/// </summary>
	public event Action<CurrencyPanelAnimationTypes> DecreaseCurrencyAnimationStarted;
	public event Action<CurrencyPanelAnimationTypes> IncreaseCurrencyAnimationStarted;

	public void FireDecreaseCurrencyAnimationStarted(CurrencyPanelAnimationTypes currencyPanelAnimationType)
	{
		if (DecreaseCurrencyAnimationStarted != null)
		{
			DecreaseCurrencyAnimationStarted(currencyPanelAnimationType);
		}
	}

	public void FireIncreaseCurrencyAnimationStarted(CurrencyPanelAnimationTypes currencyPanelAnimationType)
	{
		if (IncreaseCurrencyAnimationStarted != null)
		{
			IncreaseCurrencyAnimationStarted(currencyPanelAnimationType);
		}
	}
    
	/// <summary>
	/// Guards against two countdowns running at once; it is set while InfiniteEnergyCoroutine is
	/// counting and cleared when it ends or is stopped.
	/// </summary>
	private bool _isInfiniteEnergyCoroutineWorking = false;
	/// <summary>
	/// Shows the time left on infinite energy, once per second, until it runs out. The remaining
	/// time is read from the clock once. After that it is lowered by one second per wait, not read
	/// again, so pauses or slow frames can stretch it. When it ends, the slot is marked inactive,
	/// the label shows MaxEnergy and the add-energy button is turned back on.
	/// </summary>
	public IEnumerator InfiniteEnergyCoroutine()
	{
		// Exits at once if a countdown is already running or infinite energy is not active.
		if (_isInfiniteEnergyCoroutineWorking || !LegendaryTeam.Instance.UserData.InfiniteEnergySlot.IsInfiniteEnergyActive) yield break;

		_isInfiniteEnergyCoroutineWorking = true;

		var purchasedTime = LegendaryTeam.Instance.UserData.InfiniteEnergySlot.CompleteAt;
		var timeLeft = purchasedTime.Subtract(LegendaryTeamUtils.LTDateTimeNow);

		ButtonEnergyAddMore.DisableAddEnergyButton();
		EnergyPanelController.EnergyBar.value = 1;

		SetEnergyPanelLabel(true);
		// TotalDays is positive for any time left, so the loop keeps going down to the last
		// second.
		while (timeLeft.TotalDays > 0)
		{
			EnergyPanelController.EnergyLabel.text = "(" + LegendaryTeamUtils.GetHighestTwoTimesWithShortString(timeLeft) + ")";
			yield return new WaitForSeconds(1f);
			timeLeft = timeLeft.Subtract(new TimeSpan(0, 0, 1));
		}

        LegendaryTeam.Instance.UserData.InfiniteEnergySlot.CompleteAt = LegendaryTeamUtils.LTDateTimeNow;
		LegendaryTeam.Instance.UserData.InfiniteEnergySlot.IsInfiniteEnergyActive = false;
		_isInfiniteEnergyCoroutineWorking = false;

		SetEnergyPanelLabel(false);
		LegendaryTeam.Instance.CommonUIController.EnergyPanelController.EnergyLabel.text = LegendaryTeam.Instance.GameServerConstants.MaxEnergy.ToString();
		ButtonEnergyAddMore.EnableAddEnergyButton();
	}

	/// <summary>
	/// Stops the countdown by name, which in Unity affects only a coroutine started with the string
	/// "InfiniteEnergyCoroutine". Clearing the flag lets a new countdown start. The slot and the
	/// add-energy button are left as they are.
	/// </summary>
	public void StopInfiniteEnergyCoroutine()
	{
		if (!_isInfiniteEnergyCoroutineWorking) return;

		_isInfiniteEnergyCoroutineWorking = false;
		StopCoroutine("InfiniteEnergyCoroutine");
	}

	/// <summary>
	/// Label positions for the two energy layouts. The infinite one is 20 units further right to
	/// fit the narrower label.
	/// </summary>
	Vector3 _energypanelInfiniteActive = new Vector3(-56f, -23f);
	Vector3 _energypanelInfiniteDeactive = new Vector3(-76f, -23f);
	/// <summary>
	/// Switches the energy label between the infinite-energy layout (width 80, extra infinite label
	/// shown) and the normal one (width 116, extra label hidden).
	/// </summary>
	public void SetEnergyPanelLabel(bool isInfiniteEnergyModeActive)
	{
		if (isInfiniteEnergyModeActive)
		{
			EnergyPanelController.EnergyLabel.width = 80;
			EnergyPanelController.EnergyLabel.transform.localPosition = _energypanelInfiniteActive;

			EnergyPanelController.InfiniteEnergyLabel.gameObject.SetActive(true);
		}
		else
		{
			EnergyPanelController.EnergyLabel.width = 116;
			EnergyPanelController.EnergyLabel.transform.localPosition = _energypanelInfiniteDeactive;

			EnergyPanelController.InfiniteEnergyLabel.gameObject.SetActive(false);
		}
	}
}
