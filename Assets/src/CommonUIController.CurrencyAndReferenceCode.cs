/*
 * Keeps the shared UI controller's crystal, energy and arena-coin values and its energy countdown
 * in step with user data from the server, and runs both halves of the invite-code flow.
 * UpdateCurrencyData stores each new value and moves the one it replaces into the matching
 * Previous* property, so the bars can compare old and new; UpdateTime then counts the stored timer
 * down by one frame's Time.deltaTime per call. Asking for a code sends CreateReferenceCode, and
 * entering one opens a native input dialog whose text comes back through
 * InputMessageDialogCallback. That text is parsed by CheckInputText and sent by
 * OnEnterReferenceCode. Each response handler detaches itself once the response for its own
 * operation arrives.
 */
using Assets.Dranolio.PanLog;
using Assets.Scripts.GUI.Window;
using ExitGames.Client.Photon;
using LegendaryLibrary.Models.Documents.User;
using LegendaryLibrary.Models.General;
using LegendaryLibrary.Models.General.MapData;
using LegendaryLibrary.Photon.Operations;
using System;
using UnityEngine;

public partial class CommonUIController : MonoBehaviour
{
    #region Public Fields

    public PanLog Log = new PanLog("CommonUIController", DebugLevels.Writes);
    public UILabel UILabelEnergyCount;
    public UILabel UILabelCrystalCount;
    public UILabel UILabelArenaCoinCount;
    public ButtonCrystalAddMore ButtonCrystalAddMore;
    public ButtonArenaCoinAddMore ButtonArenaCoinAddMore;
    /// <summary>
    /// Holds the last crystal value received, with -1 meaning none yet, so the first update does
    /// not overwrite PreviousCrystal.
    /// </summary>
    private int _crystal = -1;
    /// <summary>
    /// Holds the last arena-coin value received, with the same -1 meaning as _crystal.
    /// </summary>
    private int _arenaCoin = -1;
    /// <summary>
    /// TimeSpan.Zero means the timer has not been seeded: UpdateCurrencyData fills it only then,
    /// and UpdateTime owns the countdown afterwards.
    /// </summary>
    private TimeSpan _remainingTimeSpan = TimeSpan.Zero;
    /// <summary>
    /// Holds the whole-minute rounding of the timer that UpdateTime last saw; a mismatch makes the
    /// next call resync instead of counting down.
    /// </summary>
    private int _remainingTimeMinutes = 0;
    private bool _isInputMessageDialogActive = false;
    private bool _isGoodToInvite = false;
    private bool _playAccepted = false;

    #endregion Public Fields

    #region Private Fields

    /// <summary>
    /// -1 means unset; the getter then falls back to the user's current arena coins.
    /// </summary>
    private int _PreviousArenaCoin = -1;

    #endregion Private Fields

    #region Properies

    public LegendaryTeam LT { set; get; }

    public int RankInit { get; set; }

    /// <summary>
    /// When nothing is stored yet, the first read caches LT.UserData.ArenaCoin, so an early
    /// comparison sees no change; LT.UserData must be set by then.
    /// </summary>
    public int PreviousArenaCoin
    {
        get
        {
            if (_PreviousArenaCoin == -1)
            {
                _PreviousArenaCoin = LT.UserData.ArenaCoin;
            }

            return _PreviousArenaCoin;
        }

        set { _PreviousArenaCoin = value; }
    }

