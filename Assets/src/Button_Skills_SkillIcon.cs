/*
 * Drives one skill slot on the skills screen. Assigning SkillInfo reads the active hero's spent
 * points and picks a SkillSlotStatus. Assigning that status shows or hides the shine and two lock
 * overlays. Clicking the slot hands it to SkillsController as the selection, and the controller
 * reads SlotStatus to choose between the upgrade button and an error text. The controller's
 * HeroChanged flag decides whether a repeated status is redrawn. PrevSkillSlotStatus, set on every
 * status assignment, decides which overlays a newly learnable slot clears.
 */
using System;
using System.Linq;
using Assets.Scripts.GUI.Window;
using LegendaryLibrary.Models.Documents.User;
using LegendaryLibrary.Models.General;
using LegendaryLibrary.Models.General.CharacterData;
using LegendaryLibrary.Models.General.SkillData;
using LegendaryLibrary.Photon.Operations;
using UnityEngine;

public class Button_Skills_SkillIcon : MonoBehaviour {

    public UISprite SkillIcon;
    public UISprite BackgroundSprite;
    public GameObject ShineObject;
    /// <summary>
    /// Lock overlays: both show for blocked states, while LockLevel1 alone shows for an unlearned
    /// slot that is learnable or waiting for points.
    /// </summary>
    public GameObject LockLevel1;
    public GameObject LockLevel2;
    /// <summary>
    /// Shown only when the active hero has an entry in SpentSkillPoints for this skill, with the
    /// level in SkillPointsLabel.
    /// </summary>
    public GameObject SkillPoints;
    public UILabel SkillPointsLabel;
    LegendaryTeam _lt;
    Skill _skillInfo;
    SkillSlotStatus _slotStatus;

    public UIAtlas SkillAtlas { get; set; }

    public LegendaryTeam LT {
        // Resolved lazily to the shared instance unless a caller assigned one first.
        private get { return _lt ?? (_lt = LegendaryTeam.Instance); }
        set { _lt = value; }
    }

    public bool IsSelected {
        // Write-only: it only swaps the background sprite, so selection state is not stored here.
        set { BackgroundSprite.spriteName = (value ? "blur-selectedSkill" : "bg-panel-common"); }
    }

    public Skill SkillInfo {
        get { return _skillInfo; }
        set {
            _skillInfo = value;
            // Every assignment recomputes the slot, which in turn assigns SlotStatus and redraws
            // the overlays.
            UpdateSkillIcon();
        }
    }

    public SkillSlotStatus SlotStatus {
        get { return _slotStatus; }
        set {
            // The old value is captured before overwriting so InitializeSkillSlotStatus can
            // compare old and new states.
            PrevSkillSlotStatus = _slotStatus;
            _slotStatus = value;
            InitializeSkillSlotStatus();
        }
    }

    public SkillSlotStatus PrevSkillSlotStatus { get; set; }

    void Awake() {
        PrevSkillSlotStatus = SkillSlotStatus.None;
    }

    void OnClick() {
        // Selecting goes through the controller's setter, which deselects the previous icon and
        // refreshes the detail labels.
        LT.SkillsController.SelectedSkill = this;

        // During the TutorialBoss step the click is also reported through SkillIconClicked.
        if (LT.TutorialController != null && LT.TutorialController.CurrentTutorialStep == TutorialSteps.TutorialBoss) {
            LT.SkillsController.FireSkillIconClicked();
        }
    }

