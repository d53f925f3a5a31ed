/*
 * Music on/off button that can appear on several screens. It keeps its labels and sprites in sync
 * with the current music state. It listens to MusicStatusChanged while enabled. A click toggles
 * the music, sets the optional slider to full or zero volume, saves settings and redraws. The
 * pause-menu flag chooses the in-game sprite names.
 */
using System.Collections.Generic;

public class Button_Game_MusicOnOff : UnityEngine.MonoBehaviour 
{
    public List<UILabel> MusicLabel;
    public List<UISprite> MusicSprite;
    public List<UISprite> MusicSpriteConverse;
    public UISlider MusicSlider;
    public bool IsInPauseMenu;
    /// <summary>
    /// Last status received through MusicStatusChanged; the click handler uses it to choose the
    /// slider value.
    /// </summary>
    private AudioStatus _musicStatus;

    private void OnEnable()
    {
        LegendaryTeam.Instance.MusicStatusChanged += MusicStatusChanged;
        InitializeButton();
    }

    private void OnDisable()
    {
        LegendaryTeam.Instance.MusicStatusChanged -= MusicStatusChanged;
    }

    private void OnClick()
    {
        LegendaryTeam.Instance.CommonUIController.FireGuiButtonPressed();
        LegendaryTeam.Instance.ChangeMusicStatus();
        // The slider is optional: when it is set, On gives value 1 and volume 1, and anything else
        // gives 0.
        if (MusicSlider != null)
        {
            MusicSlider.value = _musicStatus == AudioStatus.On ? 1 : 0;
            LegendaryTeam.Instance.MusicVolume = MusicSlider.value;
        }
        LegendaryTeam.Instance.SaveGeneralSettings();
        InitializeButton();
    }

    /// <summary>
    /// Text and sprite names come from Constants, not from _musicStatus, so the redraw does not
    /// depend on the order of the assignments in MusicStatusChanged.
    /// </summary>
    private void InitializeButton()
    {
        if (MusicLabel != null)
        {
            foreach (var label in MusicLabel) label.text = Constants.CurrentMusicStatusLabel;
        }
        if (MusicSprite != null)
        {
            foreach (var sprite in MusicSprite) sprite.spriteName = IsInPauseMenu ? Constants.CurrentInGameMusicStatusSpriteName : Constants.CurrentMusicStatusSpriteName;
        }
        if (MusicSpriteConverse != null)
        {
            foreach (var sprite in MusicSpriteConverse) sprite.spriteName = IsInPauseMenu ? Constants.ConverseInGameMusicStatusSpriteName : Constants.ConverseMusicStatusSpriteName;
        }
    }

    private void MusicStatusChanged(AudioStatus status)
    {
        InitializeButton();
        _musicStatus = status;
    }
}
