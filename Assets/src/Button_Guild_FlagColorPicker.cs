/*
 * A colour swatch button. On Awake it tints its own sprite from the guild colour table. On click
 * it sends that colour and its enum value to the flag editor, which applies them to the banner or
 * the icon.
 */
using LegendaryLibrary.Models.Documents.Guild;
using UnityEngine;

public class Button_Guild_FlagColorPicker : MonoBehaviour
{
    public UISprite ButtonColorSprite;
    public GuildColors CurrentSelectedColor;

    private Color _buttonColor;
    private GuildColors _flagColor;
    private GuildController _guildController;

    private void Awake()
    {
        _guildController = LegendaryTeam.Instance.GuildController;
        ButtonColorSprite.color = _guildController.ColorDict[CurrentSelectedColor];
    }

    private void OnClick()
    {
        LegendaryTeam.Instance.GuildController.FlagCustomizationController.Window_EditFlag.SetItemColor(_guildController.ColorDict[CurrentSelectedColor], CurrentSelectedColor);
    }
}
