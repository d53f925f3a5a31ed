/*
 * Controls the "add more energy" button. It hides it whenever a window opens and tries to show it
 * again when one closes, based on the current window, tutorial progress and infinite energy.
 * Hiding only zeroes the sprite alpha and turns off the collider, so the object stays active and
 * keeps its window event subscriptions. A click opens the AddMoreEnergy child window unless a
 * tutorial, loading screen or blocking window is showing.
 */
using Assets.Scripts.GUI.Window;
using LegendaryLibrary.Models.General;
using UnityEngine;

public class Button_Energy_AddMore : MonoBehaviour
{
    public UISprite ButtonSprite;

    private bool _isAddEnergyButtonHidden;
    private LegendaryTeam _lt;

    public LegendaryTeam LT
    {
        get { return _lt ?? (_lt = LegendaryTeam.Instance); }
    }

    public bool IsAddEnergyButtonHidden
    {
        get { return _isAddEnergyButtonHidden; }
        set { _isAddEnergyButtonHidden = value; }
    }

    private void Awake()
    {
        // Overwrites any sprite set in the Inspector with this object's own UISprite.
        ButtonSprite = GetComponent<UISprite>();
    }

    private void OnEnable()
    {
        // Subscriptions live in OnEnable and OnDisable, which is why DisableAddEnergyButton hides
        // the button instead of deactivating it: deactivating would unsubscribe it.
        WindowController.WindowOpening += EnergyAddMore_WindowOpening;
        WindowController.WindowClosing += EnergyAddMore_WindowClosing;

        // && binds tighter than ||: the button is hidden if the tutorial is before
        // ClosingSuccessfullFingerTip, except at OpenRestaurantsMenuFromMap, or if the victory
        // screen is showing, or if the insufficient-energy information window is current.
        // Otherwise EnableAddEnergyButton applies its own checks.
        if (LT.CurrentTutorialStep < TutorialSteps.ClosingSuccessfullFingerTip &&
            LT.CurrentTutorialStep != TutorialSteps.OpenRestaurantsMenuFromMap ||
            LT.GameController.VictoryScreenScript.gameObject.activeInHierarchy ||
            WindowController.Instance.CurrentWindowIdentifier == WindowIdentifiers.InformationScreenInsufficientEnergy)
        {
            DisableAddEnergyButton();
        }
        else
        {
            EnableAddEnergyButton();
        }
    }

    private void OnDisable()
    {
        WindowController.WindowOpening -= EnergyAddMore_WindowOpening;
        WindowController.WindowClosing -= EnergyAddMore_WindowClosing;
    }

    private void OnClick()
    {
        // Clicks are ignored while tutorial instructions, the map window, the versus screen or
        // either loading screen is on screen.
        if ((LT.TutorialController != null && LT.TutorialController.TutorialInstructions.gameObject.activeInHierarchy)
            || (LT.CurrentWindow == LegendaryTeamWindows.Map
                && WindowController.Instance.IsWindowOpenedByType(WindowTags.Map))
            || WindowController.Instance.IsWindowOpened(WindowIdentifiers.VersusScreen)
            || LT.LoadingController.BigLoadingScreenTransform.gameObject.activeInHierarchy
            || LT.LoadingController.SmallLoadingScreenTransform.gameObject.activeInHierarchy)
        {
            return;
        }

        if (LT.CurrentWindow == LegendaryTeamWindows.MainMenu
            && WindowController.Instance.IsWindowOpenedByType(WindowTags.MainMenu))
        {
            // From the main menu, the open child window is closed first so the energy window
            // replaces it; a visible daily reward screen blocks the click entirely.
            if (LT.IsDailyRewardScreenOpened)
            {
                return;
            }

            WindowController.Instance.CloseChildWindow(VisibleResourceBars.Automatic,
                null);
        }

        LT.CommonUIController.FireGuiButtonPressed();
        WindowController.Instance.OpenChildWindow(WindowIdentifiers.AddMoreEnergy, false, true,
            VisibleResourceBars.Current);
    }

    private void EnergyAddMore_WindowOpening(WindowData window)
    {
        // Any window opening hides the button; the matching close event goes through
        // EnableAddEnergyButton's checks rather than showing it outright.
        DisableAddEnergyButton();
    }

    private void EnergyAddMore_WindowClosing(WindowData window)
    {
        EnableAddEnergyButton();
    }

    public void DisableAddEnergyButton()
    {
        IsAddEnergyButtonHidden = true;

        gameObject.GetComponent<Collider>().enabled = false;

        ButtonSprite.alpha = 0;
    }

    /// <summary>
    /// Does nothing unless the current window is Map, MainMenu, Goals or Game, the tutorial is past
    /// ClosingSuccessfullFingerTip, and either the MainMenu window is current or the achievement
    /// slider is showing. An early return keeps whatever state the button already had.
    /// </summary>
    public void EnableAddEnergyButton()
    {
        if (LT.CurrentWindow != LegendaryTeamWindows.Map && LT.CurrentWindow != LegendaryTeamWindows.MainMenu &&
            LT.CurrentWindow != LegendaryTeamWindows.Goals && LT.CurrentWindow != LegendaryTeamWindows.Game ||
            LT.CurrentTutorialStep <= TutorialSteps.ClosingSuccessfullFingerTip ||
            (WindowController.Instance.CurrentWindowIdentifier != WindowIdentifiers.MainMenu &&
             !LT.GameController.AchievementSliderScreenTransform.gameObject.activeInHierarchy))
        {
            return;
        }

        // While infinite energy is active the button stays hidden, and the infinite energy
        // coroutine is stopped and started again by name.
        if (LT.UserData != null && LT.UserData.InfiniteEnergySlot.IsInfiniteEnergyActive)
        {
            DisableAddEnergyButton();
            LT.CommonUIController.StopInfiniteEnergyCoroutine();
            LT.CommonUIController.StartCoroutine("InfiniteEnergyCoroutine");
            return;
        }

        IsAddEnergyButtonHidden = false;

        gameObject.SetActive(true);
        gameObject.GetComponent<Collider>().enabled = true;
        ButtonSprite.alpha = 1;
    }
}
