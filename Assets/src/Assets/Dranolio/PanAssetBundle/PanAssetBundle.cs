using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Assets.Dranolio.PanAssetBundle.Models;
using Assets.Dranolio.PanDownloadManager;
using UnityEngine;

namespace Assets.Dranolio.PanAssetBundle
{
    [System.Serializable]
    public class PanAssetBundle : MonoBehaviour
    {
        //Delegates
        public event System.Action<PanABPackageIdentifiers> ABPackageLoaded;
        public event System.Action<PanABDefinition> ABLoaded;

        public event System.Action<List<PanABPackageIdentifiers>> MultipleABPackagesDownloaded;
        public event System.Action<PanABPackage> ABPackageDownloaded;
        public event System.Action<PanABDefinition> ABDownloaded;

        public event System.Action MultipleABPackagesLoaded;

        public event System.Action SilentDownloadCompleted;

        public bool UsePHPDownloader = true;

        public PanABPackage[] ABPackages;
        public PanABPackage[] ABPackagesWillDownloaded;
        public PanDownloadManager.PanDownloadManager DownloadManager;

        public int CurrentABVersionOnClient = 0;
        public Dictionary<PanABPackageIdentifiers, PanABPackage> DownloadedABPackages;
        public List<PanABPackageIdentifiers> LoadedABPackages;
        public Dictionary<PanABDefinition, PanDownloadedFile> DownloadedABs;

        //Not type-specific
        public Dictionary<string, Texture2D> DownloadedTextures;
        public Dictionary<string, AudioClip> DownloadedAudioClips;

        public bool IsEditorMode;

        public PanLog.PanLog Log = new PanLog.PanLog("PanAssetBundle", PanLog.DebugLevels.Error);

        private PanABPackage _targetABPackage = null; //Downloaded AB Package
        private List<PanABPackageIdentifiers> _abPackageRequest = null; //Multiple Downloadable Packages will be stored here
        
        [SerializeField, HideInInspector]
        public PanABPackage[] ABPackageBackups;

        [SerializeField, HideInInspector]
        public bool WebBundleIsRequired;
        [SerializeField, HideInInspector]
        public bool IOSBundleIsRequired = true;
        [SerializeField, HideInInspector]
        public bool WindowsBundleIsRequired;
        [SerializeField, HideInInspector]
        public bool MacBundleIsRequired;
        [SerializeField, HideInInspector]
        public bool LinuxBundleIsRequired;
        [SerializeField, HideInInspector]
        public bool AndroidBundleIsRequired = true;
        [SerializeField, HideInInspector]
        public bool WebGLBundleIsRequired = true;
        [SerializeField, HideInInspector]
        public string S3AssetBundlesBucketPath;
        [SerializeField, HideInInspector]
        public bool UploadToS3 = true;
        [SerializeField, HideInInspector]
        public string S3VersioningBucketPath;
        [SerializeField, HideInInspector]
        public string S3KeyId;
        [SerializeField, HideInInspector]
        public string S3AccessKey;

        private bool _isSilentDownloadForMultipleAbPackages = false;
        private Queue<PanABPackageIdentifiers> _abPackageQueue = null;

        void Awake()
        {
            DownloadedABs = new Dictionary<PanABDefinition, PanDownloadedFile>();
            DownloadedTextures = new Dictionary<string, Texture2D>();
            DownloadedAudioClips = new Dictionary<string, AudioClip>();
            DownloadedABPackages = new Dictionary<PanABPackageIdentifiers, PanABPackage>();
            LoadedABPackages = new List<PanABPackageIdentifiers>();
        }

