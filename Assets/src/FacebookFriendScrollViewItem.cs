/*
 * One pooled row of the friend picker. It binds a friend's id, name and avatar, and mirrors the
 * gift controller's shared state. Friends in FacebookFriendsLimitedUsers get a disabled toggle and
 * a countdown, updated each second, to their stored end time; when it runs out they are removed
 * from that list and the row becomes selectable again. Other rows show their selection from
 * SelectedFacebookFriendsDict. Toggle changes update RequestFriendIds, the selection dictionary
 * and the selected count, and each active, populated row refreshes when the controller reports a
 * completed request.
 */
using System;
using System.Collections;
using Assets.Dranolio.PanScrollView;
using System.Collections.Generic;
using UnityEngine;

public class FacebookFriendScrollViewItem : PanScrollViewItem<FacebookFriendWhoPlayedGameInfos>
{
    public UIToggle Toggle;
    public UISprite ToogleSprite;
    public UILabel LabelUserName;
    public UITexture ProfilePicture;
    public UISprite CountDownTransparentBackground;
    public UILabel CountDownLabel;

    public string FacebookId { get; set; }
    public string FacebookName { get; set; }
    /// <summary>
    /// Set true while the countdown is shown and false while the row is selectable.
    /// </summary>
    public bool isGiftRequestSentBefore;

    private GiftController _giftController;
    /// <summary>
    /// False while PopulateItem sets Toggle.value, so that change is not treated as a user
    /// selection.
    /// </summary>
    private bool _canListenToogleEvent;
    /// <summary>
    /// Lets the selectable branch stop CountDown only while it is running.
    /// </summary>
    private bool _isTimerCoroutineWorking;

    void Awake()
    {
        _giftController = LegendaryTeam.Instance.CommonUIController.GiftController;
        // The subscription lasts until OnDestroy and outlives deactivation; the handler skips
        // inactive rows.
        _giftController.RequestResponseCompleted += _giftController_RequestResponseCompleted;
        EventDelegate.Add(Toggle.onChange, OnToggleChange);
    }

    void OnDestroy()
    {
        _giftController.RequestResponseCompleted -= _giftController_RequestResponseCompleted;
    }

    void _giftController_RequestResponseCompleted(string requestId, List<string> to)
    {
        // Rows not yet populated have no id and are skipped, as are inactive rows.
        if (FacebookId != null && isActiveAndEnabled)
        {
            ArrangeItemStatus();
        }       
    }

    /// <summary>
    /// Assign FacebookFriendWhoPlayedGameInfos data to its unity counterparts in FacebookFriendScrollViewItem.
    /// </summary>
    /// <param name="facebookFriendWhoPlayedGame">Source data.</param>
    public override void PopulateItem(FacebookFriendWhoPlayedGameInfos facebookFriendWhoPlayedGame)
    {
        // Covers a call that arrives before Awake has set the field.
        if(_giftController == null)
            _giftController = LegendaryTeam.Instance.CommonUIController.GiftController;

        // Four-digit names sort in the same order as the indices; for example index 7 becomes
        // 0007.
        transform.name = Index.ToString("0000");

        FacebookId = facebookFriendWhoPlayedGame.FacebookId;
        FacebookName = facebookFriendWhoPlayedGame.Name;
        LabelUserName.text = FacebookName;
        LegendaryTeam.Instance.CommonUIController.AvatarController.PlaceAvatar(FacebookId, ProfilePicture, LegendaryLibrary.Models.General.CharacterData.CharacterTypes.FacebookSprite);

        _canListenToogleEvent = false;
        ArrangeItemStatus();
        _canListenToogleEvent = true;
    }

