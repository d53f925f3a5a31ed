/*
 * Builds the player's own profile screen: PvP and score statistics, guild banner, avatar, and a
 * row of the player's heroes. Awake creates one profile prefab per owned character and keeps them
 * for reuse. OnEnable subscribes to the game's ProfileUpdated event, resets the layout state,
 * picks the avatar source for the platform and requests profile data. The screen is filled only
 * when that event reports success: labels and banner are set straight away, then a coroutine
 * places the heroes left to right on the grid. OnDisable removes the handler and hides the
 * characters and avatars, so each enable starts a fresh pass.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using LegendaryLibrary.Models.Documents.User;
using LegendaryLibrary.Models.General;
using LegendaryLibrary.Models.General.MapData;
using LegendaryLibrary.Models.General.ProfileData;
using SkillTypes = LegendaryLibrary.Models.General.SkillData.Skill.SkillTypes;
using UnityEngine;

public class ProfileController : MonoBehaviour
{
    public Color AchievementLockedColor;
    public UILabel NameLabel;
    public UILabel GuildLabel;
    public UILabel PvpRankLabel;
    public UILabel RankPanelPvpRankLabel;
    public UILabel TotalScoreValueLabel;
    public UILabel EnemiesKilledValueLabel;
    public UILabel GamesPlayedLabel;
    public UILabel GamesPlayedValueLabel;
    public UILabel WinRateLabel;
    public UILabel WinRateValueLabel;
    public UILabel ConsecutiveWinsValueLabel;
    public UILabel HighestRankValueLabel;
    public UILabel MaxDamageValueLabel;
    public UILabel MostUsedSkillValueLabel;
    public Transform PoleObjects;
    public UISprite GuildBannerSprite;
    public UISprite GuildBannerIconSprite;
    public UISprite GuildBannerBackgroundSprite;
    public VallarixSlider CharacterSlider;
    public UIScrollView CharacterScrollView;
    public Transform HeroesPanel;
    public Transform AnimateWindow;
    public Transform FriendProfileTransform;
    public Transform TransparentBgBelowCurrency;
    public Transform CloseButton;
    public UITexture FBProfileTexture;
    public UISprite CharacterProfileTexture;
    public UIGrid Grid;
    public ProfileAvatarScript[] ProfileAvatarScripts;

    private LegendaryTeam _lt;
    private Dictionary<int, GameObject> _sliderCharacters;

    protected bool _isSliderInitialized;
    protected int _labelFontSize;
    protected float _placementXValue;
    protected float _placementYValue;

    protected bool _isProfilePictureDownloaded = false;

    public ProfileData ProfileData { get; set; }

    public LegendaryTeam LT
    {
        // The team singleton is looked up on first access and cached after that.
        get { return _lt ?? (_lt = LegendaryTeam.Instance); }
    }

    protected virtual void Awake()
    {
        _sliderCharacters = new Dictionary<int, GameObject>();

        if (_sliderCharacters.Count <= 0)
        {
            foreach (int characterId in LT.Characters.Keys)
            {
                // Each prefab is loaded from Resources under Characters_GUI, named after the
                // character type with "_Profile" appended.
                var character =
                    (GameObject)
                    Instantiate(
                        Resources.Load("Characters_GUI/" + LT.Characters[characterId].Character.CharacterType +
                                       "_Profile"));
                _sliderCharacters.Add(characterId, character);

                // Dragging a character model scrolls CharacterScrollView.
                character.GetComponent<UIDragScrollView>().scrollView = CharacterScrollView;
            }
        }
    }

    protected virtual void OnEnable()
    {
        // The handler is added before GetProfileData sends its request, and OnDisable removes it,
        // so enabling the screen again does not add a second handler.
        LT.Game.ProfileUpdated += Game_ProfileUpdated;

        InitializeVariables();

        foreach (ProfileAvatarScript avatarScript in ProfileAvatarScripts)
        {
            avatarScript.RefreshAvatarIcons();
            avatarScript.gameObject.SetActive(true);
        }

        // On Facebook the platform profile texture is shown; on other platforms the portrait of
        // the highest-levelled hero is shown. Both targets are passed to PlaceAvatar.
        if (LT.PlatformType != PlatformTypes.Facebook)
        {
            CharacterProfileTexture.enabled = true;
            FBProfileTexture.enabled = false;
        }
        else
        {
            CharacterProfileTexture.enabled = false;
            FBProfileTexture.enabled = true;
        }

        LT.CommonUIController.AvatarController.PlaceAvatar(LT.UserData.PlatformUserID, FBProfileTexture,
                                                           LT.CommonUIController.PlayerController.
                                                               FindHighestLeveledHero(true), CharacterProfileTexture,
                                                           false);

        GetProfileData();
    }

    protected virtual void OnDisable()
    {
        LT.Game.ProfileUpdated -= Game_ProfileUpdated;

        // Character objects are only hidden here, not destroyed; the next placement pass parents
        // and activates them again.
        foreach (KeyValuePair<int, GameObject> pair in _sliderCharacters)
        {
            pair.Value.gameObject.SetActive(false);
        }

        foreach (ProfileAvatarScript avatarScript in ProfileAvatarScripts)
        {
            avatarScript.gameObject.SetActive(false);
        }

        FBProfileTexture.enabled = false;
        CharacterProfileTexture.enabled = false;
    }

    protected void InitializeVariables()
    {
        // Resets the grid position and the placement cursor. _placementXValue grows by 150 for
        // each placed hero, so without this reset each new pass would place heroes further to the
        // right.
        Grid.transform.localPosition = new Vector2(-275, 0);
        _labelFontSize = 22;
        _placementYValue = 0;
        _placementXValue = 0;

    }

    protected void Game_ProfileUpdated(bool isSuccessful, ProfileData profileData)
    {
        // A failed or empty response leaves every label as it was.
        if (isSuccessful && profileData != null)
        {
            ProfileData = profileData;

            int totalGameCount = ProfileData.PvpData.WinCount + ProfileData.PvpData.LossCount;
            GamesPlayedValueLabel.text = totalGameCount.ToString();
            // The rate uses integer division and truncates: 7 wins out of 9 games gives 700/9 =
            // 77, shown as "%77". With no games played, "N/A" is shown and the division by zero is
            // avoided.
            WinRateValueLabel.text = totalGameCount > 0
                                         ? "%" +
                                           (ProfileData.PvpData.WinCount*100/totalGameCount).ToString()
                                         : "N/A";

            // The league name is localised through the key "Pvp_" plus the league value, then
            // combined with the best rank into the localised format string.
            HighestRankValueLabel.text = string.Format(Loc.Profile_HighestRank_Value,
                                                       Loc.Get("Pvp_" + ProfileData.PvpData.MaxAchievedLeague),
                                                       ProfileData.PvpData.MaxAchievedRank);
            ConsecutiveWinsValueLabel.text = totalGameCount > 0
                                                 ? ProfileData.PvpData.ConsecutiveWinCount.ToString()
                                                 : "N/A";

            int totalScore = 0;
            // StageScores is keyed by stage and then by game mode, and every mode score of every
            // stage is added to the total; the inner lookup reads the same value as
            // gameMode.Value.
            foreach (var score in ProfileData.StageScores)
            {
                foreach (var gameMode in score.Value)
                {
                    totalScore += ProfileData.StageScores[score.Key][gameMode.Key];
                }
            }

            EnemiesKilledValueLabel.text = ProfileData.KilledEnemyCount.ToString();
            MaxDamageValueLabel.text = ProfileData.MaxDamage.ToString();

            // 0 means no skill recorded, as in OthersProfile; any other value must be a key in
            // LT.SkillInfos.
            if (ProfileData != null && ProfileData.MostUsedSkill != 0)
            {
                MostUsedSkillValueLabel.text = Loc.Get(LT.SkillInfos[ProfileData.MostUsedSkill].SkillName);
            }
            else
            {
                MostUsedSkillValueLabel.text = string.Empty;
            }

            TotalScoreValueLabel.text = totalScore.ToString();
            NameLabel.text = ProfileData.Name;

            // With a named guild, its banner visuals are applied. Otherwise the label shows the
            // no-guild text and the banner falls back to the "flagOne" sprite in a fixed tint with
            // its icon hidden.
            if (LT.GuildController.GuildProfile != null &&
                !string.IsNullOrEmpty(LT.GuildController.GuildProfile.Name))
            {
                GuildLabel.text = LT.GuildController.GuildProfile.Name;

                GuildBannerSprite.color = Color.white;
                GuildBannerSprite.alpha = 1.0f;

                PoleObjects.gameObject.SetActive(true);
                GuildBannerIconSprite.gameObject.SetActive(true);

                LT.GuildController.PlaceFlagVisual(LT.GuildController.GuildProfile.Visuals, ref GuildBannerSprite, ref GuildBannerIconSprite, ref GuildBannerBackgroundSprite);
            }
            else
            {
                GuildLabel.text = Loc.Guild_NoGuild;
                GuildBannerSprite.spriteName = "flagOne";
                GuildBannerSprite.color = new Color(0.874f, 0.768f, 0.623f);
                GuildBannerIconSprite.gameObject.SetActive(false);
            }

            // Hero placement runs as a coroutine after the labels are set.
            StartCoroutine(PlaceCharactersInScrollView());
        }
    }

    protected virtual IEnumerator PlaceCharactersInScrollView()
    {
        // The coroutine waits 0.05 s and then one fixed update before placing heroes, and waits
        // 0.1 s more before the scroll view is reset.
        yield return new WaitForSeconds(0.05f);

        List<Hero> inactiveHeroes =
            LT.Heroes.Values.Where(h => !h.IsOnParty).ToList();
        yield return new WaitForFixedUpdate();

        // Party heroes are placed first so they take the leftmost slots at x = 0, 150, 300 and so
        // on; heroes not in the party follow them.
        foreach (Hero hero in LT.HeroesOnParty)
        {
            InitializeHero(hero);
        }

        if (inactiveHeroes.Any())
        {
            foreach (Hero hero in inactiveHeroes)
            {
                InitializeHero(hero);
            }
        }

        yield return new WaitForSeconds(0.1f);

        // ResetPosition and Reposition run in the callback given to LT.DoAfterFixedUpdate, not
        // straight away.
        LT.DoAfterFixedUpdate(() =>
        {
            CharacterScrollView.ResetPosition();
            Grid.Reposition();
        });
    }

    protected virtual void InitializeHero(Hero hero)
    {
        // hero.CharacterId must be one of the LT.Characters keys used in Awake; otherwise the
        // dictionary lookup throws.
        GameObject sliderCharacter = _sliderCharacters[hero.CharacterId];
        ProfileCharacterScript sliderCharacterScript = _sliderCharacters[hero.CharacterId].GetComponent<ProfileCharacterScript>();

        sliderCharacter.transform.parent = Grid.transform;
        // Heroes share y = 0 and take x from the shared cursor, which then moves on by 150.
        sliderCharacter.transform.localPosition = new Vector2(_placementXValue, _placementYValue);
        sliderCharacter.transform.localScale = new Vector3(0.7f, 0.7f, 1f);

        sliderCharacter.transform.localRotation = Quaternion.Euler(0, 0, 0);
        sliderCharacter.GetComponent<SkeletonAnimation>().transform.localRotation = Quaternion.Euler(0, 0, 0);
        var skeletonAnimation = sliderCharacter.GetComponent<SkeletonAnimation>();
        _placementXValue += 150f;

        sliderCharacter.transform.gameObject.SetActive(true);

        LegendaryTeamUtils.GearCharacter(skeletonAnimation, LegendaryTeamUtils.GetHeroGearAsList(hero));

        sliderCharacterScript.AttackLabel.fontSize = _labelFontSize;
        sliderCharacterScript.AttackLabel.overflowMethod = UILabel.Overflow.ResizeFreely;
        sliderCharacterScript.ArmorLabel.fontSize = _labelFontSize;
        sliderCharacterScript.ArmorLabel.overflowMethod = UILabel.Overflow.ResizeFreely;
        sliderCharacterScript.HealthLabel.fontSize = _labelFontSize;
        sliderCharacterScript.HealthLabel.overflowMethod = UILabel.Overflow.ResizeFreely;

        // Final stats are calculated before the labels below read hero.FinalCharacterStats.
        LegendaryTeamUtils.CalculateFinalStats(hero, false, null);

        // The text uses NGUI colour tags, "[RRGGBBAA]" to start a colour and "[-]" to end it: one
        // colour for the level abbreviation and number, another for the localised hero name.
        sliderCharacterScript.CharacterInfoLabel.text =
            string.Format("[{0}]{1} {2}[-] [{3}]{4}[-]", "FFE373FF",
                          Loc.Common_Level_Abrev, hero.Level, "FEF0B8FF",
                          Loc.Get(string.Format("Common_Small_{0}", hero.CustomName)));
        sliderCharacterScript.ArmorLabel.text = Mathf.Abs(hero.FinalCharacterStats.Armor).ToString("f0");
        // Attack is shown as the mean of min and max damage, with no decimals: 10 and 16 give 13.
        sliderCharacterScript.AttackLabel.text =
            Mathf.Abs((hero.FinalCharacterStats.MinDamage + hero.FinalCharacterStats.MaxDamage)/2f).ToString("f0");
        sliderCharacterScript.HealthLabel.text = Mathf.Abs(hero.FinalCharacterStats.HitPoints).ToString("f0");

        // At level 25 the bar is shown full. Below that, experience is divided by the table entry
        // for the current level, with a float cast to avoid integer division: 300 of 1200 gives
        // 0.25.
        if (hero.Level != 25)
        {
            sliderCharacterScript.ExperienceSlider.value = (float) hero.Experience/LT.ExperienceTable[hero.Level];
        }
        else
        {
            sliderCharacterScript.ExperienceSlider.value = 1;
        }
    }

    protected void GetProfileData()
    {
        // Only the request is sent here; the results arrive through Game_ProfileUpdated.
        PhotonGameClient.Instance.GetProfileDataRequest();
    }
}
