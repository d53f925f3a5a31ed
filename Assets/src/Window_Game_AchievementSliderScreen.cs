/*
 * Lists the achievements that progressed during the game as sliders. On enable it copies the
 * progressed IDs from AchievementController and sorts them by achievement Order, then by progress
 * before this game. It then shows every slider and asks the grid to reposition after the next
 * fixed update. On disable it empties both its own list and the controller's dictionary, so the
 * next enable lists only new progress. Public methods drop IDs from the sorted list, and
 * FireAchievementSliderScreenClosed raises the close event to subscribers.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.GUI.Window;
using UnityEngine;

public class Window_Game_AchievementSliderScreen : MonoBehaviour
{
    public UIGrid Grid;
    public Transform[] SliderTransforms;

    private LegendaryTeam _lt;
    public Transform ContinueButtonTransform;

    /// <summary>
    /// Display order of achievement IDs: filled and sorted in OnEnable, trimmed by the Remove
    /// methods, emptied in OnDisable.
    /// </summary>
    public List<string> SortedAchievementIDList = new List<string>();

    public Dictionary<string, string> SecondaryAchievementOpenDictionary = new Dictionary<string, string>();
    public event Action AchievementSliderScreenClosed;

    private void Awake()
    {
        _lt = LegendaryTeam.Instance;
    }

    private void OnEnable()
    {
        WindowController.Instance.SetVisibleResourceBars(VisibleResourceBars.CurrencyEnergy);

        foreach (KeyValuePair<string, AchievementProgressedInGame> achievementProgressedInGame in AchievementController.Current.AchievementsProgressedForAchievementSliderScreen)
        {
            SortedAchievementIDList.Add(achievementProgressedInGame.Key);
        }

        SortedAchievementIDList.Sort(SortAchievementList);

        foreach (Transform sliderTransform in SliderTransforms)
        {
            sliderTransform.gameObject.SetActive(true);
        }

        // The reposition request waits until after the next fixed update, after the sliders above
        // have been activated.
        _lt.DoAfterFixedUpdate(() =>
        {
            Grid.repositionNow = true;
        });
    }

    private void OnDisable()
    {
        WindowController.Instance.SetVisibleResourceBars(VisibleResourceBars.None);
        SortedAchievementIDList.Clear();
        // Clearing the controller's dictionary keeps the same progress from being listed on the
        // next enable.
        AchievementController.Current.AchievementsProgressedForAchievementSliderScreen.Clear();
        ContinueButtonTransform.gameObject.SetActive(false);
    }

    public void RemoveMembersFromSortedList(List<AchievementProgressedInGame> achievementProgressedInGameList)
    {
        foreach (AchievementProgressedInGame member in achievementProgressedInGameList)
        {
            // IDs come from dictionary keys, so each appears at most once and a single Remove
            // takes it out entirely.
            if (SortedAchievementIDList.Contains(member.AchievementID))
            {
                SortedAchievementIDList.Remove(member.AchievementID);
            }
        }
    }

    public void RemoveMemberFromSortedList(string AchievementID)
    {
        if (SortedAchievementIDList.Contains(AchievementID))
        {
            SortedAchievementIDList.Remove(AchievementID);
        }
    }

    /// <summary>
    /// Sorts lower Order first; for equal Order, the higher pre-game fraction comes first. The
    /// fraction is (current progress - progress gained this game) / StableProgress, computed in
    /// float. For example, current 80, gained 20 and StableProgress 100 give 0.6. A current
    /// progress of -1 overrides the fraction with 1.
    /// </summary>
    private int SortAchievementList(string achievementID1, string achievementID2)
    {
        float achievementID1Progress = ((float)_lt.UserData.AchievementProgress[achievementID1] - AchievementController.Current.AchievementsProgressedForAchievementSliderScreen[achievementID1].ProgressValue) / _lt.Achievements[achievementID1].StableProgress;
        float achievementID2Progress = ((float)_lt.UserData.AchievementProgress[achievementID2] - AchievementController.Current.AchievementsProgressedForAchievementSliderScreen[achievementID2].ProgressValue) / _lt.Achievements[achievementID2].StableProgress;

        if (_lt.UserData.AchievementProgress[achievementID1] == -1)
        {
            achievementID1Progress = 1;
        }

        if (_lt.UserData.AchievementProgress[achievementID2] == -1)
        {
            achievementID2Progress = 1;
        }

        if (_lt.Achievements[achievementID1].Order > _lt.Achievements[achievementID2].Order)
        {
            return 1;
        }

        if (_lt.Achievements[achievementID1].Order < _lt.Achievements[achievementID2].Order)
        {
            return -1;
        }

        if (achievementID1Progress < achievementID2Progress)
        {
            return 1;
        }

        if (achievementID1Progress > achievementID2Progress)
        {
            return -1;
        }

        return 0;
    }

    public void FireAchievementSliderScreenClosed()
    {
        // The null check makes raising the event a no-op when nothing is subscribed.
        if (AchievementSliderScreenClosed != null)
        {
            AchievementSliderScreenClosed();
        }
    }
}
