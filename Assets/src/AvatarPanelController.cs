/*
 * Drives a four-slot avatar panel that lists either the party heroes or the heroes not in the
 * party, and tracks which slot, and so which hero, is active. Assigning CurrentAvatarPanelState
 * refills the icons and relabels ChangeAvatarButton. ChangeAvatarIcons toggles the state by
 * negating its numeric value, e.g. 1 becomes -1. ActiveAvatarIndex moves the highlight, updates
 * ActiveHeroId and raises the static ActiveHeroChanged; ActiveHero and ActiveCharacter look up by
 * that id. OnEnable reapplies the state and picks the starting slot.
 */
using Assets.Scripts.GUI;
using Assets.Scripts.GUI.Window;
using LegendaryLibrary.Models.General;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class AvatarPanelController : MonoBehaviour
{
    public int ActiveHeroId;
    /// <summary>
    /// Slots 0 to 3 are indexed directly, so at least four icons must be assigned.
    /// </summary>
    public Button_AvatarPanel_AvatarIcon[] AvatarIcons;
    public LegendaryTeamButton ChangeAvatarButton;

    bool _markSelectedHero;
    int _activeAvatarIndex;
    AvatarPanelStates _currentAvatarPanelState;

    /// <summary>
    /// Static, so handlers hear changes from every panel instance. It is raised only on the normal
    /// ActiveAvatarIndex path.
    /// </summary>
    public static event Action ActiveHeroChanged;

    /// <summary>
    /// When set, clicks on every other icon of this panel are ignored; OnEnable clears it.
    /// </summary>
    public Button_AvatarPanel_AvatarIcon ForcedAvatarIconToClick { get; set; }

    public AvatarPanelStates CurrentAvatarPanelState
    {
        get
        {
            return _currentAvatarPanelState;
        }
        set
        {
            _currentAvatarPanelState = value;

            // The setter refills the icons, so assigning the current value again also refreshes
            // them. Values other than these two are only stored.
            if (_currentAvatarPanelState == AvatarPanelStates.ActiveHeroes)
            {
                SetHeroesOnParty();
                // The label text is the one that the change button's ArrangeToolTip compares
                // against to pick its tooltip.
                ChangeAvatarButton.Label.text = string.Format(Loc.Vault_Arsenal);
            }

            else if (_currentAvatarPanelState == AvatarPanelStates.InActiveHeroes)
            {
                SetHeroesNotOnParty();
                ChangeAvatarButton.Label.text = string.Format(Loc.Vault_Heroes);
            }
        }
    }

    public bool DisableAvatarClick { get; set; }

    public bool MarkSelectedHero
    {
        get
        {
            return _markSelectedHero;
        }
        set
        {
            _markSelectedHero = value;
            // Affects only the icon at the current index.
            AvatarIcons[_activeAvatarIndex].IsSelected = value;
        }
    }

    public bool ShowUnspentPoints
    {
        set
        {
            foreach (var avatarIcon in AvatarIcons)
            {
                if (value)
                    avatarIcon.EnableSkillPoints();

                else
                    avatarIcon.DisableSkillPoints();
            }
        }
    }

    public int ActiveAvatarIndex
    {
        get
        {
            return _activeAvatarIndex;
        }
        set
        {
            //Special case (Tutorial)
            if (LegendaryTeam.Instance.CurrentTutorialStep == TutorialSteps.Inventory && value != 1)
            {
                _activeAvatarIndex = 0;
                ActiveHeroId = AvatarIcons[_activeAvatarIndex].HeroId;
            }

            else
            {
                // The old icon is cleared before the index moves, so only one icon stays
                // highlighted.
                AvatarIcons[_activeAvatarIndex].IsSelected = false;
                _activeAvatarIndex = value;
                AvatarIcons[_activeAvatarIndex].IsSelected = true;
                ActiveHeroId = AvatarIcons[_activeAvatarIndex].HeroId;

                if (ActiveHeroChanged != null)
                    ActiveHeroChanged();
            }
        }
    }

    public int TargetAvatarIndex { get; set; }

    public LegendaryLibrary.Models.Documents.User.Hero ActiveHero
    {
        get
        {
            return LegendaryTeam.Instance.Heroes[ActiveHeroId];
        }
    }

    public CharacterBehaviour ActiveCharacter
    {
        get
        {
            return LegendaryTeam.Instance.Characters[ActiveHeroId];
        }
    }

    void Awake()
    {
        _currentAvatarPanelState = AvatarPanelStates.ActiveHeroes;
    }

    void OnEnable()
    {
        // Skills, Consul or an open VaultItemUpgrade window force party heroes. Otherwise the
        // stored state is reassigned, which reruns the setter to refill the icons.
        if (LegendaryTeam.Instance.CurrentWindow == LegendaryTeamWindows.Skills ||
            LegendaryTeam.Instance.CurrentWindow == LegendaryTeamWindows.Consul ||
            WindowController.Instance.IsWindowOpened(WindowIdentifiers.VaultItemUpgrade))
        {
            CurrentAvatarPanelState = AvatarPanelStates.ActiveHeroes;
        }

        else
            CurrentAvatarPanelState = _currentAvatarPanelState;

        // Only values above 0 count, so 0 and -1 both start at slot 0. For example,
        // TargetAvatarIndex 2 selects slot 2 and then resets to -1, so the next enable starts at
        // slot 0.
        if (TargetAvatarIndex > 0)
        {
            ActiveAvatarIndex = TargetAvatarIndex;
            TargetAvatarIndex = -1;
        }
            
        else
            ActiveAvatarIndex = 0;

        ForcedAvatarIconToClick = null;
    }

    public void SetHeroesOnParty()
    {
        // With a party of three, slots 0 to 2 get hero ids and slot 3 gets -1, which shows the
        // empty avatar.
        for (int i = 0; i < 4; i++)
        {
            if (LegendaryTeam.Instance.HeroesOnParty.Count > i)
                AvatarIcons[i].HeroId = LegendaryTeam.Instance.HeroesOnParty[i].CharacterId;

            else
                AvatarIcons[i].HeroId = -1;

            AvatarIcons[i].IsSelected = false;
        }
    }

    public void SetHeroesNotOnParty()
    {
        List<LegendaryLibrary.Models.Documents.User.Hero> heroesNotOnParty =
            LegendaryTeam.Instance.Heroes.Values
            .Where(h => h.IsOnParty == false)
            .ToList();

        // With no heroes off the party, the icons keep their previous heroes and highlight.
        if (heroesNotOnParty.Count <= 0)
            return;

        for (int i = 0; i < 4; i++)
        {
            if (heroesNotOnParty.Count > i)
                AvatarIcons[i].HeroId = heroesNotOnParty[i].CharacterId;

            else
                AvatarIcons[i].HeroId = -1;

            AvatarIcons[i].IsSelected = false;
        }
    }

    public void ChangeAvatarIcons()
    {
        int panelState = (int)CurrentAvatarPanelState;
        // Toggles only between states whose values are negatives of each other.
        panelState = -panelState;
        CurrentAvatarPanelState = (AvatarPanelStates)panelState;

        // After switching lists, selection returns to the first slot.
        ActiveAvatarIndex = 0;
    }
}
