// Stand-in for the Photon Unity Networking namespace `Photon`, which seven scripts import (`using Photon;`) while using nothing from it.
namespace Photon
{
    /// <summary>
    /// PUN's component base class; it keeps the namespace in existence. PUN's Photon.MonoBehaviour
    /// is left out on purpose: beside `using UnityEngine;` it would make every `: MonoBehaviour`
    /// in those scripts ambiguous.
    /// </summary>
    public class PunBehaviour : UnityEngine.MonoBehaviour
    {
    }
}
