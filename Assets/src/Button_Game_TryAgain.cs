using System.Collections.Generic;
using Assets.Dranolio.PanAssetBundle.Models;
using Assets.Scripts.GUI.Window;
using Facebook.MiniJSON;
using LegendaryLibrary.Models.General;
using LegendaryLibrary.Photon.Operations;
using UnityEngine;

// Category  : GUI Event
// Script Name : Button_Game_TryAgain
// This script handles the start fight operation again.

public class Button_Game_TryAgain : MonoBehaviour {

    #region Properties

    /// <summary>
    /// Cached in Awake; every handler below goes through this reference.
    /// </summary>
    private LegendaryTeam _lt;
    /// <summary>
    /// Energy panel position saved before the panel is moved for the store, and put back after a
    /// purchase.
    /// </summary>
    private Vector2 _energyPanelPreviousPos;

    /// <summary>
    /// Delay in seconds between a finished download and the start of package loading.
    /// </summary>
    const float DoAfterGivenTime = 0.1f;


    #endregion

    #region Unity operations

    void Awake()
    {
        _lt = LegendaryTeam.Instance;
    }

    /// <summary>
    /// Removes the purchase handlers so that a store flow left open cannot call back into a
    /// disabled button.
    /// </summary>
    void OnDisable()
    {
        _lt.Game.ExchangeCrystalsForEnergyCompleted -= Game_ExchangeCrystalsForEnergyCompleted;
        WindowController.WindowClosing -= TryAgain_WindowClosing;
    }

    /// <summary>
    /// Start the stage again.
    /// </summary>
    public void OnClick()
    {
        // If the battle mode is Eternal ...
        if (_lt.Game.CurrentBattleMode == BattleModes.Eternal)
        {
            // Each branch subscribes once per click; the completion handler unsubscribes itself,
            // so handlers do not stack.
            _lt.CommonUIController.FireGuiButtonPressed();
            _lt.Game.StartEternalFightCompleted += StartEternalFightCompleted;
            _lt.Game.StartEternalFight(_lt.MapController.SelectedStageDifficulty, _lt.MapController.SelectedStageId25);
        }
        else if (_lt.Game.CurrentBattleMode == BattleModes.Ai && LegendaryTeam.Instance.GameController.GameIsDuel)
        {
            // AI duels are restarted as a new offline duel against the same enemy user, with
            // Profile as the source.
            _lt.CommonUIController.FireEnterFightButtonPressed();
            _lt.CommonUIController.PlayerController.StartOfflineDuelBattleClicked(_lt.GameController.PvpEnemyUserID, DuelSources.Profile);
        }
        else
        {
            _lt.CommonUIController.FireGuiButtonPressed();
            // Fires the restart event before the stage request is sent.
            _lt.GameController.FireGameRestartedEvent();
            _lt.Game.BeginStageCompleted += BeginStageCompleted;
            _lt.Game.BeginStage(_lt.MapController.SelectedStageDifficulty, _lt.MapController.SelectedStageId25);
        }

    }


    /// <summary>
    /// Handles the eternal fight reply: on success it loads the assets, and on an energy error it
    /// offers the store.
    /// </summary>
    private void StartEternalFightCompleted(bool isSuccessful, MapData.MapModes mapMode, int stageId)
    {
        // Unsubscribes at once, so a later request does not call this handler twice.
        _lt.Game.StartEternalFightCompleted -= StartEternalFightCompleted;
        // Get all the needed components.
        // ReSharper disable once InconsistentNaming
        CommonUIController commonUIController = _lt.CommonUIController;

        // If the start fight operation returns false, then the energy is insufficient. In this case, an error dialog is displayed.
        if (isSuccessful)
        {
            // Assets left over from the previous eternal package are unloaded before Continent1 is
            // fetched, and the marker is reset to None.
            if (_lt.EternalController.CurrentEternalPackageBeforeTryAgain != PanABPackageIdentifiers.None)
            {
                _lt.GameController.UnloadEternalFightAssetsBeforeTheWave(_lt.EternalController.CurrentEternalPackageBeforeTryAgain);
                _lt.EternalController.CurrentEternalPackageBeforeTryAgain = PanABPackageIdentifiers.None;
            }

            _lt.AssetBundleController.DownloadSingleABPackage(PanABPackageIdentifiers.Continent1, EternalContinent1Downloaded);
        }
        else
        {
            var error = _lt.Game.LatestError;

            // ReSharper disable InconsistentNaming
            if (error.Equals(ErrorCode.NotEnoughEnergy.ToString()) || error.Equals(ErrorCode.NotEnoughEternalEnergyError.ToString()))
            // ReSharper restore InconsistentNaming
            {
                // Records crystals and energy before the purchase so the currency animation can
                // run from the old values.
                commonUIController.PreviousCrystal = _lt.UserData.Crystal;
                commonUIController.EnergyPanelController.PreviousEnergy = _lt.UserData.Energy;
                _energyPanelPreviousPos = commonUIController.EnergyPanelController.transform.localPosition;
                // The energy panel is moved for the store view;
                // OnIncreaseCurrencyAnimationFinished moves it back.
                commonUIController.EnergyPanelController.transform.localPosition = new Vector2(0, -130);
                // The energy add button is disabled while the store is open.
                commonUIController.EnergyPanelController.AddButton.GetComponent<Collider>().enabled = false;
                _lt.Game.ExchangeCrystalsForEnergyCompleted += Game_ExchangeCrystalsForEnergyCompleted;
                // Closing the store drops the purchase handler, so a later purchase made elsewhere
                // does not restart the stage.
                WindowController.WindowClosing += TryAgain_WindowClosing;
                WindowController.Instance.OpenChildWindow(WindowIdentifiers.Store, false, true, VisibleResourceBars.CurrencyEnergy);
            }
            else
            {
                // Open an information dialog and show the player the error message.
                _lt.InformationScreenController.InitializeInformationScreen(InformationScreenTypes.Error, _lt.Game.LatestError);
            }
        }
    }


