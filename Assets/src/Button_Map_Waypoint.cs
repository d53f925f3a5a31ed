/*
 * A map waypoint that adds itself to MapController.Waypoints under its Index on Awake.
 */
using UnityEngine;


public class Button_Map_Waypoint : MonoBehaviour
{
    public int Index;

    protected void Awake()
    {
        LegendaryTeam.Instance.MapController.Waypoints.Add( Index, this );
    }

    /// <summary>
    /// Does nothing here; subclasses override it.
    /// </summary>
    public virtual void ChangeColliderStatus( bool isEnabled )
    {
    }
}
