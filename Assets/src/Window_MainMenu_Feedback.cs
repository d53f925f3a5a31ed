/*
 * Empty MonoBehaviour: its only member is a constructor with an empty body, so it adds no
 * behaviour of its own.
 */
using Assets.Scripts.GUI.CommonUI.LegendaryButtonExtensions;
using Assets.Scripts.GUI.Window;
using LegendaryLibrary.Models.General;
using LegendaryLibrary.Photon.Operations;
using UnityEngine;

public class Window_MainMenu_Feedback : MonoBehaviour 
{
	public Window_MainMenu_Feedback()
	{

	}
}
