/*
 * Decline button placed inside a request row: on click it finds the enclosing row item and passes
 * that row to the approval list window's decline method.
 */
using UnityEngine;

public class GuildWaitingForApproval_Decline_Button : MonoBehaviour
{
	GuildWaitingForApprovalListScrollViewItem _guildWaitingForApproval_WaitingRequestsScrollViewItem;

	void OnClick()
	{
	    _guildWaitingForApproval_WaitingRequestsScrollViewItem = GetComponentInParent<GuildWaitingForApprovalListScrollViewItem>();
	    LegendaryTeam.Instance.GuildController.WaitingForApprovalListListWindow.DeclinePlayerRequest(_guildWaitingForApproval_WaitingRequestsScrollViewItem);
	}
}
