using Assets.Scripts.GUI.Window;
using UnityEngine;
using Assets.Scripts.GUI;
using LegendaryLibrary.Models.General;
using LegendaryLibrary.Models.General.Skills;
using LegendaryLibrary.Models.Hero;

/// <summary>
/// Holds no members, so attaching it adds no behaviour.
/// </summary>
public class SkillInfoHoverController : MonoBehaviour
{
}
