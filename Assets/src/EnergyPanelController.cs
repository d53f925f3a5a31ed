/*
 * Keeps the energy bar and label in step with the user's energy, and plays a drop animation when
 * energy is spent before a stage starts. While the panel is enabled, a coroutine started by name
 * recalculates energy every second and pauses while the animation runs. DecreaseEnergyAnimation
 * hides navigation, starts loading the selected stage's asset bundles and animates the bar. The
 * animation path (CompleteEnergyPanelAnimation) and the asset-loaded handler each check the
 * other's flag, IsAnimationWorking or IsAssetsLoaded, before opening the game window or loading
 * eternal enemies. Static events tell listeners when the drop animation starts and finishes.
 */
using System;
using System.Collections;
using Assets.Scripts.GUI.Window;
using UnityEngine;

public class EnergyPanelController : MonoBehaviour
{
    private LegendaryTeam _lt;
    /// <summary>
    /// At full energy the label shows only the count. Below the maximum, the second placeholder
    /// adds the remaining-time string; for example 45 of 50 shows 45 followed by the time in
    /// parentheses.
    /// </summary>
    private const string TextOfFullEnergy = "{0}";
    private const string TextOfHalfEnergy = "{0} ({1})";

    public int PreviousEnergy { get; set; }

    /// <summary>
    /// True from the start of a drop animation until it completes. While true, EnergyTimeCounter
    /// waits and the asset handler leaves starting the game to CompleteEnergyPanelAnimation.
    /// </summary>
    public bool IsAnimationWorking { get; set; }

    public Transform AddButton;
    public Transform GlowSprite;
    public UILabel EnergyLabel;
    public UIProgressBar EnergyBar;
    public Animator EnergyBarAnimation;
    public UILabel InfiniteEnergyLabel;

    public LegendaryTeam LT
    {
        // Falls back to the singleton when nothing has been assigned.
        private get { return _lt == null ? LegendaryTeam.Instance : _lt; }
        set { _lt = value; }
    }

    public static event Action DecreaseEnergyAnimationFinished;

    public static event Action IncreaseEnergyAnimationStarted;

    public static event Action DecreaseEnergyAnimationStarted;

    private void Awake()
    {
        LT = LegendaryTeam.Instance;
    }

    private void OnEnable()
    {
        GlowSprite.gameObject.SetActive(false);

        // A coroutine started by name can be stopped in OnDisable with StopCoroutine and the same
        // name.
        StartCoroutine("EnergyTimeCounter");
    }

    private void OnDisable()
    {
        StopCoroutine("EnergyTimeCounter");
    }

    /// <summary>
    /// Adds desired amount of energy to energy bar.
    /// </summary>
    /// <param name="value">Amount of energy that is desired to be added to energy bar. Can be negative.</param>
    public void AddEnergy(int value)
    {
        // The stored energy is updated first and the bar is redrawn from it. For example, energy
        // 20, max 50 and value -5 give 15 and a bar fill of 0.3.
        LT.UserData.Energy += value;

        int currentEnergy = LT.UserData.Energy;

        EnergyBar.value = (float)currentEnergy / LT.GameServerConstants.MaxEnergy;
        EnergyLabel.text = string.Format(
            currentEnergy < LT.GameServerConstants.MaxEnergy ? TextOfHalfEnergy : TextOfFullEnergy,
            currentEnergy.ToString("n0"), LegendaryTeamUtils.GetRemainingTimeString());
    }

    public void StartDecreaseEnergyAnimation()
    {
        StartCoroutine(DecreaseEnergyAnimation());
    }

