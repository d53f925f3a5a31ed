/*
 * Shows friends' progress markers at one map stage as one avatar slot, a second slot and a "+N"
 * count, with a slide-out animation. Initialize merges the incoming list into FriendList, writes
 * the label, picks the opening side from the map id, positions both slots and places one avatar
 * through AvatarController. MoveSpriteObjectsToProperPosition slides the slots out and back and
 * enables their colliders only in that window. Clicks then open a single profile or the scroll
 * list of all friends. OnDisable clears FriendList and stops the slides, so the list starts empty
 * on the next Initialize.
 */
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.GUI.Window;
using LegendaryLibrary.Models.Documents.User;
using UnityEngine;
using LegendaryLibrary.Models.Documents.Guild;
using LegendaryLibrary.Models.General.CharacterData;
using LegendaryLibrary.Models.General.SocialData;

public class MapFriendsScript : MonoBehaviour
{
    public UISprite Border1;
    public UISprite Border2;
    public UITexture FbAvatarTexture1;
    public UITexture FbAvatarTexture2;
    public UILabel OthersLabel;
    public UISprite OthersBackground;
    public Transform Friend1;
    public Transform Friend2;
    public UISprite GuestAvatarSprite1;
    public UISprite GuestAvatarSprite2;

    /// <summary>
    /// Merged list without duplicate UserIDs, used by the clicks and the sliding; cleared in
    /// OnDisable.
    /// </summary>
    public List<PlayerMapProgress> FriendList;

    [HideInInspector]
    public bool IsOpeningRightwards;

    [HideInInspector]
    public bool IsInTransition;

    /// <summary>
    /// When true, entry 0 of the list is the one shown. Otherwise entry 1 is shown, and entry 0 is
    /// left out of the count.
    /// </summary>
    [HideInInspector]
    public bool IsPlayerCurrentlyOnThisStage;

    private Vector3 _placingOffset;
    private Vector3 _slidingOffset;
    private Coroutine _moveRoutine;
    private Coroutine _moveRoutine2;
    private Transform _outsideSpriteTransform;

    [HideInInspector]
    public int MapID;

    private void Awake()
    {
        _placingOffset = new Vector3(50, 0, 0);
        // Slot one slides by this amount and slot two by twice it, so slot two ends further out.
        _slidingOffset = new Vector3(40f, 0, 0f);
    }

    private void OnEnable()
    {
        // Added another click function to avatar for multiple friends
        UIEventListener.Get(Friend1.gameObject).onClick += SingleFriendClicked;
        UIEventListener.Get(Friend2.gameObject).onClick += MultipleFriendsClicked;

        // Disable box collider untill object moves forward
        Friend1.GetComponent<BoxCollider>().enabled = false;
        Friend2.GetComponent<BoxCollider>().enabled = false;
        IsInTransition = false;
    }

    private void MultipleFriendsClicked(GameObject go)
    {
        // The scroll view is filled in the callback deferred by DoAfterFixedUpdate. The first use
        // initializes it, and later uses replace its data.
        WindowController.Instance.OpenChildWindow(WindowIdentifiers.WindowMapFriends, false, true, VisibleResourceBars.Current, null);
        LegendaryTeam.Instance.DoAfterFixedUpdate(() =>
        {
            if (!LegendaryTeam.Instance.MapController.MapFriendsScrollView.IsInitialized)
            {
                LegendaryTeam.Instance.MapController.MapFriendsScrollView.Initialize(FriendList);
            }
            else
            {
                LegendaryTeam.Instance.MapController.MapFriendsScrollView.ClearData();
                LegendaryTeam.Instance.MapController.MapFriendsScrollView.UpdateData(FriendList);
            }

            LegendaryTeam.Instance.MapController.MapFriendsScrollView.Reset();
        });
    }

