/*
 * Keeps the guild activity history for the guild window and feeds it to the scroll view. On enable
 * it gathers the guild profile's activities and merges them into GuildHistoryAcitivityList without
 * duplicates. While the window is active it then sorts the list newest first and rebuilds the
 * scroll view after the next fixed update. NewGuildActivityCount drives the unread bubble.
 * ClearAllData, which logout also uses, empties both the list and the view.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.GUI.Window;
using LegendaryLibrary.Models.General.Activity;
using UnityEngine;

public class Window_Guild_GuildActivities : MonoBehaviour
{
	public GuildActivitiesScrollView GuildActivitiesScrollView;
	public Transform BubbleNotificationTransform;
	public UILabel NotificationLabel;

	private LegendaryTeam _lt;

	public LegendaryTeam LT
	{
		get { return _lt ?? (_lt = LegendaryTeam.Instance); }
	}

	private int _newGuildActivityCount;

	public int NewGuildActivityCount
	{
		get { return _newGuildActivityCount; }
		// A positive count shows the bubble with the number; zero or a negative value is stored as
		// 0 and hides it.
		set
		{
				_newGuildActivityCount = value;

				if (_newGuildActivityCount > 0)
				{
					BubbleNotificationTransform.gameObject.SetActive(true);
					NotificationLabel.text = _newGuildActivityCount.ToString();
				}
				else
				{
					_newGuildActivityCount = 0;
					BubbleNotificationTransform.gameObject.SetActive(false);
				}
		}
	}

	public List<ActivityFeedItem> GuildHistoryAcitivityList = new List<ActivityFeedItem>();
	private GuildActivitiesScrollViewItem _currentGuildActivitiesScrollViewItem;

	void OnEnable()
	{
		LT.GuildController.LabelCommonGuildTitle.text = Loc.Guild_Activity_History;
		UpdateGuildActivitiesList(FindAllGuildActivitiesInGuildHistory());

		// The placeholder label shows only when the history is still empty after merging.
		LT.GuildController.LabelCommonNoObjectTitle.gameObject.SetActive(GuildHistoryAcitivityList.Count <= 0);
		LT.GuildController.LabelCommonNoObjectTitle.text = Loc.Common_NothingHereYet;
		NewGuildActivityCount = 0;
	}

	public void UpdateGuildActivitiesList(List<ActivityFeedItem> activityFeedItems)
	{
		// Empty input returns before ResetScrollView, so the view keeps what it showed before.
		if (activityFeedItems.Count <= 0)
		{
			return;
		}

		var tempUpdatedData = new List<ActivityFeedItem>();

		foreach (var activityFeedItem in activityFeedItems)
		{

			switch (activityFeedItem.ActivityFeedType)
			{
					case ActivityFeedTypes.GuildMemberActivity:
					var guildMemberActivity = (GuildMemberActivity) activityFeedItem;

					if (GuildHistoryAcitivityList.Count > 0)
					{
						// A member activity is skipped when one with the same ActivityID is
						// already listed and its guild ID matches the current guild. Otherwise it
						// is added unless either list already contains it by equality.
						if (GuildHistoryAcitivityList.Find(activity => activity.ActivityID == guildMemberActivity.ActivityID) != null)
						{
							if (LT.GuildController.GuildProfile.GuildID == guildMemberActivity.ProfileSummary.GuildInfo.GuildID)
								continue;
						}
						
					}

					if (!tempUpdatedData.Contains(guildMemberActivity) && !GuildHistoryAcitivityList.Contains(guildMemberActivity))
					{
						tempUpdatedData.Add(guildMemberActivity);
					}
					break;

				case ActivityFeedTypes.GuildFeaturesChangedActivity:
					var guildFeaturesChangedActivity = (GuildFeaturesChangedActivity) activityFeedItem;


					if (!tempUpdatedData.Contains(guildFeaturesChangedActivity) && !GuildHistoryAcitivityList.Contains(guildFeaturesChangedActivity))
					{
						tempUpdatedData.Add(guildFeaturesChangedActivity);
					}

					break;
				
			}
		}


		GuildHistoryAcitivityList.AddRange(tempUpdatedData);

		// The view is rebuilt only while the window is active; otherwise the merged list waits for
		// a later rebuild.
		if (gameObject.activeInHierarchy)
		{
			ResetScrollView();
		}
	}

	private List<ActivityFeedItem> FindAllGuildActivitiesInGuildHistory()
	{
		var allGuildActivities = new List<ActivityFeedItem>();

		// Returns an empty list when there is no guild profile or it has no activities; feed types
		// other than the two handled are dropped.
		if (LT.GuildController.GuildProfile != null && LT.GuildController.GuildProfile.GuildActivities.Count > 0)
		{
			foreach (var activityFeedItem in LT.GuildController.GuildProfile.GuildActivities)
			{
				switch (activityFeedItem.ActivityFeedType)
				{
					case ActivityFeedTypes.GuildMemberActivity:

						var guildMemberActivity = (GuildMemberActivity) activityFeedItem;

						if (!allGuildActivities.Contains(guildMemberActivity))
						{
							allGuildActivities.Add(guildMemberActivity);
						}

						break;

					case ActivityFeedTypes.GuildFeaturesChangedActivity:
						var guildFeaturesChangedActivity = (GuildFeaturesChangedActivity) activityFeedItem;

						if (!allGuildActivities.Contains(guildFeaturesChangedActivity))
						{
							allGuildActivities.Add(guildFeaturesChangedActivity);
						}

						break;
				}
			}
		}

		return allGuildActivities;
	}

	private void ResetScrollView()
	{

		SortGuildActivityList();
		
		// Deferred until after the next fixed update. The first rebuild calls Initialize and later
		// ones call UpdateData, each after clearing the view's data.
		LT.DoAfterFixedUpdate(() =>
		{

			GuildActivitiesScrollView.ClearData();
			if (!GuildActivitiesScrollView.IsInitialized)
			{
				GuildActivitiesScrollView.Initialize(GuildHistoryAcitivityList);
			}
			else
			{
				GuildActivitiesScrollView.UpdateData(GuildHistoryAcitivityList);
			}
			GuildActivitiesScrollView.Reset();
		});
	}

	public void ClearAllData()
	{
		GuildHistoryAcitivityList.Clear();
		GuildActivitiesScrollView.ClearData();
		GuildActivitiesScrollView.Reset();
	}

	public void LogOut()
	{
		ClearAllData();
	}

	public void SortGuildActivityList()
	{
		GuildHistoryAcitivityList.Sort(SortGuildActivityListByDate);
	}

	/// <summary>
	/// Sorts newest first: a later date returns -1, so a 10:00 entry comes before a 09:00 one.
	/// </summary>
	public int SortGuildActivityListByDate(ActivityFeedItem x, ActivityFeedItem y)
	{
		if (x.ActivityDate > y.ActivityDate)
		{
			return -1;
		}
		if (x.ActivityDate == y.ActivityDate)
		{
			return 0;
		}

		return 1;
	}

}
