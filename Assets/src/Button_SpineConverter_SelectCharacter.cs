/*
 * Click handler that writes the selected character type's name into the Spine JSON converter
 * window's input field.
 */
using Assets.Scripts.Utility;
using UnityEngine;

public class Button_SpineConverter_SelectCharacter : MonoBehaviour
{
    public SpineCharacterTypes CharacterType;

    void OnClick()
    {
        SpineJsonConverter.Window_SpineJsonConvert.AssignValueToInputField(CharacterType.ToString());
    }
}
