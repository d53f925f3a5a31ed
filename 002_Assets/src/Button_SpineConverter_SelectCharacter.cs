using Assets.Scripts.Audio;
using Assets.Scripts.GUI.Window.SubScripts;
using Assets.Scripts.InputHandling.Base.InputCommands.Base;
using Assets.Scripts.Utility;
using LegendaryLibrary.Core.Runtime;
using UnityEngine;

/// <summary>
/// Developer button that fills the Spine conversion window's input field.
/// </summary>
public class Button_SpineConverter_SelectCharacter : MonoBehaviour
{
    public SpineCharacterTypes CharacterType;

    void OnClick()
    {
        // Passes the enum member's name as text, not its numeric value.
        SpineJsonConverter.Window_SpineJsonConvert.AssignValueToInputField(CharacterType.ToString());
    }
}
