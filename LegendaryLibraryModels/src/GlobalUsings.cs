// Namespaces that the models use as qualifiers (MapData.MapModes, MapProgress.InGameRewardStatus).
global using MapData = LegendaryLibrary.Models.General.MapData;
global using MapProgress = LegendaryLibrary.Models.General.MapData.MapProgress;
