/*
 * Toggles the global sound status on click and keeps labels and sprites showing the current state.
 * While enabled it listens for the sound-status-changed event and caches the status it reports.
 * The visuals are refreshed from shared constants on enable, on each status event and after each
 * click. When a slider is assigned, a click sets it to full or zero and copies that value into the
 * global volume before the settings are saved.
 */
using System.Collections.Generic;
using UnityEngine;

public class Button_Game_SoundOnOff : MonoBehaviour
{
    #region Properties

    public List<UILabel> SoundLabel;
    public List<UISprite> SoundSprite;
    public List<UISprite> SoundSpriteConverse;
    public UISlider SoundSlider;
    public bool IsInPauseMenu;

    /// <summary>
    /// Last status reported by the sound-status event; it keeps its default value until the first
    /// event arrives.
    /// </summary>
    private AudioStatus _audioStatus;
    #endregion

    #region Event & RPC Functions
    void OnEnable()
    {
        LegendaryTeam.Instance.SoundStatusChanged += LegendaryTeam_SoundStatusChanged;
        InitializeButton();
    }

    void OnDisable()
    {
        LegendaryTeam.Instance.SoundStatusChanged -= LegendaryTeam_SoundStatusChanged;
    }

    void OnClick()
    {
        LegendaryTeam.Instance.CommonUIController.FireGuiButtonPressed();
        LegendaryTeam.Instance.ChangeSoundStatus();

        if (SoundSlider != null)
        {
            // Reads the cached status, so the slider shows the new state only if the status event
            // fired during ChangeSoundStatus above.
            SoundSlider.value = _audioStatus == AudioStatus.On ? 1 : 0;
            LegendaryTeam.Instance.SoundVolume = SoundSlider.value;
        }

        LegendaryTeam.Instance.SaveGeneralSettings();
        InitializeButton();
    }

    private void InitializeButton()
    {
        if (SoundLabel != null)
        {
            foreach (UILabel someSoundLabel in SoundLabel)
            {
                someSoundLabel.text = Constants.CurrentSoundStatusLabel;
            }
        }

        if (SoundSprite != null)
        {
            foreach (UISprite someSoundSprite in SoundSprite)
            {
                // Pause-menu instances use the in-game sprite names; the converse list below gets
                // the sprite names for the opposite state.
                someSoundSprite.spriteName = IsInPauseMenu ? Constants.CurrentInGameSoundStatusSpriteName : Constants.CurrentSoundStatusSpriteName;
            }
        }

        if (SoundSpriteConverse != null)
        {
            foreach (UISprite someSoundSprite in SoundSpriteConverse)
            {
                someSoundSprite.spriteName = IsInPauseMenu ? Constants.ConverseInGameSoundStatusSpriteName : Constants.ConverseSoundStatusSpriteName;
            }
        }
    }

    private void LegendaryTeam_SoundStatusChanged(AudioStatus audioStatus)
    {
        InitializeButton();
        // The visuals are refreshed before the status is cached, which is harmless because
        // InitializeButton reads only the shared constants, not this field.
        _audioStatus = audioStatus;
    }
    #endregion
}