    /// <summary>
    /// Setting true disables the add buttons, then opens the native dialog on Android and WP8
    /// through the Android binding and on iOS through the iOS binding; other platforms only get the
    /// buttons disabled. The reply is routed by this GameObject's name and the method name
    /// "InputMessageDialogCallback", so renaming either stops replies from arriving. Setting false
    /// only re-enables the buttons, and the setter does not compare with the old value.
    /// </summary>
    private bool IsInputMessageDialogActive
    {
        get
        {
            return this._isInputMessageDialogActive;
        }

        set
        {
            this._isInputMessageDialogActive = value;
            if (value == true)
            {
                this.DisableAllButtons();

                if (PlatformName.Equals(PlatformNames.Android.ToString())
                    || PlatformName.Equals(PlatformNames.WP8Player.ToString()))
                {
                    NguiNativeAndroidBinding.ShowInputMessageDialog
                       (
                       "Enter Invite Code",
                       "Enter the code your friend send:",
                       "",
                       "Play",
                       "",
                       "Cancel",
                       this.gameObject.name,
                       "InputMessageDialogCallback");
                }
                else if (PlatformName.Equals(PlatformNames.IOSPlayer.ToString()))
                {
                    NguiNativeIOSBinding.ShowInputMessageDialog
                        (
                        "Enter Invite Code",
                        "Enter the code your friend send:",
                        "",
                        "Play",
                        "",
                        "Cancel",
                        this.gameObject.name,
                        "InputMessageDialogCallback");
                }
            }
            else
            {
                this.EnableAllButtons();
            }
        }
    }

    #endregion Properies

    /// <summary>
    /// Nothing changes when userData is null, when the tutorial is before OnlineData, or when
    /// IsBigNumber returns true for the stored and incoming crystal. Example: a first call with
    /// Crystal 50 leaves PreviousCrystal as it was and stores 50. A second call with 40 then sets
    /// PreviousCrystal to 50 and stores 40.
    /// </summary>
    public void UpdateCurrencyData(UserData userData)
    {
        if (userData == null || LT.CurrentTutorialStep < TutorialSteps.OnlineData || LegendaryTeamUtils.IsBigNumber<int>(_crystal, userData.Crystal))
        {
            return;
        }

        if (_crystal != -1)
        {
            this.PreviousCrystal = _crystal;
        }
        _crystal = userData.Crystal;

        // _previousEnergy works like _crystal: it holds the last energy received, and its old
        // value moves into PreviousEnergy.
        if (_previousEnergy != -1)
        {
            this.PreviousEnergy = _previousEnergy;
        }
        _previousEnergy = userData.Energy;

        if (_arenaCoin != -1)
        {
            this.PreviousArenaCoin = _arenaCoin;
        }
        _arenaCoin = userData.ArenaCoin;

        // Seeding only while zero keeps later updates from restarting a running countdown; once
        // UpdateTime holds it at zero, the next update seeds it again.
        if (_remainingTimeSpan == TimeSpan.Zero)
        {
            _remainingTimeSpan = userData.RemainingTimeSpan;
        }

        // Seeded from the same span as the timer, so the first UpdateTime call finds both in
        // agreement and counts down.
        if (_remainingTimeMinutes == 0)
        {
            _remainingTimeMinutes = Convert.ToInt32(userData.RemainingTimeSpan.TotalMinutes);
        }
    }

    /// <summary>
    /// Convert.ToInt32 rounds to the nearest whole minute, so 4 min 20 s gives 4. If that rounding
    /// of the stored span no longer equals _remainingTimeMinutes, this call keeps the span
    /// unchanged and only resyncs the minutes; otherwise it subtracts Time.deltaTime. At zero the
    /// timer stays at zero until UpdateCurrencyData seeds it again.
    /// </summary>
    public string UpdateTime()
    {
        Log.Write("UpdateTime CommonUIController", DebugLevels.Warnings);

        var timeSpan = Convert.ToInt32(_remainingTimeSpan.TotalMinutes) != _remainingTimeMinutes ?
            _remainingTimeSpan : _remainingTimeSpan.Subtract(TimeSpan.FromSeconds(Time.deltaTime));

        _remainingTimeMinutes = Convert.ToInt32(timeSpan.TotalMinutes);

        // Kept at full precision and held at zero; only the label is rebuilt from whole minutes
        // and seconds, with hours folded into the minutes value.
        _remainingTimeSpan = timeSpan < TimeSpan.Zero ? TimeSpan.Zero : timeSpan;

        // Example: 65 min 30.4 s left gives TotalMinutes 65.5, cast to 65, plus Seconds 30, which
        // TimeSpan normalizes and prints as 01:05:30, dropping the fraction of a second.
        return string.Format("Next energy in: {0}", new TimeSpan(0, (int)_remainingTimeSpan.TotalMinutes, _remainingTimeSpan.Seconds));
    }

