/*
 * Downloads and loads the game's asset bundles through PanAssetBundle. It handles the startup
 * package, the chain of bundles each stage needs, the atlasWheelOfFortune bundle, silent
 * background downloads for the next stage, and checks for what offline play still lacks. Each step
 * subscribes a handler to a PanAssetBundle event and starts a download or load. That handler
 * unsubscribes itself and schedules the next step 0.1 seconds later through DoAfterGivenTime, so
 * the stage chain runs continent, atlasGame, map texture, then background audio, and ends by
 * raising AssetsAreLoaded. _currentStageInfo, _previousStageInfo and _previousBattleMode decide
 * which continent packages the next stage load unloads. AssignInstance must have run before any
 * method that touches _lt.
 */
using Assets.Dranolio.PanAssetBundle;
using Assets.Dranolio.PanAssetBundle.Models;
using Assets.Dranolio.PanLog;
using Assets.Scripts.GUI.Window;
using LegendaryLibrary.Models.General.MapData;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// A MonoBehaviour, so it relies on Unity calling OnEnable and OnDisable and on StartCoroutine for
/// its polling loops.
/// </summary>
public class AssetBundleController : MonoBehaviour
{
    /// <summary>
    /// Must be assigned before AssignInstance runs, because handlers are attached to its
    /// DownloadManager and events there.
    /// </summary>
    public PanAssetBundle PanAssetBundle;

    /// <summary>
    /// Stays null until LegendaryTeam.InstanceCreated fires; every method that reads it before then
    /// throws a NullReferenceException.
    /// </summary>
    private LegendaryTeam _lt;

    /// <summary>
    /// Set together with _previousStageInfo at the end of DownloadBackgroundMusic;
    /// LoadRequiredStagePackages compares them with the new stage to choose what to unload.
    /// </summary>
    private BattleModes _previousBattleMode = BattleModes.None;
    private Stage _previousStageInfo;
    private Stage _currentStageInfo;
    /// <summary>
    /// Reset at each step of a chain so that each log line reports the milliseconds spent since the
    /// previous step.
    /// </summary>
    private DateTime _time;

    /// <summary>
    /// Audio bundle of the last stage whose chain reached the audio step; it is unloaded when the
    /// next stage changes map type.
    /// </summary>
    private PanABDefinition _currentAudioPanAbDefinition;
    private PanABDefinition _currentAbDefinition;

    public PanLog Log = new PanLog("AssetBundleController", DebugLevels.Error);

    /// <summary>
    /// Reused for every background download request and cleared at the start of each one.
    /// </summary>
    private readonly List<PanABDefinition> _nextLevelABDefinitions = new List<PanABDefinition>();

    /// <summary>
    /// Starts with an empty delegate so it can be invoked without a null check; it is raised when
    /// the stage chain finishes its audio step or when the atlasWheelOfFortune bundle finishes
    /// loading.
    /// </summary>
    public event Action AssetsAreLoaded = delegate { };

    #region Initialize & Dispose

    private void OnEnable()
    {
        Log.Write("Started", "OnEnable");

        // The static event outlives this component; AssignInstance removes the subscription, so it
        // handles only the first instance created after enabling.
        LegendaryTeam.InstanceCreated += AssignInstance;
    }

    private void OnDisable()
    {
        // Only the ConnectionLost handler is removed here; the handlers added in AssignInstance to
        // other objects stay attached.
        Log.Write("Started", "OnDisable");

        if (PanAssetBundle != null)
        {
            PanAssetBundle.DownloadManager.ConnectionLost -= DownloadManager_ConnectionLost;
        }
    }

    private void DownloadManager_ConnectionLost()
    {
        Log.Warning("Connection Lost");

        // The try-again handler is attached on each loss, but the window is shown only while
        // UserData is still null, that is, before user data has arrived.
        _lt.LoadingController.WindowGameLoaderConnectionLost.TryAgainButtonPressed += WindowGameLoaderAssetBundleConnectionLost_TryAgainButtonPressed;

        if(_lt.UserData == null)
        {
            _lt.LoadingController.WindowGameLoaderConnectionLost.gameObject.SetActive(true);
        }
    }

    private void WindowGameLoaderAssetBundleConnectionLost_TryAgainButtonPressed()
    {
        // Detaching first means one button press answers one connection loss; the download manager
        // then resumes where it stopped.
        _lt.LoadingController.WindowGameLoaderConnectionLost.TryAgainButtonPressed -= WindowGameLoaderAssetBundleConnectionLost_TryAgainButtonPressed;

        _lt.LoadingController.WindowGameLoaderConnectionLost.gameObject.SetActive(false);
        PanAssetBundle.DownloadManager.ContinueDownloadAndCache();
    }

