/*
 * Holds inspector references to a profile character's labels, experience slider and child
 * transforms, which OthersProfile.InitializeHero styles, fills and hides.
 */
using LegendaryLibrary.Models.General.CharacterData;
using UnityEngine;

public class ProfileCharacterScript : MonoBehaviour
{
    public CharacterTypes CharacterType;

    public UILabel CharacterInfoLabel;
    public UILabel AttackLabel;
    public UILabel ArmorLabel;
    public UILabel HealthLabel;
    public UISlider ExperienceSlider;

    public Transform Stats;
    public Transform CharacterLevel;
    public Transform Experience;

    private void Awake()
    {
    }

    private void OnEnable()
    {
    }
}
