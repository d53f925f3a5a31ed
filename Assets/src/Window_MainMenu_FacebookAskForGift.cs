/*
 * Tracks which friends are picked for a gift request and keeps the count label and the select-all
 * state in step. Awake adds an unselected entry for each friend result. OnEnable subscribes the
 * friends response handler, clears every selection and resets the count. OnDisable undoes the
 * subscription, tells the controller the window closed and shows the reward-claim view again.
 */
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

public class Window_MainMenu_FacebookAskForGift : MonoBehaviour
{
    public Dictionary<string, bool> SelectedFacebookFriendsDict = new Dictionary<string, bool>();
    public Transform SelectDeselectButton;
    public Transform SendButton;
    public UILabel SelectedCountLabel;
    private LegendaryTeam _lt;
    private CommonUIController _commonUIController;
    private GiftController _giftController;
    private int _selectedFriendsCount;

    private void Awake()
    {
        _lt = LegendaryTeam.Instance;
        _commonUIController = _lt.CommonUIController;
        _giftController = _commonUIController.GiftController;

        SelectedFacebookFriendsDict.Clear();

        if (_giftController.FacebookFriendsResults.Count > 0)
        {
            foreach (var friendResult in _giftController.FacebookFriendsResults)
            {
                // Keys come from each result's Key, and Add throws if two results share one.
                SelectedFacebookFriendsDict.Add(friendResult.Key, false);
            }
        }
    }

    private void OnEnable()
    {
        // Each subscription here is undone in OnDisable, so reopening the window never adds the
        // handler twice.
        _giftController.RequestResponseCompleted += _giftController.PanFB_FacebookFriendsRequestResponseCompleted;

        _lt.DoAfterFixedUpdate(_giftController.FacebookFriendScrollView.Reset);

        _giftController.FacebookNoMessage.gameObject.SetActive(_giftController.FacebookFriendsResults.Count <= 0);

        SelectDeselectButton.gameObject.SetActive(true);

        // The keys are copied first so that values can be overwritten without changing the
        // dictionary that is being enumerated.
        var keys = new List<string>(SelectedFacebookFriendsDict.Keys);

        foreach (string key in keys)
        {
            SelectedFacebookFriendsDict[key] = false;
        }

        UpdateSelectedFriendsCount(0, true);

        // Set after the call above, which marks everything selected whenever the threshold is 0
        // (no friends), so the flag always starts false.
        _giftController.IsAllSelected = false;

        // The Send button is shown only while request friend ids are pending.
        _giftController.AskForGiftController.SendButton.gameObject.SetActive(_giftController.RequestFriendIds.Count > 0);
    }
    
    private void OnDisable()
    {
        _giftController.RequestResponseCompleted -= _giftController.PanFB_FacebookFriendsRequestResponseCompleted;

        _giftController.FacebookFriendController_WindowClosed();

        SelectDeselectButton.gameObject.SetActive(false);

        UpdateSelectedFriendsCount(0, false);

        gameObject.SetActive(false);

        _giftController.UserRewardClaimGiftScrollView.gameObject.SetActive(true);
    }

    /// <summary>
    /// With selectAllIsPressed, add is the new total; otherwise it is a delta. For example, count 3
    /// with add -5 gives -2, which is clamped to 0.
    /// </summary>
    public void UpdateSelectedFriendsCount(int add, bool selectAllIsPressed = false)
    {
        if (selectAllIsPressed == true)
        {
            _selectedFriendsCount = add;
        }
        else
        {
            _selectedFriendsCount += add;
        }

        if (_selectedFriendsCount < 0)
        {
            _selectedFriendsCount = 0;
        }

        var text = string.Format(Loc.Left_Slide_Menu_SelectMultipleFriends, _selectedFriendsCount);
        SelectedCountLabel.text = text;

        // This threshold leaves out limited users. With 10 entries and 2 limited users it is 8, so
        // 8 selections count as all.
        var count = _giftController.AskForGiftController.SelectedFacebookFriendsDict.Count - _giftController.FacebookFriendsLimitedUsers.Count;

        _giftController.SelectDeselectAllFriendLabel.text = _selectedFriendsCount >= count ? Loc.DESELECT_ALL : Loc.SELECT_ALL;

        _giftController.IsAllSelected = _selectedFriendsCount >= count;
        
        // Once the threshold is reached, every entry, limited users included, is flagged selected.
        // Below it, entries are left as they are.
        if (_selectedFriendsCount >=count)
        {
            var keys = new List<string>(_giftController.AskForGiftController.SelectedFacebookFriendsDict.Keys);

            foreach (string key in keys)
            {
                _giftController.AskForGiftController.SelectedFacebookFriendsDict[key] = _giftController.IsAllSelected;
            }
        }
    }
}
