/*
 * Declares only a private CharacterBehaviour field; the class has no methods.
 */
using UnityEngine;

public class CharacterTooltipHoverController : MonoBehaviour
{
    private CharacterBehaviour _characterBehaviour;
}
