using Assets.Scripts.GUI.Window;
using Photon;
using LegendaryLibrary.Models.Formatters.XML;
using LegendaryLibrary.Models.Documents.Battle;

/// <summary>
/// The click handler does nothing.
/// </summary>
public class Button_Game_CheatWinAWar : UnityEngine.MonoBehaviour
{
    private void OnClick()
    {
    }
}
