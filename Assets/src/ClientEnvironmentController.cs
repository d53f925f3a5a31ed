/*
 * Holds the client's connection settings for the inspector and exposes the most recently awakened
 * instance through a static field, copying its debug flag into the logger on wake.
 */
using UnityEngine;
using Assets.Dranolio.PanLog;
using LegendaryLibrary.Models.General;
using ExitGames.Client.Photon;

/// <summary>
/// Client environment controller.
/// </summary>
public class ClientEnvironmentController : MonoBehaviour
{
    [HideInInspector, SerializeField]
    public ClientEnvironment ClientEnvironment;
    [HideInInspector, SerializeField]
    public ConnectionProtocol ClientConnectionProtocol;
    public static ClientEnvironmentController Instance;
    public bool IsDebugModeOn = true;

    private void Awake()
    {
        Instance = this;
        PanLog.IsDebugModeOn = IsDebugModeOn;
    }
}