    private void AssignInstance(LegendaryTeam legendaryTeam)
    {
        LegendaryTeam.InstanceCreated -= AssignInstance;

        _lt = legendaryTeam;
        // FindObjectOfType already returns the LoadingController component, so the GetComponent
        // call returns that same component.
        _lt.LoadingController = FindObjectOfType<LoadingController>().GetComponent<LoadingController>();

        PanAssetBundle.DownloadManager.ConnectionLost += DownloadManager_ConnectionLost;
        _lt.Game.UserDataReceived += Game_UserDataReceived;
        _lt.MainWindowChanged += GameWindowClosed;

        TutorialManager.RescuePriestStarted += TutorialController_RescuePriestStarted;
    }

    private void TutorialController_RescuePriestStarted()
    {
        TutorialManager.RescuePriestStarted -= TutorialController_RescuePriestStarted;

        Log.Write("Started", "TutorialController_RescuePriestStarted");
    }

    private void Game_UserDataReceived(bool isSuccessful, string userId)
    {
        // Both arguments are ignored, so every UserDataReceived event, successful or not, starts a
        // new waiting coroutine.
        StartCoroutine(WaitLoadingScreenClose());
    }

    private IEnumerator WaitLoadingScreenClose()
    {
        // The inner loop yields at least one fixed update and keeps waiting while the loading
        // panel is open in online mode. The outer loop repeats this until the user-data event is
        // reported as handled, and only then are asset bundles reported as loaded.
        do
        {
            do
            {
                yield return new WaitForFixedUpdate();
            } while (_lt.LoadingController.IsLoadingPanelOpened && _lt.Game is OnlineMode);
        } while (!_lt.IsUserDataEventListenedSuccessfully);

        _lt.FireAssetBundlesLoaded();
    }

    private void GameWindowClosed(LegendaryTeamWindows window)
    {
        // Acts only on the transition out of the Game window, and relies on _currentStageInfo
        // having been set by LoadRequiredStagePackages.
        if(_lt.PreviousWindow == LegendaryTeamWindows.Game && window != LegendaryTeamWindows.Game)
        {
            UnloadGameAsset();

            // The map texture bundle is kept when the stage ended with a positive final result or
            // when it is the last successfully finished stage; otherwise it is unloaded.
            if(!_lt.GameController.StageFinalResult && _lt.LastSuccessStageID != _currentStageInfo.MapId)
            {
                Log.Write("Unloading Previous Map. MapID: " + _currentStageInfo.MapId, "GameWindowClosed");
                PanAssetBundle.UnloadAB(FindAssetBundleOfMap(string.Format("map_{0}", _currentStageInfo.MapId)));
            }
        }
    }

    #endregion

    #region Download & Load MakeGamePlayable AssetBundlePackage

    public void DownloadMakeGamePlayableABPackages()
    {
        // A non-silent download whose completion handler chains into loading the package; the
        // loading panel and both polling coroutines start right after the request.
        DownloadSingleABPackage(PanABPackageIdentifiers.MakeGamePlayable, StartGameABPackagesDownloaded, false);

        _lt.LoadingController.ShowLoadingPanel(LoadingScreenTypes.Big, false, false);
        StartCoroutine(UpdateLoadingText());
        StartCoroutine(UpdateProgress());
    }

    private IEnumerator UpdateProgress()
    {
        // Polls every 0.3 seconds. The loop stops when progress reaches 1, drops to -0.1 or below,
        // or the panel closes, and the bar is then forced to 1 in every case.
        while (PanAssetBundle.GetTotalDownloadProgress() > -0.1 && PanAssetBundle.GetTotalDownloadProgress() < 1f && _lt.LoadingController.IsLoadingPanelOpened)
        {
            yield return new WaitForSeconds(0.3f);
            _lt.LoadingController.Progress = PanAssetBundle.GetTotalDownloadProgress();
        }

        _lt.LoadingController.Progress = 1f;
    }

    private IEnumerator UpdateLoadingText()
    {
        string downloadDescription = string.Empty;

        // Refreshes each fixed update until progress reaches 0.95. For example, 12.6 MB done of
        // 48.2 MB renders as "13MB/48MB" because F0 rounds to whole numbers.
        while (PanAssetBundle.GetTotalDownloadProgress() > -0.1 && PanAssetBundle.GetTotalDownloadProgress() < 0.95f && _lt.LoadingController.IsLoadingPanelOpened)
        {
            downloadDescription = string.Format("{0:F0}MB/{1:F0}MB", ConvertBytesToMegabytes(PanAssetBundle.GetDownloadedFileSize()), ConvertBytesToMegabytes(PanAssetBundle.GetTotalDownloadSize()));

            if(PanAssetBundle.IsDownloadingAsset())
            {
                _lt.LoadingController.SetLoadingDescription(PanAssetBundle.GetTotalDownloadProgress(), downloadDescription, true);
            }
            else
            {
                _lt.LoadingController.SetLoadingDescription(PanAssetBundle.GetTotalDownloadProgress(), downloadDescription, false);
            }            

            yield return new WaitForFixedUpdate();
        }
        // After the loop, the completion text is shown at full progress, and the third argument
        // again follows whether an asset is still downloading.
        if (PanAssetBundle.IsDownloadingAsset())
        {
            _lt.LoadingController.SetLoadingDescription(1, Loc.Loading_Downloading_Completed_Successfully, true);
        }
        else
        {
            _lt.LoadingController.SetLoadingDescription(1, Loc.Loading_Downloading_Completed_Successfully, false);
        }
    }

