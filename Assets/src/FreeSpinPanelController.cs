/*
 * Declares an empty MonoBehaviour; attaching it adds no behavior of its own.
 */
using UnityEngine;
using LegendaryLibrary.Models.General;
using Assets.Scripts.Models;

public class FreeSpinPanelController : MonoBehaviour {
}