        public string GetAssetBundleURL(PanABDefinition abDefinition)
        {
            PanBuildTarget platform = PanBuildTarget.StandaloneWindows64;

#if UNITY_WEBGL
    platform = PanBuildTarget.WebGL;
#elif UNITY_WEBPLAYER
    platform = PanBuildTarget.WebPlayer;
#elif UNITY_IPHONE
    platform = PanBuildTarget.iOS;
#elif UNITY_ANDROID
    platform = PanBuildTarget.Android;
#elif UNITY_STANDALONE_LINUX
    platform = PanBuildTarget.StandaloneLinux;
#elif UNITY_STANDALONE_OSX
    platform = PanBuildTarget.StandaloneOSXIntel;
#elif UNITY_METRO
    platform = PanBuildTarget.Metro;
#endif

            string targetAssetBundleURL = string.Empty;

            if (UsePHPDownloader)
            {
                targetAssetBundleURL = string.Format("{0}downloadAssetBundles.php?platform={1}&abName={2}",
                        LegendaryTeam.Instance.LTUrlAdresses[ClientEnvironmentController.Instance.ClientEnvironment].AssetBundleUrl, platform,
                        string.Format("{0}/{1}/{2}", abDefinition.ABName, abDefinition.Version, abDefinition.ABName));
            }
            else
            {
                targetAssetBundleURL = string.Format("{0}{1}/{2}/{3}/{4}.unity3d",
                        LegendaryTeam.Instance.LTUrlAdresses[ClientEnvironmentController.Instance.ClientEnvironment].AssetBundleUrl, platform, abDefinition.ABName,
                        abDefinition.Version, abDefinition.ABName);
            }

            return targetAssetBundleURL;
        }

        public int GetTotalDownloadSize()
        {

            var totalDownloadSize = 0;
#if !UNITY_WEBPLAYER
            if (_abPackageRequest == null)
            {
                if (_targetABPackage == null)
                {
                    return -1;
                }

                var abPackageTotalFileSize = _targetABPackage.GetTotalFileSize();
                if (abPackageTotalFileSize == -1)
                {
                    return -1;
                }

                totalDownloadSize += abPackageTotalFileSize;
            }
            else
            {
                foreach (var abPackage in ABPackages)
                {
                    if (_abPackageRequest.Contains(abPackage.ABPackageIdentifier))
                    {
                        var abPackageTotalFileSize = abPackage.GetTotalFileSize();
                        if (abPackageTotalFileSize == -1)
                        {
                            return -1;
                        }

                        totalDownloadSize += abPackageTotalFileSize;
                    }
                }
            }
#endif
            return totalDownloadSize;
        }

        public int GetDownloadedFileSize()
        {
            var downloadedFileSize = 0;

#if !UNITY_WEBPLAYER
            if (_abPackageRequest != null)
            {
                foreach (var package in _abPackageRequest)
                {
                    if (DownloadedABPackages.ContainsKey(package))
                    {
                        downloadedFileSize += Mathf.Max(DownloadedABPackages[package].GetTotalFileSize(), 0);
                    }
                }
            }

            downloadedFileSize += Mathf.Max(DownloadManager.GetDownloadedFileSize(), 0);
#endif
            return downloadedFileSize;
        }

        public float GetTotalDownloadProgress()
        {
            var total = (float)GetTotalDownloadSize();
            var downloaded = (float)GetDownloadedFileSize();

            if (total > 0 && downloaded > -1)
            {
                return downloaded / total;
            }
            return -1f;
        }

        public bool IsDownloadingAsset()
        {
            if (DownloadManager.CurrentDownloadRequest == null) return false;
            var alreadyDownloaded = DownloadManager.AlreadyDownloaded(DownloadManager.CurrentDownloadRequest.Uri.OriginalString, DownloadManager.CurrentDownloadRequest.Version);
            return !alreadyDownloaded;
        }

        #region ASSET BUNDLE DOWNLOADING

        /// <summary>
        /// Download specific ASSET BUNDLE from ASSET BUNDLE FOLDER on Web Server. 
        /// THIS DOES NOT LOAD AB!!!!! 
        /// </summary>
        public void DownloadAB(PanABDefinition abDefinition, PanABPackageIdentifiers targetABPackageIdentifier)
        {
            Log.Write(string.Format("AssetBundle: {0} will be downloaded.", abDefinition.ABName), "DownloadAB");

            foreach (var abPackage in ABPackages)
            {
                if (abPackage.ABPackageIdentifier == targetABPackageIdentifier)
                {
                    _targetABPackage = abPackage;
                }
            }

            var downloadRequestList = new List<PanDownloadRequest>
                                        {new PanDownloadRequest(new System.Uri(GetAssetBundleURL(abDefinition)), abDefinition.Version, abDefinition.FileSize, false)};

            DownloadManager.DownloadCompleted += DownloadManager_DownloadCompleted;
            DownloadManager.AllDownloadsAreCompleted += DownloadManager_AllDownloadsForPackageCompleted;
            DownloadManager.DownloadFiles(downloadRequestList);
        }