    private double ConvertBytesToMegabytes(long bytes)
    {
        // Divides in float precision and then widens to double; for example, 5,242,880 bytes gives
        // 5.0.
        return ((bytes / 1024f) / 1024f);
    }

    private void StartGameABPackagesDownloaded(List<PanABPackageIdentifiers> multipleAbPackages)
    {
        // The package is loaded only after its download completes, and the 0.1 second delay moves
        // the load out of the download callback.
        PanAssetBundle.MultipleABPackagesDownloaded -= StartGameABPackagesDownloaded;
        PanAssetBundle.MultipleABPackagesLoaded += InitialABPackagesLoaded;

        _lt.DoAfterGivenTime(0.1f, () => PanAssetBundle.LoadMultipleABPackages(multipleAbPackages, true));
    }

    private void InitialABPackagesLoaded()
    {
        PanAssetBundle.MultipleABPackagesLoaded -= InitialABPackagesLoaded;

        // These bundles are released from memory once the startup package is loaded;
        // ContinentAssetLoaded and DownloadWofAssetBundle fetch atlasGame and atlasWheelOfFortune
        // again when they are needed.
        UnloadWofAsset();
        UnloadGameAsset();
        UnloadFirstMapAssets();

        _lt.FireAssetBundlesLoaded();
    }

    #endregion

    #region Download & Load Asset Of Map and Continent

    public void UnloadAllContinentPackagesExceptCurrentMapType(int mapType)
    {
        // Builds the enum name from the number, so map type 3 becomes Continent3; Enum.Parse
        // ignores case and throws ArgumentException when no such member exists.
        var currentAbPackage = (PanABPackageIdentifiers)Enum.Parse(typeof(PanABPackageIdentifiers), string.Format("Continent{0}", mapType), true);

        // Walks backwards so that, if UnloadABPackage removes the current entry, entries not yet
        // visited keep their indices.
        for (var i = PanAssetBundle.LoadedABPackages.Count - 1; i >= 0; i--)
        {
            if(PanAssetBundle.LoadedABPackages[i] == currentAbPackage)
            {
                continue;
            }

            var abPackageIdentifier = PanAssetBundle.LoadedABPackages[i].ToString();

            // A substring match, so any loaded package whose identifier contains "Continent",
            // ContinentTextures included, is unloaded.
            if (abPackageIdentifier.Contains("Continent"))
            {
                PanAssetBundle.UnloadABPackage(PanAssetBundle.LoadedABPackages[i]);
            }
        }
    }

    public void UnloadAllContinentPackages()
    {
        // Same backward walk and substring match as above, with no package exempted.
        for (var i = PanAssetBundle.LoadedABPackages.Count - 1; i >= 0; i--)
        {
            var abPackageIdentifier = PanAssetBundle.LoadedABPackages[i].ToString();

            if (abPackageIdentifier.Contains("Continent"))
            {
                PanAssetBundle.UnloadABPackage(PanAssetBundle.LoadedABPackages[i]);
            }
        }
    }