    private IEnumerator DecreaseEnergyAnimation()
    {
        // A call made while an animation runs returns at once, so the buttons are hidden and the
        // asset handler subscribed once per run.
        if (IsAnimationWorking)
            yield break;

        LT.MapController.BackButton.gameObject.SetActive(false);
        LT.CommonUIController.CloseButton.SetActive(false);
        IsAnimationWorking = true;

        // Subscribing before the load request means a completion raised during the call still
        // reaches the handler.
        LT.AssetBundleController.AssetsAreLoaded += AssetBundleController_AssetsAreLoaded;
        LT.AssetBundleController.LoadRequiredStagePackages(LT.Stages[LT.MapController.SelectedStageId25]);

        if (!LegendaryTeam.Instance.UserData.InfiniteEnergySlot.IsInfiniteEnergyActive)
        {
            IsAnimationWorking = true;

            AddButton.GetComponent<Collider>().enabled = false;
            float previosEnergy = PreviousEnergy;
            float energyDecreaseAmount = previosEnergy - LT.UserData.Energy;

            // A larger real drop is drawn as 10, so the bar moves at most 10 energy from
            // PreviousEnergy.
            if (energyDecreaseAmount > 10)
                energyDecreaseAmount = 10;

            // The drop is spread over 50 fixed steps. With fixedDeltaTime 0.02, each step removes
            // 0.02 × amount and the steps add up to the full amount; for example 30 to 25 goes in
            // steps of 0.1.
            float unitEnergyDecreaseAmount = Time.fixedDeltaTime * energyDecreaseAmount;
            FireDecreaseEnergyAnimationStarted();
            EnergyBarAnimation.SetBool("IsBigger", true);
            for (int i = 0; i < 50; i++)
            {
                previosEnergy -= unitEnergyDecreaseAmount;
                EnergyBar.value = previosEnergy / LT.GameServerConstants.MaxEnergy;
                EnergyLabel.text = string.Format(
                    previosEnergy < LT.GameServerConstants.MaxEnergy ? TextOfHalfEnergy : TextOfFullEnergy,
                    previosEnergy.ToString("n0"),
                    LegendaryTeamUtils.GetRemainingTimeString());
                yield return new WaitForFixedUpdate();
            }
            EnergyLabel.text = string.Format(
                LT.UserData.Energy < LT.GameServerConstants.MaxEnergy ? TextOfHalfEnergy : TextOfFullEnergy,
                previosEnergy.ToString("n0"), LegendaryTeamUtils.GetRemainingTimeString());
            EnergyBarAnimation.SetBool("IsBigger", false);
        }
        else
        {
            // With infinite energy the bar is left alone, but the same 50 fixed steps are still
            // waited.
            for (int i = 0; i < 50; i++)
            {
                yield return new WaitForFixedUpdate();
            }
        }
        yield return new WaitForSeconds(EnergyBarAnimation.GetCurrentAnimatorClipInfo(0).Length);

        if (!LT.MapController.IsAutomatedMap)
        {
            // If a map window is open, completion waits for the difficulty selection window to
            // close; otherwise it completes now.
            if (WindowController.Instance.IsWindowOpenedByType(WindowTags.Map))
            {
                WindowController.WindowClosed += EnergyPanelController_WindowClosed;
            }
            else
            {
                CompleteEnergyPanelAnimation();
            }
        }
        else
        {
            // Automated maps skip CompleteEnergyPanelAnimation, so only the flag and the add
            // button's collider are restored here.
            IsAnimationWorking = false;
            AddButton.GetComponent<Collider>().enabled = true;
        }

        LT.AudioController.StopBackgroundAudio(null);

        if (DecreaseEnergyAnimationFinished != null)
            DecreaseEnergyAnimationFinished();

        if (!LT.MapController.IsAutomatedMap)
        {
            if (LT.Game.CurrentBattleMode == BattleModes.Offline || LT.Game.CurrentBattleMode == BattleModes.Eternal)
            {
                WindowController.Instance.CloseChildWindow(WindowIdentifiers.LoadingSmall);
            }
        }

        // The close and back buttons return only in offline or eternal battles on a non-automated
        // map, and only once the tutorial step's numeric value is at least 9. In every other case
        // they stay hidden.
        if ((int)LT.CurrentTutorialStep >= 9 && !LT.MapController.IsAutomatedMap)
        {
            if (LT.Game.CurrentBattleMode == BattleModes.Offline || LT.Game.CurrentBattleMode == BattleModes.Eternal)
            {
                LT.CommonUIController.CloseButton.SetActive(true);
                LT.MapController.BackButton.gameObject.SetActive(true);
            }
        }
    }

