// The start's main level, offline area: the online-offline window that a lost connection opens (go offline, try again), the information screen's button that closes the connection message, the won stage's main-menu button, the main menu's go-online button and hero places.
using System.Linq;
using Assets.Scripts.GUI.Window;
using UnityEngine;

public static partial class Program
{
    static partial void BuildOffline(LegendaryTeam lt)
    {
        var window = Part<Window_Game_OnlineOffline>();
        AddWindow(WindowIdentifiers.OnlineOfflineDiffirences, window.transform);
        window.Button_GoOffline.AddComponent<Button_Game_GoOffline>();
        window.Button_TryAgain.AddComponent<Button_OnlineOffline_TryAgain>();
        Add<Button_InformationScreen_Respond>(lt.InformationScreenController.ButtonCenter.gameObject).ButtonType = InformationScreenButtons.Center;
        lt.CommonUIController.ButtonGoOnline.AddComponent<Button_Game_GoOnline>();
        // The won stage's window (as the stage is won offline, past the achievements' screen): its tooltip's buttons with their labels,
        // its main-menu button.
        var victory = lt.GameController.VictoryScreenScript;
        victory.OfflineTooltipSellButtonLabel.transform.parent = victory.OfflineTooltipSellButton;
        victory.OfflineTooltipBuyItemButtonLabel.transform.parent = victory.OfflineTooltipBuyItemButton;
        Button<Button_VictoryMenu_Right>(victory.OfflineVictoryButtons);
        // The main menu's hero places, with their level labels, as the party shows on them (the go-online button is shown after them).
        foreach (var place in lt.MainMenuController.CharacterPlaces) Fill(place.GetComponent<LevelInfoAnimation>(), 1);
    }
}
