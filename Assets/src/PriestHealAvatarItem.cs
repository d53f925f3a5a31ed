/*
 * Avatar button for one party character: Awake puts it on layer 27, and OnEnable names its head
 * sprite from the character, e.g. "Mage" gives "head-mage-trans", so CharacterBehaviour must be
 * set before it is enabled. The death handler ignores other characters and otherwise marks it
 * inactive, shows the gravestone and hides the glow.
 */
using UnityEngine;

public class PriestHealAvatarItem : MonoBehaviour
{
    private const int ButtonLayer = 27;
    public UISprite HeroAvatarSprite, AvatarBackgroundSprite, AvatarBackgroundGlowSprite;
    public UISprite GraveStoneSprite;
    public CharacterBehaviour CharacterBehaviour { get; set; }
    public bool IsActive;

    void Awake()
    {
        transform.gameObject.layer = ButtonLayer;
    }

    #region Game Events
    private void OnEnable()
    {
        HeroAvatarSprite.spriteName = string.Format("head-{0}-trans", CharacterBehaviour.Character.Name.ToLower());
    }

    private void OnDisable()
    {
        AvatarBackgroundGlowSprite.gameObject.SetActive(false);
    }
    

    public void HealAvatarItem_CharacterDead(CharacterBehaviour characterBehaviour)
    {
        if (characterBehaviour != CharacterBehaviour)
            return;
        IsActive = false;
        GraveStoneSprite.gameObject.SetActive(true);
        AvatarBackgroundGlowSprite.gameObject.SetActive(false);
    }
    #endregion
}
