using UnityEngine;

/// <summary>
/// The add more button of the crystal counter.
/// </summary>
public class ButtonCrystalAddMore : MonoBehaviour
{
}
