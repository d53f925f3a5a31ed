using System;

#region Assets.Dranolio.PanOGS.Models
namespace Assets.Dranolio.PanOGS.Models
{
    public class PanAchievement
    {
        public Prime31.GPGAchievementMetadata AchievementModelAndroid;

        public string AchievementID
        {
            get
            {
                return AchievementModelAndroid.achievementId;
            }
        }

        public float Progress
        {
            get
            {
                // Percent complete, so 3 of 10 steps gives 30. With zero steps, float division
                // gives infinity, or NaN when nothing is completed.
                return (float)AchievementModelAndroid.completedSteps / AchievementModelAndroid.numberOfSteps * 100;
            }
        }

        string _achievementID;
    }
}
#endregion
