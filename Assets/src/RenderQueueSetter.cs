/*
 * At Start, sets every child renderer's material render queue to the Constants.RenderQueues entry
 * for RenderPurpose.
 */
using UnityEngine;

public class RenderQueueSetter : MonoBehaviour
{
    public RenderPurpose RenderPurpose;

    void Start()
    {
        Renderer[] renderers = GetComponentsInChildren<Renderer>();

        foreach (var renderer in renderers)
        {
            renderer.material.renderQueue = Constants.RenderQueues[RenderPurpose];
        }
    }
}
