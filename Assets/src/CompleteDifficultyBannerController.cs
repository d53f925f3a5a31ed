/*
 * On every enable, fills the completion banner with the congratulations title plus the flag color
 * and description for the last played map mode, then saves that mode in PlayerPrefs. A mode other
 * than Normal, Heroic or Legendary leaves the color and description from the previous showing.
 */
using UnityEngine;

public class CompleteDifficultyBannerController : MonoBehaviour
{
    public UISprite DifficultyFlagSprite;

    public UILabel LabelVictoryTitle;
    public UILabel LabelVictoryDescription;

    LegendaryTeam _lt;

    /// <summary>
    /// Private but serialized, so these colors come from the inspector.
    /// </summary>
    [SerializeField]
    Color _completeNormalModeColor;

    [SerializeField]
    Color _completeHeroiclModeColor;

    [SerializeField]
    Color _completeLegendaryModeColor;

    void Awake()
    {
        _lt = LegendaryTeam.Instance;
    }

    void OnEnable()
    {
        LabelVictoryTitle.text = Loc.Game_Congratulations;

        if (_lt.UserData.LastPlayedMapMode == LegendaryLibrary.Models.General.MapData.MapModes.Normal)
        {
            DifficultyFlagSprite.color = _completeNormalModeColor;
            LabelVictoryDescription.text = Loc.MainMap_Complete_Normal_Difficulty;
        }

        else if (_lt.UserData.LastPlayedMapMode == LegendaryLibrary.Models.General.MapData.MapModes.Heroic)
        {
            DifficultyFlagSprite.color = _completeHeroiclModeColor;
            LabelVictoryDescription.text = Loc.MainMap_Complete_Heroic_Difficulty;
        }

        else if (_lt.UserData.LastPlayedMapMode == LegendaryLibrary.Models.General.MapData.MapModes.Legendary)
        {
            DifficultyFlagSprite.color = _completeLegendaryModeColor;
            LabelVictoryDescription.text = Loc.MainMap_Complete_Legendary_Difficulty;
        }

        // The mode is saved as its integer value under the key "CurrentShowedCompleteBanner" and
        // overwritten each time the banner is enabled; string.Format with no arguments returns the
        // key unchanged.
        PlayerPrefs.SetInt(string.Format("CurrentShowedCompleteBanner"), (int)_lt.UserData.LastPlayedMapMode);
    }
}
