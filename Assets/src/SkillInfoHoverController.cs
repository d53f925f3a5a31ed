/*
 * Declares an empty MonoBehaviour component with no fields or behaviour.
 */
using Assets.Scripts.GUI.Window;
using UnityEngine;
using Assets.Scripts.GUI;
using LegendaryLibrary.Models.General;

public class SkillInfoHoverController : MonoBehaviour
{
}
