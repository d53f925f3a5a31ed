using Assets.Scripts.Buildings;
using Assets.Scripts.GUI.GameUI.GameStone;
using LegendaryLibrary.Models.General;
using LegendaryLibrary.Models.Single.GameModels.Dranolio;
using LegendaryLibrary.Models.Single.Pcvp;
using LegendaryLibrary.Photon.Operations;
using UnityEngine;

public class Window_MainMenu_DebugMenu : MonoBehaviour
{
    /// <summary>
    /// Empty constructor, and the class holds no members.
    /// </summary>
    public Window_MainMenu_DebugMenu()
    {
    
    }
}
