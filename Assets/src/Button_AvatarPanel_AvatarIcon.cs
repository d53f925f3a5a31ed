/*
 * One slot of an AvatarPanelController. HeroId chooses the head sprite, IsSelected redraws the
 * background, and a click makes this slot's Index the panel's active one. The owning panel is
 * chosen at click time: the common UI panel if it is active in the hierarchy, otherwise the panel
 * in the vault upgrade inventory. The skill-point badge is toggled by the panel's
 * ShowUnspentPoints.
 */
using LegendaryLibrary.Models.General;
using UnityEngine;

public class Button_AvatarPanel_AvatarIcon : MonoBehaviour
{
    LegendaryTeam _lt;
    bool _isSelected;
    int _heroId;

    /// <summary>
    /// Must equal this icon's position in the panel's AvatarIcons array, because a click assigns it
    /// as ActiveAvatarIndex.
    /// </summary>
    public int Index;
    public UISprite BackgroundIcon;
    public UISprite AvatarIcon;
    public GameObject SkillPointBox;
    public UILabel SkillPointLabel;

    public LegendaryTeam LT
    {
        get
        {
            return _lt ?? (_lt = LegendaryTeam.Instance);
        }
    }

    /// <summary>
    /// Write-only; the stored value is read by UpdateBackground.
    /// </summary>
    public bool IsSelected
    {
        set
        {
            _isSelected = value;
            UpdateBackground();
        }
    }

    public int HeroId
    {
        get
        {
            return _heroId;
        }

        set
        {
            _heroId = value;
            // A positive id is cast through byte to CharacterTypes and lowercased, e.g. a type
            // named Foo gives "head-foo"; the byte cast keeps only the low eight bits. Ids of 0 or
            // below, including the -1 empty marker, use the empty sprite.
            AvatarIcon.spriteName = _heroId > 0
                                        ? string.Format("head-{0}",
                                                        ((CharacterData.CharacterTypes)(byte)_heroId).
                                                            ToString().ToLower())
                                        : "icon-avatar-empty";

            // Refreshes the sprite immediately instead of waiting for the next frame.
            AvatarIcon.Update();
        }
    }

    void OnClick()
    {
        if (LT.CommonUIController.AvatarPanelController.gameObject.activeInHierarchy)
        {
            // The click is ignored for an empty slot, when the panel disables avatar clicks, or
            // when another icon is the forced one.
            if (HeroId == -1 ||
                LT.CommonUIController.AvatarPanelController.DisableAvatarClick ||

                //For Daily quest requirement. If this button is not the forced button, do not let
                LT.CommonUIController.AvatarPanelController.ForcedAvatarIconToClick != null
                && LT.CommonUIController.AvatarPanelController.ForcedAvatarIconToClick != this)
            {
                return;
            }

            LT.CommonUIController.AvatarPanelController.ActiveAvatarIndex = Index;
        }
        else
        {
            if (HeroId == -1 ||

                LT.VaultController.UpgradeItemInventory.AvatarPanelController.DisableAvatarClick ||

                //For Daily quest requirement. If this button is not the forced button, do not let
                LT.VaultController.UpgradeItemInventory.AvatarPanelController.ForcedAvatarIconToClick != null
                && LT.VaultController.UpgradeItemInventory.AvatarPanelController.ForcedAvatarIconToClick != this)
            {
                return;
            }

            LT.VaultController.UpgradeItemInventory.AvatarPanelController.ActiveAvatarIndex = Index;
        }
    }

    public void EnableSkillPoints()
    {
        // Empty slots leave the badge as it is.
        if (HeroId == -1)
            return;

        // A count of zero hides the badge; any other count is written to the label and shown.
        if (LT.Heroes[HeroId].UnspentSkillPoints == 0)
        {
            SkillPointBox.SetActive(false);
        }

        else
        {
            SkillPointLabel.text = string.Format("{0}", LT.Heroes[HeroId].UnspentSkillPoints);
            SkillPointBox.SetActive(true);
        }
    }

    public void DisableSkillPoints()
    {
        SkillPointBox.SetActive(false);
    }

    void UpdateBackground()
    {
        // The enlarged 105-pixel pushed background appears only for a selected icon while either
        // panel has MarkSelectedHero set. The vault panel counts only while its inventory is
        // active; every other case uses the 100-pixel empty background.
        if ((LT.VaultController.UpgradeItemInventory.transform.gameObject.activeInHierarchy
             && LT.VaultController.UpgradeItemInventory.AvatarPanelController.MarkSelectedHero) ||
            LT.CommonUIController.AvatarPanelController.MarkSelectedHero)
        {
            if (_isSelected)
            {
                BackgroundIcon.spriteName = "icon-avatar-pushed";
                BackgroundIcon.height = 105;
                BackgroundIcon.width = 105;
            }

            else
            {
                BackgroundIcon.spriteName = "icon-avatar-empty";
                BackgroundIcon.height = 100;
                BackgroundIcon.width = 100;
            }
        }

        else
        {
            BackgroundIcon.spriteName = "icon-avatar-empty";
            BackgroundIcon.height = 100;
            BackgroundIcon.width = 100;
        }

        BackgroundIcon.Update();
    }
}