    public void LoadRequiredStagePackages(Stage stageInfo)
    {
        Log.Write("Started. StageID: " + stageInfo.MapId, "LoadRequiredStagePackages");

        _currentStageInfo = stageInfo;
        _time = DateTime.Now;

        // Nothing is unloaded on the first stage load, because _previousStageInfo is still null.
        if (_previousStageInfo != null)
        {
            if (_previousBattleMode == BattleModes.Eternal || _lt.GameController.CurrentBattleMode == BattleModes.Eternal)
            {
                // The previous continent is kept only when the map type is unchanged, the current
                // mode is not Eternal, and the Eternal controller has a package recorded before a
                // retry; every other case involving Eternal unloads all continent packages.
                if (_previousStageInfo.MapType == _currentStageInfo.MapType && _lt.GameController.CurrentBattleMode != BattleModes.Eternal && _lt.EternalController.CurrentEternalPackageBeforeTryAgain != PanABPackageIdentifiers.None)
                {
                    UnloadAllContinentPackagesExceptCurrentMapType((int)_previousStageInfo.MapType);
                }
                else
                {
                    UnloadAllContinentPackages();
                }

                // The audio bundle is dropped only when the map type changes, because audio
                // bundles are chosen by map type.
                if (_currentAudioPanAbDefinition != null && _previousStageInfo.MapType != _currentStageInfo.MapType)
                {
                    PanAssetBundle.UnloadAB(_currentAudioPanAbDefinition);
                }

                Log.Write("Unloading All Continents but the last played", "LoadRequiredStagePackages");
            }

            else if (_previousStageInfo.MapType != _currentStageInfo.MapType && (int)_previousStageInfo.MapType > 0)
            {
                // Reached only when neither mode is Eternal, the map type changed, and the
                // previous map type is above zero; the previous stage's audio and continent
                // package are both unloaded.
                Log.Write("Unloading Previous Continent. MapType: " + _previousStageInfo.MapType, "LoadRequiredStagePackages");

                PanAssetBundle.UnloadAB(_currentAudioPanAbDefinition);
                PanAssetBundle.UnloadABPackage((PanABPackageIdentifiers)Enum.Parse(typeof(PanABPackageIdentifiers), string.Format("Continent{0}", (int)_previousStageInfo.MapType), true));
            }
        }

        Log.Write("Total Unloading Time: " + DateTime.Now.Subtract(_time).TotalMilliseconds, "LoadRequiredStagePackages");

        _time = DateTime.Now;

        // In Eternal mode Continent1 is always requested, whatever the stage's own map type is.
        if (_lt.GameController.CurrentBattleMode == BattleModes.Eternal)
        {
            Log.Write("Downloading assets for Eternal Mode.", "LoadRequiredStagePackages");

            // While the difficulty selection window is open the download is deferred;
            // AssetBundleController_WindowClosed restarts it when that window closes.
            if (WindowController.Instance.IsWindowOpened(WindowIdentifiers.MapDifficultySelection))
            {
                WindowController.WindowClosed += AssetBundleController_WindowClosed;
                return;
            }

            _lt.LoadingController.ShowLoadingPanel(LoadingScreenTypes.Big, false, true);

            DownloadSingleABPackage(PanABPackageIdentifiers.Continent1, ContinentAssetDownloaded);
        }
        else
        {
            // A download happens on the first stage, when the map type changes, or when the first
            // bundle of the continent is missing from DownloadedABs. For example, moving from map
            // type 2 to map type 3 downloads Continent3 outside online mode.
            if (_previousStageInfo == null || _previousStageInfo.MapType != _currentStageInfo.MapType || !PanAssetBundle.DownloadedABs.ContainsKey(FindAssetBundlesOfContinent(string.Format("Continent{0}", (int)_currentStageInfo.MapType)).First()))
            {
                // Online mode skips the continent download and goes straight on to the later
                // steps.
                if (_lt.GameController.CurrentBattleMode != BattleModes.Online)
                {
                    Log.Write("Loading Required Continent. MapType: " + _currentStageInfo.MapType, "LoadRequiredStagePackages");
                    DownloadSingleABPackage((PanABPackageIdentifiers)Enum.Parse(typeof(PanABPackageIdentifiers), string.Format("Continent{0}", (int)_currentStageInfo.MapType), true), ContinentAssetDownloaded);
                    return;
                }
            }

            Log.Write("All CONTINENT data is ALREADY EXIST.", "LoadRequiredStagePackages");
            // Called directly rather than through the event; removing a handler that was never
            // added is a no-op in C#, so the unsubscribe inside does no harm.
            ContinentAssetLoaded();
        }
    }

    private void AssetBundleController_WindowClosed(WindowData windowData)
    {
        // Other windows closing are ignored, and the handler removes itself on the first close of
        // the difficulty window.
        if (windowData.WindowIdentifier != WindowIdentifiers.MapDifficultySelection)
        {
            return;
        }

        WindowController.WindowClosed -= AssetBundleController_WindowClosed;


        _lt.LoadingController.ShowLoadingPanel(LoadingScreenTypes.Big, false, true);

        DownloadSingleABPackage(PanABPackageIdentifiers.Continent1, ContinentAssetDownloaded);
    }

    public void DownloadSingleABPackage(PanABPackageIdentifiers abPackagesWaitingToDownload, Action<List<PanABPackageIdentifiers>> complationHandler = null, bool isSilentDownload = false)
    {
        // Wraps the single identifier in a list, so single and multiple requests share one path
        // and one completion event.
        var abDefinition = new List<PanABPackageIdentifiers> { abPackagesWaitingToDownload };

        DownloadMultipleABPackages(abDefinition, complationHandler, isSilentDownload);
    }

    public void DownloadMultipleABPackages(List<PanABPackageIdentifiers> abPackagesWaitingToDownload, Action<List<PanABPackageIdentifiers>> complationHandler = null, bool isSilentDownload = false)
    {
        // The handler stays attached to MultipleABPackagesDownloaded until it removes itself; a
        // handler that does not would also run for later multiple-package downloads.
        if (complationHandler != null)
        {
            PanAssetBundle.MultipleABPackagesDownloaded += complationHandler;
        }

        PanAssetBundle.DownloadMultipleABPackages(abPackagesWaitingToDownload, isSilentDownload);
    }

