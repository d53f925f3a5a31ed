/*
 * Builds a "how do I" suggestion list on each enable. It checks the user's progress, party and
 * gear to decide which of seven fixed entries apply, shows only those, and asks the grid to lay
 * out the remaining entries again. Every check reads the LegendaryTeam instance cached at the
 * start of OnEnable.
 */
using LegendaryLibrary;
using LegendaryLibrary.Models.Documents.User;
using LegendaryLibrary.Models.General.MapData;
using UnityEngine;

/// <summary>
/// How do I controller class.
/// </summary>
public class Window_HowDoI : MonoBehaviour
{
    public Transform Hire4HeroesTransform;
    public Transform PlayOldLevelsTransform;
    public Transform UpgradeHeroesTransform;
    public Transform LearnSkillsTransform;
    public Transform ItemUpgradeTransform;
    public Transform PvpTransform;
    public Transform SurvivalTransform;

    public UIGrid Container;

    private readonly Assets.Dranolio.PanLog.PanLog _log = new Assets.Dranolio.PanLog.PanLog("HowDoI", Assets.Dranolio.PanLog.DebugLevels.Error);

    private LegendaryTeam LT;
    private bool _hire4Heroes;
    private bool _playOldLevels;
    private bool _upgradeHeroes;
    private bool _learnSkills;
    private bool _itemUpgrade;
    private bool _pvp;
    private bool _survival;

    private void OnEnable()
    {
        // The instance is fetched again on every enable, and the checks below depend on it.
        LT = LegendaryTeam.Instance;
        CheckForSuggestions();

        Hire4HeroesTransform.gameObject.SetActive(_hire4Heroes);
        PlayOldLevelsTransform.gameObject.SetActive(_playOldLevels);
        UpgradeHeroesTransform.gameObject.SetActive(_upgradeHeroes);
        LearnSkillsTransform.gameObject.SetActive(_learnSkills);
        ItemUpgradeTransform.gameObject.SetActive(_itemUpgrade);
        PvpTransform.gameObject.SetActive(_pvp);
        SurvivalTransform.gameObject.SetActive(_survival);
        // The NGUI UIGrid repositionNow flag lays out the children again, so hidden entries leave
        // no gaps.
        Container.repositionNow = true;
    }

    private void CheckForSuggestions()
    {
        // For example, a party of 3 at tutorial step 7 with MaxAchievedMapId 10 shows this entry.
        // The same party with map 9 in Normal mode does not.
        _hire4Heroes = LT.HeroesOnParty.Count < 4 && LT.UserData.CurrentTutorialStep > 6 && (LT.UserData.MaxAchievedMapId > 9 || LT.UserData.MaxAchievedMapMode > MapModes.Normal);
        // This entry is shown in every case.
        _playOldLevels = true;
        _upgradeHeroes = CheckUpgradeHeroes();
        _learnSkills = CheckLearnSkills();
        _itemUpgrade = CheckItemUpgrade();
        // Any map mode above Normal unlocks this entry regardless of the map ID, and the same
        // holds for survival below.
        _pvp = (LT.UserData.MaxAchievedMapId >= 10 || LT.UserData.MaxAchievedMapMode > MapModes.Normal);
        _survival = (LT.UserData.MaxAchievedMapId >= 20 || LT.UserData.MaxAchievedMapMode > MapModes.Normal);
    }

    private bool CheckItemUpgrade()
    {
        // No gear check is made before tutorial step 18.
        if (LT.UserData.CurrentTutorialStep <= 17)
        {
            return false;
        }

        // This returns true as soon as any equipped item of any party hero is below level 5.
        foreach (Hero hero in LT.HeroesOnParty)
        {
            foreach (UserItem userItem in hero.Gear.Values)
            {
                if (userItem.Level < 5)
                {
                    return true;
                }
            }
        }
        return false;
    }

    private bool CheckLearnSkills()
    {
        if (LT.UserData.CurrentTutorialStep <= 12)
        {
            return false;
        }

        // This returns true as soon as any party hero has an unspent skill point.
        foreach (Hero hero in LT.HeroesOnParty)
        {
            if (hero.UnspentSkillPoints > 0)
            {
                return true;
            }
        }

        return false;
    }

    public bool CheckUpgradeHeroes()
    {
        // Both the tutorial step and the map progress must be past 6 before any upgrade is
        // checked.
        if (LT.UserData.CurrentTutorialStep <= 6)
        {
            return false;
        }

        if (LT.UserData.MaxAchievedMapId <= 6)
        {
            return false;
        }

        // Check for all avaliable upgrades for current avaliable levels.
        LegendaryLibrary.Models.General.CharacterData.CharacterUpgrade targetUpgrade = null;
        // The chosen upgrade is the nearest one at or below the highest character level reached,
        // and it must be fewer than 25 levels below it. With a maximum of 30 and upgrades at 10,
        // 20, 28 and 35, level 35 is skipped, and the diffs 20, 10 and 2 pick 28. With a maximum
        // of 40, an upgrade at 10 has a diff of 30 and is never chosen.
        int targetDiff = 25;
        foreach (LegendaryLibrary.Models.General.CharacterData.CharacterUpgrade upgradeData in LT.Characters[1].Character.Upgrades.Values)
        {
            if (upgradeData.Level > LT.UserData.MaxAchievedCharacterLevel)
            {
                continue;
            }

            int diff = LT.UserData.MaxAchievedCharacterLevel - upgradeData.Level;
            if (diff < targetDiff)
            {
                targetUpgrade = upgradeData;
                targetDiff = LT.UserData.MaxAchievedCharacterLevel - targetUpgrade.Level;
            }
        }

        if (targetUpgrade != null)
        {
            foreach (Hero hero in LT.HeroesOnParty)
            {
                // A hero below the chosen upgrade's level is enough to suggest upgrading.
                if (targetUpgrade.Level > hero.Level)
                {
                    return true;
                }

                foreach (var gear in targetUpgrade.Gear)
                {
                    // A gear slot that the upgrade lists but the hero lacks also counts as an
                    // available upgrade.
                    if (!hero.Gear.ContainsKey(gear.Key))
                    {
                        return true;
                    }

                    // Item levels are looked up in LT.Items by ItemId, for both the hero's
                    // equipped item and the item the upgrade lists.
                    if (LT.Items[hero.Gear[gear.Key].ItemId].Level < LT.Items[gear.Value.ItemId].Level)
                    {
                        return true;
                    }
                }
            }
        }

        return false;
    }
}
