/*
 * Declares an empty MonoBehaviour with no fields, methods or behavior.
 */
using LegendaryLibrary.Models.General;
using UnityEngine;

public class WheelOfFortune : MonoBehaviour
{
}
