/*
 * Drives one reusable pop-up that can show loading, connecting, information, error, success,
 * gold-or-crystal and yes/no confirmation screens. InitializeInformationScreen first clears any
 * screen already shown by calling OnDisable. It then fills the labels, buttons and character
 * sprite for the requested type, and InitializeScreen opens the child window and subscribes to the
 * shared close-subwindow click. Button clicks come back through RespondButtonClicked, which raises
 * PaymentTypeSelected or ConfirmationAnswerSelected and then force-closes. CurrentScreen,
 * _currentState and the _isActive, _isCloseable and _isConfirmationAnswered flags carry state
 * between these calls; OnDisable reads CurrentScreen and _currentState to hide what setup showed.
 */
using System;
using System.Globalization;
using Assets.Scripts.GUI.Window;
using LegendaryLibrary.Models.General;
using UnityEngine;

public partial class InformationScreenController : MonoBehaviour {

      #region Fields

      // Screen components
      public Transform TheMan;
      /// <summary>
      /// Face variants under TheMan. InitializeTheMan activates one by TheManStates, and
      /// DisableTheMan turns off the one recorded in _currentState.
      /// </summary>
      public Transform TheManAngry;
      public Transform TheManNormal;
      public Transform TheManConfused;

      public Transform LoadingIcon;

      /// <summary>
      /// Parent of the button row. Every setup resets it to _buttonsStartPosition, and two-line
      /// screens move it to _buttonsInformationPosition.
      /// </summary>
      public Transform Buttons;
      /// <summary>
      /// On GoldOrCrystal screens the left button shows the gold amount and the right shows
      /// crystal; on Confirmation screens they are yes and no.
      /// </summary>
      public Transform ButtonLeft;
      public UILabel ButtonLeftLabel;
      public UISprite ButtonLeftBg;
      public Transform ButtonRight;
      public UILabel ButtonRightLabel;
      public UISprite ButtonRightBg;
      /// <summary>
      /// OneLineText serves Loading, Connecting, Error and Success. TwoLineText serves Information,
      /// GoldOrCrystal and Confirmation.
      /// </summary>
      public UILabel OneLineText;
      public UILabel TwoLineText;
      /// <summary>
      /// Shown only on Information, Error and Success screens.
      /// </summary>
      public UILabel ButtonCenter; 
      public Transform OrText;

      private LegendaryTeam _lt;
      /// <summary>
      /// Set to true at the end of setup and back to false in OnDisable. While it is true, a new
      /// setup tears down the shown screen first, and Loading or Connecting requests are dropped.
      /// </summary>
      private bool _isActive;
      /// <summary>
      /// False for Loading, Connecting and Error screens. CloseInformationScreen ignores non-forced
      /// closes while it is false.
      /// </summary>
      private bool _isCloseable;
      /// <summary>
      /// Only gates the first-time CommonUIController fetch in InitializeScreen.
      /// </summary>
      private bool _isInitialized;
      /// <summary>
      /// Only the GoldOrCrystal window uses this flag to decide whether to show a close button.
      /// </summary>
      private bool _openCloseButton;
      /// <summary>
      /// Set when the left button answers a confirmation, so the force close that follows does not
      /// report a second answer of false.
      /// </summary>
      private bool _isConfirmationAnswered;
      private TheManStates _currentState;
// ReSharper disable once InconsistentNaming
      private CommonUIController _commonUIController;
      /// <summary>
      /// Button row offsets: the origin for one-line screens, and 80 units down for Information,
      /// GoldOrCrystal and Confirmation.
      /// </summary>
      private readonly Vector3 _buttonsStartPosition = Vector3.zero;
      private readonly Vector3 _buttonsInformationPosition = Vector3.down * 80f;
      #endregion 
      #region Events

