/*
 * Shows, at one map waypoint, the friends whose progress sits on that map at the selected
 * difficulty. InitializeVariables filters the social controller's game-friend progress into
 * _mapFacebookFriendsInfo. It then spawns, refreshes or recycles a pooled MapFriendsScript stack,
 * and styles the profile slot: red with the player's own avatar on the map to play next, white
 * with the first friend's avatar otherwise. It runs on enable if progress is already loaded, or
 * else after a successful GetFriendsMapProgressCompleted. Clicks on the profile frame open a
 * window or fan out the stack, and TakeThisFront layers this waypoint above its neighbours.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using Assets.Dranolio.PanObjectPool;
using Assets.Scripts.GUI.Window;
using LegendaryLibrary.Models.Documents.Guild;
using LegendaryLibrary.Models.General;
using LegendaryLibrary.Models.General.SocialData;
using LegendaryLibrary.Models.General.MapData;
using LegendaryLibrary.Models.General.CharacterData;

public class MapFacebookFriends : MonoBehaviour
{
    public UITexture ProfilePicture;

    public UISprite MaxLevelHeroSprite;

    public UISprite ProfilePictureOutsideSprite;

    public UISprite ProfilePictureArrowSprite;

    /// <summary>
    /// Map id of this waypoint. It is compared with each friend's MapID and with MaxAchievedMapId +
    /// 1, and also used as the position in ClickableWaypoints.
    /// </summary>
    public int Index;

    public Transform FacebookSlot;

    public UILabel NameLabel;

    public UILabel CountLabel;

    public MapFriendsScript MapFriendsScript;

    [HideInInspector]
    public UISprite MultipleProfilesOutsideSprite;

    [HideInInspector]
    public UISprite MultipleProfilesShieldSprite;

    [HideInInspector]
    public UILabel MultipleProfilesAmountLabel;

    [HideInInspector]
    public UIAtlas TempAtlas;

    public UIPanel MapFacebookFriendsPanel;

    /// <summary>
    /// Friends shown at this waypoint, rebuilt from empty on every InitializeVariables call.
    /// </summary>
    public Dictionary<string, PlayerMapProgress> _mapFacebookFriendsInfo = new Dictionary<string, PlayerMapProgress>();

    private int _count;

    /// <summary>
    /// Platform id of the friend avatar last placed. Clearing it on enable makes the avatar load
    /// again the next time friends are shown.
    /// </summary>
    private string _userId;

    private LegendaryTeam _lt;

    private SocialController _socialControl;

    /// <summary>
    /// The pooled stack spawned under ProfilePicture; null means none is shown, which decides
    /// between spawning and reusing.
    /// </summary>
    private Transform _mapFriendsTransform;

    private MapFriendsScript _nextMapFriends;

    private MapFriendsScript _previousMapFriends;

    private bool isPlatformFacebok;

    void Awake()
    {
        _lt = LegendaryTeam.Instance;
        _userId = "";
        _socialControl = _lt.SocialControl;
    }

    void OnEnable()
    {
        _userId = "";
        // Outside the _016ViewModifierText tutorial step, the frame collider is enabled 0.1
        // seconds later rather than at once.
        if (_lt.CurrentTutorialStep != TutorialSteps._016ViewModifierText)
        {
            _lt.DoAfterGivenTime(0.1f, delegate
            {
                ProfilePictureOutsideSprite.GetComponent<BoxCollider>().enabled = true;
            });
        }
        // OnDisable removes this handler in both cases; removing a handler that was never added
        // does nothing.
        if (!_socialControl.AlreadyGetMapProgress)
        {
            _lt.Game.GetFriendsMapProgressCompleted += Game_GetFriendsMapProgressCompleted;
        }
        else
        {
            InitializeVariables();
        }

        // OnDisable unsubscribes with a new delegate for the same method and target, which matches
        // this one.
        UIEventListener.Get(ProfilePictureOutsideSprite.gameObject).onClick += new UIEventListener.VoidDelegate(FacebookFriendButtonClicked);
    }

    void OnDisable()
    {
        _lt.Game.GetFriendsMapProgressCompleted -= Game_GetFriendsMapProgressCompleted;
        UIEventListener.Get(ProfilePictureOutsideSprite.gameObject).onClick -= new UIEventListener.VoidDelegate(FacebookFriendButtonClicked);
    }

    void Game_GetFriendsMapProgressCompleted(bool isSuccessful)
    {
        if (!isSuccessful) return;
        InitializeVariables();
    }

    public void InitializeVariables()
    {
        FacebookSlot.gameObject.SetActive(false);
        isPlatformFacebok = _lt.PlatformType == PlatformTypes.MobileFacebook;
        var isGuild = (LegendaryTeam.Instance.GuildController.GuildProfile != null);
        _mapFacebookFriendsInfo.Clear();

        // Without a guild, a friend must appear in FacebookFriendsPlayerProgresses by
        // PlatformUserID. Without a guild and off the Facebook platform, the friend's UserID must
        // also equal the player's own.
        foreach (var friend in _socialControl.GameFriendsPlayerProgresses)
        {
            if (!isGuild)
            {
                if (!LegendaryTeam.Instance.SocialControl.FacebookFriendsPlayerProgresses.ContainsKey(friend.Value.PlatformUserID))
                {
                    continue;
                }
            }

            if (!isGuild && !isPlatformFacebok)
            {
                if (friend.Value.UserID != LegendaryTeam.Instance.UserData.UserId)
                    continue;
            }

            // A friend is kept only if they are on this map, at the selected difficulty, and are
            // not the player, checked both by key against FacebookUserID and by UserID.
            if (friend.Value.MapID == Index && friend.Value.MaxAchievedDifficulty == _lt.MapController.SelectedStageDifficulty && friend.Key != _socialControl.FacebookUserID && friend.Value.UserID != _lt.UserData.UserId)
            {
                // Off Facebook, a guild requires membership, and an entry is skipped when the
                // dictionary already holds a key equal to its UserID.
                if (!isPlatformFacebok)
                {
                    if (LegendaryTeam.Instance.GuildController.GuildProfile != null &&
                        LegendaryTeam.Instance.GuildController.GuildProfile.Members.Find(m => m.ProfileSummary.UserID == friend.Value.UserID) == null)
                        continue;

                    if (_mapFacebookFriendsInfo.ContainsKey(friend.Value.UserID))
                        continue;

                    _mapFacebookFriendsInfo.Add(friend.Key, friend.Value);
                }
                else
                {
                    _mapFacebookFriendsInfo.Add(friend.Key, friend.Value);
                }

            }
        }


        // A stack is spawned only when none exists and either several friends qualify, or exactly
        // one does and this is the next map. Example: MaxAchievedMapId 7, Index 8 and matching
        // modes spawn a stack for one friend. Another case also counts: MaxAchievedMapId 25, not
        // HardMode, Index 1.
        if ((_mapFacebookFriendsInfo.Count > 1 && _mapFriendsTransform == null) ||
            (_mapFacebookFriendsInfo.Count == 1 && _mapFriendsTransform == null &&
            ((_lt.UserData.MaxAchievedMapId == 25 &&
            _lt.UserData.MaxAchievedMapMode != MapModes.HardMode && Index == 1)
            || (_lt.UserData.MaxAchievedMapId + 1 == Index &&
            _lt.UserData.MaxAchievedMapMode == _lt.MapController.SelectedStageDifficulty))))
        {
            _mapFriendsTransform = _lt.MapController.MapFriendsItem.Spawn(ProfilePicture.transform);
            _mapFriendsTransform.gameObject.SetActive(true);
            MapFriendsScript = _mapFriendsTransform.GetComponent<MapFriendsScript>();
            MapFriendsScript.Initialize(_mapFacebookFriendsInfo.Values.ToList(), Index, _lt.UserData.MaxAchievedMapId + 1 == Index);
        }
        else
        {
            // An existing stack is refreshed with the new list. Unlike the spawn test, this
            // next-map test does not compare the achieved mode with the selected difficulty.
            if (_mapFacebookFriendsInfo.Count > 1 ||
                (_mapFacebookFriendsInfo.Count == 1 && ((_lt.UserData.MaxAchievedMapId == 25 && _lt.UserData.MaxAchievedMapMode != MapModes.HardMode && Index == 1)
                || _lt.UserData.MaxAchievedMapId + 1 == Index)))
            {
                if (_mapFriendsTransform != null)
                {
                    MapFriendsScript.Initialize(_mapFacebookFriendsInfo.Values.ToList(), Index, _lt.UserData.MaxAchievedMapId + 1 == Index);
                }
            }
            else
            {
                // With no friends, or one friend on a waypoint that fails both next-map tests, the
                // stack goes back to the pool and the reference is cleared.
                if ((_mapFacebookFriendsInfo.Count == 0 ||
                    (_mapFacebookFriendsInfo.Count == 1 && ((_lt.UserData.MaxAchievedMapId != 25 ||
                                                             _lt.UserData.MaxAchievedMapMode == MapModes.HardMode ||
                                                             Index != 1) && (_lt.UserData.MaxAchievedMapId + 1 != Index)))))
                {
                    if (_mapFriendsTransform != null)
                    {
                        _mapFriendsTransform.Recycle();
                        _mapFriendsTransform = null;
                    }
                }
            }
        }

        // Same next-map test as the spawn: the slot turns red and shows the player instead of a
        // friend.
        if ((_lt.UserData.MaxAchievedMapId == 25 &&
    _lt.UserData.MaxAchievedMapMode != MapModes.HardMode && Index == 1)
    || (_lt.UserData.MaxAchievedMapId + 1 == Index &&
        _lt.UserData.MaxAchievedMapMode == _lt.MapController.SelectedStageDifficulty))
        {
            // During _018StartBattleButtonClicked at MaxAchievedMapId 25 with a non-Moderate
            // difficulty, the slot stays hidden.
            if (_lt.CurrentTutorialStep == TutorialSteps._018StartBattleButtonClicked && _lt.UserData.MaxAchievedMapId == 25 && _lt.MapController.SelectedStageDifficulty != MapModes.Moderate)
            {
                FacebookSlot.gameObject.SetActive(false);
                return;
            }
            ProfilePictureOutsideSprite.color = Color.red;
            ProfilePictureArrowSprite.color = Color.red;
            FacebookSlot.gameObject.SetActive(true);

            if (MapFriendsScript != null && !isGuild && !isPlatformFacebok)
            {
                Destroy(MapFriendsScript.gameObject);
            }

            
            // The player's own avatar uses FacebookUserID and the highest-levelled hero.
            _lt.CommonUIController.AvatarController.PlaceAvatar(_socialControl.FacebookUserID, ProfilePicture, _lt.CommonUIController.PlayerController.FindHighestLeveledHero(true), MaxLevelHeroSprite, true);
        }
        else
        {
            ProfilePictureOutsideSprite.color = Color.white;
            ProfilePictureArrowSprite.color = Color.white;

            // With no friends, the slot stays hidden.
            if (_mapFacebookFriendsInfo.Count <= 0)
            {
                FacebookSlot.gameObject.SetActive(false);
                return;
            }

            FacebookSlot.gameObject.SetActive(true);

            // The avatar is placed again only when the first friend differs from the one already
            // shown.
            if (_mapFacebookFriendsInfo.Values.First().PlatformUserID != _userId)
            {
                _userId = _mapFacebookFriendsInfo.Values.First().PlatformUserID;
                _lt.CommonUIController.AvatarController.PlaceAvatar(_mapFacebookFriendsInfo.Values.First().PlatformUserID, ProfilePicture, CharacterTypes.Avatar2, MaxLevelHeroSprite, true);
            }
        }
    }

    private void FacebookFriendButtonClicked(GameObject go)
    {
        // Clicks are ignored up to and including tutorial step _005PlayButtonClicked.
        if (_lt.CurrentTutorialStep <= TutorialSteps._005PlayButtonClicked) return;

        // On the next map to play, an empty list or a stack still moving opens the InstantRivals
        // window after the next fixed update; otherwise the stack fans out.
        if (Index == _lt.UserData.MaxAchievedMapId + 1)
        {

            if (_mapFacebookFriendsInfo.Count <= 0)
            {
                _lt.DoAfterFixedUpdate(delegate
                {
                    WindowController.Instance.OpenChildWindow(WindowIdentifiers.InstantRivals, false, true, VisibleResourceBars.None);
                });
                return;
            }


            if (MapFriendsScript != null && MapFriendsScript.IsInTransition)
            {
                _lt.DoAfterFixedUpdate(delegate
                {
                    WindowController.Instance.OpenChildWindow(WindowIdentifiers.InstantRivals, false, true, VisibleResourceBars.None);
                });
            }
            else
            {
                if (MapFriendsScript != null)
                {
                    MapFriendsScript.MoveSpriteObjectsToProperPosition(4f, true);
                }
                TakeThisFront();
            }
        }
        else
        {
            // On other maps, a single friend opens that friend's profile. With several friends, a
            // moving stack opens the first friend's profile; otherwise the stack fans out.
            if (_mapFacebookFriendsInfo.Count == 1)
            {
                _lt.OthersProfileScreenController.OpenOtherProfileWindow(_mapFacebookFriendsInfo.Values.First().UserID);
                TakeThisFront();
            }

            else if (_mapFacebookFriendsInfo.Count > 1)
            {
                if (MapFriendsScript != null && MapFriendsScript.IsInTransition)
                {
                    _lt.OthersProfileScreenController.OpenOtherProfileWindow(_mapFacebookFriendsInfo.Values.First().UserID);
                }
                else
                {
                    if (MapFriendsScript != null)
                    {
                        MapFriendsScript.MoveSpriteObjectsToProperPosition(4f, false);
                    }
                    TakeThisFront();
                }
            }
        }

    }

    /// <summary>
    /// Layers the hero sprite, then the picture, then the frame on top. For example, 22 gives 22,
    /// 23 and 24.
    /// </summary>
    public void SetDepth(int depth)
    {
        MaxLevelHeroSprite.depth = depth;
        ProfilePicture.depth = depth + 1;
        ProfilePictureOutsideSprite.depth = depth + 2;
    }

    /// <summary>
    /// Puts this waypoint on top: its stack goes to 15 and itself to 22, while the waypoints at
    /// Index + 1 and Index - 1 drop to 9 and their stacks to 5. The next neighbour is handled only
    /// if ClickableWaypoints has an entry at Index + 1, and the previous one only when Index &gt;
    /// 1. Example: Index 3 lowers waypoints 4 and 2.
    /// </summary>
    private void TakeThisFront()
    {
        if (MapFriendsScript != null)
        {
            MapFriendsScript.SetDepth(15);
        }
        SetDepth(22);

        if (LegendaryTeam.Instance.MapController.ClickableWaypoints.Count > Index + 1)
        {
            var nextWaypoint = LegendaryTeam.Instance.MapController.ClickableWaypoints[Index + 1].GetComponentInChildren<MapFacebookFriends>();
            var nextFriends = nextWaypoint.GetComponentInChildren<MapFriendsScript>();
            if (nextFriends != null)
            {
                nextFriends.SetDepth(5);
            }
            nextWaypoint.SetDepth(9);
        }

        if (Index > 1)
        {
            var previousWaypoint = LegendaryTeam.Instance.MapController.ClickableWaypoints[Index - 1].GetComponentInChildren<MapFacebookFriends>();
            var previousFriends = previousWaypoint.GetComponentInChildren<MapFriendsScript>();
            if (previousFriends != null)
            {
                previousFriends.SetDepth(5);
            }
            previousWaypoint.SetDepth(9);
        }
    }
}
