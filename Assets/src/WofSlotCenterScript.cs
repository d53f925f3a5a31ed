/*
 * Moves its object to the "SlotCenter" layer each time it is enabled.
 */
using UnityEngine;

public class WofSlotCenterScript : MonoBehaviour
{
	void OnEnable ()
	{
		gameObject.layer = LayerMask.NameToLayer("SlotCenter");
	}
}