    /// <summary>
    /// Starts the decrease animation only when the stored energy is above the user's current energy
    /// and the versus screen is not open.
    /// </summary>
    public void UpdateEnergyBar()
    {
        if (_previousEnergy > LT.UserData.Energy && !WindowController.Instance.IsWindowOpened(WindowIdentifiers.VersusScreen))
        {
            EnergyPanelController.StartDecreaseEnergyAnimation();
        }
    }

    /// <summary>
    /// A fight call first clears PhotonGameClient._mapEnd. The label's first line is a fixed "..."
    /// tag, followed by the challenger and versus texts. LT.Game.Opponent must be set, because its
    /// Country is read.
    /// </summary>
    public void InitializeRank(Boolean fight)
    {
        if (fight)
        {
            PhotonGameClient._mapEnd = false;
        }
        string tag = "...";
        this.RankPanel.StartRank("#" + LT.UserData.Rank, String.Format("{0}\n{1} " + Loc.Challenger, tag, Loc.Versus), LT.UserData.Country, LT.Game.Opponent.Country);
    }

    /// <summary>
    /// Removing before adding leaves exactly one subscription however often the button is pressed;
    /// the request carries no parameters.
    /// </summary>
    public void OnClickInviteFriend()
    {
        PhotonGameClient.OperationResponseReceived -= CreateReferenceCodeResponse;
        PhotonGameClient.OperationResponseReceived += CreateReferenceCodeResponse;
        PhotonGameClient.Instance.SendOperationRequest(OperationCode.CreateReferenceCode, null);
    }

    public void OnClickReferenceFriend()
    {
        this.IsInputMessageDialogActive = true;
    }

    /// <summary>
    /// The native dialog passes the entered text, and a null reply closes without action. A code
    /// that does not parse, or that parses to 0, shows the input-error dialog; otherwise the dialog
    /// is closed and the code is sent. A NullReferenceException inside is only logged.
    /// </summary>
    public void InputMessageDialogCallback(string activityButtonString)
    {
        Log.Write(string.Format("Activity Button : {0}", activityButtonString));
        if (activityButtonString != null)
        {
            try
            {
                var errorMessage = string.Empty;
                var code = this.CheckInputText(activityButtonString, out errorMessage);
                if (!string.IsNullOrEmpty(errorMessage) || code == 0)
                {
                    this.IsInputMessageDialogActive = false;
                    LT.ShowMessageDialog(MessageTypes.ReferenceCodeInputError);
                }
                else
                {
                    this.IsInputMessageDialogActive = false;
                    this.OnEnterReferenceCode(code);
                }
            }
            catch (NullReferenceException nullRefEx)
            {
                this.Log.Write(nullRefEx.Message + "\n" + nullRefEx.StackTrace, DebugLevels.Errors);
            }
        }
        else
        {
            this.IsInputMessageDialogActive = false;
        }
    }

    /// <summary>
    /// Sends the code as the ReferenceCode parameter, and subscribes the same way as
    /// OnClickInviteFriend so only one subscription exists.
    /// </summary>
    public void OnEnterReferenceCode(int referenceCode)
    {
        var parameters = new OperationParameters();
        parameters.Add(ParameterCode.ReferenceCode, referenceCode);

        PhotonGameClient.OperationResponseReceived -= EnterReferenceCodeResponse;
        PhotonGameClient.OperationResponseReceived += EnterReferenceCodeResponse;
        PhotonGameClient.Instance.SendOperationRequest(OperationCode.EnterReferenceCode, parameters);
    }