        public void DownloadABPackage(PanABPackageIdentifiers targetPackageIdentifier, bool isSilentDownload = false)
        {
            Log.Write(string.Format("ABPackage: {0} will be loaded.", targetPackageIdentifier), "DownloadABPackage");

            _targetABPackage = ABPackages.First(p => p.ABPackageIdentifier == targetPackageIdentifier);

            List<PanDownloadRequest> downloadRequestList = new List<PanDownloadRequest>();

            foreach (var abDefinition in _targetABPackage.ABDefinitions)
            {
                downloadRequestList.Add(new PanDownloadRequest(new System.Uri(GetAssetBundleURL(abDefinition)), abDefinition.Version, abDefinition.FileSize, isSilentDownload));
            }

            if (downloadRequestList.Count == 0)
            {
                return;
            }

            Log.Write(string.Format("{0} assetbundles will be downloaded.", downloadRequestList.Count), "DownloadABPackage");

            DownloadManager.DownloadCompleted += DownloadManager_DownloadCompleted;
            DownloadManager.AllDownloadsAreCompleted += DownloadManager_AllDownloadsForPackageCompleted;
            DownloadManager.DownloadFiles(downloadRequestList);
        }

        public void SilentDownloadAB(PanABDefinition abDefinition)
        {
            var abDefinitionList = new List<PanABDefinition>();
            abDefinitionList.Add(abDefinition);
            SilentDownloadABs(abDefinitionList);
        }

        public void SilentDownloadABs(List<PanABDefinition> abDefinitions)
        {
            var downloadRequestList = new List<PanDownloadRequest>();

            foreach (var abDefinition in abDefinitions)
            {
                downloadRequestList.Add(new PanDownloadRequest(new System.Uri(GetAssetBundleURL(abDefinition)), abDefinition.Version, abDefinition.FileSize, true));
            }

            DownloadManager.AllDownloadsAreCompleted += DownloadManager_AllSilentDownloadsCompleted;
            DownloadManager.DownloadFiles(downloadRequestList);
        }

        void DownloadManager_SilentDownloadCompleted(PanDownloadRequest arg1, PanDownloadedFile arg2)
        {
            DownloadManager.DownloadCompleted -= DownloadManager_SilentDownloadCompleted;
            if (SilentDownloadCompleted != null)
            {
                SilentDownloadCompleted();
            }
        }

        private void DownloadManager_AllSilentDownloadsCompleted(Dictionary<PanDownloadRequest, PanDownloadedFile> downloadedFiles)
        {
            DownloadManager.AllDownloadsAreCompleted -= DownloadManager_AllSilentDownloadsCompleted;
            if (SilentDownloadCompleted != null)
            {
                SilentDownloadCompleted();
            }
        }

        public void DownloadMultipleABPackages(List<PanABPackageIdentifiers> packageIdentifiers, bool isSilentDownload = false)
        {
            if (isSilentDownload)
            {
                _isSilentDownloadForMultipleAbPackages = true;
            }
            else
            {
                _isSilentDownloadForMultipleAbPackages = false;
            }

            _abPackageRequest = packageIdentifiers;
            if (DownloadedABPackages == null) DownloadedABPackages = new Dictionary<PanABPackageIdentifiers, PanABPackage>();
            _abPackageQueue = new Queue<PanABPackageIdentifiers>(packageIdentifiers);
            ABPackageDownloaded += PanAssetBundle_MultipleABPackagesDownloaded;

            DownloadABPackage(_abPackageQueue.Dequeue(), isSilentDownload);
        }

        void PanAssetBundle_MultipleABPackagesDownloaded(PanABPackage abPackage)
        {
            if (!DownloadedABPackages.ContainsKey(abPackage.ABPackageIdentifier) && !_isSilentDownloadForMultipleAbPackages)
            {
                DownloadedABPackages.Add(abPackage.ABPackageIdentifier, abPackage);
            }

            if (_abPackageQueue.Count > 0)
            {
                DownloadABPackage(_abPackageQueue.Dequeue(), _isSilentDownloadForMultipleAbPackages);
            }
            else
            {
                ABPackageDownloaded -= PanAssetBundle_MultipleABPackagesDownloaded;
                if (MultipleABPackagesDownloaded != null)
                {
                    MultipleABPackagesDownloaded(_abPackageRequest);
                    _abPackageRequest = null;
                }

            }
        }

