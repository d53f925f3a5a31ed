/*
 * Shows a user's profile picture on a UITexture and falls back to a hero head sprite. PlaceAvatar
 * uses a cached texture when one exists. Otherwise it shows the sprite at once and starts
 * DownloadProfilePicture, whose callback caches the image through CacheAvatar and calls
 * PlaceAvatar again, which then hits the cache. Requests for the same id queue their callbacks in
 * _avatarsWillBeDownloaded, and HandleComplation runs them all together. _isLocked lets only one
 * download coroutine fetch at a time while the others wait frame by frame.
 */
using System.Collections;
using System.Collections.Generic;
using Facebook.MiniJSON;
using Assets.Dranolio.PanLog;
using LegendaryLibrary.Models.General.CharacterData;
using UnityEngine;

public class AvatarController : MonoBehaviour
{
    /// <summary>
    /// Eviction starts only when the queue already holds more than this many ids, so with 10 the
    /// queue settles at 11 entries.
    /// </summary>
    public int AvatarCacheCount = 10;
    public int AvatarWidth = 70;

    /// <summary>
    /// Every cached texture, including the ones kept outside the eviction queue.
    /// </summary>
    private Dictionary<string, Texture2D> _cachedAvatars;
    /// <summary>
    /// Evictable ids in insertion order; the oldest one is destroyed first.
    /// </summary>
    private Queue<string> _avatarCacheQueue;
    /// <summary>
    /// Callbacks waiting on each id, which HandleComplation runs and then removes together.
    /// </summary>
    private Dictionary<string, Queue<System.Action<Texture2D>>> _avatarsWillBeDownloaded;

    private PanLog _log = new PanLog("AvatarController", DebugLevels.Error);
    private LegendaryTeam _lt;
    private bool _isLocked;

    private void Awake()
    {
        _lt = LegendaryTeam.Instance;
        _cachedAvatars = new Dictionary<string, Texture2D>();
        _avatarCacheQueue = new Queue<string>();
        _avatarsWillBeDownloaded = new Dictionary<string, Queue<System.Action<Texture2D>>>();
    }

    /// <summary>
    /// A repeated id is ignored, so the first texture stored for it stays. The signed-in user's own
    /// avatar and forced entries go straight into the dictionary without joining the queue, so they
    /// are never evicted.
    /// </summary>
    private void CacheAvatar(string facebookUserId, Texture2D avatarTexture, bool forceToCache = false)
    {
        if (_cachedAvatars.ContainsKey(facebookUserId))
        {
            return;
        }

        if (_lt.UserData != null && facebookUserId == _lt.UserData.PlatformUserID || forceToCache)
        {
            _cachedAvatars.Add(facebookUserId, avatarTexture);
            return;
        }

        // Example with AvatarCacheCount 10: additions 1 to 11 just enqueue. On the 12th, the count
        // of 11 exceeds 10, so the oldest id is dequeued and its texture destroyed, and the new id
        // brings the count back to 11.
        if (_avatarCacheQueue.Count > AvatarCacheCount)
        {
            var queueItem = _avatarCacheQueue.Dequeue();
            if (_cachedAvatars.ContainsKey(queueItem))
            {
                Destroy(_cachedAvatars[queueItem]);
                _cachedAvatars.Remove(queueItem);
            }
        }
        _cachedAvatars.Add(facebookUserId, avatarTexture);
        _avatarCacheQueue.Enqueue(facebookUserId);
    }

