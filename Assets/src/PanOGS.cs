using System;
using System.Collections.Generic;

/// <summary>
/// OGS class needed for the use of Dranolio PanGameOGS system. 
/// </summary>
public abstract class PanOGS
{
    public static PanOGS Initialize()
    {
#if UNITY_ANDROID
        return new PanOGSAndroidManager();
#else
        return new PanOGSEditorManager();
#endif
    }

    public Queue<Action> LatestOGSActions = new Queue<Action>();
    
    public abstract void PostScoreToLeaderboard(long myScore, PanLeaderboard targetLeaderboard);

    public abstract void PostAchievementProgress(string id, float achievedProgress);

    public abstract void PostAchievementProgress(string id, int numberOfSteps, int currentStepAchieved);

    public abstract void OpenNewAchievement(string id);

    /// <summary>
    /// This method shoud not be used in release!!!
    /// </summary>
    public abstract void ResetProfilesAchievements();

    public abstract void AuthenticatePlayer(bool isSilent = false);

    public abstract void ShowAchievements();

    public abstract void ShowLeaderBoards();

    public abstract bool IsSignedIn();
}