    private void ContinentAssetDownloaded(List<PanABPackageIdentifiers> multipleAbPackages)
    {
        // Expects a non-empty list, since First throws on an empty one.
        Log.Write("CONTINENT assets are DOWNLOADED. Continent: " + multipleAbPackages.First(), "ContinentAssetDownloaded");
        Log.Write("Download Time: " + DateTime.Now.Subtract(_time).TotalMilliseconds, "ContinentAssetDownloaded");
        _time = DateTime.Now;

        PanAssetBundle.MultipleABPackagesDownloaded -= ContinentAssetDownloaded;

        Log.Write("CONTINENT assets are LOADING. Continent: " + multipleAbPackages.First(), "ContinentAssetDownloaded");
        PanAssetBundle.MultipleABPackagesLoaded += ContinentAssetLoaded;

        // Loads exactly the packages that were just reported as downloaded.
        _lt.DoAfterGivenTime(0.1f, () => PanAssetBundle.LoadMultipleABPackages(multipleAbPackages, true));
    }

    private void ContinentAssetLoaded()
    {
        PanAssetBundle.MultipleABPackagesLoaded -= ContinentAssetLoaded;
        Log.Write("Loading Time: " + DateTime.Now.Subtract(_time).TotalMilliseconds, "ContinentAssetLoaded");
        _time = DateTime.Now;

        // In Eternal mode each of the four steps (continent, game atlas, map, audio) adds 0.25,
        // either when it loads or when it finds its asset already present, so a full chain adds
        // 1.0 to the bar.
        if (_lt.GameController.CurrentBattleMode == BattleModes.Eternal)
        {
            _lt.LoadingController.Progress += 0.25f;
        }

        // atlasGame is fetched only when DownloadedABs lacks it; otherwise the chain skips to the
        // map step, still adding that step's 0.25.
        if (!PanAssetBundle.DownloadedABs.ContainsKey(FindAssetBundleInMakeGamePlayable("atlasGame")))
        {
            PanAssetBundle.ABDownloaded += GameAssetDownloaded;
            PanAssetBundle.DownloadAB(FindAssetBundleInMakeGamePlayable("atlasGame"), PanABPackageIdentifiers.MakeGamePlayable);
        }
        else
        {
            if (_lt.GameController.CurrentBattleMode == BattleModes.Eternal)
            {
                _lt.LoadingController.Progress += 0.25f;
            }

            Log.Write("Game Already Exists.", "ContinentAssetLoaded");
            DownloadBackgroundMap();
        }
    }
    #endregion

    #region Download Game Asset

    private void UnloadFirstMapAssets()
    {
        // Looks up these names in the MakeGamePlayable package and releases them after startup
        // loading.
        PanAssetBundle.UnloadAB(FindAssetBundleInMakeGamePlayable("atlasBanditBoss"));
        PanAssetBundle.UnloadAB(FindAssetBundleInMakeGamePlayable("atlasBandits"));
        PanAssetBundle.UnloadAB(FindAssetBundleInMakeGamePlayable("Desert"));

        PanAssetBundle.UnloadAB(FindAssetBundleInMakeGamePlayable("map_1"));
    }


    private void UnloadGameAsset()
    {
        PanAssetBundle.UnloadAB(FindAssetBundleInMakeGamePlayable("atlasGame"));
    }

    private void GameAssetDownloaded(PanABDefinition abDefination)
    {
        // Swaps the download handler for the load handler before starting the load, so each
        // handler runs once per request.
        PanAssetBundle.ABDownloaded -= GameAssetDownloaded;
        PanAssetBundle.ABLoaded += GameAssetLoaded;

        Log.Write("Download Time: " + DateTime.Now.Subtract(_time).TotalMilliseconds + ", Loading Game: " + abDefination.ABName, "GameAssetDownloaded");
        _time = DateTime.Now;

        _lt.DoAfterGivenTime(0.1f, () => PanAssetBundle.LoadAB(abDefination));
    }


    private void GameAssetLoaded(PanABDefinition abDefination)
    {
        Log.Write("Loading Time: " + DateTime.Now.Subtract(_time).TotalMilliseconds + ", Loaded: " + abDefination.ABName, "GameAssetLoaded");
        _time = DateTime.Now;

        if (_lt.GameController.CurrentBattleMode == BattleModes.Eternal)
        {
            _lt.LoadingController.Progress += 0.25f;
        }

        PanAssetBundle.ABLoaded -= GameAssetLoaded;

        // Overwritten again by the map step, so after a full chain it holds the map bundle's
        // definition.
        _currentAbDefinition = abDefination;
        DownloadBackgroundMap();
    }

    private void DownloadBackgroundMap()
    {
        // The key is built from the map id, so map 7 checks "map_7"; the bundle is downloaded as
        // part of the ContinentTextures package.
        if (!PanAssetBundle.DownloadedTextures.ContainsKey(string.Format("map_{0}", _currentStageInfo.MapId)))
        {
            Log.Write("Downloading MapID: " + _currentStageInfo.MapId, "ContinentAssetLoaded");
            PanAssetBundle.ABDownloaded += MapAssetDownloaded;
            PanAssetBundle.DownloadAB(FindAssetBundleOfMap(string.Format("map_{0}", _currentStageInfo.MapId)), PanABPackageIdentifiers.ContinentTextures);
        }
        else
        {
            Log.Write("Map Already Exists. MapID: " + _lt.MapController.SelectedStageId25, "ContinentAssetLoaded");

            if (_lt.GameController.CurrentBattleMode == BattleModes.Eternal)
            {
                _lt.LoadingController.Progress += 0.25f;
            }

            DownloadBackgroundMusic();
        }
    }

