/*
 * Drives startup loading. It checks connectivity and the client version against the server, then
 * loads the main scene additively. It then walks DataFiles one at a time, reading each from a
 * local copy or downloading it when the server's versioning date is newer, and hands the parsed
 * data to LT. The steps are chained through callbacks rather than a loop: each download result
 * comes back through the single DownloadFileCompleted event, and each handler unsubscribes itself
 * before the next is attached. After the last file, the local dates are saved and LT connects to
 * the master server.
 */
using System;
using System.Collections.Generic;
using System.IO;
using LegendaryLibrary;
using LegendaryLibrary.Models.General;
using LegendaryLibrary.Models.General.GameData;
using LegendaryLibrary.Models.General.ItemData;
using LegendaryLibrary.Models.General.MapData;
using LegendaryLibrary.Models.General.SkillData;
using Assets.Dranolio.PanAssetBundle;
using System.Collections;
using Assets.Dranolio.PanAssetBundle.Models;
using Newtonsoft.Json;
using UnityEngine;

public class GameLoader : MonoBehaviour
{
    /// <summary>
    /// Share of the progress bar spread evenly over DataFiles. With 6 files, each processed file
    /// adds 0.05; the scene load supplies another 0.4.
    /// </summary>
    private const float _totalDataFileAmount = 0.3f;

    /// <summary>
    /// Set in Awake and cleared again in OnDisable.
    /// </summary>
    public static GameLoader Instance;
    public LoadingController LoadingController;
    public PanAssetBundle PanAssetBundleInstance;
    public GameObject LoaderRoot;
    public GameObject TrackingItems;
    public Window_Game_VersioningControl WindowGameVersioning;

    public string FileServer;
    public string GameVersionUrl;
    public string ABVersionUrl { get; set; }

    public string[] DataFiles;

    /// <summary>
    /// Compared with the server's Current and Required numbers, and also used as the last folder
    /// segment of FileServer.
    /// </summary>
    public int CurrentVersionOnClient;

    private int _currentDataFileIndex;
    private float _perDataFileIncreaseAmount;
    private int _requiredVersion;
    private int _currentVersionOnServer;
    /// <summary>
    /// Update date per data file as this client holds it. Filled from the saved versioning copy,
    /// raised when a file is downloaded, and written back after the last file.
    /// </summary>
    private readonly Dictionary<string, DateTime> _myFileUpdateDates = new Dictionary<string, DateTime>();
    /// <summary>
    /// Update dates from the server's versioning file. This stays empty if that download fails,
    /// which makes every file be read locally.
    /// </summary>
    private readonly Dictionary<string, DateTime> _validFileUpdateDates = new Dictionary<string, DateTime>();
    private readonly Assets.Dranolio.PanLog.PanLog _log = new Assets.Dranolio.PanLog.PanLog("GameLoader", Assets.Dranolio.PanLog.DebugLevels.Error);
    private LegendaryTeam _lt;

    public LegendaryTeam LT
    {
        // Fetched from LegendaryTeam.Instance on first access and cached after that.
        get { return _lt ?? (_lt = LegendaryTeam.Instance); }
    }

    public float ProgressValue
    {
        get { return LoadingController.Progress; }
        set { LoadingController.Progress = value; }
    }

    void Awake()
    {
        // Runs first so the language is set and the big loading panel shows before any network
        // work starts.
        LoadDefaultSettings();

        if (ClientEnvironmentController.Instance.ClientEnvironment == ClientEnvironment.TestServer)
            FileServer = "https://files.example/data/game/legendary_v1";

        // ABVersionUrl keeps only the environment folder, while FileServer also gets the client
        // version folder. For base X, environment TestServer and version 5, they become
        // X_TestServer/ and X_TestServer/5/.
        ABVersionUrl = string.Format("{0}_{1}/", FileServer, ClientEnvironmentController.Instance.ClientEnvironment);

        FileServer += string.Format("_{0}/{1}/", ClientEnvironmentController.Instance.ClientEnvironment, CurrentVersionOnClient);

        Instance = this;
        _perDataFileIncreaseAmount = _totalDataFileAmount / DataFiles.Length;

        ProgressValue = 0f;
        // The tracking items, which hold the FPS display and the console, stay hidden on the live
        // server.
        TrackingItems.gameObject.SetActive(ClientEnvironmentController.Instance.ClientEnvironment != ClientEnvironment.LiveServer);
    }

