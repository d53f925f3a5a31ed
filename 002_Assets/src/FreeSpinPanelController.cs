using UnityEngine;
using Loc = Assets.Scripts.Models.Loc;
using LegendaryLibrary.Models.General;
using Assets.Scripts.Models;
using LegendaryLibrary.Models.General.LoadAssets;

/// <summary>
/// Component with no members. It exists only so it can be attached.
/// </summary>
public class FreeSpinPanelController : MonoBehaviour {
}