        void DownloadManager_DownloadCompleted(PanDownloadRequest downloadRequest, PanDownloadedFile downloadedFile)
        {
            if (downloadedFile == null)
            {
                Log.Warning("Downloaded file is NULL. File: " + downloadRequest, string.Empty);
                return;
            }

            var abDefinition = RegisterABDownload(downloadRequest, downloadedFile);

            Log.Write("Asset bundle is downloaded. AB: " + abDefinition.ABName, string.Empty);

            if (ABDownloaded != null)
            {
                ABDownloaded(abDefinition);
            }
        }

        /// <summary>
        /// Registers the AB download.
        /// </summary>
        /// <param name="downloadRequest">The download request.</param>
        /// <param name="downloadedFile">The downloaded file.</param>
        private PanABDefinition RegisterABDownload(PanDownloadRequest downloadRequest, PanDownloadedFile downloadedFile)
        {
            var abNameParam = downloadRequest.Uri.Query.TrimStart('?').Split('&').FirstOrDefault(p => p.StartsWith("abName="));
            string fileName;
            if (abNameParam != null)
            {
                fileName = Path.GetFileName(System.Uri.UnescapeDataString(abNameParam.Substring("abName=".Length)));
            }
            else
            {
                fileName = Path.GetFileName(downloadRequest.Uri.LocalPath);
                fileName = fileName.Substring(0, fileName.LastIndexOf('.'));
            }

            var abDefinition = new PanABDefinition();
            foreach (var ab in _targetABPackage.ABDefinitions)
            {
                if (ab.ABName.Equals(fileName))
                {
                    abDefinition = ab;
                    break;
                }
            }

            if (!DownloadedABs.ContainsKey(abDefinition))
            {
                DownloadedABs.Add(abDefinition, downloadedFile);
            }

            Log.Write("ABDownload is registered. AB: " + abDefinition.ABName, string.Empty);

            return abDefinition;
        }

        private void DownloadManager_AllDownloadsForPackageCompleted(Dictionary<PanDownloadRequest, PanDownloadedFile> downloadedFiles)
        {
            DownloadManager.AllDownloadsAreCompleted -= DownloadManager_AllDownloadsForPackageCompleted;
            DownloadManager.DownloadCompleted -= DownloadManager_DownloadCompleted;

            Log.Write("All files are received from Download Manager. File count: " + downloadedFiles.Count, string.Empty);

            foreach (var downloadedFile in downloadedFiles)
            {
                if (!DownloadedABs.ContainsValue(downloadedFile.Value))
                {
                    RegisterABDownload(downloadedFile.Key, downloadedFile.Value);
                }
            }

            if (ABPackageDownloaded != null)
            {
                ABPackageDownloaded(_targetABPackage);
            }
        }

        /// <summary>
        /// Loads multiple ab packages at the same time.
        /// </summary>
        /// <param name="abPackageIdentifiers">The ab package identifiers.</param>
        /// <param name="forceToLoad">if set to <c>true</c> [force to load].</param>
        public void LoadMultipleABPackages(List<PanABPackageIdentifiers> abPackageIdentifiers, bool forceToLoad = false)
        {
            foreach (var packageIdentifier in abPackageIdentifiers)
            {
                LoadABPackage(packageIdentifier, forceToLoad);
            }

            if (MultipleABPackagesLoaded != null)
            {
                MultipleABPackagesLoaded();
            }
        }

        /// <summary>
        /// Loads the ab package.
        /// </summary>
        /// <param name="targetPackageIdentifier">The target package identifier.</param>
        /// <param name="forceToLoad">if set to <c>true</c> [force to load].</param>
        public void LoadABPackage(PanABPackageIdentifiers targetPackageIdentifier, bool forceToLoad = false)
        {
            if (LoadedABPackages.Contains(targetPackageIdentifier))
            {
                return;
            }

            PanABPackage targetPackage = new PanABPackage();

            foreach (var packageBundle in ABPackages)
            {
                if (packageBundle.ABPackageIdentifier == targetPackageIdentifier)
                {
                    targetPackage = packageBundle;
                    break;
                }
            }

            if (!forceToLoad)
            {
                if (targetPackage.LoadManually)
                {
                    return;
                }
            }

            foreach (var abDefinition in targetPackage.ABDefinitions)
            {
                LoadAB(abDefinition);
            }

            LoadedABPackages.Add(targetPackageIdentifier);

            FireABPackageLoaded(targetPackage.ABPackageIdentifier);
        }

