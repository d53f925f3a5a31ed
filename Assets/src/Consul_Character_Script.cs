using UnityEngine;

/// <summary>
/// Marks a hero placed on the consul screen with the key of its character.
/// </summary>
public class Consul_Character_Script : MonoBehaviour
{
    public int CharacterIndex;
}
