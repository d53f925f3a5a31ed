/*
 * Routes PanOGS calls to Google Play Games Services through the Prime31 plugin on Android builds.
 * Achievement metadata is fetched into the shared static Achievements list if the player is
 * already signed in at construction, and again after each successful sign-in. Progress calls look
 * entries up in that list and update their step counts locally before sending increments. Showing
 * achievements or leaderboards while signed out queues the request in LatestOGSActions and starts
 * interactive sign-in; the success handler then runs the first queued request and empties the
 * queue.
 */
using System;
using System.Collections.Generic;
using Prime31;
using UnityEngine;

public class PanOGSAndroidManager : PanOGS
{
    /// <summary>
    /// Null until the first fetch, and while it is null the float PostAchievementProgress returns
    /// without reporting anything.
    /// </summary>
    public static List<GPGAchievementMetadata> Achievements;

    /// <summary>
    /// Constructor, loads achievements if already signed in 
    /// and listens for successful authentication
    /// </summary>
    public PanOGSAndroidManager()
    {
        if (IsSignedIn())
            AchievementOperations();

        Debug.Log("## PanOGS <Android>: Started Authentication Is Signed In ---> " + IsSignedIn()); // DEBUG
        // Handles sign-ins that finish after construction, including those started by
        // ShowAchievements or ShowLeaderBoards.
        GPGManager.authenticationSucceededEvent += AuthenticationSucceededEvent;
    }

    private void AuthenticationSucceededEvent(string result)
    {
        Debug.Log("## PanOGS <Android>: Successful Authentication" + IsSignedIn()); // DEBUG
        if (!IsSignedIn()) return;

        AchievementOperations();

        Debug.Log("## PanOGS <Android>: Action Count" + LatestOGSActions.Count); // DEBUG
        AchievementOperations();
        if (LatestOGSActions.Count > 0)
        {
            LatestOGSActions.Dequeue().Invoke();
            LatestOGSActions.Clear();
        }
    }

    public override void PostScoreToLeaderboard(long myScore, PanLeaderboard targetLeaderboard)
    {
        PlayGameServices.submitScore(targetLeaderboard.ToString(), myScore, string.Empty);
        Debug.Log("## PanOGS <Android>: Score reported to " + targetLeaderboard); // DEBUG
    }

    public override void PostAchievementProgress(string id, float achievedProgress)
    {
        if (Achievements == null)
            return;

        var achievement = Achievements.Find(metadata => metadata.achievementId == id && !(metadata.completedSteps > metadata.numberOfSteps));
        if (achievement == null)
            return;

        // An achievement with no steps is unlocked outright rather than incremented.
        if (achievement.numberOfSteps == 0)
        {
            achievement.completedSteps = achievement.numberOfSteps;
            PlayGameServices.unlockAchievement(achievement.achievementId, true);
        }
        else
        {
            // Sends the difference between the new absolute step count and the stored one: with 3
            // stored and progress 7.0, it increments by 4 and then stores 7.
            double achievementStep = (achievedProgress - achievement.completedSteps);
            achievement.completedSteps = (int)achievedProgress;

            PlayGameServices.incrementAchievement(achievement.achievementId, (int)achievementStep);
        }

        Debug.Log("## PanOGS <Android>: Achievement Progress -> " + achievement.name + " (" + achievement.completedSteps * 100 + "%)"); // DEBUG
    }

    public override void OpenNewAchievement(string id)
    {
        if (!IsSignedIn() || String.IsNullOrEmpty(id))
            return;

        var achievement = Achievements.Find(metadata => metadata.achievementId == id && !(metadata.completedSteps > metadata.numberOfSteps));
        if (achievement == null)
            return;

        PlayGameServices.revealAchievement(achievement.achievementId);
        Debug.Log("## PanOGS <iOS>: Achievement Unlocked -> " + id); // DEBUG
    }

    public override void PostAchievementProgress(string id, int numberOfSteps, int currentStepAchieved)
    {
        if (!IsSignedIn() || String.IsNullOrEmpty(id))
            return;

        // currentStepAchieved becomes the absolute step count that the float overload compares
        // with the stored one.
        PostAchievementProgress(id, (float)currentStepAchieved);
    }

    public override void ResetProfilesAchievements()
    {
        Debug.LogError("## PanOGS <Android>: GPGS does not support resetting achievements!");
    }

    public override void ShowAchievements()
    {
        if (!IsSignedIn())
        {
            // The Contains check stops repeated taps from queuing the same request twice while
            // sign-in is pending.
            if (!LatestOGSActions.Contains(ShowAchievements)) LatestOGSActions.Enqueue(ShowAchievements);
            AuthenticatePlayer();
            return;
        }

        PlayGameServices.showAchievements();
    }

    public override void ShowLeaderBoards()
    {
        if (!IsSignedIn())
        {
            if (!LatestOGSActions.Contains(ShowLeaderBoards)) LatestOGSActions.Enqueue(ShowLeaderBoards);
            AuthenticatePlayer();
            return;
        }

        PlayGameServices.showLeaderboards();
    }

    public override void AuthenticatePlayer(bool isSilent = false)
    {
        // Interactive sign-in may show the account UI, while silent sign-in tries without
        // prompting.
        if (!isSilent)
            PlayGameServices.authenticate();
        else
            PlayGameServices.attemptSilentAuthentication();
    }

    public override bool IsSignedIn()
    {
        return PlayGameServices.isSignedIn();
    }

    public void AchievementOperations()
    {
        Achievements = PlayGameServices.getAllAchievementMetadata();
    }
}