    /// <summary>
    /// The event delivers every operation response, so other codes are ignored and the handler
    /// detaches only on its own. On success the ReferenceCode parameter is parsed from its string
    /// form, and only a positive code is shown, wrapped in asterisks; a failed parse leaves 0 and
    /// shows nothing. On failure, AlreadyEnteredReferenceCode gets its own dialog; any other error
    /// code's name is stored as LatestError before the error screen opens.
    /// </summary>
    public void CreateReferenceCodeResponse(OperationCode operationCode, OperationResponse operationResponse, bool isSuccess)
    {
        if (operationCode.Equals(OperationCode.CreateReferenceCode))
        {
            PhotonGameClient.OperationResponseReceived -= CreateReferenceCodeResponse;

            if (isSuccess == true)
            {
                var referenceCode = 0;
                int.TryParse(operationResponse[(byte)ParameterCode.ReferenceCode].ToString(), out referenceCode);
                if (referenceCode > 0)
                {
                    LT.ShowMessageDialog(MessageTypes.ReferenceCodeOK, new[] { Loc.MessageDialog_ReferenceCodeOK_Desc, string.Format("*{0}*", referenceCode), Loc.MessageDialog_ReferenceCodeOK_Desc2 });
                }
            }
            else
            {
                if (((ErrorCode)operationResponse.ReturnCode).Equals(ErrorCode.AlreadyEnteredReferenceCode))
                {
                    LT.ShowMessageDialog(MessageTypes.ReferenceCodeEntered);
                }
                else
                {
                    LT.Game.LatestError = ((ErrorCode)operationResponse.ReturnCode).ToString();
                    LT.ShowErrorScreen();
                }
            }
        }
    }

    /// <summary>
    /// Detaches only on its own operation code. Success shows the echoed code when it is nonzero.
    /// Failure tells apart an already-used code, a wrong code and anything else; the last stores
    /// the error name and opens the error screen.
    /// </summary>
    public void EnterReferenceCodeResponse(OperationCode operationCode, OperationResponse operationResponse, bool isSuccess)
    {
        if (operationCode.Equals(OperationCode.EnterReferenceCode))
        {
            PhotonGameClient.OperationResponseReceived -= EnterReferenceCodeResponse;

            if (isSuccess == true)
            {
                int refCode;
                int.TryParse(operationResponse[(byte)ParameterCode.ReferenceCode].ToString(), out refCode);
                if (refCode != 0)
                {
                    LT.ShowMessageDialog(MessageTypes.ReferenceCodeEntered, new[] { Loc.MessageDialog_ReferenceCodeEntered, string.Format("*{0}*", refCode), Loc.MessageDialog_ReferenceCodeCorrect });
                }
            }
            else
            {
                if (((ErrorCode)operationResponse.ReturnCode).Equals(ErrorCode.AlreadyEnteredReferenceCode))
                {
                    LT.ShowMessageDialog(MessageTypes.ReferenceCodeEntered);
                }
                else if (((ErrorCode)operationResponse.ReturnCode).Equals(ErrorCode.ReferenceCodeIsWrong))
                {
                    LT.ShowMessageDialog(MessageTypes.ReferenceCodeWrong);
                }
                else
                {
                    LT.Game.LatestError = ((ErrorCode)operationResponse.ReturnCode).ToString();
                    LT.ShowErrorScreen();
                }
            }
        }
    }

    /// <summary>
    /// The returned 0 doubles as "no code": null input yields 0 with an empty message, and
    /// non-numeric input yields 0 with the localized Input_Message0. Negative numbers parse and are
    /// returned as they are.
    /// </summary>
    public int CheckInputText(string code, out string errorMessage)
    {
        errorMessage = string.Empty;

        if (code == null)
        {
            return 0;
        }

        int result;

        if (this.IsValidPhoneNumber(code, out result))
        {
            return result;
        }
        else
        {
            errorMessage = Loc.Input_Message0;
            return 0;
        }
    }

    /// <summary>
    /// Succeeds only for text int.TryParse accepts, so values outside the int range fail, and
    /// result is 0 on failure.
    /// </summary>
    private bool IsValidPhoneNumber(string code, out int result)
    {
        return int.TryParse(code, out result);
    }

    /// <summary>
    /// Counterpart of DisableAllButtons, used when the invite dialog closes.
    /// </summary>
    public void EnableAllButtons()
    {
        this.ButtonEnergyAddMore.EnableAddEnergyButton();
        EnergyPanelController.EnergyAddButton.gameObject.SetActive(true);
    }

    public void DisableAllButtons()
    {
        this.ButtonEnergyAddMore.DisableAddEnergyButton();
        // Hides the energy-panel add button as well; EnableAllButtons shows it again.
        EnergyPanelController.EnergyAddButton.gameObject.SetActive(false);
    }
}
