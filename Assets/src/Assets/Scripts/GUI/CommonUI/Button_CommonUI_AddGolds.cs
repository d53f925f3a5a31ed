/*
 * Controls the add-gold button, whose click opens the free-gold offer child window. Until the
 * tutorial reaches RequiredTutorialStepForOffers the object stays inactive and waits on
 * TutorialStepChanged to reactivate itself. After that it listens to WindowController opening and
 * closing events: it hides when a window opens and reappears when the main menu is current again.
 * Hiding keeps the object active but disables the collider and makes the sprite transparent.
 * IsAddGoldButtonHidden records that state.
 */
using Assets.Scripts.GUI.Window;
using LegendaryLibrary.Models.General;
using UnityEngine;

namespace Assets.Scripts.GUI.CommonUI
{
    public class Button_CommonUI_AddGolds : MonoBehaviour
    {
        LegendaryTeam _lt;
        bool _isAddGoldButtonHidden;

        UISprite _sprite;

        /// <summary>
        /// Compared with &lt; and &gt;=, so this relies on the TutorialSteps enum being ordered by
        /// progress.
        /// </summary>
        public TutorialSteps RequiredTutorialStepForOffers = TutorialSteps.HeroLevelUp;

        public LegendaryTeam LT
        {
            get
            {
                // Resolved lazily on first use and then cached.
                return _lt ?? (_lt = LegendaryTeam.Instance);
            }
        }

        public bool IsAddGoldButtonHidden
        {
            get
            {
                return _isAddGoldButtonHidden;
            }
            set
            {
                _isAddGoldButtonHidden = value;
            }
        }

        void Awake()
        {
            // Hide and Show write the sprite's alpha, so this cache must exist before any window
            // event arrives.
            _sprite = transform.GetComponent<UISprite>();
        }

        void OnEnable()
        {
            // Too early in the tutorial, the handler subscribes for step changes and deactivates
            // itself. The return skips the window-event subscriptions. OnDisable then removes
            // handlers that were never added, which C# treats as a no-op.
            if (LT.CurrentTutorialStep < RequiredTutorialStepForOffers)
            {
                LT.TutorialStepChanged += LT_TutorialStepChanged;
                gameObject.SetActive(false);
                return;
            }

            Assets.Scripts.GUI.Window.WindowController.WindowOpening += AddGolds_WindowOpened;
            Assets.Scripts.GUI.Window.WindowController.WindowClosing += AddGolds_WindowClosed;
        }

        void OnDisable()
        {
            Assets.Scripts.GUI.Window.WindowController.WindowOpening -= AddGolds_WindowOpened;
            Assets.Scripts.GUI.Window.WindowController.WindowClosing -= AddGolds_WindowClosed;
        }

        void OnClick()
        {
            // The window is opened after the next fixed update rather than inside the click
            // handler, with the Currency resource bar visible.
            LT.DoAfterFixedUpdate(() => WindowController.Instance.OpenChildWindow(WindowIdentifiers.FreeGoldsOffer, false, true,
                                                                                  VisibleResourceBars.Currency));
        }

        void LT_TutorialStepChanged(TutorialSteps currentTutorialStep) 
        { 
            // The handler unsubscribes before SetActive(true). The resulting OnEnable passes the
            // step check and subscribes to window events instead, so this handler does not fire
            // again.
            if(currentTutorialStep >= RequiredTutorialStepForOffers)
            {
                LT.TutorialStepChanged -= LT_TutorialStepChanged;
                gameObject.SetActive(true);
            }
        }

        void AddGolds_WindowOpened(WindowData windowData)
        {
            // Before BuyItem, with the exception of WaitForRewards, window events leave the button
            // as the tutorial set it.
            if (LT.CurrentTutorialStep < TutorialSteps.BuyItem && LT.CurrentTutorialStep != TutorialSteps.WaitForRewards)
                return;

            HideAddCurrencyButton();
        }

        void AddGolds_WindowClosed(WindowData windowData)
        {
            if (LT.CurrentTutorialStep < TutorialSteps.BuyItem && LT.CurrentTutorialStep != TutorialSteps.WaitForRewards) //belongs to the tutorial
                return;

            // The button is shown again only when the window now current is MainMenu.
            if (WindowController.Instance.CurrentWindowIdentifier != WindowIdentifiers.MainMenu
                    || WindowController.Instance.CurrentWindowIdentifier == WindowIdentifiers.MainMenuWheelOfFortune)
                return;

            ShowAddCurrencyButton();
        }

        /// <summary>
        /// Clicks are disabled through the collider and the button is made invisible, but the
        /// object stays enabled so its event subscriptions survive.
        /// </summary>
        public void HideAddCurrencyButton()
        {
            gameObject.GetComponent<Collider>().enabled = false;
            _sprite.alpha = 0;
            IsAddGoldButtonHidden = true;
        }

        public void ShowAddCurrencyButton()
        {
            gameObject.GetComponent<Collider>().enabled = true;
            _sprite.alpha = 1;
            IsAddGoldButtonHidden = false;
        }
    }
}