    /// <summary>
    /// Picks the same entry Initialize placed in slot one, provided FriendList was empty before
    /// that Initialize so its order matches the incoming list.
    /// </summary>
    private void SingleFriendClicked(GameObject go)
    {
        if (IsPlayerCurrentlyOnThisStage)
        {
            LegendaryTeam.Instance.OthersProfileScreenController.OpenOtherProfileWindow(FriendList[0].UserID);
        }
        else
        {
            LegendaryTeam.Instance.OthersProfileScreenController.OpenOtherProfileWindow(FriendList[1].UserID);
        }
    }

    private void OnDisable()
    {
        // Clearing here means the next Initialize starts from an empty list.
        if(FriendList != null)
        {
            FriendList.Clear();
        }

        // Removing the same handlers keeps OnEnable from stacking duplicate subscriptions.
        UIEventListener.Get(Friend1.gameObject).onClick -= SingleFriendClicked;
        UIEventListener.Get(Friend2.gameObject).onClick -= MultipleFriendsClicked;

        if (_moveRoutine != null)
        {
            StopCoroutine(_moveRoutine);
        }
        if (_moveRoutine2 != null)
        {
            StopCoroutine(_moveRoutine2);
        }
        IsInTransition = false;

        Friend1.GetComponent<BoxCollider>().enabled = false;
        Friend2.GetComponent<BoxCollider>().enabled = false;
    }