        /// <summary>
        /// Fires the ab package loaded.
        /// </summary>
        /// <param name="ABPackageIdentifier">The ab package identifier.</param>
        public void FireABPackageLoaded(PanABPackageIdentifiers ABPackageIdentifier)
        {
            if (ABPackageLoaded != null)
            {
                ABPackageLoaded(ABPackageIdentifier);
            }
        }

        /// <summary>
        /// Loads the specific Downloaded AssetBundle.
        /// THIS LOADS AB!!!!
        /// </summary>
        /// <param name="abDefinition">The ab definition.</param>
        public void LoadAB(PanABDefinition abDefinition)
        {
            if (!DownloadedABs.ContainsKey(abDefinition))
            {
                Log.Error("Bundle cannot be found in downloaded files. AB: " + abDefinition.ABName, string.Empty);
                return;
            }

            if (DownloadedABs[abDefinition].FileType == PanFileType.AssetBundle)
            {
                if (((PanDownloadedAssetBundle)DownloadedABs[abDefinition]).AssetBundle == null)
                {
                    Log.Error("Downloaded Asset Bundle is NULL!", string.Empty);
                    if (ABLoaded != null)
                    {
                        ABLoaded(abDefinition);
                    }
                    return;
                }

                var assetBundle = ((PanDownloadedAssetBundle)DownloadedABs[abDefinition]).AssetBundle;
                LoadAssetBundle(abDefinition, assetBundle);
            }
            else
            {
                Log.Error("Downloaded file is NOT typeof ASSETBUNDLE. AB: " + abDefinition.ABName, string.Empty);
            }
        }

        /// <summary>
        /// Loads the asset bundle.
        /// </summary>
        /// <param name="abDefinition">The ab definition.</param>
        /// <param name="assetBundle">The asset bundle.</param>
        private void LoadAssetBundle(PanABDefinition abDefinition, AssetBundle assetBundle)
        {
            if (assetBundle == null)
            {
                Log.Error("AssetBundle is NULL. AB: " + abDefinition.ABName, string.Empty);
                return;
            }

            Log.Write("AssetBundle is loading. AB: " + abDefinition.ABName, string.Empty);

            var allAssets = assetBundle.LoadAllAssets();

            if (allAssets == null)
            {
                Log.Error("AssetBundle is EMPTY. AB: " + abDefinition.ABName, string.Empty);
                return;
            }

            foreach (var assetDefinition in abDefinition.AssetDefinitions)
            {
                foreach (var asset in allAssets)
                {
                    if (asset.name == assetDefinition.AssetName)
                    {
                        LoadAsset(assetDefinition, asset);
                        break;
                    }
                }
            }

            if (ABLoaded != null)
            {
                ABLoaded(abDefinition);
            }

            assetBundle.Unload(false);
        }

        /// <summary>
        /// Loads the asset.
        /// </summary>
        /// <param name="assetDefinition">The asset definition.</param>
        /// <param name="asset">The asset.</param>
        private void LoadAsset(PanAssetDefinition assetDefinition, UnityEngine.Object asset)
        {
            if (IsEditorMode) return;

            if (asset == null)
            {
                Log.Error("Asset is NULL. Asset: " + assetDefinition.AssetName, string.Empty);
                return;
            }

            Log.Write("Asset is loading. Asset: " + assetDefinition.AssetName + " > Type: " + assetDefinition.AssetType, string.Empty);

            switch (assetDefinition.AssetType)
            {
                case PanAssetTypes.NGUIAtlas:
                    var atlasTexture = (Texture2D)asset;
                    assetDefinition.TargetMaterialForNGUIAtlas.SetTexture("_MainTex", atlasTexture);
                    break;

                case PanAssetTypes.Texture:
                    var texture = (Texture2D)asset;
                    if (!DownloadedTextures.ContainsKey(assetDefinition.AssetName))
                    {
                        DownloadedTextures.Add(assetDefinition.AssetName, texture);
                    }
                    break;

                case PanAssetTypes.Audio:
                    var audio = (AudioClip)asset;
                    if (!DownloadedAudioClips.ContainsKey(assetDefinition.AssetName))
                    {
                        DownloadedAudioClips.Add(assetDefinition.AssetName, audio);
                    }
                    break;
            }
        }

        #endregion

        #region ASSET BUNDLE UNLOADING