      /// <summary>
      /// Raised with Gold by the left button and Crystal by the right button on a GoldOrCrystal
      /// screen, and by InformationScreenPaymentTypeButton.
      /// </summary>
      public event Action<LegendaryLibrary.Models.General.PaymentTypes> PaymentTypeSelected;
      public event Action<bool> ConfirmationAnswerSelected;

      #endregion

      #region Methods

      public void FirePaymentTypeSelected(LegendaryLibrary.Models.General.PaymentTypes paymentType)
      {
            // Invoking a delegate with no subscribers throws a NullReferenceException, so an empty
            // event is skipped.
            if (PaymentTypeSelected != null)
            {
                  PaymentTypeSelected(paymentType);
            }
      }

      /// <summary>
      /// Fired for yes and no answers, and with false when a confirmation screen is dismissed or
      /// forced closed without a yes answer.
      /// </summary>
      public void FireConfirmationAnswerSelected(bool isConfirmed)
      {
            if (ConfirmationAnswerSelected != null)
            {
                  ConfirmationAnswerSelected(isConfirmed);
            }
      }

      #endregion


      #region Properties

      public LegendaryTeam LT
      {
            // Caches the singleton on first read; Awake reads it, so it is normally filled from
            // then on.
            get { return _lt ?? (_lt = LegendaryTeam.Instance); }
      }

      /// <summary>
      /// In some cases when NGUI Button components are clicked at the same time, multiple window opening can be called and this boolean prevents that. Enable it when you want to open a new window, and make sure that this boolean is enabled when current window is closed.
      /// </summary>
      public bool CanOpenWindow { get; set; }

      /// <summary>
      /// Set by each setup and kept after closing. OnDisable, InitializeScreen,
      /// CloseInformationScreen and RespondButtonClicked all branch on it.
      /// </summary>
      public InformationScreenTypes CurrentScreen { get; set; }

      #endregion

      #region Unity_Methods

      /// <summary>
      /// Grabs the CommonUIController reference as soon as the object awakes.
      /// </summary>
      public void Awake()
      {
            _commonUIController = LT.CommonUIController;
      }

      /// <summary>
      /// Runs both as Unity's disable callback and as a direct reset from the initialize methods.
      /// Removing CloseButtonClicked here pairs with the += in InitializeScreen, so repeated setups
      /// do not stack handlers.
      /// </summary>
      private void OnDisable()
      {
            LT.CloseSubwindowButtonClicked -= CloseButtonClicked;

            DisableTheMan();
            // Hides, per screen type, the controls its setup branch turned on. GoldOrCrystal also
            // returns its labels to black with no outline, undoing the gold and crystal styling.
            switch (CurrentScreen)
            {
                  case InformationScreenTypes.Loading:
                  case InformationScreenTypes.Connecting:
                        LoadingIcon.gameObject.SetActive(false);
                        OneLineText.gameObject.SetActive(false);
                        break;
                  case InformationScreenTypes.Information:
                        ButtonCenter.gameObject.SetActive(false);
                        TwoLineText.gameObject.SetActive(false);
                        break;
                  case InformationScreenTypes.Error:
                        ButtonCenter.gameObject.SetActive(false);
                        OneLineText.gameObject.SetActive(false);
                        break;
                  case InformationScreenTypes.Success:
                        ButtonCenter.gameObject.SetActive(false);
                        OneLineText.gameObject.SetActive(false);
                        break;
                  case InformationScreenTypes.GoldOrCrystal:
                        OrText.gameObject.SetActive(false);
                        ButtonLeftLabel.color = Color.black;
                        ButtonLeftLabel.effectStyle = UILabel.Effect.None;
                        ButtonLeft.GetComponent<Button_InformationScreen_Respond>().CurrencySprite.gameObject.SetActive(false);
                        ButtonLeft.gameObject.SetActive(false);
                        ButtonRightLabel.color = Color.black;
                        ButtonRightLabel.effectStyle = UILabel.Effect.None;
                        ButtonRight.GetComponent<Button_InformationScreen_Respond>().CurrencySprite.gameObject.SetActive(false);
                        ButtonRight.gameObject.SetActive(false);
                        TwoLineText.gameObject.SetActive(false);
                        break;
                  case InformationScreenTypes.Confirmation:
                        ButtonLeft.gameObject.SetActive(false);
                        ButtonRight.gameObject.SetActive(false);
                        TwoLineText.gameObject.SetActive(false);
                        break;
            }

            if (_commonUIController == null)
            {
                  _commonUIController = LT.CommonUIController;
            }

            // Marks the screen torn down, so the next setup skips its own OnDisable call.
            _isActive = false;
      }

