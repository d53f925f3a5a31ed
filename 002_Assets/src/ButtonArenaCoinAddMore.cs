using UnityEngine;

/// <summary>
/// The add more button of the arena coin counter.
/// </summary>
public class ButtonArenaCoinAddMore : MonoBehaviour
{
}
