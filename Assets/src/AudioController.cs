using Assets.Scripts.GUI.Window;
using LegendaryLibrary.Models.General;
using System.Collections;
using UnityEngine;

/// <summary>
/// Behaviour to control audio operations
/// </summary>
public class AudioController : MonoBehaviour
{
    /// <summary>
    /// Audio source to play different gui audio clips
    /// </summary>
    public AudioSource GuiAudioSource;

    /// <summary>
    /// Audio source to play different gui audio clips
    /// </summary>
    public AudioSource GuiAudioSource2;

    /// <summary>
    /// Audio source to play different gui audio clips
    /// </summary>
    public AudioSource GuiAudioSource3;

    /// <summary>
    /// Audio source to play different background audio clips
    /// </summary>
    public AudioSource BackgroundAudioSource;

    /// <summary>
    /// Click effect xaudio clip
    /// </summary>
    public AudioClip AudioClipButton;

    /// <summary>
    /// Click effect xaudio clip others 
    /// </summary>
    public AudioClip AudioClipButtonOthers;

    /// <summary>
    /// DragDropStarted effect xaudio clip
    /// </summary>
    public AudioClip AudioClipDragDropStarted;

    /// <summary>
    /// DragDropEnded effect xaudio clip
    /// </summary>
    public AudioClip AudioClipDragDropEnded;

    /// <summary>
    /// Main menu xaudio clip
    /// </summary>
    public AudioClip MainMenuAudioClip;

    /// <summary>
    /// Energy Up audio clip
    /// </summary>
    public AudioClip AudioClipEnergyUp;

    /// <summary>
    /// Energy Down audio clip
    /// </summary>
    public AudioClip AudioClipEnergyDown;

    /// <summary>
    /// Gold Up audio clip
    /// </summary>
    public AudioClip AudioClipGoldUp;

    /// <summary>
    /// Gold Down audio clip
    /// </summary>
    public AudioClip AudioClipGoldDown;

    /// <summary>
    /// Crystal Up audio clip
    /// </summary>
    public AudioClip AudioClipCrystalUp;

    /// <summary>
    /// Crystal Down audio clip
    /// </summary>
    public AudioClip AudioClipCrystalDown;

    /// <summary>
    /// Tutorial info box selected audio clip
    /// </summary>
    public AudioClip AudioClipTutorialInfoBoxSelected;

    /// <summary>
    /// Fight Entry audio clip
    /// </summary>
    public AudioClip AudioClipFightEntry;

    /// <summary>
    /// Tap Paladin audio clip
    /// </summary>
    public AudioClip AudioClipTapPaladin;

    /// <summary>
    /// Tap Wizard audio clip
    /// </summary>
    public AudioClip AudioClipTapWizard;

    /// <summary>
    /// Tap Sinlord audio clip
    /// </summary>
    public AudioClip AudioClipTapSinlord;

    /// <summary>
    /// Tap Monk audio clip
    /// </summary>
    public AudioClip AudioClipTapMonk;

    /// <summary>
    /// Tap Priest audio clip
    /// </summary>
    public AudioClip AudioClipTapPriest;

    /// <summary>
    /// Tap Gladiator audio clip
    /// </summary>
    public AudioClip AudioClipTapGladiator;

    /// <summary>
    /// Tap Assasin audio clip
    /// </summary>
    public AudioClip AudioClipTapAssasin;

    /// <summary>
    /// Tap Hunter audio clip
    /// </summary>
    public AudioClip AudioClipTapHunter;

    /// <summary>
    /// Wheel Of Fortune1 audio clip
    /// </summary>
    public AudioClip AudioClipWheelOfFortune1;

    /// <summary>
    /// Wheel Of Fortune2 audio clip
    /// </summary>
    public AudioClip AudioClipWheelOfFortune2;

    /// <summary>
    /// Common Tab audio clip
    /// </summary>
    public AudioClip AudioClipCommonTab;

    /// <summary>
    /// Common Info Screen Positive audio clip
    /// </summary>
    public AudioClip AudioClipCommonInfoScreenPositive;

    /// <summary>
    /// Common Info Screen Negative audio clip
    /// </summary>
    public AudioClip AudioClipCommonInfoScreenNegative;