        public void UnloadABPackage(PanABPackageIdentifiers targetPackageIdentifier)
        {
            if (!LoadedABPackages.Contains(targetPackageIdentifier))
            {
                return;
            }

            Log.Write("UnloadAbPackage: " + targetPackageIdentifier, string.Empty);

            var targetPackage = new PanABPackage();

            foreach (var packageBundle in ABPackages)
            {
                if (packageBundle.ABPackageIdentifier == targetPackageIdentifier)
                {
                    targetPackage = packageBundle;
                    break;
                }
            }

            foreach (var abDefinition in targetPackage.ABDefinitions)
            {
                UnloadAB(abDefinition);
            }

            LoadedABPackages.Remove(targetPackageIdentifier);
        }

        public void UnloadAB(PanABDefinition abDefinition)
        {
            Log.Write("UnloadAb: " + abDefinition.ABName, string.Empty);

            if (!DownloadedABs.ContainsKey(abDefinition))
            {
                Log.Error("Bundle cannot be found in downloaded files. AB: " + abDefinition.ABName, string.Empty);
                return;
            }
            else
            {
                if (DownloadedABs[abDefinition].FileType == PanFileType.AssetBundle)
                {
                    UnloadAssetBundle(abDefinition);
                }
                else
                {
                    Log.Error("Downloaded file is NOT typeof ASSETBUNDLE. AB: " + abDefinition.ABName, string.Empty);
                }
                
                //AB destroy
                if (((PanDownloadedAssetBundle)DownloadedABs[abDefinition]).AssetBundle != null)
                {
                    Debug.LogError(((PanDownloadedAssetBundle)DownloadedABs[abDefinition]).AssetBundle);
                    ((PanDownloadedAssetBundle)DownloadedABs[abDefinition]).AssetBundle.Unload(true);
                }

                DownloadedABs.Remove(abDefinition);
            }
        }

        public void UnloadAssetBundle(PanABDefinition abDefinition)
        {
            Log.Write("UnloadAssetBundle: " + abDefinition.ABName, string.Empty);

            foreach (PanAssetDefinition assetDefinition in abDefinition.AssetDefinitions)
            {
                UnloadAssetDefinition(assetDefinition);
            }
        }

        public void UnloadAssetDefinition(PanAssetDefinition assetDefinition)
        {
            Log.Write("Asset is unloading. Asset: " + assetDefinition.AssetName + " > Type: " + assetDefinition.AssetType, string.Empty);

            switch (assetDefinition.AssetType)
            {
                case PanAssetTypes.NGUIAtlas:
                    Resources.UnloadAsset(assetDefinition.TargetMaterialForNGUIAtlas.mainTexture);
                    assetDefinition.TargetMaterialForNGUIAtlas.mainTexture = null;
                    assetDefinition.TargetMaterialForNGUIAtlas.SetTexture("_MainTex", new Texture());
                    break;
                case PanAssetTypes.Texture:
                    if (DownloadedTextures.ContainsKey(assetDefinition.AssetName))
                    {
                        Resources.UnloadAsset(DownloadedTextures[assetDefinition.AssetName]);
                    }
                    DownloadedTextures.Remove(assetDefinition.AssetName);
                    break;
                case PanAssetTypes.Audio:
                    if (DownloadedAudioClips.ContainsKey(assetDefinition.AssetName))
                    {
                        Resources.UnloadAsset(DownloadedAudioClips[assetDefinition.AssetName]);
                    }
                    DownloadedAudioClips.Remove(assetDefinition.AssetName);
                    break;
            }
        }

        #endregion

        #region VERSIONING

        public void LoadVersioningData(Dictionary<string, PanABDefinition> versioningDictionary)
        {
            foreach (var packageBundle in ABPackages)
            {
                foreach (var ABDefinition in packageBundle.ABDefinitions)
                {
                    if (versioningDictionary.ContainsKey(ABDefinition.ABName))
                    {
                        ABDefinition.Version = versioningDictionary[ABDefinition.ABName].Version;
                        ABDefinition.FileSize = versioningDictionary[ABDefinition.ABName].FileSize;
                    }
                    else
                    {
                        ABDefinition.Version = 1;
                        ABDefinition.FileSize = -1;
                        Debug.LogWarning("Version data for " + ABDefinition.ABName + " could not be found in imported file. Default value 1 is set!");
                    }
                }
            }
        }

        #endregion
    }
}
