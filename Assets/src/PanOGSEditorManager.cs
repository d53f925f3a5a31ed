/*
 * A no-op PanOGS implementation that PanOGS.Initialize returns on non-Android builds: every call
 * is ignored and IsSignedIn reports false.
 */
using UnityEngine;

public class PanOGSEditorManager : PanOGS
{
    public override void PostScoreToLeaderboard(long myScore, PanLeaderboard targetLeaderboard)
    {
    }

    public override void PostAchievementProgress(string id, float achievedProgress)
    {
    }

    public override void PostAchievementProgress(string id, int numberOfSteps, int currentStepAchieved)
    {
    }

    public override void OpenNewAchievement(string id)
    {
    }

    public override void ResetProfilesAchievements()
    {
    }

    public override void AuthenticatePlayer(bool isSilent = false)
    {
    }

    public override void ShowAchievements()
    {
        
    }

    public override void ShowLeaderBoards()
    {
        
    }

    public override bool IsSignedIn()
    {
        // Returning false lets callers that check sign-in state behave as if the player is signed
        // out.
        return false;
    }
}