    /// <summary>
    /// Set only when a Game window opens during a fade; it stops every running fade loop until a
    /// switch to the Game main window clears it.
    /// </summary>
    private bool _childWindowOpened;

    /// <summary>
    /// Subscribe the events.
    /// </summary>
    private void OnEnable()
    {
        // Every handler added here has a matching removal in OnDisable, so a disabled controller
        // plays no sounds and holds no subscriptions across a disable and re-enable.
        LegendaryTeam.Instance.SoundStatusChanged += SoundStatusChanged;
        LegendaryTeam.Instance.MusicStatusChanged += Instance_MusicStatusChanged;
        LegendaryTeam.Instance.SoundVolumeChanged += Instance_SoundVolumeChanged;
        LegendaryTeam.Instance.MusicVolumeChanged += Instance_MusicVolumeChanged;
        LegendaryTeam.Instance.MainWindowChanged += Instance_MainWindowChanged;
        LegendaryTeam.Instance.CommonUIController.GuiButtonPressed += Instance_GuiButtonPressed;
        LegendaryTeam.Instance.CommonUIController.OtherGuiButtonPressed += Instance_OtherGuiButtonPressed;
        LegendaryTeam.Instance.CommonUIController.EnterFightButtonPressed += CommonUIController_EnterFightButtonPressed;
        LegendaryTeam.Instance.CommonUIController.DecreaseCurrencyAnimationStarted += CommonUIController_DecreaseCurrencyAnimationStarted;
        LegendaryTeam.Instance.CommonUIController.IncreaseCurrencyAnimationStarted += CommonUIController_IncreaseCurrencyAnimationStarted;
        // Energy, drag-drop, tab and window events are static, so they are subscribed on the type
        // rather than on an instance.
        EnergyPanelController.DecreaseEnergyAnimationStarted += EnergyPanelController_DecreaseEnergyAnimationStarted;
        EnergyPanelController.IncreaseEnergyAnimationStarted += EnergyPanelController_IncreaseEnergyAnimationStarted;
        InventorySystemDragDropSlot.DragDropStarted += InventorySystemDragDropSlot_DragDropStarted;
        InventorySystemDragDropSlot.DragDropEnded += InventorySystemDragDropSlot_DragDropEnded;
        PanTabController.TabChanged += AudioController_TabChanged;
        WindowController.WindowOpening += AudioController_WindowOpening;
    }

    /// <summary>
    /// Disable the events.
    /// </summary>
    private void OnDisable()
    {
        LegendaryTeam.Instance.SoundStatusChanged -= SoundStatusChanged;
        LegendaryTeam.Instance.MusicStatusChanged -= Instance_MusicStatusChanged;
        LegendaryTeam.Instance.SoundVolumeChanged -= Instance_SoundVolumeChanged;
        LegendaryTeam.Instance.MusicVolumeChanged -= Instance_MusicVolumeChanged;
        LegendaryTeam.Instance.MainWindowChanged -= Instance_MainWindowChanged;
        LegendaryTeam.Instance.CommonUIController.GuiButtonPressed -= Instance_GuiButtonPressed;
        LegendaryTeam.Instance.CommonUIController.OtherGuiButtonPressed -= Instance_OtherGuiButtonPressed;
        LegendaryTeam.Instance.CommonUIController.EnterFightButtonPressed -= CommonUIController_EnterFightButtonPressed;
        LegendaryTeam.Instance.CommonUIController.DecreaseCurrencyAnimationStarted -= CommonUIController_DecreaseCurrencyAnimationStarted;
        LegendaryTeam.Instance.CommonUIController.IncreaseCurrencyAnimationStarted -= CommonUIController_IncreaseCurrencyAnimationStarted;
        EnergyPanelController.DecreaseEnergyAnimationStarted -= EnergyPanelController_DecreaseEnergyAnimationStarted;
        EnergyPanelController.IncreaseEnergyAnimationStarted -= EnergyPanelController_IncreaseEnergyAnimationStarted;
        InventorySystemDragDropSlot.DragDropStarted -= InventorySystemDragDropSlot_DragDropStarted;
        InventorySystemDragDropSlot.DragDropEnded -= InventorySystemDragDropSlot_DragDropEnded;
        PanTabController.TabChanged -= AudioController_TabChanged;
        WindowController.WindowOpening -= AudioController_WindowOpening;
    }

