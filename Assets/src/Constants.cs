/*
 * Game-wide constants: stage and difficulty bounds, physics layer indices and masks, character and
 * enemy IDs, render queues, reward colours, and sound and music sprite and label names. Some
 * static strings are mutable and are filled in elsewhere.
 */
using LegendaryLibrary.Models.General;
using UnityEngine;

public static class Constants
{
    public const int MinStageCount = 1;
    public const int MaxStageCount = 25;
    /// <summary>
    /// The bounds are MapModes enum members, so any comparison between them follows the enum's
    /// underlying values.
    /// </summary>
    public const MapData.MapModes MinDifficultyLevel = MapData.MapModes.Easy;
    public const MapData.MapModes MaxDifficultyLevel = MapData.MapModes.Hard;

    /// <summary>
    /// The layer numbers are indices, and the Layer* masks are built by shifting 1 by the index.
    /// </summary>
    public const int LayerNoCharacter = 8;
    public const int LayerNoMyTeam = 9;
    public const int LayerNoOtherTeam = 10;
    /// <summary>
    /// 1 &lt;&lt; 8 = 256, 1 &lt;&lt; 9 = 512 and 1 &lt;&lt; 10 = 1024. Masks can be combined with
    /// |, for example LayerCharacter | LayerMyTeam = 768.
    /// </summary>
    public const int LayerCharacter = 1 << LayerNoCharacter;
    public const int LayerMyTeam = 1 << LayerNoMyTeam;
    /// <summary>
    /// The skill and full-screen masks are built from fixed indices 12 and 28, without a matching
    /// index constant.
    /// </summary>
    public const int LayerSkill = 1 << 12;
    public const int LayerOtherTeam = 1 << LayerNoOtherTeam;
    public const int DepthStartFrom = 4; //spare four for healthbar
    public const int HealthBarDepthStartFrom = 60;
    public const int LayerFullScreen = 1 << 28;

    /// <summary>
    /// Playable characters use IDs 1 to 8.
    /// </summary>
    public const int GLADIATOR_ID = 1;
    public const int HUNTER_ID = 2;
    public const int PALADIN_ID = 3;
    public const int PRIEST_ID = 4;
    public const int SINLORD_ID = 5;
    public const int WIZARD_ID = 6;
    public const int Monk_ID = 7;
    public const int ASSASSIN_ID = 8;

    /// <summary>
    /// Enemy IDs come in consecutive blocks of five, each ordered shooter, warrior, mage, elit,
    /// boss. A block's boss is therefore its first ID plus 4, for example 9 + 4 = 13.
    /// </summary>
    public const int BANDIT_SHOOTER_ID = 9;
    public const int BANDIT_WARRIOR_ID = 10;
    public const int BANDIT_MAGE_ID = 11;
    public const int BANDIT_ELIT_ID = 12;
    public const int BANDIT_BOSS_ID = 13;

    public const int DEAD_SHOOTER_ID = 14;
    public const int DEAD_WARRIOR_ID = 15;
    public const int DEAD_MAGE_ID = 16;
    public const int DEAD_ELIT_ID = 17;
    public const int DEAD_BOSS_ID = 18;

    public const int GOLEM_SHOOTER_ID = 19;
    public const int GOLEM_WARRIOR_ID = 20;
    public const int GOLEM_MAGE_ID = 21;
    public const int GOLEM_ELIT_ID = 22;
    public const int GOLEM_BOSS_ID = 23;

    public const int YETI_SHOOTER_ID = 24;
    public const int YETI_WARRIOR_ID = 25;
    public const int YETI_MAGE_ID = 26;
    public const int YETI_ELIT_ID = 27;
    public const int YETI_BOSS_ID = 28;

    public const int WEREWOLF_SHOOTER_ID = 29;
    public const int WEREWOLF_WARRIOR_ID = 30;
    public const int WEREWOLF_MAGE_ID = 31;
    public const int WEREWOLF_ELIT_ID = 32;
    public const int WEREWOLF_BOSS_ID = 33;

    /// <summary>
    /// Five rising values ordered from 1 to 5.
    /// </summary>
    public const int WIN_A_WAR_1 = 5;
    public const int WIN_A_WAR_2 = 25;
    public const int WIN_A_WAR_3 = 100;
    public const int WIN_A_WAR_4 = 500;
    public const int WIN_A_WAR_5 = 1000;

    /// <summary>
    /// A point 8 units along the positive z axis.
    /// </summary>
    public static readonly Vector3 CursorDistance = Vector3.forward * 8;

    /// <summary>
    /// These sound and music strings are mutable and stay null until code elsewhere assigns them.
    /// </summary>
    public static string CurrentSoundStatusLabel;
    public static string CurrentSoundStatusSpriteName;
    public static string ConverseSoundStatusSpriteName;

    public static string ConverseInGameSoundStatusSpriteName;
    public static string CurrentInGameSoundStatusSpriteName;

    public static string CurrentMusicStatusLabel;
    public static string CurrentMusicStatusSpriteName;
    public static string ConverseMusicStatusSpriteName;

    public static string ConverseInGameMusicStatusSpriteName;
    public static string CurrentInGameMusicStatusSpriteName;

    /// <summary>
    /// Several purposes share a queue: InGameCharacter and MainMenu both use 3004, and
    /// InGameAboveCharacter and Skill both use 3015.
    /// </summary>
    public static readonly System.Collections.Generic.Dictionary<RenderPurpose, int> RenderQueues = new System.Collections.Generic.Dictionary<RenderPurpose, int>
    {
        {RenderPurpose.InGame, 3002},
        {RenderPurpose.InGameBelowCharacter, 3003},
        {RenderPurpose.InGameCharacter, 3004}, 
        {RenderPurpose.InGameAboveCharacter, 3015 },
        {RenderPurpose.MainMenu, 3004}, 
        {RenderPurpose.Skill, 3015}, 
        {RenderPurpose.InFrontOfEverything, 3035}
    };

    /// <summary>
    /// Colour components are in the 0 to 1 range, and alpha defaults to 1.
    /// </summary>
    public static Color RewardEnergyColor = new Color(0.156f, 1f, 0f);
    public static Color RewardCrystalColor = new Color(0f, 0.75f, 1f);
    public static Color RewardGoldColor = new Color(1f, 0.643f, 0f);
    public static string SoundOffSpriteName = "volume-icon-close";
    public static string SoundOnSpriteName = "volume-icon";
    public static string SoundOffInGameSpriteName = "pause-volume-icon-close";
    public static string SoundOnInGameSpriteName = "pause-volume-icon";
    /// <summary>
    /// Static field initializers read these Loc values once, when the class is first used. A later
    /// change in Loc is not reflected here.
    /// </summary>
    public static string SoundOffLabel = Loc.Sound_SoundOff;
    public static string SoundOnLabel = Loc.Sound_SoundOn;
    public static string MusicOffSpriteName = "music-icon-close";
    public static string MusicOnSpriteName = "music-icon";
    public static string MusicOffInGameSpriteName = "pause-music-icon-close";
    public static string MusicOnInGameSpriteName = "pause-music-icon";
    public static string MusicOffLabel = Loc.Music_MusicOff;
    public static string MusicOnLabel = Loc.Music_MusicOn;

    public static string ChatServerSendPath = "/message/send/legendaryteam"; //Send Path for Quick Chat
    public static string ChatServerReceivePath = "/message/history/legendaryteam"; //Receive Path for Quick Chat
}
