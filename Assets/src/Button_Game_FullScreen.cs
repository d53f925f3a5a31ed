/*
 * Full-screen toggle button that works from raw finger-down gestures. On enable, and only if at
 * least one of the two sprites is set, it lays out the sprites and label for its location and
 * starts listening for finger presses. A press casts a ray into the scene and reacts only when
 * this button's own collider is hit. It then listens for the resolution change and asks
 * LegendaryTeam to switch full-screen mode. When the resolution changes, the sprites and label are
 * laid out again.
 */
using LegendaryLibrary.Models.General;
using UnityEngine;
using LegendaryLibrary.Models.Documents.User;

public class Button_Game_FullScreen : UnityEngine.MonoBehaviour 
{
    public FullScreenButtonLocations FullScreenButtonLocation;
    public UISprite SettingsFullScreenButtonSprite;
    public UISprite MainMenuFullScreenButtonSprite;
    public UILabel Label; 
    /// <summary>
    /// Kept as a field so each raycast writes its result into the same struct.
    /// </summary>
    private RaycastHit _hit;
    private UnityEngine.Camera _mainCamera;

    void Start()
    {
        _mainCamera = UnityEngine.Camera.main;
    }

    private void OnEnable() 
    {
        if (MainMenuFullScreenButtonSprite != null || SettingsFullScreenButtonSprite != null)
        {
            LegendaryTeam.Instance.ArrangeFullScreenSprite(MainMenuFullScreenButtonSprite, SettingsFullScreenButtonSprite, FullScreenButtonLocation);
            LegendaryTeam.Instance.ArrangeFullScreenLabel(Label);
            VallarixGestureManager.OnFingerDown += GoFullScreen_OnFingerDown;
        }
    }

    void OnDisable()
    {
        VallarixGestureManager.OnFingerDown -= GoFullScreen_OnFingerDown;
        LegendaryTeam.Instance.ResolutionChanged -= GoFullScreen_ResolutionChanged;
    }

    void GoFullScreen_OnFingerDown(Vector2 fingerPos)
    {
        Vector3 cursorVector = _mainCamera.ScreenToWorldPoint(fingerPos);
        // The cast starts Constants.CursorDistance behind the world point and goes 10 units
        // forward, filtered by the given layer mask.
        if (Physics.Raycast(cursorVector - Constants.CursorDistance, Vector3.forward, out _hit, 10f, 268435456))
        {
            // The gesture event reaches every listener, so a hit on another collider is ignored
            // here.
            if (_hit.collider.transform.gameObject != gameObject) return;
            LegendaryTeam.Instance.CommonUIController.FireGuiButtonPressed();
            // Removing before adding keeps exactly one ResolutionChanged handler, however many
            // times the button is pressed.
            LegendaryTeam.Instance.ResolutionChanged -= GoFullScreen_ResolutionChanged;
            LegendaryTeam.Instance.ResolutionChanged += GoFullScreen_ResolutionChanged;
            LegendaryTeam.Instance.FullScreenOperations();
        }
    }

    private void GoFullScreen_ResolutionChanged()
    {
        LegendaryTeam.Instance.ArrangeFullScreenSprite(MainMenuFullScreenButtonSprite, SettingsFullScreenButtonSprite, FullScreenButtonLocation);
        LegendaryTeam.Instance.ArrangeFullScreenLabel(Label);
    }
}
