/*
 * Runs a four-slot avatar panel that shows either the heroes in the party or the heroes outside
 * it, and tracks which slot is selected. Setting CurrentAvatarPanelState refills the icons and the
 * toggle label. Setting ActiveAvatarIndex moves the selection highlight, updates ActiveHeroId and
 * raises the static ActiveHeroChanged event. OnEnable chooses the state, applies any pending
 * TargetAvatarIndex and locks the toggle during two tutorial steps, while ActiveHero and
 * ActiveCharacter use ActiveHeroId as their lookup key.
 */
using System;
using System.Linq;
using LegendaryLibrary.Models.Documents.User;
using LegendaryLibrary.Models.General;

using UnityEngine;

public class UpgradeItem_AvatarPanelController : MonoBehaviour
{
    public int ActiveHeroId;

    public Button_AvatarPanel_AvatarIcon ForcedAvatarIconToClick { get; set; }
    public Button_AvatarPanel_AvatarIcon[] AvatarIcons;
    public UILabel ChangeAvatarIconsLabel;
    public Transform HoverTooltipTransform;
    /// <summary>
    /// Every assignment, even of the same value, refills all four icons and clears their selection
    /// flags before the label text is set.
    /// </summary>
    public AvatarPanelStates CurrentAvatarPanelState
    {
        get
        {
            return _currentAvatarPanelState;
        }
        set
        {
            _currentAvatarPanelState = value;
            switch (_currentAvatarPanelState)
            {
                case AvatarPanelStates.ActiveHeroes:
                    SetHeroesOnParty();
                    ChangeAvatarIconsLabel.text = string.Format(Loc.Vault_Arsenal);
                    break;
                case AvatarPanelStates.InActiveHeroes:
                    SetHeroesNotOnParty();
                    ChangeAvatarIconsLabel.text = string.Format(Loc.Vault_Heroes);
                    break;
            }
        }

    }
    public bool DisableAvatarClick { get; set; }
    
    private bool _markSelectedHero;
    private int _activeAvatarIndex;
    private AvatarPanelStates _currentAvatarPanelState;

    public bool MarkSelectedHero
    {
        get { return _markSelectedHero; }
        set
        {
            _markSelectedHero = value;
            // Only the icon at the current active index is flagged; a later ActiveAvatarIndex
            // assignment selects its icon regardless of this value.
            AvatarIcons[_activeAvatarIndex].IsSelected = value;
        }
    }

    /// <summary>
    /// Write-only: true enables skill points on every icon and false disables them on every icon.
    /// </summary>
    public bool ShowUnspentPoints
    {
        set
        {
            foreach (Button_AvatarPanel_AvatarIcon avatarIcon in AvatarIcons)
            {
                if (value)
                {
                    avatarIcon.EnableSkillPoints();
                }
                else
                {
                    avatarIcon.DisableSkillPoints();
                }
            }
        }
    }

    public int ActiveAvatarIndex
    {
        get { return _activeAvatarIndex; }
        set
        {
            // During the ConsulRune tutorial step only index 1 is accepted. Any other value keeps
            // the current selection, only resyncs ActiveHeroId and does not fire
            // ActiveHeroChanged.
            if (LegendaryTeam.Instance.CurrentTutorialStep == TutorialSteps.ConsulRune && value != 1)
            {
                ActiveHeroId = AvatarIcons[_activeAvatarIndex].HeroId;
                return;
            }
            // The old icon is deselected before the index changes, so only the new icon keeps the
            // highlight.
            AvatarIcons[_activeAvatarIndex].IsSelected = false;
            _activeAvatarIndex = value;
            AvatarIcons[_activeAvatarIndex].IsSelected = true;
            ActiveHeroId = AvatarIcons[_activeAvatarIndex].HeroId;
            // The event is static, so every subscriber is notified of changes from any instance of
            // this panel.
            if (ActiveHeroChanged != null)
            {
                ActiveHeroChanged();
            }
        }
    }
    public int TargetAvatarIndex { get; set; }
    public Hero ActiveHero
    {
        // An empty slot carries a HeroId of -1, so selecting one makes -1 the lookup key here and
        // in ActiveCharacter.
        get { return LegendaryTeam.Instance.Heroes[ActiveHeroId]; }
    }
    public CharacterBehaviour ActiveCharacter
    {
        get { return LegendaryTeam.Instance.Characters[ActiveHeroId]; }
    }

