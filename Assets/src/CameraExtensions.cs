using UnityEngine;

/// <summary>
/// Shows or hides one layer in what a camera draws, by its layer number (0 to 31).
/// </summary>
public static class CameraExtensions
{
    public static void LayerCullingShow(this Camera camera, int layer)
    {
        camera.cullingMask |= 1 << layer;
    }

    public static void LayerCullingHide(this Camera camera, int layer)
    {
        camera.cullingMask &= ~(1 << layer);
    }
}
