/*
 * When enabled, takes the CharacterBehaviour from the same GameObject and copies its party place.
 * The object must have that component, or the second line of OnEnable throws. The hover and
 * tooltip handlers do nothing yet.
 */
using UnityEngine;
using System.Xml.Serialization;
using LegendaryLibrary.Models.General;

public class CharacterTooltip : MonoBehaviour
{
    public UILabel LevelUpLabel;
    public Transform CharacterLevel;
    public int characterPlace;

    private CharacterBehaviour _characterBehaviour;

    private void OnEnable()
    {
        _characterBehaviour = gameObject.GetComponent<CharacterBehaviour>();
        characterPlace = _characterBehaviour.CurrentPlaceOnHeroesOnParty;
    }

    /// <summary>
    /// OnHover of Plate.
    /// </summary>
    private void OnHover(bool isOver = true)
    {
        if (!isOver)
        {
            return;
        }
    }

    public void OnTooltip(bool show = true)
    {
    }

    // Use this for initialization
    private void Start()
    {
    }

    // Update is called once per frame
    private void Update()
    {
    }
}
