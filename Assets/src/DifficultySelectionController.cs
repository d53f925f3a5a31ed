/*
 * Drives the difficulty picker. While the picker is enabled, map navigation is locked. In any
 * battle mode other than Eternal it shows the PvE panel, with lock icons based on the furthest
 * mode reached and a glow on the selected difficulty. In Eternal mode it shows the eternal panel,
 * with its own unlock rules and the best score for each difficulty. ChangeDifficulty applies the
 * choice to the map controller, refreshes the glow and map friends, and saves it to PlayerPrefs
 * under "selectedDifficultyId".
 */
using Assets.Scripts.GUI.Window;
using LegendaryLibrary.Models.General.MapData;
using UnityEngine;

public class DifficultySelectionController : MonoBehaviour
{

    public UILabel TitleLabel, DescriptionLabel;
    public Transform PveDifficultySelectionTransform;
    public Transform EternalDifficultySelectionTransform;

    private LegendaryTeam _lt;

    #region PVE Difficulty

    public Transform PVEHeroicLockTransform, PVELegendaryLockTransform;
    public Transform PVENormalGlowTransform, PVEHeroicGlowTransform, PVELegendaryGlowTransform;

    #endregion

    #region Eternal Difficulty
    public UILabel NormalScoreLabel, HeroicScoreLabel, LegendaryScoreLabel;
    public Transform EternalHeroicLockTransform, EternalLegendaryLockTransform;

    #endregion


    void Awake()
    {
        // The instance is cached in Awake, so it is ready when OnEnable runs.
        _lt = LegendaryTeam.Instance;
    }

    void OnEnable()
    {
        _lt.MapController.DisableMapNavigate = true;

        if (_lt.Game.CurrentBattleMode != BattleModes.Eternal)
        {
            PveDifficultySelectionTransform.gameObject.SetActive(true);
            EternalDifficultySelectionTransform.gameObject.SetActive(false);

            TitleLabel.text = Loc.Map_ChooseDifficulty;
            DescriptionLabel.text = Loc.Map_DifficultySelection_Desc;

            // This relies on the MapModes order Normal < Heroic < Legendary, so Heroic is locked
            // only while the furthest mode is Normal.
            PVEHeroicLockTransform.gameObject.SetActive(_lt.UserData.MaxAchievedMapMode < MapModes.Heroic);
            PVELegendaryLockTransform.gameObject.SetActive(_lt.UserData.MaxAchievedMapMode < MapModes.Legendary);
            ShowActiveButton(LegendaryTeam.Instance.MapController.SelectedStageDifficulty);
        }
        else
        {
            PveDifficultySelectionTransform.gameObject.SetActive(false);
            EternalDifficultySelectionTransform.gameObject.SetActive(true);

            TitleLabel.text = Loc.Eternal_DifficultySelection_Title;
            DescriptionLabel.text = Loc.Eternal_DifficultySelection_Description;

            // Eternal Heroic opens once Legendary is reached, or once the player has reached map
            // 20 or later on Heroic.
            if (_lt.UserData.MaxAchievedMapMode == MapModes.Legendary || (_lt.UserData.MaxAchievedMapMode == MapModes.Heroic && _lt.UserData.MaxAchievedMapId >= 20))
                EternalHeroicLockTransform.gameObject.SetActive(false);
            else
                EternalHeroicLockTransform.gameObject.SetActive(true);

            // Eternal Legendary needs Legendary as the furthest mode, together with either map 20
            // or later, or a Legendary score above zero on stage 20.
            if (_lt.UserData.MaxAchievedMapMode == MapModes.Legendary && (_lt.UserData.MaxAchievedMapId >= 20 ||
                (_lt.UserData.StageScores.ContainsKey(20) && _lt.UserData.StageScores[20].ContainsKey(MapModes.Legendary) &&
                 _lt.UserData.StageScores[20][MapModes.Legendary] > 0)))
                EternalLegendaryLockTransform.gameObject.SetActive(false);
            else
                EternalLegendaryLockTransform.gameObject.SetActive(true);

            // A difficulty with no recorded eternal score shows 0.
            NormalScoreLabel.text = string.Format("{0}", _lt.UserData.EternalFightScores.ContainsKey(MapModes.Normal) ? _lt.UserData.EternalFightScores[MapModes.Normal] : 0);
            HeroicScoreLabel.text = string.Format("{0}", _lt.UserData.EternalFightScores.ContainsKey(MapModes.Heroic) ? _lt.UserData.EternalFightScores[MapModes.Heroic] : 0);
            LegendaryScoreLabel.text = string.Format("{0}", _lt.UserData.EternalFightScores.ContainsKey(MapModes.Legendary) ? _lt.UserData.EternalFightScores[MapModes.Legendary] : 0);
        }
    }

    void OnDisable()
    {
        // Unlocks map navigation again when the picker closes; it was locked in OnEnable.
        _lt.MapController.DisableMapNavigate = false;
    }

    public void ChangeDifficulty(MapModes difficulty)
    {
        // In the PvE panel, picking the difficulty that is already selected just closes the
        // window. In the eternal panel the same choice is applied again.
        if (difficulty == _lt.MapController.SelectedStageDifficulty && !_lt.MapController.DifficultySelectionController.EternalDifficultySelectionTransform.gameObject.activeInHierarchy)
        {
            WindowController.Instance.CloseChildWindow(WindowIdentifiers.DifficultySelection, VisibleResourceBars.Automatic);
            return;
        }

        _lt.MapController.SelectedStageDifficulty = difficulty;

        ShowActiveButton(difficulty);

        // Map friends are reloaded because they depend on the selected difficulty.
        _lt.MapController.InitiliazeMapFriends();

        //Save to PlayerPrefs
        PlayerPrefs.SetInt("selectedDifficultyId", (int)difficulty);
    }
    #region UI Manipulate Methods
    /// <summary>
    /// Clears all three glows, then lights the one for the given difficulty. Any other value leaves
    /// none lit.
    /// </summary>
    private void ShowActiveButton(MapModes difficulty)
    {
        PVENormalGlowTransform.gameObject.SetActive(false);
        PVEHeroicGlowTransform.gameObject.SetActive(false);
        PVELegendaryGlowTransform.gameObject.SetActive(false);
        switch (difficulty)
        {
            case MapModes.Normal:
                PVENormalGlowTransform.gameObject.SetActive(true);
                break;
            case MapModes.Heroic:
                PVEHeroicGlowTransform.gameObject.SetActive(true);
                break;
            case MapModes.Legendary:
                PVELegendaryGlowTransform.gameObject.SetActive(true);
                break;
        }
    }
    #endregion
}
