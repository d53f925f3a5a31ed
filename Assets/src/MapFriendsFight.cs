/*
 * Button on a friend's map entry that starts an offline duel against that friend, using the UserID
 * read from the parent's MapFriendsScrollViewItem one fixed update after Awake.
 */
using UnityEngine;

public class MapFriendsFight : Assets.Scripts.GUI.LegendaryTeamButton
{
    public string UserID { get; set; }

    protected override void Awake()
    {
        base.Awake();

        LegendaryTeam.Instance.DoAfterFixedUpdate(delegate
        {
            UserID = gameObject.transform.parent.GetComponent<MapFriendsScrollViewItem>().PlayerMapProgress.UserID;
        });
    }

    void OnClick()
    {
        if (!IsActive) return;
        LegendaryTeam.Instance.CommonUIController.PlayerController.StartOfflineDuelBattleClicked(UserID, DuelSources.MapFriends);

    }
}