    private void MapAssetDownloaded(PanABDefinition abDefination)
    {
        PanAssetBundle.ABDownloaded -= MapAssetDownloaded;
        // Same swap from the download handler to the load handler as in the game step, so each
        // handler runs once per request.
        PanAssetBundle.ABLoaded += MapAssetLoaded;

        Log.Write("Download Time: " + DateTime.Now.Subtract(_time).TotalMilliseconds + ", Loading MapID: " + abDefination.ABName, "MapAssetDownloaded");
        _time = DateTime.Now;

        _lt.DoAfterGivenTime(0.1f, () => PanAssetBundle.LoadAB(abDefination));
    }

    private void MapAssetLoaded(PanABDefinition abDefination)
    {
        Log.Write("Loading Time: " + DateTime.Now.Subtract(_time).TotalMilliseconds + ", Loaded MapID: " + abDefination.ABName, "MapAssetLoaded");
        _time = DateTime.Now;

        if (_lt.GameController.CurrentBattleMode == BattleModes.Eternal)
        {
            _lt.LoadingController.Progress += 0.25f;
        }

        PanAssetBundle.ABLoaded -= MapAssetLoaded;

        _currentAbDefinition = abDefination;
        DownloadBackgroundMusic();
    }

    private void DownloadBackgroundMusic()
    {
        // The audio bundle name is the map type's enum name, matched case-insensitively by
        // FindAssetBundleOfAudio.
        PanABDefinition abDefinition = FindAssetBundleOfAudio(_currentStageInfo.MapType.ToString());

        if (!PanAssetBundle.DownloadedAudioClips.ContainsKey(abDefinition.ABName.ToString()))
        {
            PanAssetBundle.ABDownloaded += BackgroundMusicDownloaded;
            PanAssetBundle.DownloadAB(abDefinition, PanABPackageIdentifiers.BackgroundAudio);
        }
        else
        {
            _currentAudioPanAbDefinition = abDefinition;

            if (_lt.GameController.CurrentBattleMode == BattleModes.Eternal)
            {
                _lt.LoadingController.Progress += 0.25f;
            }

            AssetsAreLoaded();
        }

        // These values are recorded as soon as the audio step starts, whether or not its download
        // is still pending, and the next LoadRequiredStagePackages call reads them.
        _previousBattleMode = _lt.GameController.CurrentBattleMode;
        _previousStageInfo = _currentStageInfo;
    }

    private void BackgroundMusicDownloaded(PanABDefinition abDefinition)
    {
        PanAssetBundle.ABDownloaded -= BackgroundMusicDownloaded;
        PanAssetBundle.ABLoaded += BackgroundMusicLoaded;

        // _time is not reset here, so the loading time logged in BackgroundMusicLoaded runs from
        // the last reset made in an earlier step.
        Log.Write("Download Time: " + DateTime.Now.Subtract(_time).TotalMilliseconds + ", Loading Audio: " + abDefinition.ABName, "AudioAssetDownloaded");
        _lt.DoAfterGivenTime(0.1f, () => PanAssetBundle.LoadAB(abDefinition));
    }

    private void BackgroundMusicLoaded(PanABDefinition abDefinition)
    {
        PanAssetBundle.ABLoaded -= BackgroundMusicLoaded;

        Log.Write("Loading Time: " + DateTime.Now.Subtract(_time).TotalMilliseconds + ", Loaded Audio: " + abDefinition.ABName, "AudioAssetLoaded");

        if (_lt.GameController.CurrentBattleMode == BattleModes.Eternal)
        {
            _lt.LoadingController.Progress += 0.25f;
        }

        // Remembered so a later change of map type can unload this audio bundle.
        _currentAudioPanAbDefinition = abDefinition;

        AssetsAreLoaded();
    }

    #endregion

    #region Download Wof Asset

    public void UnloadWofAsset()
    { 
        PanAssetBundle.UnloadAB(FindAssetBundleInMakeGamePlayable("atlasWheelOfFortune"));
    }

    public void DownloadWofAssetBundle()
    {
        // When the bundle is already in DownloadedABs, the downloaded handler is called directly,
        // so the bundle is still loaded and AssetsAreLoaded still fires.
        if (!PanAssetBundle.DownloadedABs.ContainsKey(FindAssetBundleInMakeGamePlayable("atlasWheelOfFortune")))
        {
            PanAssetBundle.ABDownloaded += WofAssetDownloaded;
            PanAssetBundle.DownloadAB(FindAssetBundleInMakeGamePlayable("atlasWheelOfFortune"), PanABPackageIdentifiers.MakeGamePlayable);
        }
        else
        {
            Log.Write("Wof Already Exists.", "DownloadWofAssetBundle");
            WofAssetDownloaded(FindAssetBundleInMakeGamePlayable("atlasWheelOfFortune"));
        }
    }

