/*
 * Add-currency button that opens the Store window preset to CurrencyType. On enable it subscribes
 * to window events and, 0.1 seconds later, picks its initial visibility from the tutorial step and
 * from the achievement, victory and reward screens. Window opening hides it and returning to the
 * main menu shows it, both through the same collider-and-alpha switch used for hiding. Clicks are
 * ignored while tutorial overlays, the daily reward screen, or the inbox, friends or versus
 * windows are up.
 */
using Assets.Scripts.GUI.Window;
using LegendaryLibrary.Models.General;
using UnityEngine;

public class Button_CommonUI_AddCurrency : MonoBehaviour
{
    LegendaryTeam _lt;
    public PaymentTypes CurrencyType;
    UISprite _sprite;

    bool _isAddCurrencyButtonHidden;

    public LegendaryTeam LT
    {
        get
        {
            return _lt ?? (_lt = LegendaryTeam.Instance);
        }
    }

    public bool IsAddCurrencyButtonHidden
    {
        get
        {
            return _isAddCurrencyButtonHidden;
        }
        set
        {
            _isAddCurrencyButtonHidden = value;
        }
    }

    void Awake()
    {
        _sprite = transform.GetComponent<UISprite>();
    }

    void OnEnable()
    {
        Assets.Scripts.GUI.Window.WindowController.WindowOpening += AddCurreny_WindowOpened;
        Assets.Scripts.GUI.Window.WindowController.WindowClosing += AddCurreny_WindowClosed;

        // If no hide condition holds but the Wheel of Fortune window is current, the button keeps
        // whatever state it already had.
        LT.DoAfterGivenTime(
        0.1f,
        () =>
        {
            if ((LT.CurrentTutorialStep < TutorialSteps.BuyItem && LT.CurrentTutorialStep != TutorialSteps.WaitForRewards)
                || LT.GameController.AchievementSliderScreenTransform.gameObject.activeInHierarchy
                || LT.GameController.VictoryScreenScript.gameObject.activeInHierarchy
                || WindowController.Instance.CurrentWindowIdentifier == WindowIdentifiers.CommonRewardScreen)
            {
                HideAddCurrencyButton();
            }

            else if(WindowController.Instance.CurrentWindowIdentifier != WindowIdentifiers.MainMenuWheelOfFortune)
            {
                ShowAddCurrencyButton();
            }
        }
        );
    }

    void OnDisable()
    {
        Assets.Scripts.GUI.Window.WindowController.WindowOpening -= AddCurreny_WindowOpened;
        Assets.Scripts.GUI.Window.WindowController.WindowClosing -= AddCurreny_WindowClosed;
    }

    void OnClick()
    {
        // In offline mode, clicks are blocked until the tutorial reaches TutorialComplete or
        // CreditVendor. A null TutorialController skips the overlay checks.
        if ((LT.CurrentTutorialStep != TutorialSteps.TutorialComplete && LT.CurrentTutorialStep != TutorialSteps.CreditVendor && LT.Game is OfflineMode)
            || (LT.TutorialController != null && (LT.TutorialController.PointerSprite.gameObject.activeInHierarchy
                                                || LT.TutorialController.DragSprite.gameObject.activeInHierarchy
                                                || LT.TutorialController.TutorialInstructions.gameObject.activeInHierarchy))
            || (LT.IsDailyRewardScreenOpened
                || WindowController.Instance.IsWindowOpened(WindowIdentifiers.Inbox)
                || WindowController.Instance.IsWindowOpened(WindowIdentifiers.FacebookFriends)
                || WindowController.Instance.IsWindowOpened(WindowIdentifiers.VersusScreen))
            )
        {
            return;
        }

        LegendaryTeam.Instance.CommonUIController.FireGuiButtonPressed();
        // If the store is already the current window, nothing changes, including the payment type.
        if (LT.CurrentWindow != LegendaryTeamWindows.Store)
        {
            // Set before opening so the store shows this currency.
            LT.StoreController.CurrentPaymentType = CurrencyType;
            LT.OpenWindow(LegendaryTeamWindows.Store, false);
        }
    }

    void AddCurreny_WindowOpened(WindowData windowData)
    {
        // Before BuyItem, with the exception of WaitForRewards, window events do not change the
        // button.
        if (LT.CurrentTutorialStep < TutorialSteps.BuyItem && LT.CurrentTutorialStep != TutorialSteps.WaitForRewards)
            return;

        HideAddCurrencyButton();
    }

    void AddCurreny_WindowClosed(WindowData windowData)
    {
        if (LT.CurrentTutorialStep < TutorialSteps.BuyItem && LT.CurrentTutorialStep != TutorialSteps.WaitForRewards) //belongs to the tutorial
            return;

        // The button reappears only when MainMenu is the current window.
        if(WindowController.Instance.CurrentWindowIdentifier != WindowIdentifiers.MainMenu
                || WindowController.Instance.CurrentWindowIdentifier == WindowIdentifiers.MainMenuWheelOfFortune)
        return;

        ShowAddCurrencyButton();
    }

    /// <summary>
    /// Collider off and alpha 0 hide the button while the object stays enabled, keeping its
    /// subscriptions.
    /// </summary>
    public void HideAddCurrencyButton()
    {
        gameObject.GetComponent<Collider>().enabled = false;
        _sprite.alpha = 0;
        IsAddCurrencyButtonHidden = true;
    }

    public void ShowAddCurrencyButton()
    {
        gameObject.GetComponent<Collider>().enabled = true;
        _sprite.alpha = 1;
        IsAddCurrencyButtonHidden = false;
    }
}
