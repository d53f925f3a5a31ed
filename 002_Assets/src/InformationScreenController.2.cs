using UnityEngine;
using Assets.Dranolio.PanLog;
using System;
using ExitGames.Client.Photon;
using LegendaryLibrary.Photon.Operations;
using LegendaryLibrary.Models.General;
using Legendary.Engine;
using LegendaryLibrary.Models.Matchmaking;
using LegendaryLibrary.Models.General.MapData;
using Assets.Scripts.GUI.Window;

/// <summary>
/// Drives the shared information overlay: common reward screens, the online matchmaking wait,
/// loading, and the insufficient-energy check. While the online variant is open it listens to the
/// search controller's match events.
/// </summary>
public class InformationScreenController : MonoBehaviour
{
    #region Public Fields

    public PanLog Log = new PanLog("InformationScreenController", DebugLevels.Writes);
    public GameObject Background;
    public UISprite BackgroundSprite;
    public UILabel Title;
    public UILabel Header;
    public UILabel DescLeft;
    public UILabel DescRight;
    public UILabel Point;
    public UILabel PeopleCount;
    public UILabel Value;
    public UILabel CountDown;
    public UISprite IconLeft;
    public UISprite IconRight;
    public UISprite ArrowSprite;

    public TweenToggle TweenerCenterAnimationHolder;
    public TweenToggle TweenerLeftAnimationHolder;
    public TweenToggle TweenerRightAnimationHolder;

    public GameObject InformationScreenCommon;
    public GameObject InformationScreenOnline;
    public GameObject InformationScreenLoading;

    public UITexture OnlineBackgroundTexture;
    public UITexture OnlineOpponentIconTexture2;

    #endregion Public Fields

    public bool ButtonStarEnabled { get; set; }

    #region Properies

    public LegendaryTeam LT { set; get; }


    #endregion Properies

    /// <summary>
    /// Clears the online textures and drops all matchmaking subscriptions without activating any
    /// panel.
    /// </summary>
    public void Show_Information_Loading()
    {
        OnlineBackgroundTexture.mainTexture = null;
        OnlineOpponentIconTexture2.mainTexture = null;

        LT.SearchController.CancelOperationBegan -= this.CancelSeekMatchRequest;
        LT.SearchController.MatchFound -= this.MatchFound;
        LT.SearchController.MatchSeekTimedOut -= this.MatchSeekTimedOut;
    }