    void UpdateSkillIcon() {
        if (SkillInfo == null || LT.CommonUIController.AvatarPanelController.ActiveHero == null) {
            return;
        }

        SkillIcon.atlas = SkillAtlas;
        SkillIcon.spriteName = SkillInfo.Name;

        // When the hero has no entry for this skill, TryGetValue leaves skillLevel at 0, so later
        // checks treat an unlearned skill as level 0.
        int skillLevel;
        if (LT.CommonUIController.AvatarPanelController.ActiveHero.SpentSkillPoints.TryGetValue(SkillInfo.SkillId, out skillLevel)) {
            SkillPointsLabel.text = string.Format("{0}", skillLevel);
            SkillPoints.SetActive(true);
        } else {
            SkillPoints.SetActive(false);
        }

        Hero hero = LT.CommonUIController.AvatarPanelController.ActiveHero;
        var spentPoints = hero.SpentSkillPoints;
        int prerequestSkillId = LegendaryTeamUtils.GetPrerequestSkillId(SkillInfo.SkillId);

        // The checks run in priority order. A level-3 skill is always FullyUpgraded, and a missing
        // prerequisite outranks the level requirement, the quota and the point count.
        if (skillLevel == 3) {
            SlotStatus = SkillSlotStatus.FullyUpgraded;
        } else if (!spentPoints.ContainsKey(prerequestSkillId)) {
            SlotStatus = SkillSlotStatus.PrerequestNotMet;
        } else if (hero.Level < SkillInfo.LevelRequirement) {
            SlotStatus = SkillSlotStatus.LevelRequirementNotMet;
        } else if (!spentPoints.ContainsKey(SkillInfo.SkillId) && !SkillInfo.IsPassive &&
                   spentPoints.Count(skill => !hero.Character.CharacterSkills[skill.Key].IsPassive) >= 5) {
            // Reached when this active skill is unlearned and the hero already has 5 or more
            // learned non-passive skills. With 5 active skills learned, a sixth is blocked, but
            // upgrading one of those 5 passes this check.
            SlotStatus = SkillSlotStatus.ActiveSkillQuotaReached;
        } else if (hero.UnspentSkillPoints == 0) {
            SlotStatus = SkillSlotStatus.NoUnSpentSkillPoints;
        } else if (skillLevel > 0) {
            // Upgraded needs at least one point already spent here; an unlearned skill with points
            // to spend is Available.
            SlotStatus = SkillSlotStatus.Upgraded;
        } else { 
            SlotStatus = SkillSlotStatus.Available;
        }
    }

    void InitializeSkillSlotStatus() {
        // Outside a hero change, an unchanged non-None status leaves the overlays as they are.
        if (!LT.SkillsController.HeroChanged && SlotStatus != SkillSlotStatus.None && PrevSkillSlotStatus == SlotStatus)
            return;

        // Outside a hero change, a skill already at level 2 or more keeps its current overlays.
        if (!LT.SkillsController.HeroChanged && LT.CommonUIController.AvatarPanelController.ActiveHero.SpentSkillPoints.ContainsKey(SkillInfo.SkillId) && LT.CommonUIController.AvatarPanelController.ActiveHero.SpentSkillPoints[SkillInfo.SkillId] > 1) {
            return;
        }

        // The shine defaults to off; only the Available case turns it back on.
        ShineObject.SetActive(false);

        switch (SlotStatus) {
            case SkillSlotStatus.Upgraded:
            case SkillSlotStatus.FullyUpgraded:
                LockLevel1.SetActive(false);
                LockLevel2.SetActive(false);
                break;
            case SkillSlotStatus.Available:
                // LockLevel2 is hidden only when the previous state was one of these four; for any
                // other previous state it keeps its current visibility.
                switch (PrevSkillSlotStatus) {
                       case SkillSlotStatus.LevelRequirementNotMet:
                       case SkillSlotStatus.NoUnSpentSkillPoints:
                           LockLevel2.gameObject.SetActive(false);
                           break;
                       case SkillSlotStatus.PrerequestNotMet:
                       case SkillSlotStatus.ActiveSkillQuotaReached:
                           LockLevel2.SetActive(false);
                           break;
                }
                LockLevel1.SetActive(true);
                ShineObject.SetActive(true);
                break;
            case SkillSlotStatus.NoUnSpentSkillPoints:
                switch (PrevSkillSlotStatus) {
                    case SkillSlotStatus.LevelRequirementNotMet:
                    case SkillSlotStatus.NoUnSpentSkillPoints:
                        LockLevel2.gameObject.SetActive(false);
                        break;
                    case SkillSlotStatus.PrerequestNotMet:
                    case SkillSlotStatus.ActiveSkillQuotaReached:
                        LockLevel2.SetActive(false);
                        break;
                }
                LockLevel1.SetActive(true);
                break;
            case SkillSlotStatus.LevelRequirementNotMet:
            case SkillSlotStatus.PrerequestNotMet:
            case SkillSlotStatus.ActiveSkillQuotaReached:
                // Every blocked state shows both lock layers.
                LockLevel1.SetActive(true);
                LockLevel2.SetActive(true);
                break;
        }

        // Any spent point hides LockLevel1 regardless of status. This clears it for a learned
        // skill that is out of unspent points.
        if (LT.CommonUIController.AvatarPanelController.ActiveHero.SpentSkillPoints.ContainsKey(SkillInfo.SkillId) && LT.CommonUIController.AvatarPanelController.ActiveHero.SpentSkillPoints[SkillInfo.SkillId] > 0) {
            LockLevel1.gameObject.SetActive(false);        
        }
    }
}
