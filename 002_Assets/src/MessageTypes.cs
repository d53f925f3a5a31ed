/// <summary>
/// Messages of the reference code dialog.
/// </summary>
public enum MessageTypes
{
    ReferenceCodeInputError,
    ReferenceCodeOK,
    ReferenceCodeEntered,
    ReferenceCodeWrong
}
