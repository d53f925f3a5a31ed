using UnityEngine;

/// <summary>
/// The frame rate display of test builds; it also shows which server environment the client uses.
/// </summary>
public class HUDFPS : MonoBehaviour
{
    public string ServerType;
}