    /// <summary>
    /// Triggered when the sound volume changed.
    /// </summary>
    /// <param name="value">Current volume</param>
    private void Instance_SoundVolumeChanged(float value)
    {
        // Each source is checked for null because volume events can arrive even if a source is not
        // assigned in the scene.
        if (GuiAudioSource != null)
        {
            GuiAudioSource.volume = value;
        }

        if (GuiAudioSource2 != null)
        {
            GuiAudioSource2.volume = value;
        }

        if (GuiAudioSource3 != null)
        {
            GuiAudioSource3.volume = value;
        }
    }

    /// <summary>
    /// Triggered when the music volume changed.
    /// </summary>
    /// <param name="value">Current volume</param>
    private void Instance_MusicVolumeChanged(float value)
    {
        if (BackgroundAudioSource != null)
        {
            BackgroundAudioSource.volume = value;
        }
    }

    /// <summary>
    /// Triggered when the sound status changed
    /// </summary>
    /// <param name="currentStatus">current audio status</param>
    private void SoundStatusChanged(AudioStatus currentStatus)
    {
        InitializeSoundStatus(currentStatus);
    }

    /// <summary>
    /// Triggered when the music status changed
    /// </summary>
    /// <param name="currentStatus">current audio status</param>
    private void Instance_MusicStatusChanged(AudioStatus currentStatus)
    {
        InitializeMusicStatus(currentStatus);
    }

    /// <summary>
    /// Set the status of sound
    /// </summary>
    /// <param name="status">current status</param>
    public void InitializeSoundStatus(AudioStatus status)
    {
        // Status values other than On and Off fall through and leave the sources unchanged.
        switch (status)
        {
            case AudioStatus.On:

                if (GuiAudioSource != null)
                {
                    GuiAudioSource.enabled = true;
                }

                if (GuiAudioSource2 != null)
                {
                    GuiAudioSource2.enabled = true;
                }

                if (GuiAudioSource3 != null)
                {
                    GuiAudioSource3.enabled = true;
                }

                // Turning sound on reapplies the stored volume, because volume changes keep being
                // applied while the sources are disabled.
                InitializeSoundVolume(LegendaryTeam.Instance.SoundVolume);
                break;

            case AudioStatus.Off:

                if (GuiAudioSource != null)
                {
                    GuiAudioSource.enabled = false;
                }

                if (GuiAudioSource2 != null)
                {
                    GuiAudioSource2.enabled = false;
                }

                if (GuiAudioSource3 != null)
                {
                    GuiAudioSource3.enabled = false;
                }

                // Dropping the clips means re-enabling a source does not replay the last clip.
                // These calls have no null checks, so they need all three sources assigned.
                ClearAllGuiAudioSources();
                break;
        }
    }

    /// <summary>
    /// Set the value of sound volume
    /// </summary>
    /// <param name="soundVolume">sound volume</param>
    public void InitializeSoundVolume(float soundVolume)
    {
        if (GuiAudioSource != null)
        {
            GuiAudioSource.volume = soundVolume;
        }

        if (GuiAudioSource2 != null)
        {
            GuiAudioSource2.volume = soundVolume;
        }

        if (GuiAudioSource3 != null)
        {
            GuiAudioSource3.volume = soundVolume;
        }
    }

    /// <summary>
    /// Set the status of Music
    /// </summary>
    /// <param name="status">current status</param>
    public void InitializeMusicStatus(AudioStatus status)
    {
        switch (status)
        {
            case AudioStatus.On:
                if (BackgroundAudioSource != null)
                {
                    BackgroundAudioSource.enabled = true;
                }

                // Turning music on reapplies the stored volume, which also decides whether the
                // menu music starts.
                InitializeMusicVolume(LegendaryTeam.Instance.MusicVolume);
                break;

            case AudioStatus.Off:
                if (BackgroundAudioSource != null)
                {
                    BackgroundAudioSource.enabled = false;
                }

                // Clearing the clip means re-enabling the source does not resume the old track;
                // this line needs BackgroundAudioSource to be assigned.
                ClearBackgroundAudioSource();
                break;
        }
    }