    private void WofAssetDownloaded(PanABDefinition abDefination)
    {
        PanAssetBundle.ABDownloaded -= WofAssetDownloaded;
        // Swaps to the load handler before the delayed load starts, so WofAssetLoaded runs once
        // for this request.
        PanAssetBundle.ABLoaded += WofAssetLoaded;

        Log.Write("Download Time: " + DateTime.Now.Subtract(_time).TotalMilliseconds + ", Loading MapID: " + abDefination.ABName, "WofAssetDownloaded");
        _time = DateTime.Now;

        _lt.DoAfterGivenTime(0.1f, () => PanAssetBundle.LoadAB(abDefination));
    }

    private void WofAssetLoaded(PanABDefinition abDefination)
    {
        Log.Write("Loading Time: " + DateTime.Now.Subtract(_time).TotalMilliseconds + ", Loaded MapID: " + abDefination.ABName, "WofAssetLoaded");
        _time = DateTime.Now;

        PanAssetBundle.ABLoaded -= WofAssetLoaded;

        _currentAbDefinition = abDefination;

        AssetsAreLoaded();
    }
    #endregion

    #region Utilities

    /// <summary>
    /// Uses the first ContinentTextures package and an exact, case-sensitive name match; it returns
    /// null after logging an error when either lookup fails.
    /// </summary>
    public PanABDefinition FindAssetBundleOfMap(string mapName)
    {
        PanABPackage targetABPackage = null;

        foreach (var abPackage in PanAssetBundle.ABPackages)
        {
            if (abPackage.ABPackageIdentifier == PanABPackageIdentifiers.ContinentTextures)
            {
                targetABPackage = abPackage;
                break;
            }
        }

        if (targetABPackage == null)
        {
            Log.Error("TargetABPackage COULD NOT BE FOUND! MapName: " + mapName, "FindAssetBundleOfMap");
            return null;
        }

        foreach (var abDefinition in targetABPackage.ABDefinitions)
        {
            if (abDefinition.ABName.Equals(mapName))
            {
                return abDefinition;
            }
        }

        Log.Error("ABDefinition COULD NOT BE FOUND! MapName: " + mapName, "FindAssetBundleOfMap");
        return null;
    }

    /// <summary>
    /// Same lookup in the MakeGamePlayable package, but it returns null without logging.
    /// </summary>
    private PanABDefinition FindAssetBundleInMakeGamePlayable(string assetName)
    {
        PanABPackage targetABPackage = null;

        foreach (var abPackage in PanAssetBundle.ABPackages)
        {
            if (abPackage.ABPackageIdentifier == PanABPackageIdentifiers.MakeGamePlayable)
            {
                targetABPackage = abPackage;
                break;
            }
        }

        if (targetABPackage == null)
        {            
            return null;
        }

        foreach (var abDefinition in targetABPackage.ABDefinitions)
        {
            if (abDefinition.ABName.Equals(assetName))
            {
                return abDefinition;
            }
        }
        
        return null;
    }

    /// <summary>
    /// Matches names ignoring case and logs a warning for every definition compared.
    /// </summary>
    private PanABDefinition FindAssetBundleOfAudio(string audioName)
    {
        PanABPackage targetABPackage = null;

        foreach (var abPackage in PanAssetBundle.ABPackages)
        {
            if (abPackage.ABPackageIdentifier == PanABPackageIdentifiers.BackgroundAudio)
            {
                targetABPackage = abPackage;
                break;
            }
        }

        if (targetABPackage == null)
        {
            Log.Error("TargetABPackage COULD NOT BE FOUND! MapName: " + audioName, "FindAssetBundleOfAudio");
            return null;
        }

        foreach (var abDefinition in targetABPackage.ABDefinitions)
        {
            Log.Warning(abDefinition.ABName + " " + audioName);
            if (abDefinition.ABName.Equals(audioName, StringComparison.OrdinalIgnoreCase))
            {
                return abDefinition;
            }
        }

        Log.Error("ABDefinition COULD NOT BE FOUND! MapName: " + audioName, "FindAssetBundleOfAudio");
        return null;
    }

    /// <summary>
    /// Returns every definition of the named continent package. It never returns an empty list: a
    /// missing or empty package gives null, and Enum.Parse throws for a name that is not an
    /// identifier.
    /// </summary>
    private List<PanABDefinition> FindAssetBundlesOfContinent(string continentName)
    {
        PanABPackage targetABPackage = null;
        var abDefinitions = new List<PanABDefinition>();

        var continentPackageIdentifier = (PanABPackageIdentifiers)Enum.Parse(typeof(PanABPackageIdentifiers), continentName, true);

        foreach (var abPackage in PanAssetBundle.ABPackages)
        {
            if (abPackage.ABPackageIdentifier ==  continentPackageIdentifier)
            {
                targetABPackage = abPackage;
                break;
            }
        }
        
            if (targetABPackage == null)
            {
                Log.Error("TargetABPackage COULD NOT BE FOUND! MapName: " + continentName, "FindAssetBundlesOfContinent");
                return null;
            }
        

        foreach (var abDefinition in targetABPackage.ABDefinitions)
        {
            Log.Warning(abDefinition.ABName + " " + continentName);
            abDefinitions.Add(abDefinition);
        }

        if (abDefinitions.Count > 0)
        {
            return abDefinitions;
        }

        Log.Error("ABDefinition COULD NOT BE FOUND! MapName: " + continentName, "FindAssetBundlesOfContinent");
        return null;
    }

