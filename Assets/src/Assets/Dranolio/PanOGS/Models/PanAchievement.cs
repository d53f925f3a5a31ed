/*
 * Wraps one Play Games achievement metadata record, exposing its id and a percent-complete value
 * from its step counts; the record must be assigned before either property is read.
 */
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
                // Percent complete, so 3 of 10 steps gives 30. With zero steps, the result
                // is 0.
                if (AchievementModelAndroid.numberOfSteps == 0)
                    return 0f;
                // The cast to float comes before the division, so 3 / 10 gives 0.3 rather than
                // integer 0.
                return (float)AchievementModelAndroid.completedSteps / AchievementModelAndroid.numberOfSteps * 100;
            }
        }

        string _achievementID;
    }
}
#endregion