    /// <summary>
    /// Initializes the value of the music volume.
    /// </summary>
    /// <param name="soundVolume">sound volume</param>
    public void InitializeMusicVolume(float soundVolume)
    {
        if (BackgroundAudioSource != null)
        {
            BackgroundAudioSource.volume = soundVolume;


            // Menu music starts only when nothing is playing, the current window is Default and no
            // loading panel is open. In every other case, including music that is already playing,
            // the source is stopped.
            if (!BackgroundAudioSource.isPlaying && LegendaryTeam.Instance.CurrentWindow != LegendaryTeamWindows.Game && LegendaryTeam.Instance.CurrentWindow == LegendaryTeamWindows.Default && !LegendaryTeam.Instance.LoadingController.IsLoadingPanelOpened)
            {
                PlayBackgroundAudio(MainMenuAudioClip, isLoop: true);
            }
            else
            {
                StopBackgroundAudio();
            }
        }
    }

    /// <summary>
    /// Fade out an audio clip by volume.
    /// </summary>
    /// <param name="audioSource">Audio source playing the clip.</param>
    /// <param name="fadeRate">Fade rate.</param>
    public void FadeOutAudioClip(AudioSource audioSource, float fadeRate)
    {
        // The fade runs as a coroutine on this controller, so disabling the controller ends the
        // fade.
        StartCoroutine(FadeOutAudioClipCoroutine(audioSource, fadeRate));
    }

    /// <summary>
    /// Fade out an audio clip by volume.
    /// </summary>
    /// <param name="audioSource">Audio source playing the clip.</param>
    /// <param name="fadeRate">Fade rate.</param>
    /// <returns></returns>
    public IEnumerator FadeOutAudioClipCoroutine(AudioSource audioSource, float fadeRate)
    {
        // Each call subscribes again; only the handler that sees a Game window removes the
        // subscription.
        WindowController.WindowOpened += GameController_ChildWindowOpened;

        // The loop stops at a volume of 0.1, not 0, so a faded source is left quiet but not
        // silent. Each step moves the volume a fraction fixedDeltaTime * fadeRate of the way to
        // zero. For example, with fixedDeltaTime 0.02 and fadeRate 5, each frame cuts the volume
        // by 10%.
        while (audioSource.volume > 0.1f && !_childWindowOpened)
        {
            audioSource.volume = Mathf.Lerp(audioSource.volume, 0, Time.fixedDeltaTime * fadeRate);
            // The loop yields once per rendered frame but uses the fixed time step, so the fade
            // speed depends on the frame rate.
            yield return 0;
        }
    }

    /// <summary>
    /// Checks if window is WindowTags.Game.
    /// </summary>
    /// <param name="window">Opened window.</param>
    private void GameController_ChildWindowOpened(WindowData window)
    {
        // Windows other than Game keep the subscription, so the fade keeps running.
        if (!WindowController.Instance.IsWindowOpenedByType(WindowTags.Game))
        {
            return;
        }

        WindowController.WindowOpened -= GameController_ChildWindowOpened;
        _childWindowOpened = true;
    }

    /// <summary>
    /// Play audio clip regarding the currency animation type.
    /// </summary>
    /// <param name="currencyPanelAnimationType">Animation type to play.</param>
    private void CommonUIController_IncreaseCurrencyAnimationStarted(CurrencyPanelAnimationTypes currencyPanelAnimationType)
    {
        switch (currencyPanelAnimationType)
        {
            case CurrencyPanelAnimationTypes.IncreaseGold:
                PlayGuiAudio(AudioClipGoldUp);
                break;

            case CurrencyPanelAnimationTypes.IncreaseCrystal:
                PlayGuiAudio(AudioClipCrystalUp);
                break;
        }
    }

    /// <summary>
    /// Play audio clip regarding the currency animation type..
    /// </summary>
    /// <param name="currencyPanelAnimationType">Animation type to play.</param>
    private void CommonUIController_DecreaseCurrencyAnimationStarted(CurrencyPanelAnimationTypes currencyPanelAnimationType)
    {
        switch (currencyPanelAnimationType)
        {
            case CurrencyPanelAnimationTypes.DecreaseGold:
                PlayGuiAudio(AudioClipGoldDown);
                break;

            case CurrencyPanelAnimationTypes.DecreaseCrystal:
                PlayGuiAudio(AudioClipCrystalDown);
                break;
        }
    }

