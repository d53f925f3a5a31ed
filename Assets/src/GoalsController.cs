/*
 * Shows the player's completed and in-progress achievements in a scroll view and sets up the
 * shared UI around it while this screen is active. Awake makes sure an achievement controller
 * exists and then fills the scroll view after the next fixed update. OnEnable sorts the list and,
 * again after a fixed update, clears and refills the view. It also shows the back button and
 * background, moves the energy bar and chooses the resource bars by game mode. OnDisable hides
 * those elements and drops the window-event handlers that OnEnable added, and LogOut empties both
 * the shared list and the view.
 */
using Assets.Scripts.GUI.Window;
using LegendaryLibrary.Models.General.AchievementsData;
using UnityEngine;

public class GoalsController : MonoBehaviour
{
    public GoalsScrollView GoalsScrollView;

    private CommonUIController _commonUiController;

    private UIPanel _sliderScriptUiPanel;

    public UIScrollView ScrollView;

    public GoalsScrollViewItem CurrentGoalsSliderMenuItem
    {
        get; set;
    }

    private readonly Vector2 _energyBarPos = new Vector2(0f, -115f);

    private void Awake()
    {
        GoalsScrollView.DraggablePanel.momentumAmount = 5f;
        // Create the achievement controller first if there is none, because the next steps read
        // AchievementController.Current.
        if (AchievementController.Current == null)
        {
            LegendaryTeam.Instance.AddOrInstantiateAchievementController();
        }
        _commonUiController = LegendaryTeam.Instance.CommonUIController;
        // Filling the view is deferred, so Initialize reads the list as it stands after the next
        // fixed update.
        LegendaryTeam.Instance.DoAfterFixedUpdate(() => GoalsScrollView.Initialize(AchievementController.Current.CompletedAndOnProgressAchievementsList));
    }

    private void OnEnable()
    {
        // Sorting happens before the deferred refresh below, so the view is refilled in the sorted
        // order.
        AchievementController.Current.SortForUIOperations();
        LegendaryTeam.Instance.DoAfterFixedUpdate(() =>
        {
            GoalsScrollView.ClearData();
            GoalsScrollView.UpdateData(AchievementController.Current.CompletedAndOnProgressAchievementsList);
            GoalsScrollView.Reset();
        });
        _commonUiController.BackButton.SetActive(true);
        _commonUiController.Background.SetActive(true);
        // The energy bar sits at local (0, -115) on this screen, and the window-closing handler
        // puts it back there.
        _commonUiController.EnergyPanelController.transform.localPosition = _energyBarPos;
        if (LegendaryTeam.Instance.Game is OnlineMode)
        {
            global::Assets.Scripts.GUI.Window.WindowController.Instance.SetVisibleResourceBars(VisibleResourceBars.CurrencyEnergy);
        }         
        else
        {
            global::Assets.Scripts.GUI.Window.WindowController.Instance.SetVisibleResourceBars(VisibleResourceBars.None);
        }
        // Subscribing here and removing the handlers in OnDisable means they only run while this
        // screen is enabled and are never added twice when it is re-enabled.
        Assets.Scripts.GUI.Window.WindowController.WindowOpening += GoalsController_WindowOpening;
        Assets.Scripts.GUI.Window.WindowController.WindowClosing += GoalsController_WindowClosing;
    }

    private void OnDisable()
    {
        _commonUiController.BackButton.SetActive(false);
        _commonUiController.Background.SetActive(false);
        // On disable the bars go to Currency whatever the game mode.
        global::Assets.Scripts.GUI.Window.WindowController.Instance.SetVisibleResourceBars(VisibleResourceBars.Currency);
        Assets.Scripts.GUI.Window.WindowController.WindowOpening -= GoalsController_WindowOpening;
        Assets.Scripts.GUI.Window.WindowController.WindowClosing -= GoalsController_WindowClosing;
    }

    private void GoalsController_WindowClosing(WindowData windowData)
    {
        // Only acts once no window is open, and then restores this screen's energy bar position
        // and currency-plus-energy bars.
        if (global::Assets.Scripts.GUI.Window.WindowController.Instance.CurrentWindowIdentifier == WindowIdentifiers.None)
        {
            _commonUiController.EnergyPanelController.transform.localPosition = _energyBarPos;
            global::Assets.Scripts.GUI.Window.WindowController.Instance.SetVisibleResourceBars(VisibleResourceBars.CurrencyEnergy);
        }
    }

    private void GoalsController_WindowOpening(WindowData windowData)
    {
    }

    public void LogOut()
    {
        // Both the controller and its list are null-checked, so logging out before either exists
        // does not throw.
        if (AchievementController.Current != null && AchievementController.Current.CompletedAndOnProgressAchievementsList != null)
        {
            AchievementController.Current.CompletedAndOnProgressAchievementsList.Clear();
        }

        GoalsScrollView.ClearData();
    }
}
