/*
 * Downloads a batch of requests one at a time through Unity's WWW cache, retries downloads that
 * stall or fail, and reports results by events. DownloadFiles drops the previous batch, starts the
 * DownloadAndCache coroutine and queues the requests. DownloadAndCache takes the queue head, waits
 * for it, dequeues it on success and restarts itself for the next one. Meanwhile ControlLoop
 * checks once per frame until the queue is empty, then RespondDownloadRequest raises
 * AllDownloadsAreCompleted. _isLocked marks a download in progress, and results are gathered
 * through HandleDownloadCompletion while it is subscribed to DownloadCompleted.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Assets.Dranolio.PanLog;
using UnityEngine;

namespace Assets.Dranolio.PanDownloadManager
{
    public class PanDownloadManager : MonoBehaviour
    {
        #region Variables

        public PanLog.PanLog Log = new PanLog.PanLog("PanDownloadManager", DebugLevels.Error);

        public event Action<PanDownloadRequest, PanDownloadedFile> DownloadCompleted;
        public event Action<Dictionary<PanDownloadRequest, PanDownloadedFile>> AllDownloadsAreCompleted;
        public event Action ConnectionLost;

        /// <summary>
        /// Requests that are waiting or in progress; the head stays queued until its download
        /// succeeds.
        /// </summary>
        private Queue<PanDownloadRequest> _downloadQueue;
        /// <summary>
        /// Results of the current batch keyed by request. Null results, including all silenced
        /// ones, are never added.
        /// </summary>
        private Dictionary<PanDownloadRequest, PanDownloadedFile> _downloadedFiles;

        /// <summary>
        /// Set while DownloadAndCache owns a download. DownloadFiles refuses new batches while it
        /// is set, and new DownloadAndCache runs wait for it to clear.
        /// </summary>
        private bool _isLocked;

        public PanDownloadRequest CurrentDownloadRequest;
        /// <summary>
        /// The WWW progress of the current request, from 0 to 1.
        /// </summary>
        public float CurrentProgress;

        /// <summary>
        /// Start of the current 7-second stall window; it is reset after each check and at the
        /// start of each attempt.
        /// </summary>
        private DateTime _downloadStartedOn;
        /// <summary>
        /// -1 means no baseline progress sample has been taken yet for this request.
        /// </summary>
        private float _lastProgress;
        private bool _isTimeOut;
        /// <summary>
        /// When true, the next DownloadAndCache run keeps CurrentDownloadRequest and its counters
        /// instead of taking a fresh head from the queue.
        /// </summary>
        private bool _willRetry;

        /// <summary>
        /// Counts retries of the current request. When a download fails while this is 2,
        /// ConnectionLost is raised instead of retrying.
        /// </summary>
        private int _tryCount;

        /// <summary>
        /// One-entry cache used by AlreadyDownloaded.
        /// </summary>
        private string _previousUrl = string.Empty;
        private bool _previousCachingState;

        #endregion

        #region Business Logic

        #region Unity Specific

        #region Life Cycle

        private void Awake()
        {
            _downloadQueue = new Queue<PanDownloadRequest>();
            _downloadedFiles = new Dictionary<PanDownloadRequest, PanDownloadedFile>();
            Log.Write(string.Empty, "Awake");
        }
        private void Start()
        {
        }
        private void OnDestroy()
        {
            // Stopping by name only affects coroutines started with the string overload, which
            // this class uses throughout.
            StopCoroutine("DownloadAndCache");
        }

        #endregion

        #endregion

        #region Getter

        /// <summary>
        /// Sums the sizes of queued and finished requests; the queue head is the request in
        /// progress. Returns -1 if any of them has an unknown size (FileSize -1).
        /// </summary>
        public int GetTotalDownloadSize()
        {
            if (_downloadQueue == null) return -1;

            var total = 0;
            foreach (var pdr in _downloadQueue)
            {
                if (pdr.FileSize == -1) return -1;
                Debug.LogError(total);
                total += pdr.FileSize;
            }
            // Finished files leave the queue, so they are counted here to match the downloaded size.
            if (_downloadedFiles != null)
            {
                foreach (var kvp in _downloadedFiles)
                {
                    if (kvp.Key.FileSize == -1) return -1;
                    total += kvp.Key.FileSize;
                }
            }

            return total;
        }

        public int GetDownloadedFileSize()
        {
            if (_downloadedFiles == null) return -1;

            var total = 0;
            foreach (var kvp in _downloadedFiles)
            {
                if (kvp.Key.FileSize == -1) return -1;

                total += kvp.Key.FileSize;
            }
            // The file in progress adds its size scaled by progress; for example, 1000 bytes at
            // 0.4 adds 400.
            if (CurrentDownloadRequest != null)
                total += Mathf.RoundToInt(CurrentDownloadRequest.FileSize * CurrentProgress);
            return total;
        }

        public float GetTotalDownloadProgress()
        {
            var total = GetTotalDownloadSize();
            var downloaded = GetDownloadedFileSize();
            // An unknown or zero total gives -1. Example: a total of 2000 with 500 downloaded
            // returns 0.25.
            if (total > 0 && downloaded >= -1)
            {
                return downloaded / (float)total;
            }
            return -1;
        }

        #endregion

        public void ControlCachedFiles()
        {

        }

        #region Public Methods

        public bool DownloadFiles(List<PanDownloadRequest> requestedFiles)
        {
            Log.Write(string.Format("{0} files will be downloaded", requestedFiles.Count), string.Empty);

            if (_isLocked)
            {
                Debug.LogWarning("[LOCKED]");
                Log.Warning("Download system is LOCKED!", "DownloadFiles");

                return false;
            }

            // The previous batch's queue and results are discarded, so the dictionary last passed
            // to AllDownloadsAreCompleted is emptied here too.
            _downloadQueue.Clear();
            _downloadQueue.TrimExcess();

            _downloadedFiles.Clear();

            // StartCoroutine runs the coroutine up to its first yield at once. If the cache is
            // ready, it takes the lock and then polls every 0.1 s for the requests queued below.
            StartCoroutine("DownloadAndCache");

            var areFilesAlreadyDownloaded = true;

            foreach (var file in requestedFiles)
            {
                DownloadFile(file);
                areFilesAlreadyDownloaded = false;
            }

            // Stays true only for an empty list, in which case the completion event fires at once
            // with an empty dictionary.
            if (areFilesAlreadyDownloaded)
            {
                Log.Write("All files are already downloaded. No need to download anything.", string.Empty);
                RespondDownloadRequest();
                return true;
            }
            // Subscribed for this batch only; RespondDownloadRequest unsubscribes it.
            DownloadCompleted += HandleDownloadCompletion;
            StartCoroutine("ControlLoop");


            return true;
        }

        /// <summary>
        /// Each pass waits one frame and then starts a fresh ControlLoop instead of looping. The
        /// queue only empties when the last download is dequeued on success.
        /// </summary>
        private IEnumerator ControlLoop()
        {
            if (_downloadQueue.Count > 0)
            {
                yield return null;
                StartCoroutine("ControlLoop");
            }
            else
            {
                RespondDownloadRequest();
            }
        }

        private void RespondDownloadRequest()
        {
            // Unsubscribing, unlocking and stopping both coroutines leave the manager ready for
            // the next DownloadFiles call.
            DownloadCompleted -= HandleDownloadCompletion;
            _isLocked = false;
            StopCoroutine("ControlLoop");
            StopCoroutine("DownloadAndCache");

            Log.Write("Response is sent. Downloaded File Count: " + _downloadedFiles.Count, string.Empty);
            if (AllDownloadsAreCompleted != null)
                AllDownloadsAreCompleted(_downloadedFiles);
        }

        private void DownloadFile(PanDownloadRequest downloadRequest)
        {
            // PanDownloadRequest does not override Equals, so only the same instance counts as a
            // duplicate; two requests for one URL are both queued.
            if (_downloadQueue.Contains(downloadRequest))
            {
                Log.Write(string.Format("File is already in queue: {0}", downloadRequest.Uri.LocalPath), "DownloadFile");
                return;
            }
            _downloadQueue.Enqueue(downloadRequest);
            Log.Write(string.Format("File is added to queue: {0}", downloadRequest.Uri.LocalPath), "DownloadFile");
        }


        #endregion Public Methods

        #region Private Methods

        private IEnumerator DownloadAndCache()
        {
            // Waits for the cache to be ready and for any other run to release the lock, so only
            // one download proceeds at a time.
            while (!Caching.ready || _isLocked)
            {
                yield return null;
            }

            _isLocked = true;

            while (_downloadQueue.Count == 0)
            {
                Log.Write("Download Queue is EMPTY", "DownloadAndCache");
                yield return new WaitForSeconds(0.1f);
            }

            if (_downloadQueue.Count > 0)
            {
                // On a retry, the current request and its try count are kept instead of being
                // reset.
                if (!_willRetry)
                {
                    CurrentDownloadRequest = null;
                    CurrentDownloadRequest = _downloadQueue.Peek();
                    CurrentProgress = 0;
                    _tryCount = 0;
                    _lastProgress = -1;
                    _isTimeOut = false;
                    _downloadStartedOn = DateTime.Now;
                }

                Log.Write(string.Format("Downloading File: {0} - {1}", CurrentDownloadRequest, CurrentDownloadRequest.Uri.OriginalString), "DownloadAndCache");

                // Returns the cached copy for this URL and version when one exists; otherwise it
                // downloads the file and caches it.
                using (var www = WWW.LoadFromCacheOrDownload(CurrentDownloadRequest.Uri.OriginalString, CurrentDownloadRequest.Version))
                {
                    _downloadStartedOn = DateTime.Now;

                    while (!www.isDone)
                    {
                        var timePassed = DateTime.Now.Subtract(_downloadStartedOn);
                        CurrentProgress = www.progress;

                        // Every 7 seconds progress is compared to the last sample; under 0.02 of
                        // gain counts as a stall. The first sample only records a
                        // baseline.
                        if (timePassed.TotalSeconds > 7)
                        {
                            if (_lastProgress < 0)
                            {
                                _lastProgress = CurrentProgress;
                            }
                            else
                            {
                                if (CurrentProgress - _lastProgress < 0.02f)
                                {
                                    Log.Warning("TimeOut", string.Empty);
                                    _isTimeOut = true;
                                    break;
                                }
                                else
                                {
                                    Log.Write("Check for timeout ->  + Current: " + CurrentProgress + " --- Last: " + _lastProgress + " --- Diff: " + (CurrentProgress - _lastProgress), string.Empty);
                                    _lastProgress = CurrentProgress;
                                }
                            }
                            _downloadStartedOn = DateTime.Now;
                        }
                        yield return new WaitForSeconds(0.1f);
                    }
                    if (!_isTimeOut)
                    {
                        // Skipped after a stall, since that download is abandoned.
                        yield return www;
                    }

                    // Counts as a failure on a stall, or on an error for a URL and version that is
                    // not cached. An error for a cached version is treated as success.
                    if (_isTimeOut || (!AlreadyDownloaded(CurrentDownloadRequest.Uri.OriginalString, CurrentDownloadRequest.Version) && !string.IsNullOrEmpty(www.error)))
                    {
                        // The lock is released so the restarted coroutine gets past its wait loop.
                        _isLocked = false;
                        _willRetry = false;
                        // Example: the first failure raises _tryCount from 0 to 1 and retries, and
                        // the second raises it to 2 and retries. If the third attempt fails,
                        // ConnectionLost is raised and the coroutine stops, after three attempts
                        // in all.
                        if (_tryCount == 2)
                        {
                            if (ConnectionLost != null)
                                ConnectionLost();
                            yield break;
                        }
                        _tryCount++;
                        _willRetry = true;
                        StartCoroutine("DownloadAndCache");
                        yield break;
                    }

                    _willRetry = false;
                    PanDownloadedFile downloadedFile = null;
                    // Silenced requests are cached but not turned into a result object.
                    if (!CurrentDownloadRequest.IsSilenced)
                    {
                        downloadedFile = GetDownloadedFile(www);
                    }

                    Log.Write(string.Format("Download Completed. File: {0}", CurrentDownloadRequest.Uri), "DownloadAndCache");

                    // Dequeuing only after success keeps a failed request at the head for its
                    // retry.
                    _downloadQueue.Dequeue();
                    _isLocked = false;
                    if (CurrentDownloadRequest.IsSilenced == false)
                    {
                        if (DownloadCompleted != null) DownloadCompleted(CurrentDownloadRequest, downloadedFile);
                    }
                    else
                    {
                        if (DownloadCompleted != null) DownloadCompleted(CurrentDownloadRequest, null);
                    }
                    // Starts the next file. This run then ends after one fixed update.
                    StartCoroutine("DownloadAndCache");
                }
            }

            yield return new WaitForFixedUpdate();
        }

        /// <summary>
        /// Resumes the current request with its state kept, for example after ConnectionLost.
        /// </summary>
        public void ContinueDownloadAndCache()
        {
            _willRetry = true;
            _isLocked = false;
            StartCoroutine("DownloadAndCache");
        }

        /// <summary>
        /// Only the most recent URL is remembered, so a second call with the same URL returns the
        /// stored answer even when the version differs.
        /// </summary>
        public bool AlreadyDownloaded(string url, int version)
        {
            if (_previousUrl == url)
            {
                return _previousCachingState;
            }
            else
            {
                _previousUrl = url;
                _previousCachingState = Caching.IsVersionCached(url, version);
                return _previousCachingState; ;
            }
        }

        private void HandleDownloadCompletion(PanDownloadRequest downloadRequest, PanDownloadedFile downloadedFile)
        {
            Log.Write(string.Format("[PanDownloadManager] File downloaded: {0}", downloadRequest.Uri.LocalPath), "HandleDownloadCompletion");
            if (downloadedFile == null)
            {
                Log.Warning("Downloaded file is NULL. File: " + downloadRequest.Uri.LocalPath, string.Empty);
                return;
            }

            // A request reported twice keeps its first result.
            if (!_downloadedFiles.ContainsKey(downloadRequest))
                _downloadedFiles.Add(downloadRequest, downloadedFile);
        }

        /// <summary>
        /// Returns null when WWW reported an error. Otherwise it wraps the first content present,
        /// in the order asset bundle, bytes, text, audio clip, texture.
        /// </summary>
        private PanDownloadedFile GetDownloadedFile(WWW www)
        {
            PanDownloadedFile downloadedFile = null;

            if (!string.IsNullOrEmpty(www.error))
            {
                Debug.LogError("----->" + www.error);
                return null;
            }
            if (www.assetBundle != null)
            {
                downloadedFile = new PanDownloadedAssetBundle(www.assetBundle);
            }
            else if (www.bytes != null)
            {
                downloadedFile = new PanDownloadedBytes(www.bytes);
            }
            else if (!string.IsNullOrEmpty(www.text))
            {
                downloadedFile = new PanDownloadedText(www.text);
            }
            else if (www.audioClip != null)
            {
                downloadedFile = new PanDownloadedAudioClip(www.audioClip);
            }
            else if (www.texture != null)
            {
                downloadedFile = new PanDownloadedTexture2D(www.texture);
            }
            else
            {
                Log.Error("UNKNOWN_FILE_TYPE", string.Empty);
            }
            return downloadedFile;
        }

        #endregion
        #endregion
    }
}