    public static event Action ActiveHeroChanged;

    void Awake()
    {
        // Writing the backing field skips the setter, so no icons are filled here; OnEnable later
        // assigns the state through the property.
        _currentAvatarPanelState = AvatarPanelStates.ActiveHeroes;
    }

    void OnEnable()
    {
        // In the Skills and Consul windows the panel always opens on party heroes. Elsewhere the
        // saved state is assigned again so the icons are refreshed.
        if (LegendaryTeam.Instance.CurrentWindow == LegendaryTeamWindows.Skills ||
            LegendaryTeam.Instance.CurrentWindow == LegendaryTeamWindows.Consul)
        {
            CurrentAvatarPanelState = AvatarPanelStates.ActiveHeroes;
        }
        else
        {
            CurrentAvatarPanelState = _currentAvatarPanelState;
        }

        // A pending target above zero is applied once and then reset to -1. Zero or a negative
        // value falls back to slot 0, so a target of 0 gives the same result.
        if (TargetAvatarIndex > 0)
        {
            ActiveAvatarIndex = TargetAvatarIndex;
            TargetAvatarIndex = -1;
        }
        else
        {
            ActiveAvatarIndex = 0;
        }
        ForcedAvatarIconToClick = null;
        // During the EnergyStonesUpgrade and ConsulRune steps, the toggle label is dimmed to half
        // alpha and its parent's collider is disabled, so the list cannot be switched.
        if (LegendaryTeam.Instance.CurrentTutorialStep == TutorialSteps.EnergyStonesUpgrade || LegendaryTeam.Instance.CurrentTutorialStep == TutorialSteps.ConsulRune)
        {
            ChangeAvatarIconsLabel.alpha = 0.5f;
            ChangeAvatarIconsLabel.transform.parent.GetComponent<BoxCollider>().enabled = false;
        }
        else
        {
            ChangeAvatarIconsLabel.alpha = 1f;
            ChangeAvatarIconsLabel.transform.parent.GetComponent<BoxCollider>().enabled = true;
        }
    }

    /// <summary>
    /// Fills slots 0 to 3 with the first four party heroes in order and gives -1 to slots past the
    /// party size. A party of 2 fills slots 0 and 1 and sets slots 2 and 3 to -1. AvatarIcons must
    /// hold at least four icons.
    /// </summary>
    public void SetHeroesOnParty()
    {
        for (int i = 0; i < 4; i++)
        {
            if (LegendaryTeam.Instance.HeroesOnParty.Count > i)
            {
                AvatarIcons[i].HeroId = LegendaryTeam.Instance.HeroesOnParty[i].CharacterId;
            }
            else
            {
                AvatarIcons[i].HeroId = -1;
            }
            AvatarIcons[i].IsSelected = false;
        }
    }

    public void SetHeroesNotOnParty()
    {
        // Heroes appear in the order Heroes.Values enumerates them, and only the first four not on
        // the party are shown.
        var notInPartyHeroList = LegendaryTeam.Instance.Heroes.Values.Where(h => !h.IsOnParty).ToList();
        // With nobody outside the party, the icons keep what the previous state set, while the
        // state setter still changes the label.
        if (notInPartyHeroList.Count <= 0)
        {
            return;
        }
        for (int i = 0; i < 4; i++)
        {
            if (notInPartyHeroList.Count > i)
            {
                AvatarIcons[i].HeroId = notInPartyHeroList[i].CharacterId;
            }
            else
            {
                AvatarIcons[i].HeroId = -1;
            }
            AvatarIcons[i].IsSelected = false;
        }
    }

    public void ChangeAvatarIcons()
    {
        // Toggling works by negating the state's underlying integer, so it relies on the two
        // states having opposite values; a value of 1 would become -1.
        int currentPanelState = (int)CurrentAvatarPanelState;
        currentPanelState = -currentPanelState;
        CurrentAvatarPanelState = (AvatarPanelStates)currentPanelState;

        // Selecting slot 0 fires ActiveHeroChanged for the newly shown hero, except during
        // ConsulRune, where index 0 is refused.
        ActiveAvatarIndex = 0;
    }
}