    /// <summary>
    /// Also publishes the screen type to PhotonGameClient.InformationStatus before any branch runs,
    /// including the early return in InsufficientEnergy.
    /// </summary>
    public void InitializeInformationScreen(InformationScreenTypes informationScreenType, string title, int point = 0, int peopleCount = 0, string imagePrefix = "InformationScreen_", bool collectedReward = false, string iconSpriteName = "", string booleanValue = "")
    {
        PhotonGameClient.InformationStatus = informationScreenType;

        switch (informationScreenType)
        {
            case InformationScreenTypes.Common:

                #region InformationScreenNormal Initializing

                // An empty prefix falls back to the default, so the background sprite name is
                // never just "BackgroundTexture".
                if (string.IsNullOrEmpty(imagePrefix))
                {
                    imagePrefix = "InformationScreen_";
                }

                this.BackgroundSprite.spriteName = imagePrefix + "BackgroundTexture";
                this.Title.text = title;

                // A value of 0 hides the label rather than showing "0"; the same applies to
                // peopleCount.
                if (point == 0)
                {
                    this.PointVisible = false;
                }
                else
                {
                    this.PointVisible = true;
                    this.Point.text = point.ToString();
                }

                if (peopleCount == 0)
                {
                    this.PeopleCountVisible = false;
                }
                else
                {
                    this.PeopleCountVisible = true;
                    this.PeopleCount.text = peopleCount.ToString();
                }

                if (string.IsNullOrEmpty(iconSpriteName))
                {
                    this.IconLeftVisible = false;
                    this.IconRightVisible = false;
                }
                else
                {
                    this.IconLeftVisible = true;
                    this.IconRightVisible = true;
                    this.IconLeft.spriteName = this.IconRight.spriteName = iconSpriteName;
                }

                // A collected reward swaps the left/right description layout for a centre value
                // that grows from zero scale at y -50 through the centre tween.
                if (collectedReward)
                {
                    this.DescLeftVisible = this.DescRightVisible = false;
                    this.TweenerLeftAnimationHolderVisible = this.TweenerRightAnimationHolderVisible = false;
                    this.ArrowSpriteVisible = false;
                    this.Value.text = booleanValue;
                    this.TweenerCenterAnimationHolderVisible = true;

                    this.Value.transform.localScale = Vector3.zero;
                    this.Value.transform.localPosition = new Vector3(0, -50, 0);
                    this.TweenerCenterAnimationHolder.Play(true);
                }
                else
                {
                    this.DescLeftVisible = this.DescRightVisible = true;
                    this.TweenerLeftAnimationHolderVisible = this.TweenerRightAnimationHolderVisible = true;
                    this.TweenerCenterAnimationHolderVisible = false;

                    this.ArrowSpriteVisible = true;

                    // Only this branch activates InformationScreenCommon; the collected-reward
                    // branch leaves its active state as it was.
                    this.InformationScreenCommon.SetActive(true);
                }

                #endregion InformationScreenNormal Initializing

                break;
            case InformationScreenTypes.Online:
                #region InformationScreenOnline

                this.ButtonStarEnabled = true;
                this.InformationScreenOnline.SetActive(true);
                this.InformationScreenLoading.SetActive(false);

                // Remove each handler before adding it so reopening the online screen never
                // subscribes twice.
                LT.SearchController.CancelOperationBegan -= this.CancelSeekMatchRequest;
                LT.SearchController.MatchFound -= this.MatchFound;
                LT.SearchController.MatchSeekTimedOut -= this.MatchSeekTimedOut;

                LT.SearchController.CancelOperationBegan += this.CancelSeekMatchRequest;
                LT.SearchController.MatchFound += this.MatchFound;
                LT.SearchController.MatchSeekTimedOut += this.MatchSeekTimedOut;

                #endregion InformationScreenOnline
                break;
            case InformationScreenTypes.Loading:
                #region InformationScreenLoading
                this.ButtonStarEnabled = false;
                this.InformationScreenLoading.SetActive(true);
                #endregion InformationScreenLoading
                break;
            case InformationScreenTypes.InsufficientEnergy:
                #region InformationScreenInsufficientEnergy

                // The purchase-button counter resets only after the ten-minute window has passed
                // since the last insufficient-energy screen.
                if (DateTime.Now >= PhotonGameClient.LastPurchaseEnergyClearTime)
                {
                    Log.Write(string.Format("Operation message button count : {0}", PhotonGameClient.OperationMessageButtonCount));
                    PhotonGameClient.OperationMessageButtonCount = 0;
                }

                // Every visit pushes the window ten minutes forward, so frequent visits keep the
                // counter from resetting.
                PhotonGameClient.LastPurchaseEnergyClearTime = DateTime.Now.AddMinutes(10);

                // Past the configured maximum, a wait dialog is shown instead, and the buttons
                // stay enabled.
                if (PhotonGameClient.OperationMessageButtonCount > Configuration.PhotonGameClient.MaxOperationMessageButtonCount)
                {
                    LT.MessageDialog.ShowMessageDialog(MessageTypes.TooLongWait);

                    return;
                }
                else
                {
                    LT.CommonUIController.DisableAllButtons();
                }
                #endregion InformationScreenInsufficientEnergy
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// With isLoading true only the loading panel closes; the common and online panels stay as they
    /// are. Match subscriptions are always dropped.
    /// </summary>
    public void CloseInformationScreen(bool isLoading = false)
    {
        if (!isLoading)
        {
            this.InformationScreenCommon.SetActive(false);
            this.InformationScreenOnline.SetActive(false);
        }

        this.InformationScreenLoading.SetActive(false);

        LT.SearchController.CancelOperationBegan -= this.CancelSeekMatchRequest;
        LT.SearchController.MatchFound -= this.MatchFound;
        LT.SearchController.MatchSeekTimedOut -= this.MatchSeekTimedOut;
    }

    public void CloseCurrentInformationScreen(bool applyAnimation = true)
    {
        this.InformationScreenCommon.SetActive(false);
        this.InformationScreenOnline.SetActive(false);
        this.InformationScreenLoading.SetActive(false);

        LT.SearchController.CancelOperationBegan -= this.CancelSeekMatchRequest;
        LT.SearchController.MatchFound -= this.MatchFound;
        LT.SearchController.MatchSeekTimedOut -= this.MatchSeekTimedOut;

        if (applyAnimation)
        {
            // Controls are locked while the fight state changes and the previous enable flag is
            // restored afterwards, not forced to true.
            var isControllerActive = WindowController.Instance.EnableControls;
            WindowController.Instance.EnableControls = false;
            WindowController.Instance.UseFakeScreenShot = true;

            if (LT.CurrentWindow == LegendaryTeamWindows.Online)
                LT.ChangeOnlineFightState(OnlineFightStates.OnlineEnter);
            else
                LT.ChangeOfflineFightState(OfflineFightStates.OfflineEnter);

            WindowController.Instance.EnableControls = isControllerActive;
        }
    }

    #region Online Operations

    public void AsyncThread_Delegate()
    {
    }

    public void BeginStageCompleted(bool isSuccessful, MapModes mapMode, int stageId)
    {
        // One-shot handler: it detaches first so a later stage start does not run it again.
        LT.Game.BeginStageCompleted -= this.BeginStageCompleted;
        Log.Write(string.Format("Is Successful : {0}", isSuccessful));

        if (isSuccessful)
        {
            LT.InformationScreenController.CloseCurrentInformationScreen(false);
            LT.SearchController.VersusScreenController.CurrentRunawayCount = 0;

            LT.SearchController.VersusScreenController.HideTheVersusScreenAfterStageBegun();
            LT.SearchController.VersusScreenController.OpponentStoneNumber = 0;
        }
        else
        {
            // On failure the stored error is decrypted into an ErrorCode name for the error
            // screen.
            LT.Game.LatestError = ((ErrorCode)Security.Decrypt(LT.Game.SerializedLatestError)).ToString();
            LT.ShowErrorScreen();
        }
    }

    #region Cancel, MatchFound and MatchSeekTimedOut

    private void CancelSeekMatchRequest()
    {
        // The online fight is cancelled in the window close callback, after the information screen
        // has closed.
        WindowController.Instance.CloseCurrentChildWindow(WindowTags.InformationScreen,
             () => LT.CancelOnlineFight(null, null));

        LT.Game.Opponent = null;

        LT.SearchController.CancelOperationBegan -= this.CancelSeekMatchRequest;
        LT.SearchController.MatchFound -= this.MatchFound;
        LT.SearchController.MatchSeekTimedOut -= this.MatchSeekTimedOut;

        LT.OpenWindow(LegendaryTeamWindows.Map, false);
    }

    private void MatchFound()
    {
        Log.Write("Match found!");

        WindowController.Instance.CloseCurrentChildWindow(WindowTags.InformationScreen,
            () => LT.LoadingController.ShowLoadingPanel(LoadingScreenTypes.Small)
            );

        LT.SearchController.CancelOperationBegan -= this.CancelSeekMatchRequest;
        LT.SearchController.MatchFound -= this.MatchFound;
        LT.SearchController.MatchSeekTimedOut -= this.MatchSeekTimedOut;
    }

    private void MatchSeekTimedOut()
    {
        Log.Write("Match seek timed out!");
        LT.Game.Opponent = null;

        // The window is closed only if an information screen is current, so a timeout under
        // another window leaves it alone.
        if (WindowController.Instance.CurrentWindowState.WindowIdentifier == WindowIdentifiers.InformationScreenCommon
            || WindowController.Instance.CurrentWindowState.WindowIdentifier == WindowIdentifiers.InformationScreenOnline)
        {
            WindowController.Instance.CloseCurrentChildWindow(
                WindowTags.InformationScreen, () => LT.CancelOnlineFight(null, null));
        }

        LT.SearchController.CancelOperationBegan -= this.CancelSeekMatchRequest;
        LT.SearchController.MatchFound -= this.MatchFound;
        LT.SearchController.MatchSeekTimedOut -= this.MatchSeekTimedOut;
    }

    #endregion Cancel, MatchFound and MatchSeekTimedOut

    #endregion Online Operations

    #region Offline Operations

    public void CloseInformationScreenCompleted(bool isSuccessful)
    {
        if (isSuccessful)
        {
            if (LT.CurrentWindow == LegendaryTeamWindows.Map)
            {
                LT.OpenMapScreen();
            }
        }
    }

    #endregion Offline Operations

    #region Private Methods

    #region UI Visibility Extensions

    private bool PeopleCountVisible
    {
        set
        {
            this.PeopleCount.gameObject.SetActive(value);
        }
    }

    private bool PointVisible
    {
        set
        {
            this.Point.gameObject.SetActive(value);
        }
    }

    private bool IconLeftVisible
    {
        set
        {
            this.IconLeft.gameObject.SetActive(value);
        }
    }

    private bool IconRightVisible
    {
        set
        {
            this.IconRight.gameObject.SetActive(value);
        }
    }

    private bool DescLeftVisible
    {
        set
        {
            this.DescLeft.gameObject.SetActive(value);
        }
    }

    private bool DescRightVisible
    {
        set
        {
            this.DescRight.gameObject.SetActive(value);
        }
    }

    private bool TweenerLeftAnimationHolderVisible
    {
        set
        {
            this.TweenerLeftAnimationHolder.gameObject.SetActive(value);
        }
    }

    private bool TweenerRightAnimationHolderVisible
    {
        set
        {
            this.TweenerRightAnimationHolder.gameObject.SetActive(value);
        }
    }

    private bool TweenerCenterAnimationHolderVisible
    {
        set
        {
            this.TweenerCenterAnimationHolder.gameObject.SetActive(value);
        }
    }

    private bool ArrowSpriteVisible
    {
        set
        {
            this.ArrowSprite.gameObject.SetActive(value);
        }
    }

    #endregion UI Visibility Extensions

    #endregion Private Methods
}