    /// <summary>
    /// Play audio clip regarding the energy animation type..
    /// </summary>
    private void EnergyPanelController_DecreaseEnergyAnimationStarted()
    {
        PlayGuiAudio(AudioClipEnergyDown);
    }

    /// <summary>
    /// Play audio clip regarding the energy animation type..
    /// </summary>
    private void EnergyPanelController_IncreaseEnergyAnimationStarted()
    {
        PlayGuiAudio(AudioClipEnergyUp);
    }

    /// <summary>
    /// Play audio clip when drag drop ended.
    /// </summary>
    private void InventorySystemDragDropSlot_DragDropEnded()
    {
        PlayGuiAudio(AudioClipDragDropEnded);
    }

    /// <summary>
    /// Play audio clip when drag drop started.
    /// </summary>
    private void InventorySystemDragDropSlot_DragDropStarted()
    {
        PlayGuiAudio(AudioClipDragDropStarted);
    }

    /// <summary>
    /// Play audio clip when enter fight button pressed within MainMenu.
    /// </summary>
    private void CommonUIController_EnterFightButtonPressed()
    {
        PlayGuiAudio(AudioClipFightEntry);
    }

    /// <summary>
    /// Play audio clip when other gui buttons clicked.
    /// </summary>
    private void Instance_OtherGuiButtonPressed()
    {
        PlayGuiAudio(AudioClipButtonOthers);
    }

    /// <summary>
    /// Play audio clip when gui buttons clicked.
    /// </summary>
    private void Instance_GuiButtonPressed()
    {
        PlayGuiAudio(AudioClipButton);
    }

    /// <summary>
    /// Play audio clip when select a tab.
    /// </summary>
    /// <param name="tabID">tab id that user clicked</param>
    private void AudioController_TabChanged(string tabID)
    {
        PlayGuiAudio(AudioClipCommonTab);
    }

    /// <summary>
    /// Play audio clip when an information popup will open
    /// </summary>
    private void AudioController_WindowOpening(WindowData windowData)
    {
        // Only these five information screens play a popup sound. The common screen uses the
        // positive clip and the others use the negative clip.
        if (windowData.WindowIdentifier == WindowIdentifiers.InformationScreenCommon ||
            windowData.WindowIdentifier == WindowIdentifiers.InformationScreenBuyCrystal ||
            windowData.WindowIdentifier == WindowIdentifiers.InformationScreenInsufficientCrystal ||
            windowData.WindowIdentifier == WindowIdentifiers.InformationScreenInsufficientEnergy ||
            windowData.WindowIdentifier == WindowIdentifiers.InformationScreenInsufficientGold)
        {
            //A special case: To not effect playing information popup audio, if a connecting popup appeared:
            if (LegendaryTeam.Instance.InformationScreenController.CurrentScreen == InformationScreenTypes.Connecting ||
                LegendaryTeam.Instance.InformationScreenController.CurrentScreen == InformationScreenTypes.Loading)
            {
                return;
            }

            // This is a positive sound for the common screen and a negative sound for the
            // insufficient and buy-crystal screens.
            PlayGuiAudio(windowData.WindowIdentifier == WindowIdentifiers.InformationScreenCommon
                             ? AudioClipCommonInfoScreenPositive
                             : AudioClipCommonInfoScreenNegative);
        }
    }

    /// <summary>
    /// Change music audio when main menu window changed.
    /// </summary>
    /// <param name="window">Main window which opened.</param>
    private void Instance_MainWindowChanged(LegendaryTeamWindows window)
    {
        if (window == LegendaryTeamWindows.Game)
        {
            // Entering the Game window resets the flag, so a fade started later can run again.
            _childWindowOpened = false;
            StopBackgroundAudio();
        }
        else if (!BackgroundAudioSource.isPlaying)
        {
            PlayBackgroundAudio(MainMenuAudioClip, isLoop: true);
        }
    }