    public void PlaceAvatar(string userFacebookId, UITexture avatarTexture, CharacterTypes highestLevelHero = CharacterTypes.Vice, UISprite avatarSprite = null, bool forceToCache = false)
    {
        // Nothing is placed until user data has loaded.
        if (_lt.UserData == null)
        {
            return;
        }

        var useDefaultImage = true;
        if (!string.IsNullOrEmpty(userFacebookId))
        {
            // Cache hit: show the texture and hide the fallback sprite.
            if (_cachedAvatars.ContainsKey(userFacebookId))
            {
                if (avatarTexture != null)
                {
                    avatarTexture.mainTexture = _cachedAvatars[userFacebookId];
                    avatarTexture.enabled = true;
                }

                if (avatarSprite != null)
                {
                    avatarSprite.enabled = false;
                }
                return;
            }

            // The download finishes later, so this call falls through and shows the hero sprite as
            // a placeholder in the meantime.
            StartCoroutine(DownloadProfilePicture(userFacebookId, (downloadedTexture) =>
            {
                if (downloadedTexture != null)
                {
                    // Writes one white pixel at (AvatarWidth, AvatarWidth), and Apply pushes the
                    // change to the texture used for drawing.
                    downloadedTexture.SetPixel(AvatarWidth, AvatarWidth, Color.white);
                    downloadedTexture.Apply();
                    CacheAvatar(userFacebookId, downloadedTexture, forceToCache);
                    // This second call finds the id in the cache and swaps the sprite for the
                    // texture.
                    PlaceAvatar(userFacebookId, avatarTexture, highestLevelHero, avatarSprite);
                }
                else
                {
                    if (avatarSprite != null)
                    {
                        useDefaultImage = true;
                    }
                }
            }));
        }
        if (useDefaultImage && avatarSprite != null)
        {
            if (avatarTexture != null)
            {
                avatarTexture.enabled = false;
            }
            avatarSprite.enabled = true;
            avatarSprite.spriteName = GetHeroSprite(highestLevelHero);
         
        }
        else
        {
            Debug.Log("Use Default Image Is False");
        }
    }

    /// <summary>
    /// Example: Vice gives "head-vice". A value not defined in the enum is turned into a number by
    /// ToString, fails IsDefined and falls back to Vice.
    /// </summary>
    static string GetHeroSprite(CharacterTypes characterType)
    {
        if (!System.Enum.IsDefined(typeof(CharacterTypes),characterType.ToString()))
        {
            characterType = CharacterTypes.Vice;
        }

        return ("head-" + characterType).ToLower();
    }

    private IEnumerator DownloadProfilePicture(string facebookUserId, System.Action<Texture2D> complationHandler)
    {
        // A second request for an id that is already pending adds its callback to that id's queue,
        // so one fetch answers both.
        if (_avatarsWillBeDownloaded.ContainsKey(facebookUserId))
        {
            _avatarsWillBeDownloaded[facebookUserId].Enqueue(complationHandler);
        }
        else
        {
            var queue = new Queue<System.Action<Texture2D>>();
            queue.Enqueue(complationHandler);
            _avatarsWillBeDownloaded.Add(facebookUserId, queue);
        }
        // Only one coroutine fetches at a time; the others poll once per frame.
        while (_isLocked)
        {
            yield return null;
        }

        // A download that finished during the wait may already have cached this id.
        if (_cachedAvatars.ContainsKey(facebookUserId))
        {
            HandleComplation(facebookUserId, _cachedAvatars[facebookUserId]);
        }
        else
        {
            _isLocked = true;

            // The first request asks the Graph API for JSON whose data.url points to the picture.
            // A missing or malformed field reports null to the callbacks.
            var graphApiUrl = "https://graph.facebook.com/" + facebookUserId + "/picture?g&width=80&height=80&redirect=false";
            var www = new WWW(graphApiUrl);
            yield return www;

            var dict = Json.Deserialize(www.text) as Dictionary<string, object>;

            if (dict == null || !dict.ContainsKey("data"))
                HandleComplation(facebookUserId, null);
            else
            {
                var dataDict = dict["data"] as Dictionary<string, object>;
                if (dataDict == null || !dataDict.ContainsKey("url"))
                {
                    HandleComplation(facebookUserId, null);
                }
                else
                {
                    // The second request fetches the image itself from that url.
                    www = new WWW((string)dataDict["url"]);
                    yield return www;

                    HandleComplation(facebookUserId, www.texture);
                }
            }
            // Cleared after the callbacks run, so the next waiting coroutine can proceed.
            _isLocked = false;
            www.Dispose();
        }
    }

    /// <summary>
    /// Runs every callback queued for the id with the same texture, or with null on failure, and
    /// then drops the queue. If there is no queue it does nothing.
    /// </summary>
    private void HandleComplation(string facebookUserId, Texture2D downloadedTexture)
    {
        if (!_avatarsWillBeDownloaded.ContainsKey(facebookUserId))
        {
            return;
        }
        foreach (var complationHandler in _avatarsWillBeDownloaded[facebookUserId])
        {
            complationHandler.Invoke(downloadedTexture);
        }
        _avatarsWillBeDownloaded.Remove(facebookUserId);
    }
}