      #endregion

      #region Public_Methods

      /// <summary>
      /// Initializes information screen with required data
      /// </summary>
      /// <param name="screen">Type of screen, check InformationScreenTypes.cs for further details.</param>
      /// <param name="text">Information screen text.</param>
      public void InitializeInformationScreen(InformationScreenTypes screen, string text = "", int gold = 0, int crystal = 0, 
            string informationScreenText = "InformationScreen_", bool openCloseButton = true, string leftButtonText = "", string rightButtonText = "", InformationScreenButtons suggestedButton = InformationScreenButtons.None)
      {
            // While a screen is shown, a Loading or Connecting request leaves it in place. Any
            // other type clears it first; for example, a NoOffer Information request replaces a
            // loading screen.
            if (_isActive)
            {
                  if (screen == InformationScreenTypes.Loading || screen == InformationScreenTypes.Connecting)
                  {
                        return;
                  }
                  OnDisable();
            }


            // Controls are filled before InitializeScreen opens the window around them.
            InitializeInformationScreenOperations(screen, text, gold, crystal, informationScreenText, openCloseButton, leftButtonText, rightButtonText, suggestedButton);
            InitializeScreen();
      }

      /// <summary>
      /// Resets the per-screen flags, layout and label sizes, then shows the controls for the
      /// requested type. It ends by setting _isActive, so the next setup or Unity disable tears
      /// those controls down.
      /// </summary>
      private void InitializeInformationScreenOperations(InformationScreenTypes screen, string text = "", int gold = 0, int crystal = 0,
            string informationScreenText = "InformationScreen_", bool openCloseButton = true, string leftButtonText="", string rightButtonText = "", InformationScreenButtons suggestedButton = InformationScreenButtons.None)
      {
            if (_isActive)
            {
                  OnDisable();
            }

            _openCloseButton = openCloseButton;
            // Closeable by default; the Loading, Connecting and Error branches below clear it.
            _isCloseable = true;
            // Cleared so a new confirmation dismissed without a yes again reports false.
            _isConfirmationAnswered = false;

            CurrentScreen = screen;
            Buttons.localPosition = _buttonsStartPosition;
            OneLineText.SetDimensions(470, 100);
            TwoLineText.SetDimensions(600, 200);

            // Tints the suggested button's background and label green; None leaves both buttons'
            // colors unchanged.
            switch (suggestedButton)
            {
                  case InformationScreenButtons.Left:
                        ButtonLeftBg.color = CommonUIController.CommonBgGreenColor;
                        ButtonLeftLabel.color = CommonUIController.CommonLabelGreenColor;
                        break;
                  case InformationScreenButtons.Right:
                        ButtonRightBg.color = CommonUIController.CommonBgGreenColor;
                        ButtonRightLabel.color = CommonUIController.CommonLabelGreenColor;
                        break;
            }
            // The GoldOrCrystal branch moves both labels 14 units left, so every setup first puts
            // them back at the centre.
            ButtonLeftLabel.transform.localPosition = Vector3.zero;
            ButtonRightLabel.transform.localPosition = Vector3.zero;

            switch (screen)
            {
                  case InformationScreenTypes.Loading:
                  case InformationScreenTypes.Connecting:
                        // The spinner screens cannot be dismissed except by a forced close.
                        _isCloseable = false;

                        OneLineText.text = screen == InformationScreenTypes.Loading
                              ? Loc.InformationScreen_Please_Wait
                              : Loc.InformationScreen_Connecting_;

                        LoadingIcon.gameObject.SetActive(true);
                        OneLineText.gameObject.SetActive(true);
                        break;
                  case InformationScreenTypes.Information:
                        Buttons.localPosition = _buttonsInformationPosition;
                        // The localization key is the prefix plus text: the default
                        // "InformationScreen_" plus "NoOffer" looks up
                        // "InformationScreen_NoOffer". The result is upper-cased with the user's
                        // culture.
                        TwoLineText.text = Loc.Get(informationScreenText + text).ToUpper(CommonUIController.UserCultereInfo);
                        InitializeTheMan(true, TheManStates.Confused);

                        ButtonCenter.gameObject.SetActive(true);
                        TwoLineText.gameObject.SetActive(true);
                        break;
                  case InformationScreenTypes.Error:
                        // Error screens ignore non-forced closes and are left through the center
                        // button, which RespondButtonClicked force-closes.
                        _isCloseable = false;

                        // Unlike Information, the Error, Success, GoldOrCrystal and Confirmation
                        // branches use text as the full localization key.
                        OneLineText.text = Loc.Get(text).ToUpper(CommonUIController.UserCultereInfo);
                        OneLineText.overflowMethod = UILabel.Overflow.ShrinkContent;
                        InitializeTheMan(false, TheManStates.Angry);

                        ButtonCenter.gameObject.SetActive(true);
                        OneLineText.gameObject.SetActive(true);
                        break;
                  case InformationScreenTypes.Success:
                        OneLineText.text = Loc.Get(text).ToUpper(CommonUIController.UserCultereInfo);
                        OneLineText.overflowMethod = UILabel.Overflow.ShrinkContent;
                        InitializeTheMan(false, TheManStates.None);

                        ButtonCenter.gameObject.SetActive(true);
                        OneLineText.gameObject.SetActive(true);
                        break;
                  case InformationScreenTypes.GoldOrCrystal:
                        Buttons.localPosition = _buttonsInformationPosition;
                        TwoLineText.text = Loc.Get(text).ToUpper(CommonUIController.UserCultereInfo);

                        // Invariant formatting writes plain digits: 1500 gold shows as "1500",
                        // with no culture group separator.
                        ButtonLeftLabel.text = gold.ToString(CultureInfo.InvariantCulture);
                        ButtonLeftLabel.effectStyle = UILabel.Effect.Outline;
                        ButtonLeftLabel.color = LegendaryTeamUtils.GoldColor;
                        ButtonLeftLabel.transform.localPosition = new Vector3(-14, 0, 0);

                        ButtonRightLabel.text = crystal.ToString(CultureInfo.InvariantCulture);
                        ButtonRightLabel.effectStyle = UILabel.Effect.Outline; 
                        ButtonRightLabel.color = LegendaryTeamUtils.CrystalColor;
                        ButtonRightLabel.transform.localPosition = new Vector3(-14, 0, 0);

                        InitializeTheMan(true, TheManStates.None);

                        OrText.gameObject.SetActive(true);

                        ButtonLeft.gameObject.SetActive(true);
                        ButtonLeft.GetComponent<Button_InformationScreen_Respond>().CurrencySprite.gameObject.SetActive(true);

                        ButtonRight.gameObject.SetActive(true);
                        ButtonRight.GetComponent<Button_InformationScreen_Respond>().CurrencySprite.gameObject.SetActive(true);
                        TwoLineText.gameObject.SetActive(true);
                        break;

                  case InformationScreenTypes.Confirmation:
                        Buttons.localPosition = _buttonsInformationPosition;
                        TwoLineText.text = Loc.Get(text).ToUpper(CommonUIController.UserCultereInfo);
                        InitializeTheMan(true, TheManStates.None);

                        ButtonLeft.gameObject.SetActive(true);
                        // A null or empty left text falls back to the localized Yes.
                        if (string.IsNullOrEmpty(leftButtonText))
                              ButtonLeftLabel.text = Loc.InfoScreen_Yes;
                        else
                              ButtonLeftLabel.text = leftButtonText;

                        ButtonRight.gameObject.SetActive(true);
                        if (string.IsNullOrEmpty(leftButtonText))
                              ButtonRightLabel.text = Loc.InfoScreen_No;
                        else
                              ButtonRightLabel.text = rightButtonText;

                        TwoLineText.gameObject.SetActive(true);
                        break;
            }

            _isActive = true;
      }

