/// <summary>
/// What a console button does; set on the button in the scene.
/// </summary>
public enum ButtonActions
{
}