    private void EternalContinent1Downloaded(List<PanABPackageIdentifiers> multipleAbPackages)
    {
        _lt.PanAssetBundle.MultipleABPackagesDownloaded -= EternalContinent1Downloaded; ;
        _lt.PanAssetBundle.MultipleABPackagesLoaded += EternalContinent1Loaded;

        // Loading is delayed by DoAfterGivenTime (0.1 s) rather than started inside the download
        // callback.
        _lt.DoAfterGivenTime(DoAfterGivenTime,
            () => _lt.PanAssetBundle.LoadMultipleABPackages(multipleAbPackages));
    }

    private void EternalContinent1Loaded()
    {
        // Unsubscribes before the battle is entered, so a later package load does not restart it.
        _lt.PanAssetBundle.MultipleABPackagesLoaded -= EternalContinent1Loaded;
        CompleteBeginStageOperations();

    }



    /// <summary>
    /// Handles the reply to a normal stage restart. The energy-error flow matches the eternal one,
    /// but the panel is not moved here.
    /// </summary>
    private void BeginStageCompleted(bool isSuccessful, MapData.MapModes mapMode, int stageId)
    {
        _lt.Game.BeginStageCompleted -= BeginStageCompleted;

        // If the start fight operation returns false, then the energy is insufficient. In this case, an error dialog is displayed.
        if (isSuccessful)
        {
            // Restarts the stage task tracking only when the server accepts the stage.
            LegendaryTeam.Instance.StageTaskController.Game_GameRestarted();
            CompleteBeginStageOperations();
        }
        else
        {
            // Get all the needed components.
            // ReSharper disable once InconsistentNaming
            CommonUIController commonUIController = _lt.CommonUIController;

            var error = _lt.Game.LatestError;

            // ReSharper disable InconsistentNaming
            if (error.Equals(ErrorCode.NotEnoughEnergy.ToString()) || error.Equals(ErrorCode.NotEnoughEternalEnergyError.ToString()))
            // ReSharper restore InconsistentNaming
            {
                commonUIController.PreviousCrystal = _lt.UserData.Crystal;
                commonUIController.EnergyPanelController.PreviousEnergy = _lt.UserData.Energy;

                _lt.Game.ExchangeCrystalsForEnergyCompleted += Game_ExchangeCrystalsForEnergyCompleted;

                WindowController.WindowClosing += TryAgain_WindowClosing;
                WindowController.Instance.OpenChildWindow(WindowIdentifiers.Store, false, true, VisibleResourceBars.CurrencyEnergy);
                // Here the bar positions are arranged by the main menu controller instead of by
                // moving the energy panel by hand.
                _lt.MainMenuController.ArrangeCurrenyAndEnergyBarsPositions(false);

                // Stops the stage timer while the player is in the store.
                LegendaryTeam.Instance.StageTaskController.StopCoroutine("CalculatePassedTime");
            }
            else
            {
                // Open an information dialog and show the player the error message.
                _lt.InformationScreenController.InitializeInformationScreen(
                    InformationScreenTypes.Error, _lt.Game.LatestError);
            }
        }
    }

