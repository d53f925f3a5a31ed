/*
 * Waits for the LegendaryTeam instance and then two more seconds before registering a
 * reflection-based handler for WindowController's WindowOpened event. The handler logs the window
 * identifier and asks PanEventManager to remove its registration.
 */
using Assets.Dranolio.PanEventManager;
using Assets.Scripts.GUI.Window;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Deneme : MonoBehaviour
{
    // Use this for initialization
    void Awake()
    {
        LegendaryTeam.InstanceCreated += LegendaryTeam_InstanceCreated;
    }
    void LegendaryTeam_InstanceCreated(LegendaryTeam lt)
    {
        StartCoroutine(B());
    }

    IEnumerator B()
    {
        yield return new WaitForSeconds(2);
        // The handler is private, so the binding flags pass Instance and NonPublic for the
        // reflection lookup.
        PanEventManager.RegisterEvent(WindowController.Instance, this, "WindowOpened", "WindowController_WindowOpened", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
    }

    void WindowController_WindowOpened(WindowData windowData)
    {
        Debug.LogError("Here>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>" + windowData.WindowIdentifier);
        PanEventManager.RemoveEvent(this, "WindowController_WindowOpened");
    }
}