    #endregion

    #region Download next level asset in Background

    public void DownloadAssetsForNextStageInBackground(int stageID)
    {      
        // Stages run from 1 to 25, so a stageID of 25 gives 26, which wraps back to stage 1.
        var nextStageID = stageID + 1;		
        Log.Write("Checking required download for next stage. NextStageID: "+ nextStageID, "DownloadAssetsForNextStageInBackground");
		
        if (nextStageID == 26)
        {
            nextStageID = 1;
        }

        _nextLevelABDefinitions.Clear();
        _time = DateTime.Now;

        var stageInfo = _lt.Stages[nextStageID];

        Log.Write("Downloading required map asset for next stage. NextStageID: "+ nextStageID, "DownloadAssetsForNextStageInBackground");
        _nextLevelABDefinitions.Add(FindAssetBundleOfMap(string.Format("map_{0}", nextStageID)));

        // The continent changes only after every fifth stage. Stage 10 gives continent 3, and
        // stage 25 gives 6, which wraps to 1; the next stage's audio is added only in this case.
        if (stageID % 5 == 0)
        {
            var continentID = stageID / 5 + 1;

            if (continentID >= 6)
            {
                continentID = 1;
            }

            Log.Write("Downloading required continent assets for next stage. ContinentID: " + continentID, "DownloadAssetsForNextStageInBackground");
            _nextLevelABDefinitions.AddRange(FindAssetBundlesOfContinent(string.Format("Continent{0}", continentID)));
            _nextLevelABDefinitions.Add(FindAssetBundleOfAudio(stageInfo.MapType.ToString()));
        }

        // All collected definitions are requested in one silent batch.
        PanAssetBundle.SilentDownloadABs(_nextLevelABDefinitions);
    }

    #endregion


    #region Trying Offline Mode

    public bool SyncOfflineModeABs(int mapId)
    {
        List<PanABDefinition> downloadListOfABDefinitions = GetOfflineModeUncompleteABs(mapId);

        // Downloads only when one to five bundles are missing; none or six and more returns false
        // and downloads nothing.
        if (downloadListOfABDefinitions.Count > 0 && downloadListOfABDefinitions.Count < 6)
        {
            PanAssetBundle.SilentDownloadABs(downloadListOfABDefinitions);

            return true;
        }

        return false;
    }

    public List<PanABDefinition> GetOfflineModeUncompleteABs(int mapId)
    {
        var abDefinitions = new List<PanABDefinition>();

        // A map id below 1 yields an empty list, which SyncOfflineModeABs treats as nothing to
        // download.
        if(mapId < 1)
        {
            return abDefinitions;
        }

        // Map 4 gives continent 1, map 5 gives continent 2, and map 25 gives 6, which is capped to
        // 5.
        int continentIdByMapId = mapId / 5 + 1;

        if(continentIdByMapId > 5)
        {
            continentIdByMapId = 5;
        }

        // Every map from 1 up to mapId is checked, not just the current one, by comparing its URL
        // and version with the download cache.
        for (int i = 1; i <= mapId; i++)
        {
            PanABDefinition abDefinition = FindAssetBundleOfMap(string.Format("map_{0}", i));

            if (!PanAssetBundle.DownloadManager.AlreadyDownloaded(PanAssetBundle.GetAssetBundleURL(abDefinition), abDefinition.Version))
            {
                abDefinitions.Add(abDefinition);
            }
        }

        for (int j = 1; j <= continentIdByMapId; j++)
        {
            List<PanABDefinition> continentAbDefinitions = FindAssetBundlesOfContinent(string.Format("Continent{0}", j));

            foreach (var abDefinition in continentAbDefinitions)
            {
                if (!PanAssetBundle.DownloadManager.AlreadyDownloaded(PanAssetBundle.GetAssetBundleURL(abDefinition), abDefinition.Version))
                {
                    abDefinitions.Add(abDefinition);
                }
            }

            // Casting the continent number to MapTypes supplies the audio bundle name, so
            // continent j and its music are checked together.
            PanABDefinition musicAbDefinition = FindAssetBundleOfAudio(((MapTypes)j).ToString());

            if (!PanAssetBundle.DownloadManager.AlreadyDownloaded(PanAssetBundle.GetAssetBundleURL(musicAbDefinition), musicAbDefinition.Version))
            {
                abDefinitions.Add(musicAbDefinition);
            }
        }

        return abDefinitions;
    }

    #endregion
}