    /// <summary>
    /// Prepares the battle screen again: the game is unpaused, the on-screen list is cleared and
    /// the Game window is opened.
    /// </summary>
    void CompleteBeginStageOperations()
    {
        Debug.LogWarning("Is Successful");
        // If the energy is sufficient, we change the window and lead the player to battle screen.		                            
        _lt.GameController.ResumeGame(true);
        // Clears the on-screen list, which the new battle fills again.
        _lt.GameController.CharactersOnScreen.Clear();
        _lt.OpenWindow(LegendaryTeamWindows.Game);

        // For each character in the team, stop all the skills that they use and disable their mark effects.				
        foreach (CharacterBehaviour teamCharacter in _lt.GameController.MyTeam)
        {
            // Skills still running from the previous attempt are stopped so they do not carry into
            // the retry.
            foreach (LegendarySkill teamCharacterSkill in teamCharacter.Skills.Values)
            {
                teamCharacterSkill.StopAllSkills();
            }

            // Only characters that are not AI have a mark effect to hide.
            if (!teamCharacter.IsAI)
            {
                // Mark effect stop.
                teamCharacter.MarkEffect.gameObject.SetActive(false);
            }
        }
    }


    void CompleteStartEternalFightOperations()
    {

        Debug.LogWarning("Is Successful");
        // If the energy is sufficient, we change the window and lead the player to battle screen.		                            
        _lt.GameController.ResumeGame(true);
        _lt.GameController.CharactersOnScreen.Clear();
        _lt.OpenWindow(LegendaryTeamWindows.Game);

        // For each character in the team, stop all the skills that they use and disable their mark effects.				
        foreach (CharacterBehaviour teamCharacter in _lt.GameController.MyTeam)
        {
            foreach (LegendarySkill teamCharacterSkill in teamCharacter.Skills.Values)
            {
                teamCharacterSkill.StopAllSkills();
            }

            if (!teamCharacter.IsAI)
            {
                // Mark effect stop.
                teamCharacter.MarkEffect.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// The store was closed without a purchase, so both handlers are removed and the resource bars
    /// are hidden.
    /// </summary>
    private void TryAgain_WindowClosing(WindowData windowData)
    {
        _lt.Game.ExchangeCrystalsForEnergyCompleted -= Game_ExchangeCrystalsForEnergyCompleted;
        WindowController.WindowClosing -= TryAgain_WindowClosing;
        WindowController.Instance.SetVisibleResourceBars(VisibleResourceBars.None);
    }

    /// <summary>
    /// Either outcome ends the store flow; only a successful exchange continues into the retry.
    /// </summary>
    private void Game_ExchangeCrystalsForEnergyCompleted(bool isSuccessfull)
    {
        _lt.Game.ExchangeCrystalsForEnergyCompleted -= Game_ExchangeCrystalsForEnergyCompleted;
        WindowController.WindowClosing -= TryAgain_WindowClosing;
        if (isSuccessfull)
        {
            // The retry waits until the currency animation has finished.
            CommonUIController.IncreaseCurrencyAnimationFinished += OnIncreaseCurrencyAnimationFinished;
            _lt.CommonUIController.ReloadCurrencyPanel(CurrencyPanelAnimationTypes.IncreaseEnergyDecreaseCrystal);
        }
    }

    /// <summary>
    /// After the animation, the energy panel goes back to its saved position and the same stage is
    /// requested again.
    /// </summary>
    private void OnIncreaseCurrencyAnimationFinished()
    {
        CommonUIController.IncreaseCurrencyAnimationFinished -= OnIncreaseCurrencyAnimationFinished;
        // In the normal stage flow the saved position is never set, so it keeps its previous or
        // default value.
        _lt.CommonUIController.EnergyPanelController.transform.localPosition = _energyPanelPreviousPos;

        if (_lt.Game.CurrentBattleMode == BattleModes.Eternal)
        {
            _lt.Game.StartEternalFightCompleted += StartEternalFightCompleted;
            _lt.Game.StartEternalFight(_lt.MapController.SelectedStageDifficulty, _lt.MapController.SelectedStageId25);
            // Closes the store subwindow after the retry request has been sent.
            _lt.FireCloseSubwindowButtonClicked();
        }
        else
        {
            _lt.Game.BeginStageCompleted += BeginStageCompleted;
            _lt.Game.BeginStage(_lt.MapController.SelectedStageDifficulty, _lt.MapController.SelectedStageId25);
            _lt.FireCloseSubwindowButtonClicked();
        }
    }

    #endregion
}
