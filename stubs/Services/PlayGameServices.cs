// Stand-in for Prime31's Google Play Game Services plug-in (PlayGameServices, GPGManager): no Google account signs in; score and achievement calls are accepted and recorded.
using System;
using System.Collections.Generic;

namespace Prime31
{
    public class GPGAchievementMetadata
    {
        public string achievementId;
        public string name;
        public int completedSteps;
        public int numberOfSteps;
    }

    public static class GPGManager
    {
        /// <summary>Never raised: there is no account to sign in.</summary>
        public static event Action<string> authenticationSucceededEvent;
    }

    public static class PlayGameServices
    {
        /// <summary>Every call, as "method argument...", in order.</summary>
        public static readonly List<string> StandInCalls = new List<string>();

        public static bool isSignedIn()
        {
            return false;
        }

        public static void attemptSilentAuthentication()
        {
            StandInCalls.Add("attemptSilentAuthentication");
        }

        public static void authenticate()
        {
            StandInCalls.Add("authenticate");
        }

        /// <summary>Nothing signed in, so no achievement metadata.</summary>
        public static List<GPGAchievementMetadata> getAllAchievementMetadata()
        {
            return new List<GPGAchievementMetadata>();
        }

        public static void submitScore(string leaderboardId, long score, string scoreTag)
        {
            StandInCalls.Add("submitScore " + leaderboardId + " " + score + " " + scoreTag);
        }

        public static void unlockAchievement(string achievementId, bool showsCompletionNotification)
        {
            StandInCalls.Add("unlockAchievement " + achievementId);
        }

        public static void incrementAchievement(string achievementId, int numSteps)
        {
            StandInCalls.Add("incrementAchievement " + achievementId + " " + numSteps);
        }

        public static void revealAchievement(string achievementId)
        {
            StandInCalls.Add("revealAchievement " + achievementId);
        }

        public static void showAchievements()
        {
            StandInCalls.Add("showAchievements");
        }

        public static void showLeaderboards()
        {
            StandInCalls.Add("showLeaderboards");
        }
    }
}