      #endregion

      #region Private_Methods

      /// <summary>
      /// Subscribes to the shared close-subwindow click, scales to the camera and opens the child
      /// window. Only GoldOrCrystal can show a close button and the currency bar; the other types
      /// open with no close button and no resource bars.
      /// </summary>
      private void InitializeScreen()
      {
            if (!_isInitialized)
            {
                  _isInitialized = true;
                  _commonUIController = LT.CommonUIController;
            }
            LT.CloseSubwindowButtonClicked += CloseButtonClicked;

            // Scales with the camera's orthographic size: a size of 1.5 gives an x and y scale of
            // 1.5. The Vector2 converts to a Vector3 with z set to 0.
            var scale = LT.Camera.orthographicSize;
            transform.localScale = Vector2.one * scale;

            switch (CurrentScreen)
            {
                  case InformationScreenTypes.Loading:
                  case InformationScreenTypes.Connecting:
                  case InformationScreenTypes.Error:
                  case InformationScreenTypes.Success:
                        WindowController.Instance.OpenChildWindow(WindowIdentifiers.InformationScreen, showCloseButton: false, visibleResourceBars: VisibleResourceBars.None);
                        break;
                  case InformationScreenTypes.GoldOrCrystal:
                        WindowController.Instance.OpenChildWindow(WindowIdentifiers.InformationScreen, showCloseButton: _openCloseButton, visibleResourceBars: VisibleResourceBars.Currency);
                        break;
                  case InformationScreenTypes.Confirmation:
                  case InformationScreenTypes.Information:
                        WindowController.Instance.OpenChildWindow(WindowIdentifiers.InformationScreen, showCloseButton: false, visibleResourceBars: VisibleResourceBars.None);
                        break;
            }
      }