    /// <summary>
    /// Arrange toggle enabled, countdown active, toogle values etc.
    /// </summary>
    private void ArrangeItemStatus()
    {
        if (_giftController.FacebookFriendsLimitedUsers.ContainsKey(FacebookId))
        {
            Toggle.enabled = false;
            Toggle.value = false;
            // The countdown visuals and coroutine start after the next fixed update. Stopping
            // before starting keeps repeated calls from running two countdowns.
            LegendaryTeam.Instance.DoAfterFixedUpdate(() =>
            {
                CountDownTransparentBackground.gameObject.SetActive(true);
                CountDownLabel.gameObject.SetActive(true);
                isGiftRequestSentBefore = true;
                StopCoroutine("CountDown");
                StartCoroutine("CountDown");
            });
        }
        else
        {
            Toggle.enabled = true;
            // An unknown id shows unchecked; the key must exist and be true for the row to show
            // checked.
            Toggle.value = _giftController.AskForGiftController.SelectedFacebookFriendsDict.ContainsKey(FacebookId) && _giftController.AskForGiftController.SelectedFacebookFriendsDict[FacebookId];

            LegendaryTeam.Instance.DoAfterFixedUpdate(() =>
            {
                CountDownTransparentBackground.gameObject.SetActive(false);
                CountDownLabel.gameObject.SetActive(false);
                isGiftRequestSentBefore = false;

                if (_isTimerCoroutineWorking)
                {
                    StopCoroutine("CountDown");
                }
            });
        }
    }

    /// <summary>
    /// Countdown Enumerator.
    /// </summary>
    private IEnumerator CountDown()
    {
        _isTimerCoroutineWorking = true;
        // Stored values are end times. For example, an end two hours from now starts the label at
        // 02, 00, 00 in the localized format.
        TimeSpan timeLeft = _giftController.FacebookFriendsLimitedUsers[FacebookId].Subtract(LegendaryTeamUtils.LTDateTimeNow);
        // The countdown subtracts one second per wait instead of reading the clock again.
        while (timeLeft.TotalDays > 0)
        {
            CountDownLabel.text = string.Format(Loc.Gift_Time_Left,
                string.Format("{0:00}", timeLeft.Hours),
                string.Format("{0:00}", timeLeft.Minutes),
                string.Format("{0:00}", timeLeft.Seconds));
            yield return new WaitForSeconds(1);
            timeLeft = timeLeft.Subtract(TimeSpan.FromSeconds(1));
        }
        // Expiry removes the limit, so the ArrangeItemStatus call below re-enables the toggle.
        if (_giftController.FacebookFriendsLimitedUsers.ContainsKey(FacebookId))
        {
            _giftController.FacebookFriendsLimitedUsers.Remove(FacebookId);
        }
        _isTimerCoroutineWorking = false;
        ArrangeItemStatus();
    }

    /// <summary>
    /// Toggle on or off in AskForGiftController.SelectedFacebookFriendsDict and GiftController.RequestFriendIds, also arrange count.
    /// </summary>
    private void OnToggleChange()
    {
        // Ignores changes made during PopulateItem and any change on a limited friend.
        if (!_canListenToogleEvent || _giftController.FacebookFriendsLimitedUsers.ContainsKey(FacebookId))
            return;

        if (Toggle.value)
        {
            // When everything is already selected, checking a row adds nothing and leaves the
            // count unchanged.
            if (_giftController.IsAllSelected)
                return;

            if (!_giftController.RequestFriendIds.Contains(FacebookId)) 
                _giftController.RequestFriendIds.Add(FacebookId);

            // Only an existing key is updated; a friend missing from the dictionary still goes
            // into RequestFriendIds and the count.
            if (_giftController.AskForGiftController.SelectedFacebookFriendsDict.ContainsKey(FacebookId))
                _giftController.AskForGiftController.SelectedFacebookFriendsDict[FacebookId] = true;

            _giftController.AskForGiftController.UpdateSelectedFriendsCount(1, false);
        }
        else
        {
            if (_giftController.RequestFriendIds.Contains(FacebookId))
                _giftController.RequestFriendIds.Remove(FacebookId);

            if (_giftController.AskForGiftController.SelectedFacebookFriendsDict.ContainsKey(FacebookId))

                _giftController.AskForGiftController.SelectedFacebookFriendsDict[FacebookId] = false;

            _giftController.AskForGiftController.UpdateSelectedFriendsCount(-1, false);
        }

        // The send button shows only while at least one friend id is queued.
        _giftController.AskForGiftController.SendButton.gameObject.SetActive(_giftController.RequestFriendIds.Count > 0);
    }
}
