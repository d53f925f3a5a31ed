/*
 * Request slot for one friend, keyed by a string Index. It fills the name, id, localized texts and
 * avatar from GiftController.FacebookFriendsResults, and its toggle adds or removes that Index in
 * GiftController.RequestFriendIds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class FacebookFriendSlot : PanFacebookRequestSlot
{
    public UIToggle Toggle;

    void OnEnable()
    {
        // A slot enabled before it has an Index is filled only by a later direct call to
        // InitializeItem.
        if (Index != null)
        {
            InitializeItem();
        }
        // The listener is added on each enable and removed in OnDisable, so enabling the slot
        // again does not stack listeners.
        EventDelegate.Add(Toggle.onChange, OnToggleChange);
    }

    void OnDisable()
    {
        EventDelegate.Remove(Toggle.onChange, OnToggleChange);
    }

    /// <summary>
    /// Set index, facebookName, facebookId; populate labelTop, labelExplanation and character image in parent class PanFacebookRequestSlot.
    /// </summary>    
    public void InitializeItem()
    {
        transform.name = Index;
        FacebookName = GiftController.FacebookFriendsResults[Index].Name;
        FacebookId = GiftController.FacebookFriendsResults[Index].FacebookId;

        LabelTop.text = Loc.Request_AskForHelp;
        LabelExplanation.text = string.Format(Loc.Request_EnergyFrom, FacebookName);

        LegendaryTeam.Instance.CommonUIController.AvatarController.PlaceAvatar(FacebookId, ProfilePicture, LegendaryLibrary.Models.General.CharacterData.CharacterTypes.FacebookSprite);
    }

    /// <summary>
    /// Toggle on or off in GiftController.RequestFriendIds.
    /// </summary>
    private void OnToggleChange()
    {
        if (Toggle.value)
        {
            // The Contains checks keep each Index in the list at most once, and removing an absent
            // one does nothing.
            if (!GiftController.RequestFriendIds.Contains(Index))
            {
                GiftController.RequestFriendIds.Add(Index);
            }
        }
        else
        {
            if (GiftController.RequestFriendIds.Contains(Index))
                GiftController.RequestFriendIds.Remove(Index);
        }
    }
}
