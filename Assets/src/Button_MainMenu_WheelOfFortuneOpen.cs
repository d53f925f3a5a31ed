/*
 * Controls the main-menu button that opens the wheel of fortune. The button is visible only once
 * the tutorial has reached the Wof step, which is re-checked on Awake, on successful
 * authentication and on each tutorial step change, and it unsubscribes from those events on
 * destroy. In online mode a click shows a small loading panel and downloads the wheel's asset
 * bundle, opening the window when loading finishes. Offline, a click shows an information screen
 * naming the OptionIsEnabledForOnline error code.
 */
using Assets.Scripts.GUI.Window;
using LegendaryLibrary.Models.General;
using UnityEngine;

public class Button_MainMenu_WheelOfFortuneOpen : MonoBehaviour
{
    public GameObject WoFAnimation;
    LegendaryTeam _lt;

    void Awake()
    {
        _lt = LegendaryTeam.Instance;
        _lt.Game.AuthenticationCompleted += Game_AuthenticationCompleted;
        _lt.TutorialStepChanged += TutorialStepChanged;
        gameObject.SetActive(_lt.CurrentTutorialStep >= TutorialSteps.Wof);
        _lt.MainMenuController.MainMenuRightColumnGrid.Reposition();
    }

    void Game_AuthenticationCompleted(bool isSuccess, string userID)
    {
        if (!isSuccess) return;
        gameObject.SetActive(_lt.CurrentTutorialStep >= TutorialSteps.Wof);
    }

    void TutorialStepChanged(TutorialSteps tutorialStep)
    {
        gameObject.SetActive(tutorialStep >= TutorialSteps.Wof);
    }

    void OnDestroy()
    {
        _lt.Game.AuthenticationCompleted -= Game_AuthenticationCompleted;
        _lt.TutorialStepChanged -= TutorialStepChanged;
    }

    void OnClick()
    {
        if (_lt.Game is OnlineMode)
        {
            _lt.LoadingController.ShowLoadingPanel(LoadingScreenTypes.Small);
            _lt.CommonUIController.FireGuiButtonPressed();
            // WofAssetsAreLoaded unsubscribes itself on its first call, so it reacts to one load
            // notification per subscription.
            _lt.AssetBundleController.AssetsAreLoaded += WofAssetsAreLoaded;
            _lt.AssetBundleController.DownloadWofAssetBundle();
        }
        else
        {
            _lt.DoAfterFixedUpdate(
                () =>  LegendaryTeam.Instance.InformationScreenController.InitializeInformationScreen(
                    InformationScreenTypes.Information,
                    LegendaryLibrary.Photon.Operations.ErrorCode.OptionIsEnabledForOnline.ToString()));
        }
    }

    void WofAssetsAreLoaded()
    {
        _lt.AssetBundleController.AssetsAreLoaded -= WofAssetsAreLoaded;
        _lt.LoadingController.HideLoadingPanel();
        WindowController.Instance.OpenChildWindow(WindowIdentifiers.Game_WheelOfFortuneWindow, true);
    }
}
