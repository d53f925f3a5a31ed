using UnityEngine;
using LegendaryLibrary;
using LegendaryLibrary.Models.General;
using Assets.Scripts.GUI.Window;

/// <summary>
/// Holds the name label, level label and level arrow that an avatar hover shows; the fields are
/// filled in the inspector.
/// </summary>
public class AvatarHoverReferenceScript : MonoBehaviour
{

    public UILabel AvatarHeroNameLabel;
    public UILabel AvatarHeroLevelLabel;
    public Transform AvatarHeroLevelArrow;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {

    }
}
