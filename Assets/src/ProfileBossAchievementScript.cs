/*
 * Shows a kill badge for one boss on either the player's own profile or the viewed profile. The
 * boss's enum value is the map id looked up in StageScores. Any score for that map unlocks the
 * badge, enabling its collider and showing a difficulty sprite. No score shows a question mark
 * over a dark tint and disables the collider.
 */
using UnityEngine;

public class ProfileBossAchievementScript : MonoBehaviour
{
    /// <summary>
    /// Each value is the boss's map id. For example, YetiBoss checks map 15 in StageScores.
    /// </summary>
    public enum BossTypeEnum
    {
        BanditBoss = 5,
        GolemBoss = 10,
        YetiBoss = 15,
        UndeadBoss = 20,
        WerewolfBoss = 25
    }

    public ProfileScreenType ProfileScreenType;
    public Color AchievementLockedColor;
    public BossTypeEnum BossType;
    public UISprite DifficultySprite;
    public UISprite BossSprite;
    public UISprite QuestionMarkSprite;

    private void Awake()
    {
        // Overrides any colour set in the inspector with a dark grey.
        AchievementLockedColor = new Color(0.133f, 0.133f, 0.133f);
        string bossName = BossType.ToString();
        // For example, GolemBoss gives the sprite "achievementKillGolemBoss".
        BossSprite.spriteName = string.Format("achievementKill{0}", bossName);
        DifficultySprite.spriteName = string.Format("profile_MapMode{0}", LegendaryTeam.Instance.UserData.MaxAchievedMapId.ToString());
    }

    private void OnEnable()
    {
        // Resetting to Normal first means a badge re-enabled for another profile does not keep the
        // previous difficulty.
        DifficultySprite.spriteName = "profile_MapModeNormal"; // Default Difficulty Sprite
        InitializeAchievementSprite();
    }

    private void EnableBossKillAchievement()
    {
        QuestionMarkSprite.gameObject.SetActive(false);
        BossSprite.color = Color.white;
        DifficultySprite.gameObject.SetActive(true);
        gameObject.GetComponent<Collider>().enabled = true;
    }

    private void DisableBossKillAchievement()
    {
        QuestionMarkSprite.gameObject.SetActive(true);
        BossSprite.color = AchievementLockedColor;
        DifficultySprite.gameObject.SetActive(false);
        gameObject.GetComponent<Collider>().enabled = false;
    }

    private void SetDifficultySprite()
    {
        // Legendary is shown only when Heroic is also recorded. For example, scores for Normal and
        // Legendary only leave the Normal sprite set in OnEnable.
        int bossMapId = (int)BossType;
        if (ProfileScreenType == ProfileScreenType.MyProfile)
        {
            // If the map is played in both heroic and legendary mode, show legendary achievement
            if (LegendaryTeam.Instance.UserData.StageScores.ContainsKey(bossMapId) &&
                LegendaryTeam.Instance.UserData.StageScores[bossMapId].ContainsKey(LegendaryLibrary.Models.General.MapData.MapModes.Heroic))
            {
                if (LegendaryTeam.Instance.UserData.StageScores[bossMapId].ContainsKey(LegendaryLibrary.Models.General.MapData.MapModes.Legendary))
                {
                    DifficultySprite.spriteName = "profile_MapModeLegendary";
                }
                else
                {
                    DifficultySprite.spriteName = "profile_MapModeHeroic";
                }
            }
        }
        else
        {
            // If the map is played in both heroic and legendary mode, show legendary achievement
            if (LegendaryTeam.Instance.OthersProfile.OtherProfileData.StageScores.ContainsKey(bossMapId) &&
                LegendaryTeam.Instance.OthersProfile.OtherProfileData.StageScores[bossMapId].ContainsKey(LegendaryLibrary.Models.General.MapData.MapModes.Heroic))
            {
                if (LegendaryTeam.Instance.OthersProfile.OtherProfileData.StageScores[bossMapId].ContainsKey(LegendaryLibrary.Models.General.MapData.MapModes.Legendary))
                {
                    DifficultySprite.spriteName = "profile_MapModeLegendary";
                }
                else
                {
                    DifficultySprite.spriteName = "profile_MapModeHeroic";
                }
            }
        }
    }

    /// <summary>
    /// On other profiles this reads OthersProfile.OtherProfileData, which must already be set when
    /// the badge is enabled.
    /// </summary>
    private void InitializeAchievementSprite()
    {
        int bossMapId = (int)BossType;
        if (ProfileScreenType == ProfileScreenType.MyProfile)
        {
            if (LegendaryTeam.Instance.UserData.StageScores.ContainsKey(bossMapId))
            {
                EnableBossKillAchievement();
                SetDifficultySprite();
            }
            else
            {
                DisableBossKillAchievement();
            }
        }
        else
        {
            if (LegendaryTeam.Instance.OthersProfile.OtherProfileData.StageScores.ContainsKey(bossMapId))
            {
                EnableBossKillAchievement();
                SetDifficultySprite();
            }
            else
            {
                DisableBossKillAchievement();
            }
        }
    }
}