    private void EnergyPanelController_WindowClosed(WindowData windowData)
    {
        // Closes of other windows are ignored, and the handler stays subscribed until
        // MapDifficultySelection closes.
        if (windowData.WindowIdentifier != WindowIdentifiers.MapDifficultySelection)
            return;

        WindowController.WindowClosed -= EnergyPanelController_WindowClosed;
        WindowController.Instance.SetVisibleResourceBars(VisibleResourceBars.None);

        CompleteEnergyPanelAnimation();
    }

    private void AssetBundleController_AssetsAreLoaded()
    {
        // Records the load so that CompleteEnergyPanelAnimation can start the game if the
        // animation ends later. Unsubscribing here means the handler runs once per subscription.
        IsAssetsLoaded = true;
        LT.AssetBundleController.AssetsAreLoaded -= AssetBundleController_AssetsAreLoaded;
        // While the animation is still running, starting the game is left to
        // CompleteEnergyPanelAnimation.
        if (!IsAnimationWorking)
        {
            if (LT.Game.CurrentBattleMode == BattleModes.Offline || LT.Game.CurrentBattleMode == BattleModes.Eternal)
            {
                if (LT.Game.CurrentBattleMode == BattleModes.Eternal)
                {
                    // Eternal battles load enemy assets after the next fixed update instead of
                    // opening the game window.
                    LT.DoAfterFixedUpdate(LT.EternalController.LoadEternalEnemyAssets);
                }
                else
                {
                    LT.OpenWindow(LegendaryTeamWindows.Game, false);
                }
            }
            AddButton.GetComponent<Collider>().enabled = true;
        }
    }

    public bool IsAssetsLoaded { get; set; }

    private void CompleteEnergyPanelAnimation()
    {
        if (LT.Game.CurrentBattleMode == BattleModes.Offline || LT.Game.CurrentBattleMode == BattleModes.Eternal)
        {
            if (LT.Game.CurrentBattleMode == BattleModes.Eternal)
            {
                if (IsAssetsLoaded)
                {
                    LT.DoAfterFixedUpdate(LT.EternalController.LoadEternalEnemyAssets);
                }
            }
            else
            {
                // If an offline battle's assets are not loaded yet, this shows the small loading
                // panel and hides the resource bars. The asset handler opens the game window
                // later, once IsAnimationWorking is false.
                if (IsAssetsLoaded)
                {
                    LT.OpenWindow(LegendaryTeamWindows.Game, false);
                }
                else
                {
                    LT.LoadingController.ShowLoadingPanel(LoadingScreenTypes.Small, false, true);
                    WindowController.Instance.SetVisibleResourceBars(VisibleResourceBars.None);
                }
            }
        }
        IsAnimationWorking = false;
        AddButton.GetComponent<Collider>().enabled = true;
    }

    private IEnumerator EnergyTimeCounter()
    {
        while (true)
        {
            // Waits a frame at a time while the drop animation runs or user data is not yet
            // available.
            while (IsAnimationWorking || LT.UserData == null)
                yield return null;

            if (LT.UserData != null)
            {
                // Infinite energy ends the counter until the panel is enabled again, and the bar
                // keeps its last drawn value.
                if (LT.UserData.InfiniteEnergySlot.IsInfiniteEnergyActive)
                    yield break;

                // The stored energy is overwritten with the recalculated value on each pass.
                LT.UserData.Energy = LegendaryTeamUtils.RecalculateEnergy();
            }

            int currenEnergy = LT.UserData.Energy;

            EnergyBar.value = (float)currenEnergy / LT.GameServerConstants.MaxEnergy;
            EnergyLabel.text =
                string.Format(
                    currenEnergy < LT.GameServerConstants.MaxEnergy ? TextOfHalfEnergy : TextOfFullEnergy,
                    currenEnergy.ToString("n0"),
                    LegendaryTeamUtils.GetRemainingTimeString());

            yield return new WaitForSeconds(1f);
        }
    }

    /// <summary>
    /// Public so other code can raise the increase event; within this class the decrease event is
    /// raised only from DecreaseEnergyAnimation.
    /// </summary>
    public static void FireIncreaseEnergyAnimationStarted()
    {
        if (IncreaseEnergyAnimationStarted != null)
            IncreaseEnergyAnimationStarted();
    }

    private static void FireDecreaseEnergyAnimationStarted()
    {
        if (DecreaseEnergyAnimationStarted != null)
            DecreaseEnergyAnimationStarted();
    }
}