    /// <summary>
    /// The label and avatar come from the incoming friendList, while FriendList keeps the merged
    /// copy. Example with five entries: when the player is not on this stage, slot one shows entry
    /// 1 and the label reads "+3". When the player is on it, slot one shows entry 0 and the label
    /// reads "+4".
    /// </summary>
    public void Initialize(List<PlayerMapProgress> friendList, int mapID, bool isPlayerCurrentlyOnThisStage = false)
    {
        IsPlayerCurrentlyOnThisStage = isPlayerCurrentlyOnThisStage;

        if (FriendList == null)
        {
            FriendList = new List<PlayerMapProgress>();
        }

        // Merging by UserID means a repeated call with overlapping lists adds no duplicates.
        foreach (var player in friendList)
        {
            if (FriendList.Find(f => f.UserID == player.UserID) == null)
            {
                FriendList.Add(player);
            }
        }
        if (!isPlayerCurrentlyOnThisStage)
        {
            OthersLabel.text = ("+" + (friendList.Count - 2));
        }
        else
        {
            OthersLabel.text = ("+" + (friendList.Count - 1));
        }

        // A negative mapID returns here with the label and list already updated, but positions and
        // avatars untouched.
        if (friendList.Count < 0 || mapID < 0)
        {
            return;
        }

        MapID = mapID;
        // These map ids open to the right; all others open to the left.
        if (MapID == 2 || MapID == 3 || MapID == 5 || MapID == 8 || MapID == 10 || MapID == 11 || MapID == 4)
        {
            IsOpeningRightwards = true;
        }
        else
        {
            IsOpeningRightwards = false;
        }

        GuildMemberSummary guildUser = null;
        CharacterTypes highestHero = CharacterTypes.Vice;

        if (IsOpeningRightwards)
        {
            // Assigning a Vector2 leaves z at 0. Rightwards this gives (8,0,0) and (16,0,0), and
            // leftwards the negatives.
            Friend1.localPosition = Vector2.right * 8 + Vector2.right * 0;
            Friend2.localPosition = Vector2.right * 8 + Vector2.right * 8;
        }
        else
        {
            Friend1.localPosition = Vector2.right * -8 + Vector2.right * 0;
            Friend2.localPosition = Vector2.right * -8 + Vector2.right * -8;
        }
        if (!isPlayerCurrentlyOnThisStage)
        {
            // With one entry or none, nothing is shown when the player is elsewhere, since entry 0
            // is skipped.
            if (friendList.Count <= 1)
            {
                return;
            }
            else if (friendList.Count == 2)
            {
                // Exactly one entry to show, so only slot one is active.
                Friend1.gameObject.SetActive(true);
                Friend2.gameObject.SetActive(false);

                // When the guild member is found, their highest hero replaces the default Vice as
                // the fallback head sprite.
                if (LegendaryTeam.Instance.GuildController.GuildProfile != null && LegendaryTeam.Instance.UserData.GuildInfo != null)
                {
                    if (LegendaryTeam.Instance.GuildController.Members.ContainsKey(friendList[1].UserID))
                    {
                        guildUser = LegendaryTeam.Instance.GuildController.Members[friendList[1].UserID];

                        if (guildUser != null)
                        {
                            highestHero = guildUser.ProfileSummary.HighestLevelHero;
                        }
                    }
                }

                FbAvatarTexture1.enabled = true;
                GuestAvatarSprite1.enabled = true;
                // forceToCache true keeps these avatars out of AvatarController's eviction queue.
                LegendaryTeam.Instance.CommonUIController.AvatarController.PlaceAvatar(friendList[1].PlatformUserID, FbAvatarTexture1, highestHero, GuestAvatarSprite1, true);
            }
            else if (friendList.Count > 2)
            {
                // With more entries, slot two is activated too but gets no avatar here; its click
                // opens the full list.
                Friend1.gameObject.SetActive(true);
                Friend2.gameObject.SetActive(true);

                if (LegendaryTeam.Instance.GuildController.GuildProfile != null && LegendaryTeam.Instance.UserData.GuildInfo != null)
                {
                    if (LegendaryTeam.Instance.GuildController.Members.ContainsKey(friendList[1].UserID))
                    {
                        guildUser = LegendaryTeam.Instance.GuildController.Members[friendList[1].UserID];

                        if (guildUser != null)
                        {
                            highestHero = guildUser.ProfileSummary.HighestLevelHero;
                        }
                    }
                }

                FbAvatarTexture1.enabled = true;
                GuestAvatarSprite1.enabled = true;
                LegendaryTeam.Instance.CommonUIController.AvatarController.PlaceAvatar(friendList[1].PlatformUserID, FbAvatarTexture1, highestHero, GuestAvatarSprite1, true);
            }
        }
        else
        {
            // On this stage entry 0 is shown, so one entry is enough.
            if (friendList.Count <= 0)
            {
                return;
            }
            else if (friendList.Count == 1)
            {
                Friend1.gameObject.SetActive(true);
                Friend2.gameObject.SetActive(false);

                if (LegendaryTeam.Instance.GuildController.GuildProfile != null && LegendaryTeam.Instance.UserData.GuildInfo != null)
                {
                    if (LegendaryTeam.Instance.GuildController.Members.ContainsKey(friendList[0].UserID))
                    {
                        guildUser = LegendaryTeam.Instance.GuildController.Members[friendList[0].UserID];

                        if (guildUser != null)
                        {
                            highestHero = guildUser.ProfileSummary.HighestLevelHero;
                        }
                    }
                }

                FbAvatarTexture1.enabled = true;
                GuestAvatarSprite1.enabled = true;

                LegendaryTeam.Instance.CommonUIController.AvatarController.PlaceAvatar(friendList[0].PlatformUserID, FbAvatarTexture1, highestHero, GuestAvatarSprite1, true);
            }
            else if (friendList.Count > 1)
            {
                // Two or more entries: both slots are active, and the avatar comes from entry 0.
                Friend1.gameObject.SetActive(true);
                Friend2.gameObject.SetActive(true);

                if (LegendaryTeam.Instance.GuildController.GuildProfile != null && LegendaryTeam.Instance.UserData.GuildInfo != null)
                {
                    if (LegendaryTeam.Instance.GuildController.Members.ContainsKey(friendList[0].UserID))
                    {
                        guildUser = LegendaryTeam.Instance.GuildController.Members[friendList[0].UserID];

                        if (guildUser != null)
                        {
                            highestHero = guildUser.ProfileSummary.HighestLevelHero;
                        }
                    }
                }

                FbAvatarTexture1.enabled = true;
                GuestAvatarSprite1.enabled = true;
                LegendaryTeam.Instance.CommonUIController.AvatarController.PlaceAvatar(friendList[0].PlatformUserID, FbAvatarTexture1, highestHero, GuestAvatarSprite1, true);
            }
        }
    }