    void Start()
    {
        CheckNetwork();
    }

    private void OnDisable()
    {
        Instance = null;
    }

    /// <summary>
    /// When offline, the connection-lost window waits for Try Again, which unsubscribes and runs
    /// this check again. Otherwise the version request starts.
    /// </summary>
    private void CheckNetwork()
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            LoadingController.WindowGameLoaderConnectionLost.TryAgainButtonPressed += WindowGameLoaderNoConnectionOnStart_TryAgainButtonPressed;
            LoadingController.WindowGameLoaderConnectionLost.gameObject.SetActive(true);
        }
        else
        {
            LoadingController.WindowGameLoaderConnectionLost.gameObject.SetActive(false);
            StartCoroutine(GetVersionRequest());
        }
    }

    private void WindowGameLoaderNoConnectionOnStart_TryAgainButtonPressed()
    {
        LoadingController.WindowGameLoaderConnectionLost.TryAgainButtonPressed -= WindowGameLoaderNoConnectionOnStart_TryAgainButtonPressed;
        CheckNetwork();
    }

    IEnumerator GetVersionRequest()
    {
        using (var www = new WWW(GameVersionUrl + "game_version.json"))
        {
            yield return www;

            if (string.IsNullOrEmpty(www.error))
            {
                JSONObject jsonObject = (JSONObject)JSONObject.Parse(www.text);
                _requiredVersion = (int)jsonObject["Required"].Number;
                _currentVersionOnServer = (int)jsonObject["Current"].Number;

                // Client 5 with Current 5 loads straight on. Client 4 with Required 5 opens the
                // Required window. Client 4 with Required 3 and Current 5 opens the Optional
                // window. In both window cases loading stops here until LoadLevelOperations is
                // called.
                if (CurrentVersionOnClient >= _currentVersionOnServer)
                {
                    LoadLevelOperations();
                    yield break;
                }

                WindowGameVersioning.gameObject.SetActive(true);
                if (_requiredVersion > CurrentVersionOnClient)
                {
                    WindowGameVersioning.OpenChildWindow(VersioningControlWindows.Required);
                }

                if (_requiredVersion <= CurrentVersionOnClient && _currentVersionOnServer > CurrentVersionOnClient)
                {
                    WindowGameVersioning.OpenChildWindow(VersioningControlWindows.Optional);
                }
            }
            else
            {
                // A failed version request does not block loading. Both server numbers stay 0, and
                // they later reach LT as such.
                LoadLevelOperations();
            }
        }
    }

    public void LoadLevelOperations()
    {
        _log.Warning("FileServer -> " + FileServer, string.Empty);

        WindowGameVersioning.gameObject.SetActive(false);

        StartCoroutine(LoadLevel("LegendaryTeam_NGUI3"));

        // LoadLevel first waits for the end of the frame, so this handler is attached before any
        // scene loading happens.
        LoadingController.LoadingCompleted += LoadingController_LoadingCompleted;
    }

    private IEnumerator LoadLevel(string levelName)
    {
        yield return new WaitForEndOfFrame();

        // Additive loading keeps the loader scene alive, so this object's coroutines and the chain
        // below keep running.
        var operation = Application.LoadLevelAdditiveAsync(levelName);
        StartCoroutine(LoadLevelProgress(operation));

        yield return operation;
        _log.Warning("GameLoader.cs: LoadLevel Completed: " + levelName, string.Empty);

        // The local dates come from PlayerPrefs if a copy was saved, otherwise from the bundled
        // Resources copy.
        var myVersioning = (JSONObject)JSONObject.Parse(System.Text.Encoding.UTF8.GetString(ReadDownloadableGameData("versioning")));
        ReadVersioningFile(myVersioning, _myFileUpdateDates);

        DownloadFileCompleted += VersioningDownloadFileCompleted;
        // The server copy is handled by VersioningDownloadFileCompleted, which starts the
        // data-file chain.
        DownloadFile("versioning");
    }

    private IEnumerator LoadLevelProgress(AsyncOperation operation)
    {
        float given = 0;
        while (true)
        {
            // The scene accounts for 0.4 of the bar, and only the increase since the last step is
            // added. Progress 0.5 adds 0.2, then progress 0.9 adds a further 0.16.
            float value = 0.4f * operation.progress;
            float valueToAdd = value - given;
            ProgressValue += valueToAdd;
            given = value;

            if (operation.progress >= 1)
            {
                // Runs once, when the scene is fully loaded, before the loop ends.
                LT.PanConsole = TrackingItems.GetComponentInChildren<PanConsole>();
                break;
            }

            yield return new WaitForFixedUpdate();
        }
    }

    /// <summary>
    /// Hands the tracking UI over to the loaded scene and removes the loader.
    /// </summary>
    public void LoadingController_LoadingCompleted()
    {
        LoadingController.LoadingCompleted -= LoadingController_LoadingCompleted;

        // The reparenting happens before LoaderRoot is destroyed, because Unity destroys a
        // GameObject's children along with it.
        LoadingController.transform.parent = LT.CommonUIController.transform;
        TrackingItems.transform.parent = LT.CommonUIController.transform;

        LT.HudFps = TrackingItems.transform.FindChild("FPS");
        LT.HudFps.GetComponent<HUDFPS>().ServerType = ClientEnvironmentController.Instance.ClientEnvironment.ToString();

        LT.MajorVersion = _requiredVersion;
        LT.MinorVersion = _currentVersionOnServer;

        Destroy(LoaderRoot);

        // The main menu check only runs when no user data is loaded yet.
        if (LT.UserData == null)
            LT.CheckABsToOpenMainMenu();
    }

    private void VersioningDownloadFileCompleted(string filename, byte[] buffer)
    {
        DownloadFileCompleted -= VersioningDownloadFileCompleted;
        // On failure _validFileUpdateDates stays empty, so ProcessNextDataFile reads every file
        // from local copies.
        if (buffer == null)
        {
            ProcessNextDataFile();
            return;
        }

        var serverVersioning = (JSONObject)JSONObject.Parse(System.Text.Encoding.UTF8.GetString(buffer));
        ReadVersioningFile(serverVersioning, _validFileUpdateDates);
        ProcessNextDataFile();
    }

    private void ABVersionDownloadFileCompleted(string filename, byte[] buffer)
    {
        DownloadFileCompleted -= ABVersionDownloadFileCompleted;

        // On a failed abVersion download, a cached or bundled copy is used if present. Otherwise
        // the retry window is shown, and each retry downloads again.
        if (buffer == null)
        {
            var device = ReadDownloadableGameData(filename);
            if (device != null)
            {
                // The copy comes from PlayerPrefs or Resources and is not null here.
                ABVersionDownloadFileCompleted(filename, device);
            }
            else
            {
                LoadingController.WindowGameLoaderConnectionLost.TryAgainButtonPressed += WindowGameLoaderConnectionLost_TryAgainButtonPressed;
                LoadingController.WindowGameLoaderConnectionLost.gameObject.SetActive(true);
            }
        }
        else
        {
            LoadingController.WindowGameLoaderConnectionLost.gameObject.SetActive(false);
            ProcessDataFile(filename, buffer);
        }
    }

    private void WindowGameLoaderConnectionLost_TryAgainButtonPressed()
    {
        // The handler is removed before re-subscribing, so repeated retries attach at most one
        // copy of each handler.
        LoadingController.WindowGameLoaderConnectionLost.TryAgainButtonPressed -= WindowGameLoaderConnectionLost_TryAgainButtonPressed;
        DownloadFileCompleted += ABVersionDownloadFileCompleted;
        DownloadFile(string.Format("abVersion"));
    }

    /// <summary>
    /// Adds exactly one entry per DataFiles name, and Add throws if a name repeats or the
    /// dictionary already holds it. Dates must match MM-dd-yyyy HH:mm, or ParseExact throws. A
    /// missing entry gets a fixed old fallback date. On the local side this makes the file older
    /// than the server's, so it is downloaded; on the server side it makes the local copy count as
    /// current.
    /// </summary>
    private void ReadVersioningFile(JSONObject json, Dictionary<string, DateTime> target)
    {
        foreach (var dataFile in DataFiles)
        {
            if (!string.IsNullOrEmpty(json.ToString()) && json[dataFile] != null)
                target.Add(dataFile, DateTime.ParseExact(json[dataFile].Str, "MM-dd-yyyy HH:mm", System.Globalization.CultureInfo.InvariantCulture));
            else
            {
                _log.Error("Not Successful > " + dataFile, string.Empty);
                target.Add(dataFile, new DateTime(2000, 01, 01, 12, 12, 12));
            }
        }

    }

    private void ReadOrDownloadGameData(string dataFile, bool willRead)
    {
        if (willRead)
        {
            var buffer = ReadDownloadableGameData(dataFile);
            ProcessDataFile(dataFile, buffer);
        }
        else
        {
            // The local date is raised to the server date before the download result is known. If
            // the download fails, ProcessDataFile drops it, so the file is downloaded next launch.
            _myFileUpdateDates[dataFile] = _validFileUpdateDates[dataFile];
            DownloadFileCompleted += ProcessDataFile;
            DownloadFile(dataFile);
        }
    }

    /// <summary>
    /// Returns the saved copy of a file, or null when neither PlayerPrefs nor Resources has one.
    /// The versioning key holds plain text, while every other key holds base64, matching what
    /// DownloadFileCoroutine and ProcessNextDataFile store.
    /// </summary>
    private byte[] ReadDownloadableGameData(string filename)
    {
        byte[] bytes;

        var saveFilename = filename + ".bytes";

        if (PlayerPrefs.HasKey(saveFilename))
        {
            if (filename.Equals("versioning"))
            {
                bytes = System.Text.Encoding.UTF8.GetBytes(PlayerPrefs.GetString(saveFilename));    
            }
            else
            {
                bytes = Convert.FromBase64String(PlayerPrefs.GetString(saveFilename));
            }
        }
        else
        {
            var textAsset = Resources.Load(filename) as TextAsset;
            if (textAsset == null) return null;
            bytes = textAsset.bytes;
        }
        return bytes;
    }

    private void ProcessNextDataFile()
    {
        // Reached after the last file has been processed, including any abVersion and asset-bundle
        // steps that run between files.
        if (_currentDataFileIndex == DataFiles.Length)
        {
            //save updated validFileDates = onlineValues
            var fileStream = new FileStream(Application.persistentDataPath + "/versioning.bytes", FileMode.Create, FileAccess.Write);
            var jsonOToServer = new JSONObject();

            // Files whose download and fallback both failed were removed from this dictionary, so
            // they are missing from the saved copy. The next launch then gives them the fallback
            // date.
            foreach (var myFileUpdateDate in _myFileUpdateDates)
            {
                _log.Warning("Versioning File ----> File Controlling --*>" + myFileUpdateDate.Key, string.Empty);
                jsonOToServer.Add(myFileUpdateDate.Key, myFileUpdateDate.Value.ToString("MM-dd-yyyy HH:mm"));
            }
            var binOToSave = System.Text.Encoding.UTF8.GetBytes(jsonOToServer.ToString());
            fileStream.Write(binOToSave, 0, binOToSave.Length);
            fileStream.Close();
            // This PlayerPrefs copy takes precedence over Resources when ReadDownloadableGameData
            // runs on the next launch.
            PlayerPrefs.SetString("versioning.bytes", jsonOToServer.ToString());

            LT.ConnectToMasterServer();
        }
        else
        {
            // The index is advanced before the file is handled, so the next callback moves on even
            // if this file fails.
            var dataFile = DataFiles[_currentDataFileIndex++];
            // Because && binds tighter than ||, this reads as: no server dates, or a local date at
            // least as new as the server's. For example, a local date older than the server's
            // leads to a download.
            if (_validFileUpdateDates.Count == 0 || _myFileUpdateDates.ContainsKey(dataFile) && _validFileUpdateDates.ContainsKey(dataFile) && _myFileUpdateDates[dataFile] >= _validFileUpdateDates[dataFile])
            {
                ReadOrDownloadGameData(dataFile, true);
            }
            else
            {
                ReadOrDownloadGameData(dataFile, false);
            }
        }
    }

    private void ProcessDataFile(string filename, byte[] buffer)
    {
        // Unsubscribing also happens on the local-read path, where the handler was never attached;
        // removing an absent handler has no effect.
        DownloadFileCompleted -= ProcessDataFile;

        // The progress share is added even when the file ends up unavailable, so the bar still
        // advances.
        ProgressValue += _perDataFileIncreaseAmount;

        if (buffer == null)
        {
            _log.Warning("GameLoader.cs > Buffer is NULL" + filename, string.Empty);
            // Dropping the local date makes the file count as outdated on the next launch.
            _myFileUpdateDates.Remove(filename);
            var textAsset = Resources.Load(filename) as TextAsset;
            if (textAsset == null)
            {
                ProcessNextDataFile();
                return;
            }
            buffer = textAsset.bytes;
        }

        // Unknown file names pass through the switch unchanged and simply move on to the next
        // file.
        var bs = new ByteStream(buffer, true);

        switch (filename)
        {
            case "gamesettings":
                var gameSettings = new GameSettings(bs);

                LT.BaseStats = gameSettings.BaseStats;
                LT.UpgradeStats = gameSettings.UpgradeStats;
                LT.WoFPrizes = gameSettings.WoFPrizes;
                LT.AdSalesController.PanAdSales.Advertisements = gameSettings.AdSales;
                LT.GameServerConstants = gameSettings.GameServerConstants;
                LT.YangChestRewards = gameSettings.YangsChestRewards;

                var characters = gameSettings.Characters;
                LT.InstantiateCharacters(characters);
                LT.Enemies = gameSettings.Enemies;
                LT.ExperienceTable = gameSettings.ExperienceTable;

                var serverPrizes = gameSettings.PremiumProducts;
                LT.StoreController.AllStoreItemInfos = StoreItemInfo.DeserializePremiumProductItemsDictionary(serverPrizes);
                break;
            case "abVersion":
                LT.ABVersionData = PanABDefinition.DeserializeDictionary(bs);
                PanAssetBundleInstance.LoadVersioningData(LT.ABVersionData);

                // Returns without moving on; the chain resumes in InitialLoadingDownloaded once
                // the package is ready.
                LT.AssetBundleController.DownloadSingleABPackage(PanABPackageIdentifiers.InitialLoading, InitialLoadingDownloaded, false);
                
                return;
            case "items":
                LT.Items = Item.DeserializeDictionary(bs);
                break;
            case "maps":
                LT.Stages = Stage.DeserializeDictionary(bs);
                break;
            case "skillinfo":
                LT.SkillInfos = SkillInfo.DeserializeDictionary(bs);
                break;
            case "achievements":
                LT.Achievements = AchievementsData.BaseAchievement.DeserializeDictionary(bs);
                break;
            case "urladresses":
                LT.LTUrlAdresses = UrlAddress.DeserializeDictionary(bs);
                // The next data file waits for abVersion. Its result goes through
                // ABVersionDownloadFileCompleted into ProcessDataFile, then into the package
                // download.
                DownloadFileCompleted += ABVersionDownloadFileCompleted;
                DownloadFile(string.Format("abVersion"));
                return;
        }
        ProcessNextDataFile();
    }

    private void DownloadFile(string filename)
    {
        StartCoroutine(DownloadFileCoroutine(filename));
    }

    private IEnumerator DownloadFileCoroutine(string filename)
    {
        string rootPath;
        // abVersion is fetched by asset-bundle version from the environment folder. Every other
        // file comes from the client version folder.
        if (filename.Equals("abVersion"))
        {
            rootPath = ABVersionUrl + "AbVersions/" + PanAssetBundleInstance.CurrentABVersionOnClient + "/" + filename + ".bytes";
        }
        else
        {
            rootPath = FileServer + filename + ".bytes";
        }

        // The timestamp query makes each request URL different, so a cached response is not
        // reused.
        rootPath = rootPath + string.Format("?{0}", DateTime.UtcNow.ToOADate());
        using (var www = new WWW(rootPath))
        {
            yield return www;
            if (www.error != null)
            {
                _log.Error(string.Format("GameLoader.cs: DownloadFile failed: {0} -> {1}!", filename, www.error + " " + rootPath), string.Empty);
                // A null buffer tells whichever handler is attached that the download failed.
                DownloadFileCompleted(filename, null);
                www.Dispose();
                yield break;
            }
            var buffer = www.bytes;
            var base64String = string.Empty;
            // PlayerPrefs stores strings, so binary files are kept as base64, while versioning is
            // already text.
            if (filename.Equals("versioning"))
            {
                base64String = www.text;
            }
            else
            {
                base64String = Convert.ToBase64String(buffer);
                base64String = base64String.Replace(" ", "+");
                var mod4 = base64String.Length % 4;
                if (mod4 > 0)
                {
                    base64String = base64String + new string('=', 4 - mod4);
                }
            }
            www.Dispose();
            var savePath = filename + ".bytes";
            // versioning is saved only after every data file has been handled.
            if (!filename.Equals("versioning"))
                PlayerPrefs.SetString(savePath, base64String);

            _log.Write(string.Format("GameLoader.cs: DownloadFile successful: {0}!", filename), string.Empty);
            DownloadFileCompleted(filename, buffer);
        }
    }

    /// <summary>
    /// Loads the initial packages, then resumes the data-file chain that ProcessDataFile paused at
    /// abVersion.
    /// </summary>
    private void InitialLoadingDownloaded(List<PanABPackageIdentifiers> multipleAbPackages)
    {
        PanAssetBundleInstance.MultipleABPackagesDownloaded -= InitialLoadingDownloaded;
        PanAssetBundleInstance.LoadMultipleABPackages(multipleAbPackages, true);

        ProcessNextDataFile();
    }

    /// <summary>
    /// A single shared event. Each step attaches its handler just before its download, so one
    /// download at a time reaches the intended handler.
    /// </summary>
    private event Action<string, byte[]> DownloadFileCompleted;

    private void LoadDefaultSettings()
    {
        PanLocManager.Instance.CurrentLanguage = GetIsoLanguage(Application.systemLanguage.ToString());
        LoadingController.ShowLoadingPanel(LoadingScreenTypes.Big, true, true);
    }

    private string GetIsoLanguage(string language)
    {
        // Only English and Turkish are mapped; any other system language falls back to en-US.
        switch (language)
        {
            case "English":
                return "en-US";

            case "Turkish":
                return "tr";

            default:
                return "en-US";
        }
    }
}
