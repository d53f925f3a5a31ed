using UnityEngine;

/// <summary>
/// The in-game debug console of test builds; LegendaryTeam keeps it found on the tracking items.
/// </summary>
public class PanConsole : MonoBehaviour
{
}
