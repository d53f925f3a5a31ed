/*
 * Runs the skills screen. On a hero change it lays out the hero's skills into the SkillIcons slots
 * and computes the reset prices. For the selected skill it shows the name, the tiered description,
 * and either a learn/upgrade price or the reason the skill is blocked. Upgrades and resets are
 * asynchronous server calls: each subscribes a one-shot completion handler and sets
 * _isInTransaction to refuse overlapping requests, then unsubscribes and clears the flag when the
 * reply arrives. Successful replies redraw the icons from hero data, and gold shortfalls open an
 * insufficient-gold window whose callback retries the action.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.GUI;
using Assets.Scripts.GUI.Window;
using LegendaryLibrary.Models.Documents.User;
using LegendaryLibrary.Models.General;
using LegendaryLibrary.Models.General.CharacterData;
using LegendaryLibrary.Models.General.SkillData;
using LegendaryLibrary.Photon.Operations;
using UnityEngine;

public class SkillsController : MonoBehaviour {
    public UILabel SelectedSkillNameLabel;
    public UILabel SelectedSkillDescLabel;
    public UILabel SelectedSkillErrorLabel;
    public Button_Skills_UpgradeSkill UpgradeButton;
    public UILabel ResetSkillsWithGoldLabel;
    public UILabel ResetSkillsWithCrystalLabel;
    public Transform ResetSkillsButtonTransform;
    public UILabel UpgradeLabel;
    public UILabel PriceLabel;
    /// <summary>
    /// Indexed by (SkillId - 1) / 8 in PlaceHeroSkills, so the array must be long enough for the
    /// highest skill id of any character.
    /// </summary>
    public Button_Skills_SkillIcon[] SkillIcons;
    public GameObject CenterMask;
    /// <summary>
    /// Shown only while the tutorial is at the TutorialBoss step.
    /// </summary>
    public GameObject MaskContainer;
    public LegendaryTeamButton ResetSkilLegendaryTeamButton;

    Button_Skills_SkillIcon _selectedSkill;
    int _resetWithSkillGoldPrice;
    int _resetWithSkillCrystalPrice;
    CommonUIController _commonUIController;
    AvatarPanelController _avatarPanelController;

    /// <summary>
    /// Gold cost of the selected skill. It is set only for Upgraded and Available slots, the cases
    /// where the upgrade button is shown.
    /// </summary>
    float _selectedSkillPrice;
    /// <summary>
    /// True from sending an upgrade or reset request until its completion handler runs; new
    /// requests are dropped meanwhile.
    /// </summary>
    bool _isInTransaction;

    /// <summary>
    /// Raised only through FireSkillIconClicked, which icons call during the TutorialBoss step.
    /// </summary>
    public event Action SkillIconClicked;

    public Button_Skills_SkillIcon SelectedSkill {
        set {
            // The previous icon is unhighlighted before the field changes. The new value must be
            // non-null, because ActiveSkillChanged reads its SkillInfo.
            if (_selectedSkill != null) {
                _selectedSkill.IsSelected = false;
            }
                
            _selectedSkill = value;
            ActiveSkillChanged();
            _selectedSkill.IsSelected = true;
        }
    }

    public Button_Skills_SkillIcon ForcedSkillIconToClick { get; set; }
    /// <summary>
    /// Set true only for the duration of ActiveHeroChanged, so icons redraw their overlays even
    /// when a status repeats.
    /// </summary>
    public bool HeroChanged { get; set; }

    void Awake() {
        _commonUIController = LegendaryTeam.Instance.CommonUIController;
        // Cached once here; OnEnable and OnDisable rely on these fields.
        _avatarPanelController = _commonUIController.AvatarPanelController;

        UpgradeButton.Sprite.color = CommonUIController.CommonBgGreenColor;
        UpgradeLabel.color = CommonUIController.CommonLabelGreenColor;
        PriceLabel.color = CommonUIController.CommonLabelGreenColor;
    }

    void OnEnable() {
        // Subscriptions here are removed in OnDisable, so the handlers run only while the screen
        // is active.
        AvatarPanelController.ActiveHeroChanged += ActiveHeroChanged;
        LegendaryTeam.Instance.EscapeButtonPressed += EscapeButtonPressed;

        _avatarPanelController.gameObject.SetActive(true);
        _avatarPanelController.MarkSelectedHero = true;
        _avatarPanelController.ShowUnspentPoints = true;
        _commonUIController.BackButton.SetActive(true);
        _commonUIController.CloseButton.SetActive(false);
        _commonUIController.Background.SetActive(true);
        _commonUIController.ReloadCurrencyPanel(true);

        // Current balances are recorded as the previous values, a step repeated after every reset
        // reply.
        _commonUIController.PreviousCrystal = LegendaryTeam.Instance.UserData.Crystal;
        _commonUIController.PreviousGold = LegendaryTeam.Instance.UserData.Gold;

        LegendaryTeam.Instance.MainMenuController.SkillsExclamation.gameObject.SetActive(false);
        MaskContainer.SetActive(LegendaryTeam.Instance.CurrentTutorialStep == TutorialSteps.TutorialBoss);
        // During TutorialBoss the first icon is left unhighlighted while the mask is up.
        SkillIcons[0].IsSelected = !(LegendaryTeam.Instance.CurrentTutorialStep == TutorialSteps.TutorialBoss);
    }

    void OnDisable() {
        AvatarPanelController.ActiveHeroChanged -= ActiveHeroChanged;
        LegendaryTeam.Instance.EscapeButtonPressed -= EscapeButtonPressed;

        _avatarPanelController.gameObject.SetActive(false);
        _avatarPanelController.MarkSelectedHero = false;
        _avatarPanelController.ShowUnspentPoints = false;
        _commonUIController.BackButton.SetActive(false);
        _commonUIController.Background.SetActive(false);
        // Any information dialog opened from this screen is closed when it hides.
        LegendaryTeam.Instance.InformationScreenController.CloseInformationScreen(true);
    }

    void EscapeButtonPressed() {
        // Escape closes an open information dialog first and leaves the screen only when none is
        // showing.
        if (LegendaryTeam.Instance.InformationScreenController.gameObject.activeSelf) {
            LegendaryTeam.Instance.InformationScreenController.CloseInformationScreen();
        } else {
            LegendaryTeam.Instance.OpenWindow(LegendaryTeamWindows.MainMenu);
        }
    }

    void ActiveHeroChanged() {
        // Order matters: the reset button visibility, then the icons and first-icon selection,
        // then the reset prices, all while HeroChanged is true.
        HeroChanged = true;
        ResetSkillTransformControl();
        PlaceHeroSkills();
        CalculateResetSkillPrice();
        HeroChanged = false;
    }

    /// <summary>
    /// Builds one description value with the hero's current tier in bold. For tiers 10, 20 and 30:
    /// unlearned gives "[b]10[/b]/20/30", level 2 gives "10/[b]20[/b]/30", and level 3 bolds 30.
    /// </summary>
    string BoldControl(float value1, float value2 = -1, float value3 = -1) {
        // A value2 of -1 marks a single value that is the same at every tier.
        if (value2 != -1) {
            if (_commonUIController.AvatarPanelController.ActiveHero.SpentSkillPoints == null ||
                !_commonUIController.AvatarPanelController.ActiveHero.SpentSkillPoints.ContainsKey(_selectedSkill.SkillInfo.SkillId)) {
                return string.Format("[b]{0}[/b]/{1}/{2}", value1, value2, value3);
            }
        
            if (_commonUIController.AvatarPanelController.ActiveHero.SpentSkillPoints[_selectedSkill.SkillInfo.SkillId] == 3) {
                return string.Format("{0}/{1}/[b]{2}[/b]", value1, value2, value3);
            }
            if (_commonUIController.AvatarPanelController.ActiveHero.SpentSkillPoints[_selectedSkill.SkillInfo.SkillId] == 2) {
                return string.Format("{0}/[b]{1}[/b]/{2}", value1, value2, value3);
            }
            // Level 1, and any level other than 2 or 3, bolds the first tier.
            return string.Format("[b]{0}[/b]/{1}/{2}", value1, value2, value3);
        }
        // A single value is bolded only once the skill has been learned.
        if (_commonUIController.AvatarPanelController.ActiveHero.SpentSkillPoints == null ||
            !_commonUIController.AvatarPanelController.ActiveHero.SpentSkillPoints.ContainsKey(_selectedSkill.SkillInfo.SkillId)) {
            return string.Format("{0}", value1);
        }
        return string.Format("[b]{0}[/b]", value1);
    }

    void ActiveSkillChanged() {
        // Per-tier effect data for the selected skill, keyed by SkillTier.
        Dictionary<SkillTier, SkillEffectInfo> skillInformation = LegendaryTeam.Instance.SkillInfos[_selectedSkill.SkillInfo.SkillId].SkillEffectsPerLevel;

        SelectedSkillNameLabel.text = Loc.Get(_selectedSkill.SkillInfo.Name);
        // Fills the localized description's placeholders 0 to 4 with modifier 1 and modifier 2
        // times 100, and with Duration, Period and RepeatCount divided by 1000. Each value
        // collapses to one number when all three tiers match; modifiers are compared within 0.001,
        // the rest exactly. For example, modifier 0.1 at every tier prints "10".
        SelectedSkillDescLabel.text =
            string.Format(Loc.Get(_selectedSkill.SkillInfo.Description),
                Math.Abs(skillInformation[SkillTier.First].EffectModifier1 - skillInformation[SkillTier.Second].EffectModifier1) < 0.001f && Math.Abs(skillInformation[SkillTier.First].EffectModifier1 - skillInformation[SkillTier.Third].EffectModifier1) < 0.001f ? BoldControl(skillInformation[SkillTier.First].EffectModifier1 * 100) : BoldControl(skillInformation[SkillTier.First].EffectModifier1 * 100, skillInformation[SkillTier.Second].EffectModifier1 * 100, skillInformation[SkillTier.Third].EffectModifier1 * 100),
                Math.Abs(skillInformation[SkillTier.First].EffectModifier2 - skillInformation[SkillTier.Second].EffectModifier2) < 0.001f && Math.Abs(skillInformation[SkillTier.First].EffectModifier2 - skillInformation[SkillTier.Third].EffectModifier2) < 0.001f ? BoldControl(skillInformation[SkillTier.First].EffectModifier2 * 100) : BoldControl(skillInformation[SkillTier.First].EffectModifier2 * 100, skillInformation[SkillTier.Second].EffectModifier2 * 100, skillInformation[SkillTier.Third].EffectModifier2 * 100),
                skillInformation[SkillTier.First].Duration == skillInformation[SkillTier.Second].Duration && skillInformation[SkillTier.First].Duration == skillInformation[SkillTier.Third].Duration ? BoldControl(skillInformation[SkillTier.First].Duration / 1000f) : BoldControl(skillInformation[SkillTier.First].Duration / 1000f, skillInformation[SkillTier.Second].Duration / 1000f, skillInformation[SkillTier.Third].Duration / 1000f),
                skillInformation[SkillTier.First].Period == skillInformation[SkillTier.Second].Period && skillInformation[SkillTier.First].Period == skillInformation[SkillTier.Third].Period ? BoldControl(skillInformation[SkillTier.First].Period / 1000f) : BoldControl(skillInformation[SkillTier.First].Period / 1000f, skillInformation[SkillTier.Second].Period / 1000f, skillInformation[SkillTier.Third].Period / 1000f),
                skillInformation[SkillTier.First].RepeatCount == skillInformation[SkillTier.Second].RepeatCount && skillInformation[SkillTier.First].RepeatCount == skillInformation[SkillTier.Third].RepeatCount ? BoldControl(skillInformation[SkillTier.First].RepeatCount / 1000f) : BoldControl(skillInformation[SkillTier.First].RepeatCount / 1000f, skillInformation[SkillTier.Second].RepeatCount / 1000f, skillInformation[SkillTier.Third].RepeatCount / 1000f));

        // By default the button is hidden and the error label shown; only learnable statuses swap
        // them.
        UpgradeButton.gameObject.SetActive(false);
        SelectedSkillErrorLabel.gameObject.SetActive(true);
        switch (_selectedSkill.SlotStatus) {
            case SkillSlotStatus.Upgraded:
            case SkillSlotStatus.Available:
                // Learning costs LearnSkillGoldPrice, and upgrading a learned skill multiplies it.
                // A price of 100 with a multiplier of 2 gives 200.
                _selectedSkillPrice = _selectedSkill.SkillInfo.LearnSkillGoldPrice;
                if (_commonUIController.AvatarPanelController.ActiveHero.SpentSkillPoints.ContainsKey(_selectedSkill.SkillInfo.SkillId) && _commonUIController.AvatarPanelController.ActiveHero.SpentSkillPoints[_selectedSkill.SkillInfo.SkillId] != 0) {
                    _selectedSkillPrice *= LegendaryTeam.Instance.GameServerConstants.UpgradeSkillGoldMultiplier;
                }

                // Available means unlearned, so the button reads Learn; Upgraded reads Upgrade.
                UpgradeLabel.text = _selectedSkill.SlotStatus == SkillSlotStatus.Available ? Loc.Skills_Learn : Loc.Skills_Upgrade;
                PriceLabel.text = _selectedSkillPrice.ToString();
                UpgradeButton.gameObject.SetActive(true);
                SelectedSkillErrorLabel.gameObject.SetActive(false);
                break;
            case SkillSlotStatus.FullyUpgraded:
                SelectedSkillErrorLabel.text = string.Format(Loc.Skills_MaxLevelReached);
                break;
            case SkillSlotStatus.LevelRequirementNotMet:
                // The required level comes from the character's skill table, not from the icon's
                // SkillInfo.
                SelectedSkillErrorLabel.text =
                    string.Format(Loc.Skills_Requires_level_,
                        _avatarPanelController.ActiveCharacter.Character.CharacterSkills[_selectedSkill.SkillInfo.SkillId].LevelRequirement);
                break;
            case SkillSlotStatus.NoUnSpentSkillPoints:
                SelectedSkillErrorLabel.text = string.Format(Loc.Skills_NoUnspentSkillPoints);
                break;
            case SkillSlotStatus.PrerequestNotMet:
                // The message names the prerequisite skill through the same id lookup the icon
                // uses to choose this status.
                SelectedSkillErrorLabel.text =
                    string.Format(Loc.Skills_UpgradeNeeded,
                        Loc.Get(_avatarPanelController.ActiveCharacter.Character.CharacterSkills[LegendaryTeamUtils.GetPrerequestSkillId(_selectedSkill.SkillInfo.SkillId)].Name));
                break;
            case SkillSlotStatus.ActiveSkillQuotaReached:
                SelectedSkillErrorLabel.text = string.Format(Loc.Skills_ActiveSkillQuotalReached);
                break;
        }
   
        SelectedSkillNameLabel.Update();
        SelectedSkillDescLabel.Update();
        SelectedSkillErrorLabel.Update();
    }

    void PlaceHeroSkills(bool changeActiveSkill = true, int skillid = 0) {
        foreach (var skill in _avatarPanelController.ActiveCharacter.Character.CharacterSkills.Values) {
            // Eight skill ids share one slot: ids 1–8 go to SkillIcons[0], 9–16 to SkillIcons[1],
            // and 17 to SkillIcons[2]. If two skills map to one slot, the later one in enumeration
            // order wins.
            var skillIndex = (skill.SkillId - 1) / 8;
            var skillIcon = SkillIcons[skillIndex];
            skillIcon.SkillAtlas = LegendaryTeam.Instance.FindAndReturnCharacterAtlas(_avatarPanelController.ActiveCharacter.Character.CharacterType);
            // Setting SkillInfo last makes the icon recompute its status with the atlas already in
            // place.
            skillIcon.SkillInfo = skill;
        }

        // True resets the selection to the first slot; false keeps the current selection and only
        // refreshes its labels after an upgrade.
        if (changeActiveSkill) {
            SelectedSkill = SkillIcons[0];
        } else {
            ActiveSkillChanged();
        }
    }

    void ResetSkillTransformControl() {
        try {
            int spentSkillCount = _commonUIController.AvatarPanelController.ActiveHero.SpentSkillPoints.Count;
            int firstSkillValue = (_commonUIController.AvatarPanelController.ActiveHero.SpentSkillPoints.ToList())[0].Value;
            // The reset button shows when the hero has spent points on two or more skills, or has
            // one skill above level 1. One skill at level 2 shows it; one skill at level 1 hides
            // it.
            if (spentSkillCount >= 2 || (spentSkillCount <= 1 && firstSkillValue > 1)) {
                ResetSkillsButtonTransform.gameObject.SetActive(true);
            } else {
                ResetSkillsButtonTransform.gameObject.SetActive(false);
            }
        } catch (Exception) {
            ResetSkillsButtonTransform.gameObject.SetActive(false);
        }
    }

    public void UpgradeSkill() {
        if (_isInTransaction) {
            return;
        }

        // The selected price is compared against local gold before any request is sent.
        if (_selectedSkillPrice > LegendaryTeam.Instance.UserData.Gold) {
            LegendaryTeam.Instance.InsufficentGold.GoldNeeded = _selectedSkillPrice - LegendaryTeam.Instance.UserData.Gold;
            // After the user buys gold, the window calls UpgradeSkill again, retrying with the
            // same selection.
            LegendaryTeam.Instance.InsufficentGold.DoIfUserBuysGold = UpgradeSkill;
            // The window opens after the next fixed update rather than inside this call.
            LegendaryTeam.Instance.DoAfterFixedUpdate(() => Assets.Scripts.GUI.Window.WindowController.Instance.OpenChildWindow(WindowIdentifiers.InsufficentGold, false, true));
            return;
        }

        _isInTransaction = true;
        // The handler is subscribed before the request so the reply cannot arrive unobserved.
        LegendaryTeam.Instance.Game.UseSkillPointCompleted += UseSkillPointCompleted;
        LegendaryTeam.Instance.Game.UseSkillPoint(_avatarPanelController.ActiveHero.Character.CharacterType, _selectedSkill.SkillInfo.SkillId);
    }

    void UseSkillPointCompleted(bool isSuccessful, CharacterTypes character, int skillId) {
        // Unsubscribing first keeps the handler one-shot for each request.
        LegendaryTeam.Instance.Game.UseSkillPointCompleted -= UseSkillPointCompleted;
        _isInTransaction = false;

        if (!isSuccessful) {
            // On failure the server's latest error text is shown, and the icons stay as they were.
            LegendaryTeam.Instance.InformationScreenController.InitializeInformationScreen(InformationScreenTypes.Information, LegendaryTeam.Instance.Game.LatestError, 0, 0, "InformationScreen_", true);
            return;
        }

        ResetSkillTransformControl();
        // Redraws all icons with the new spent points but keeps the selected skill and refreshes
        // its price.
        PlaceHeroSkills(false, skillId);
        _avatarPanelController.ShowUnspentPoints = true;
    }

    public void ResetSkills() {
        // The payment choice from the dialog triggers OnPaymentTypeSelected with gold or crystal.
        LegendaryTeam.Instance.InformationScreenController.PaymentTypeSelected += OnPaymentTypeSelected;
        LegendaryTeam.Instance.InformationScreenController.InitializeInformationScreen(
            InformationScreenTypes.GoldOrCrystal,
            string.Format(Loc.Skills_Are_you_sure_to_reset_, Loc.Get(string.Format("Common_{0}", _avatarPanelController.ActiveHero.Character.CharacterType))),
            _resetWithSkillGoldPrice, _resetWithSkillCrystalPrice, "InformationScreen_", true);
    }

    void OnPaymentTypeSelected(PaymentTypes paymentType) {
        // Unsubscribed before the guard so the handler never stays attached after one choice.
        LegendaryTeam.Instance.InformationScreenController.PaymentTypeSelected -= OnPaymentTypeSelected;

        if (_isInTransaction) {
            return;
        }

        _isInTransaction = true;
        LegendaryTeam.Instance.Game.ResetHeroSkillsCompleted += OnHeroSkillsResetCompleted;
        // The reset targets the hero id, not the character type that upgrades use.
        LegendaryTeam.Instance.Game.ResetHeroSkills(_avatarPanelController.ActiveHeroId, paymentType);
    }

    public void OnHeroSkillsResetCompleted(bool isSuccessful, int heroId, PaymentTypes paymentType, int fee) {
        LegendaryTeam.Instance.Game.ResetHeroSkillsCompleted -= OnHeroSkillsResetCompleted;
        _isInTransaction = false;

        if (isSuccessful) {
            // The icons are redrawn only when the currency-decrease animation ends, in
            // DecreaseCurrencyAnimationFinished.
            CommonUIController.DecreaseCurrencyAnimationFinished += DecreaseCurrencyAnimationFinished;
            var panelAnimationStatus = paymentType == PaymentTypes.Gold ? CurrencyPanelAnimationTypes.DecreaseGold : CurrencyPanelAnimationTypes.DecreaseCrystal;
            _commonUIController.ReloadCurrencyPanel(panelAnimationStatus, true);
            // After a reset no points are spent, so the reset button is hidden without
            // recomputing.
            ResetSkillsButtonTransform.gameObject.SetActive(false);
        } else {
            var error = LegendaryTeam.Instance.Game.LatestError;
            Debug.LogWarning("LATEST : " + error);
            // Only shortfall errors get a purchase path; any other error is shown as text.
            if (LegendaryTeam.Instance.Game.LatestError == ErrorCode.NotEnoughCrystal.ToString() ||
                LegendaryTeam.Instance.Game.LatestError == ErrorCode.NotEnoughGold.ToString()) {
                switch (paymentType) {
                    case PaymentTypes.Gold:
                        // Shortfall is the gold reset price minus the current balance.
                        LegendaryTeam.Instance.InsufficentGold.GoldNeeded = _resetWithSkillGoldPrice - LegendaryTeam.Instance.UserData.Gold;
                        // After gold is bought, the reset is retried with gold without reopening
                        // the confirmation dialog.
                        LegendaryTeam.Instance.InsufficentGold.DoIfUserBuysGold = () => OnPaymentTypeSelected(PaymentTypes.Gold);
                        LegendaryTeam.Instance.DoAfterFixedUpdate(() => Assets.Scripts.GUI.Window.WindowController.Instance.OpenChildWindow(WindowIdentifiers.InsufficentGold, false, true));
                        break;

                    case PaymentTypes.Crystal:
                        // A crystal shortfall opens the generic not-enough-resources window, with
                        // no retry.
                        LegendaryTeam.Instance.DoAfterFixedUpdate(() => Assets.Scripts.GUI.Window.WindowController.Instance.OpenChildWindow(WindowIdentifiers.PlayerNotEnoughResourceToDo, false, true));
                        break;

                }
            } else {
                LegendaryTeam.Instance.DoAfterFixedUpdate(() => LegendaryTeam.Instance.InformationScreenController.InitializeInformationScreen(InformationScreenTypes.Information, LegendaryTeam.Instance.Game.LatestError, 0, 0, "InformationScreen_", true));
            }
        }

        // Runs after success and after failure, so the next animation starts from the current
        // balances.
        _commonUIController.PreviousCrystal = LegendaryTeam.Instance.UserData.Crystal;
        _commonUIController.PreviousGold = LegendaryTeam.Instance.UserData.Gold;
    }

    void DecreaseCurrencyAnimationFinished() {
        // Unsubscribes before redrawing so a later animation does not trigger this again.
        CommonUIController.DecreaseCurrencyAnimationFinished -= DecreaseCurrencyAnimationFinished;

        _avatarPanelController.ShowUnspentPoints = true;
        // Selects the first slot again, since the previous selection may now be locked.
        PlaceHeroSkills(true);
        CalculateResetSkillPrice();
    }

    void CalculateResetSkillPrice() {
        _resetWithSkillCrystalPrice = LegendaryTeam.Instance.GameServerConstants.HeroSkillResetCostCrystal;
        // The gold price grows with each reset: with 2 prior resets and a base of 500, the next
        // costs (2 + 1) × 500 = 1500. The crystal price is flat.
        _resetWithSkillGoldPrice = (_avatarPanelController.ActiveHero.SkillResetCount + 1) * LegendaryTeam.Instance.GameServerConstants.HeroSkillResetCostGold;

        ResetSkillsWithCrystalLabel.text = string.Format("{0}", _resetWithSkillCrystalPrice);
        ResetSkillsWithGoldLabel.text = string.Format("{0}", _resetWithSkillGoldPrice);
    }

    public void ResetSkillCooldownsForCharacter(Hero hero) {
        foreach (var spentSkillPoint in hero.SpentSkillPoints) {
            // Each skill the hero has spent points on gets its cooldown restored from
            // GetOriginalCooldown; unlearned skills are left as they are.
            LegendaryTeam.Instance.Characters[hero.CharacterId].Skills[spentSkillPoint.Key].SkillInfo.CooldownTime = LegendaryTeam.Instance.Characters[hero.CharacterId].Skills[spentSkillPoint.Key].GetOriginalCooldown();
        }
    }

    public void FireSkillIconClicked() {
        // The event has no subscribers outside the tutorial flow, so the null check avoids calling
        // an empty delegate.
        if (SkillIconClicked != null) {
            SkillIconClicked();
        }
    }
}