    /// <summary>
    /// A higher NGUI depth draws on top, so slot one sits above slot two and the label above its
    /// background. Example: startingDepth 10 gives Border1 15 down to GuestAvatarSprite2 10, with
    /// OthersLabel at 11 and OthersBackground at 10.
    /// </summary>
    public void SetDepth(int startingDepth)
    {
        Border1.depth = (startingDepth + 5);
        FbAvatarTexture1.depth = (startingDepth + 4);
        GuestAvatarSprite1.depth = (startingDepth + 3);
        Border2.depth = (startingDepth + 2);
        FbAvatarTexture2.depth = (startingDepth + 1);
        GuestAvatarSprite2.depth = (startingDepth + 0);
        OthersLabel.depth = (startingDepth + 1);
        OthersBackground.depth = startingDepth;
    }

    /// <summary>
    /// Returns while a slide is running, so repeated calls during the hold do nothing. The slot
    /// count mirrors Initialize: with exactly one shown friend only slot one moves, otherwise both
    /// do.
    /// </summary>
    public void MoveSpriteObjectsToProperPosition(float duration, bool isPlayerCurrentlyOnThisStage = false)
    {
        if (!isPlayerCurrentlyOnThisStage)
        {
            if (FriendList.Count < 1 || IsInTransition)
            {
                return;
            }
            if (FriendList.Count == 2)
            {
                _moveRoutine = StartCoroutine(MoveObjectsBackAndForth(Friend1.gameObject, 4f, _slidingOffset));
            }
            else
            {
                _moveRoutine = StartCoroutine(MoveObjectsBackAndForth(Friend1.gameObject, 4f, _slidingOffset));
                _moveRoutine2 = StartCoroutine(MoveObjectsBackAndForth(Friend2.gameObject, 4f, _slidingOffset * 2));
            }
        }
        else
        {
            if (FriendList.Count < 0 || IsInTransition)
            {
                return;
            }
            if (FriendList.Count == 1)
            {
                _moveRoutine = StartCoroutine(MoveObjectsBackAndForth(Friend1.gameObject, 4f, _slidingOffset));
            }
            else
            {
                _moveRoutine = StartCoroutine(MoveObjectsBackAndForth(Friend1.gameObject, 4f, _slidingOffset));
                _moveRoutine2 = StartCoroutine(MoveObjectsBackAndForth(Friend2.gameObject, 4f, _slidingOffset * 2));
            }
        }
    }

    /// <summary>
    /// Slides out over 0.4 s with ease-out cubic, holds timeToStay seconds counted from the start
    /// of that tween, then slides back. Colliders turn on when the outward tween ends and off when
    /// the return ends, so clicks land only while the slots are out.
    /// </summary>
    private IEnumerator MoveObjectsBackAndForth(GameObject go, float timeToStay, Vector3 moveAmount)
    {
        IsInTransition = true;
        if (!IsOpeningRightwards)
        {
            moveAmount = -moveAmount;
        }
        LeanTween.moveLocal(go, go.transform.localPosition + moveAmount, 0.4f).setEase(LeanTweenType.easeOutCubic).setOnComplete(() =>
        {
            Friend1.GetComponent<BoxCollider>().enabled = true;
            Friend2.GetComponent<BoxCollider>().enabled = true;
        });
        yield return new WaitForSeconds(timeToStay);
        // The return target is read after the hold, when the slot sits at its outward end point,
        // so subtracting moveAmount brings it back to where it started.
        LeanTween.moveLocal(go, go.transform.localPosition - moveAmount, 0.4f).setEase(LeanTweenType.easeOutCubic).setOnComplete(() =>
        {
            Friend1.GetComponent<BoxCollider>().enabled = false;
            Friend2.GetComponent<BoxCollider>().enabled = false;

            IsInTransition = false;
        });
        FbAvatarTexture1.enabled = true;
        FbAvatarTexture2.enabled = true;
        GuestAvatarSprite1.enabled = true;
        GuestAvatarSprite2.enabled = true;
    }
}