      #endregion

      #region Private_Methods

      /// <summary>
      /// Places the character higher for two-line text (y 180) than for one line (y 152). None
      /// activates only the parent. The state is recorded so DisableTheMan hides the same face.
      /// </summary>
      private void InitializeTheMan(bool isTwoLine, TheManStates state)
      {
            TheMan.transform.localPosition = isTwoLine ? new Vector3(0, 180, 0) : new Vector3(0, 152, 0);
            TheMan.gameObject.SetActive(true);

            switch (state)
            {
                  case TheManStates.Angry:
                        TheManAngry.gameObject.SetActive(true);
                        break;
                  case TheManStates.Normal:
                        TheManNormal.gameObject.SetActive(true);
                        break;
                  case TheManStates.Confused:
                        TheManConfused.gameObject.SetActive(true);
                        break;
            }

            _currentState = state;
      }

      /// <summary>
      /// Hides the parent and only the face named by _currentState, so this depends on that field
      /// matching the face that was shown.
      /// </summary>
      private void DisableTheMan()
      {
            TheMan.gameObject.SetActive(false);
            switch (_currentState)
            {
                  case TheManStates.Angry:
                        TheManAngry.gameObject.SetActive(false);
                        break;
                  case TheManStates.Normal:
                        TheManNormal.gameObject.SetActive(false);
                        break;
                  case TheManStates.Confused:
                        TheManConfused.gameObject.SetActive(false);
                        break;
            }
      }

