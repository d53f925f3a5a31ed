// Namespaces of LegendaryLibraryModels that the scripts use as qualifiers (CharacterData.CharacterTypes, SkillData.SkillTier).
global using AchievementsData = LegendaryLibrary.Models.General.AchievementsData;
global using AdSalesData = LegendaryLibrary.Models.General.AdSalesData;
global using CharacterData = LegendaryLibrary.Models.General.CharacterData;
global using ItemData = LegendaryLibrary.Models.General.ItemData;
global using MapData = LegendaryLibrary.Models.General.MapData;
global using SkillData = LegendaryLibrary.Models.General.SkillData;
global using SocialData = LegendaryLibrary.Models.General.SocialData;
// Namespaces of this project that scripts use as qualifiers (LegendaryButtonExtensions.LegendaryScrollViewButton).
global using LegendaryButtonExtensions = Assets.Scripts.GUI.CommonUI.LegendaryButtonExtensions;
global using SpineJsonConverter = Assets.Scripts.Utility.SpineJsonConverter;
