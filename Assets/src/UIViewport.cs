using UnityEngine;

/// <summary>
/// Attaching this script to a camera will turn it into a viewport camera that mimics the bounds of the specified target box.
/// Basically this means that the camera such as a background camera in your UI won't keep scaling as the window is resized.
/// Instead the camera will remain within the bounds of the specified box.
/// Example usage: having a viewport camera render the background for the NGUI's demo list.
///
/// Setup:
/// - Create the boundaries. Create 4 game objects, name them whatever you want. Let's say TopLeft, BottomRight, TopRight, BottomLeft.
/// - Create a camera. Reset its position and rotation. Attach this script to it.
/// - Drag the TopLeft and BottomRight objects into the corresponding fields on the script. This will serve as the source bounds of the camera.
/// - Put the camera and these objects on their own layer, such as "UI Cameras". This will allow them to be rendered independently of others.
/// - Clear out the camera's background color and either disable the Skybox component or add an empty one to ensure transparency.
/// - Set the source camera as a child of the camera you just created.
/// - Move the source camera in the X and Z dimensions in order to frame what you want to see within the bounds.
/// - Adjust the Y and FieldOfView setting on the source camera until what it sees is what you want to see.
///
/// The result is a viewport camera which mimics the bounds of the source. Given that the source camera's position, rotation, and FOV
/// don't change, you will end up seeing exactly what you framed while the main camera's aspect ratio varies from 4:3 to 16:9 to 3:2 and beyond.
/// </summary>

[ExecuteInEditMode]
[RequireComponent(typeof(Camera))]
[AddComponentMenu("NGUI/UI/Viewport Camera")]
public class UIViewport : MonoBehaviour
{
    public Camera sourceCamera;
    public Transform topLeft;
    public Transform bottomRight;
    public float fullSize     = 1f;

    private Camera mCam;

    void Start ()
    {
        mCam = GetComponent<Camera>();
        // With no source camera assigned, the main camera frames the bounds.
        if (sourceCamera == null) sourceCamera = Camera.main;
    }

    void LateUpdate ()
    {
        // With either corner unassigned, nothing is updated and the camera's enabled state is left
        // as it is.
        if (topLeft != null && bottomRight != null)
        {
            // Deactivating the topLeft object hides the view by disabling this camera.
            if (topLeft.gameObject.activeInHierarchy)
            {
                Vector3 a = sourceCamera.WorldToScreenPoint(topLeft.position);
                Vector3 b = sourceCamera.WorldToScreenPoint(bottomRight.position);

                // Normalized 0..1 viewport rect from the two corners: x from topLeft, y from
                // bottomRight, since screen y grows upward. With a 1000x500 screen, a=(100,400)
                // and b=(600,100) give (0.1, 0.2, 0.5, 0.6).
                Rect r = new Rect(a.x / Screen.width,
                    b.y / Screen.height, (b.x - a.x) / Screen.width, (a.y - b.y) / Screen.height);

                // Orthographic size follows the rect's height, so fullSize is the size when the
                // box spans the full screen height; a 0.6 height with fullSize 1 gives 0.6.
                float s = fullSize * r.height;

                // The rect and size are written only when they differ from the current values.
                if (r != mCam.rect)
                    mCam.rect = r;

                if (mCam.orthographicSize != s)
                    mCam.orthographicSize = s;

                mCam.enabled = true;
            }
            else mCam.enabled = false;
        }
    }
}