      #endregion

      #region Events

      /// <summary>
      /// Handler for the shared close-subwindow click. It closes without force, so screens that
      /// cannot be closed ignore it.
      /// </summary>
      private void CloseButtonClicked()
      {
            CloseInformationScreen();
      }

      #endregion

      #region Public_Methods

      /// <summary>
      /// forceClose overrides _isCloseable. A confirmation closed before any yes answer reports
      /// false first, which is the dismissal path. Resource bars are chosen automatically in
      /// OnlineMode and hidden otherwise.
      /// </summary>
      public void CloseInformationScreen(bool forceClose = false)
      {
            if (_isCloseable || forceClose)
            {
                  switch (CurrentScreen)
                  {
                        case InformationScreenTypes.Confirmation:
                              if (!_isConfirmationAnswered)
                                    FireConfirmationAnswerSelected(false);
                              break;
                  }

                  // Re-enables the add-energy button on every accepted close.
                  LT.CommonUIController.ButtonEnergyAddMore.EnableAddEnergyButton();
                  if (LT.Game is OnlineMode)
                  {
                        WindowController.Instance.CloseChildWindow(WindowIdentifiers.InformationScreen, VisibleResourceBars.Automatic);
                  }
                  else
                        WindowController.Instance.CloseChildWindow(WindowIdentifiers.InformationScreen, VisibleResourceBars.None);
            }
      }

      /// <summary>
      /// Maps the clicked button and current screen to an event or action, then always
      /// force-closes, whatever the screen type.
      /// </summary>
      public void RespondButtonClicked(InformationScreenButtons button)
      {
            switch (button)
            {
                  case InformationScreenButtons.Left:
                        switch (CurrentScreen)
                        {
                              case InformationScreenTypes.GoldOrCrystal:
                                    FirePaymentTypeSelected(PaymentTypes.Gold);
                                    break;
                              case InformationScreenTypes.Confirmation:
                                    // Marked answered before the event fires, so the force close
                                    // below does not add a false answer.
                                    _isConfirmationAnswered = true;
                                    FireConfirmationAnswerSelected(true);
                                    break;
                        }
                        break;
                  case InformationScreenButtons.Center:
                        switch (CurrentScreen)
                        {
                              case InformationScreenTypes.Error:
                                    // Error acknowledgement returns to the main menu unless the
                                    // player is already on MainMenu or Game.
                                    if (LT.CurrentWindow != LegendaryTeamWindows.MainMenu && LT.CurrentWindow != LegendaryTeamWindows.Game)
                                    {
                                          LT.OpenWindow(LegendaryTeamWindows.MainMenu);
                                    }

                                    // If the registration window is open, all child windows close
                                    // and Login opens 0.4 seconds later through DoAfterGivenTime.
                                    if (WindowController.Instance.IsWindowOpened(WindowIdentifiers.AuthorizationMenuRegisterationMenu))
                                    {
                                          WindowController.Instance.CloseAllChildWindows(VisibleResourceBars.Current);
                                          LT.DoAfterGivenTime(0.4f, () =>
                                          {
                                                WindowController.Instance.OpenChildWindow(WindowIdentifiers.Login, true, false, VisibleResourceBars.None);
                                          });
                                    }
                                    break;
                              case InformationScreenTypes.Success:
                                    break;
                        }
                        break;
                  case InformationScreenButtons.Right:
                        switch (CurrentScreen)
                        {
                              case InformationScreenTypes.GoldOrCrystal:
                                    FirePaymentTypeSelected(PaymentTypes.Crystal);
                                    break;
                              case InformationScreenTypes.Confirmation:
                                    FireConfirmationAnswerSelected(false);
                                    break;
                        }
                        break;
            }

            // Forced, so this also closes Error screens, which ignore normal closes.
            CloseInformationScreen(true);
      }

      #endregion
}