    /// <summary>
    /// Finds avaible audio source for playing gui audio clips
    /// </summary>
    /// <returns></returns>
    private AudioSource FindAvaibleGuiAudioSource()
    {
        // The three sources are picked in order of priority. When all three are busy, the third is
        // used anyway and its current clip is interrupted. All three must be assigned.
        if (!GuiAudioSource.isPlaying)
        {
            return GuiAudioSource;
        }

        if (!GuiAudioSource2.isPlaying)
        {
            return GuiAudioSource2;
        }

        return GuiAudioSource3;
    }

    /// <summary>
    /// Clears the audio clips of all gui audio sources
    /// </summary>
    private void ClearAllGuiAudioSources()
    {
        GuiAudioSource.clip = null;
        GuiAudioSource2.clip = null;
        GuiAudioSource3.clip = null;
    }

    /// <summary>
    /// Clears the audio clip of background audio source
    /// </summary>
    private void ClearBackgroundAudioSource()
    {
        BackgroundAudioSource.clip = null;
    }

    /// <summary>
    /// Play audio clip regarding the character type.
    /// </summary>
    /// <param name="characterType">Character type to get character audio.</param>
    public void PlayCharacterAudio(CharacterData.CharacterTypes characterType)
    {
        switch (characterType)
        {
            case CharacterData.CharacterTypes.Gladiator:
                PlayGuiAudio(AudioClipTapGladiator);
                break;

            case CharacterData.CharacterTypes.Hunter:
                PlayGuiAudio(AudioClipTapHunter);
                break;

            case CharacterData.CharacterTypes.Paladin:
                PlayGuiAudio(AudioClipTapPaladin);
                break;

            case CharacterData.CharacterTypes.Priest:
                PlayGuiAudio(AudioClipTapPriest);
                break;

            case CharacterData.CharacterTypes.SinLord:
                PlayGuiAudio(AudioClipTapSinlord);
                break;

            case CharacterData.CharacterTypes.Wizard:
                PlayGuiAudio(AudioClipTapWizard);
                break;

            case CharacterData.CharacterTypes.Monk:
                PlayGuiAudio(AudioClipTapMonk);
                break;

            case CharacterData.CharacterTypes.Assassin:
                PlayGuiAudio(AudioClipTapAssasin);
                break;
        }
    }

    /// <summary>
    /// Play gui audio clip.
    /// </summary>
    /// <param name="audioClip">Audio clip to play.</param>
    /// <param name="audioSource">Audio source to use.</param>
    /// <param name="delay">Audio clip delay.</param>
    /// <param name="isLoop">Play audio clip repeatedly.</param>
    public void PlayGuiAudio(AudioClip audioClip, AudioSource audioSource = null, float delay = 0, bool isLoop = false)
    {
        // Without an explicit source, the first idle gui source is used, so up to three gui sounds
        // can overlap.
        LegendaryTeamUtils.PlayAudio(audioSource ?? FindAvaibleGuiAudioSource(), audioClip, isLoop: isLoop, delay: delay);
    }

    /// <summary>
    /// Play background audio clip.
    /// </summary>
    /// <param name="audioClip">Audio clip to play.</param>
    /// <param name="audioSource">Audio source to use.</param>
    /// <param name="isStopFirst">Make stop before playing the audio.</param>
    /// <param name="isLoop">Play audio clip repeatedly.</param>
    /// <param name="delay">Audio clip delay.</param>
    public void PlayBackgroundAudio(AudioClip audioClip, AudioSource audioSource = null, bool isStopFirst = false, bool isLoop = false, float delay = 0)
    {
        if (audioSource == null)
        {
            // A null source means the shared background source is used.
            LegendaryTeamUtils.PlayAudio(BackgroundAudioSource, audioClip, stopFirst: isStopFirst, isLoop: isLoop, delay: delay);
        }
        else
        {
            LegendaryTeamUtils.PlayAudio(audioSource, audioClip, stopFirst: isStopFirst, isLoop: isLoop, delay: delay);
        }
    }

    /// <summary>
    /// Stop the specific audio at the target audio source
    /// </summary>
    /// <param name="audioSource">Audio source to use.</param>
    public void StopBackgroundAudio(AudioSource audioSource = null)
    {
        if (audioSource == null)
        {
            LegendaryTeamUtils.StopAudio(BackgroundAudioSource);
        }
        else
        {
            LegendaryTeamUtils.StopAudio(audioSource);
        }
    }
}
