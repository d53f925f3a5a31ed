/*
 * Handles the information screen's part of matchmaking and stage start. Closing the screen,
 * showing the loading view, cancelling, finding a match and timing out each detach all three
 * LT.SearchController handlers (cancel, match found, timeout) together, so none of them stays
 * attached after the screen leaves. BeginStageCompleted detaches itself from LT.Game, then either
 * closes the screen and resets versus-screen counters or turns the stored error into the error
 * screen. The private visibility setters at the end switch single labels, sprites and tweeners on
 * or off.
 */
using UnityEngine;
using Assets.Dranolio.PanLog;
using System;
using ExitGames.Client.Photon;
using LegendaryLibrary.Photon.Operations;
using LegendaryLibrary.Models.General;
using LegendaryLibrary.Models.General.MapData;
using Assets.Scripts.GUI.Window;

public partial class InformationScreenController : MonoBehaviour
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


    #endregion Properies

    /// <summary>
    /// Clears both online textures and detaches the search handlers; it does not activate the
    /// loading object itself.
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
    /// All three screen roots are hidden and the handlers detached before any animation. With
    /// animation on, controls are turned off while the fight state changes to OnlineEnter when the
    /// current window is Online, or to OfflineEnter otherwise. UseFakeScreenShot is set true and
    /// left so.
    /// </summary>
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
            // Saves the current value so the end of this block restores it, rather than forcing
            // controls back on.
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

    /// <summary>
    /// Detaches first so a later stage start does not call this again. Success closes the screen
    /// without animation, zeroes the runaway count and opponent stone number, and hides the versus
    /// screen. Failure sets LatestError from the decrypted stored error, read as an ErrorCode name,
    /// and then opens the error screen.
    /// </summary>
    public void BeginStageCompleted(bool isSuccessful, MapModes mapMode, int stageId)
    {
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
            LT.Game.LatestError = ((ErrorCode)Security.Decrypt(LT.Game.SerializedLatestError)).ToString();
            LT.ShowErrorScreen();
        }
    }

    #region Cancel, MatchFound and MatchSeekTimedOut

    /// <summary>
    /// Passes CancelOnlineFight as the close callback of the information window, drops the
    /// opponent, detaches the handlers and reopens the map.
    /// </summary>
    private void CancelSeekMatchRequest()
    {
        WindowController.Instance.CloseCurrentChildWindow(WindowTags.InformationScreen,
             () => LT.CancelOnlineFight(null, null));

        LT.Game.Opponent = null;

        LT.SearchController.CancelOperationBegan -= this.CancelSeekMatchRequest;
        LT.SearchController.MatchFound -= this.MatchFound;
        LT.SearchController.MatchSeekTimedOut -= this.MatchSeekTimedOut;

        LT.OpenWindow(LegendaryTeamWindows.Map, false);
    }

    /// <summary>
    /// Unlike cancel and timeout, the opponent is kept; closing the information window shows the
    /// small loading panel through its callback.
    /// </summary>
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

    /// <summary>
    /// The window is closed only when the current window is one of the two information screens, so
    /// a timeout that arrives after the player has moved on does not close a different window.
    /// </summary>
    private void MatchSeekTimedOut()
    {
        Log.Write("Match seek timed out!");
        LT.Game.Opponent = null;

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

    /// <summary>
    /// Opens the map screen only on success while the map is the current window; otherwise it does
    /// nothing.
    /// </summary>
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

    /// <summary>
    /// These setters are write-only and set the active state of their widget's GameObject; the
    /// referenced widget must be assigned, or the set throws.
    /// </summary>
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
