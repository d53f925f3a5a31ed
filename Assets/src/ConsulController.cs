/*
 * Drives a scrolling hero-selection screen. When enabled, it parents every character model into a
 * fixed slot of CharacterTransformList, tints each model white or gray, and maps each slot's
 * character index back to its transform. A centering widget reports the middle slot. That slot's
 * index fills the name, description, role, attack, armor and health labels and is passed on to
 * listeners. Purchase, upgrade and party add or remove requests share one busy flag: each request
 * sets it and subscribes a one-shot completion handler, and that handler clears the flag,
 * refreshes the party panel and shows a currency animation or an error window.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.GUI.Window;
using LegendaryLibrary.Models.Documents.User;
using LegendaryLibrary.Models.General;
using LegendaryLibrary.Models.General.CharacterData;
using UnityEngine;
using System.Collections;
using LegendaryLibrary.Photon.Operations;

/// <summary>
/// ScrollView, CenterOnChild, the labels and CharacterTransformList are read directly in Awake,
/// OnEnable and the slot loops, so they must be assigned before the object is first enabled.
/// </summary>
public class ConsulController : MonoBehaviour
{
    public UILabel ActiveHeroNameLabel;
    public UILabel ActiveHeroDescLabel;
    public UILabel ActiveHeroRoleLabel;
    public UILabel ActiveHeroAttackLabel;
    public UILabel ActiveHeroArmorLabel;
    public UILabel ActiveHeroHealthLabel;

    public Window_Consul_CharacterInformation CharacterInformationWindow;

    /// <summary>
    /// Key into LegendaryTeam.Instance.Characters and Heroes for the character the labels show and
    /// the requests act on; requests cast it straight to CharacterTypes, so the key also serves as
    /// the type value sent to Game.
    /// </summary>
    public int SelectedCharacterId { get; set; }

    public bool DisableRecruitHero { get; set; }
    
    /// <summary>
    /// True while a purchase, upgrade or party request awaits its answer; every public request
    /// returns at once while it is set, and it is cleared by the completion handlers, OnDisable and
    /// DisableButtonTransaction.
    /// </summary>
    private bool _isProcessGoingOn;

    private CommonUIController _commonUIController;
    private AvatarPanelController _avatarPanelController;

    public UICenterOnChild CenterOnChild;
    public List<Transform> CharacterTransformList;

    /// <summary>
    /// Invoked with the centered slot's transform after the labels have been refreshed for it.
    /// </summary>
    public Action<Transform> CenteredMenuItemHasChanged;
    [HideInInspector]
    public Consul_Character_Script CenteredItem;

    private bool _disableTap;
    /// <summary>
    /// Setting this switches both the Consul_Character_Script and the BoxCollider on every slot, so
    /// taps neither hit the slot nor reach its script; each slot must carry both components or
    /// GetComponent returns null here.
    /// </summary>
    public bool DisableTap
    {
        get { return _disableTap; }
        set
        {
            _disableTap = value;
            if (_disableTap)
            {
                for (int i = 0; i < CharacterTransformList.Count; i++)
                {
                    CharacterTransformList[i].GetComponent<Consul_Character_Script>().enabled = false;
                    CharacterTransformList[i].GetComponent<BoxCollider>().enabled = false;
                }
            }
            else
            {
                for (int i = 0; i < CharacterTransformList.Count; i++)
                {
                    CharacterTransformList[i].GetComponent<Consul_Character_Script>().enabled = true;
                    CharacterTransformList[i].GetComponent<BoxCollider>().enabled = true;
                }
            }
        }
    }

    private Vector3 _currentPosition;
    private Vector3 _previousPosition;

    private bool _dragStarted;
    private float _firstPosition;
    private float currentPosition;
    private float _distanceBetweenItems;
    /// <summary>
    /// Holds a character key (the slot's CharacterIndex), not a position in CharacterTransformList;
    /// SliderMenuItemSelected compares taps against it.
    /// </summary>
    private int _centeredItemIndex;

    public UIScrollView ScrollView;

    public UIGrid Grid;

    /// <summary>
    /// Maps a slot's CharacterIndex to that slot; PlaceCharacters fills it and CentereItem reads
    /// it, and a lookup of an index not yet added throws KeyNotFoundException.
    /// </summary>
    private Dictionary<int, Transform> characterTransformDict = new Dictionary<int, Transform>();

    /// <summary>
    /// Subscribes to onCenter once for the object's lifetime, while the subscriptions made in
    /// OnEnable are undone in OnDisable.
    /// </summary>
    private void Awake()
    {
        ScrollView.momentumAmount = 35;
        _commonUIController = LegendaryTeam.Instance.CommonUIController;
        _avatarPanelController = _commonUIController.AvatarPanelController;

        CenterOnChild.onCenter += CentereItem;
    }

    /// <summary>
    /// Called by the centering widget with the slot now in the middle. The loop looks for a slot
    /// whose CharacterIndex matches and stores that index, so _centeredItemIndex ends equal to
    /// CenteredItem.CharacterIndex; if no slot matches, it keeps its previous value.
    /// </summary>
    private void CentereItem(GameObject item)
    {
        CenteredItem = item.transform.GetComponent<Consul_Character_Script>();

        for (int i = 0; i < CharacterTransformList.Count; i++)
        {
            if (CharacterTransformList[i].GetComponent<Consul_Character_Script>().CharacterIndex == CenteredItem.CharacterIndex)
            {
                _centeredItemIndex = CharacterTransformList[i].GetComponent<Consul_Character_Script>().CharacterIndex;
            }
        }

        // The labels are refreshed before the event fires, so CenteredMenuItemHasChanged handlers
        // already see the new SelectedCharacterId.
        CenteredMenuItemChanged(characterTransformDict[_centeredItemIndex].GetComponent<Consul_Character_Script>().CharacterIndex);
        FireCenteredMenuItemChangedEvent(characterTransformDict[_centeredItemIndex]);
    }

    private void OnEnable()
    {
        // The ActiveHeroChanged subscription is handed to DoAfterFixedUpdate instead of being made
        // here, while the window events below are hooked at once.
        LegendaryTeam.Instance.DoAfterFixedUpdate(() =>
            {
                AvatarPanelController.ActiveHeroChanged += ActiveHeroChanged;
            }
        );

        WindowController.WindowOpening += ConsulController_WindowOpening;
        WindowController.WindowClosing += ConsulController_WindowClosing;

        _avatarPanelController.gameObject.SetActive(true);

        _commonUIController.Background.SetActive(true);
        // The back button is hidden during the ConsulHeroTierUpgradeInMansion tutorial step and
        // shown otherwise.
        _commonUIController.BackButton.SetActive(!(LegendaryTeam.Instance.CurrentTutorialStep == TutorialSteps.ConsulHeroTierUpgradeInMansion));

        // PlaceCharacters does all its work before its first yield, and Unity runs a coroutine
        // synchronously up to that point, so the slots and characterTransformDict are ready when
        // StartCoroutine returns.
        StartCoroutine(PlaceCharacters());

        // Moves the scroll view back to its start position; the false argument leaves its
        // scrollbars un-updated.
        ScrollView.SetDragAmount(0, 0, false);

        // Stores the current crystal and gold in the common controller's Previous fields; purchase
        // and upgrade store them again before each request and after each answer.
        _commonUIController.PreviousCrystal = LegendaryTeam.Instance.UserData.Crystal;
        _commonUIController.PreviousGold = LegendaryTeam.Instance.UserData.Gold;

        LegendaryTeam.Instance.MainMenuController.ItemSetWarningIsSeen();
    }

    /// <summary>
    /// Undoes the OnEnable subscriptions and clears the busy flag; a completion handler already
    /// subscribed to Game stays subscribed until its answer arrives, even after the screen closes.
    /// </summary>
    private void OnDisable()
    {
        AvatarPanelController.ActiveHeroChanged -= ActiveHeroChanged;

        WindowController.WindowOpening -= ConsulController_WindowOpening;
        WindowController.WindowClosing -= ConsulController_WindowClosing;

        _isProcessGoingOn = false;

        _commonUIController.BackButton.SetActive(false);
        _commonUIController.CloseButton.SetActive(false);
        _commonUIController.Background.SetActive(false);

        _avatarPanelController.gameObject.SetActive(false);
    }

    private void ConsulController_WindowOpening(WindowData windowData)
    {
        if (windowData.WindowIdentifier != WindowIdentifiers.ConsulCharacterInformation)
            return;
    }

    private void ConsulController_WindowClosing(WindowData windowData)
    {
        if (windowData.WindowIdentifier != WindowIdentifiers.ConsulCharacterInformation)
            return;
    }

    /// <summary>
    /// Centers the slot whose CharacterIndex equals the avatar panel's ActiveHeroId; if no slot
    /// matches, nothing moves.
    /// </summary>
    private void ActiveHeroChanged()
    {
        for (int i = 0; i < CharacterTransformList.Count; i++)
        {
            if (CharacterTransformList[i].GetComponent<Consul_Character_Script>().CharacterIndex == _avatarPanelController.ActiveHeroId)
            {
                CenterOnChild.CenterOn(CharacterTransformList[i]);
            }
        }
    }

    /// <summary>
    /// A tap on the slot already centered opens the information window, and a tap on any other slot
    /// only scrolls it to the middle.
    /// </summary>
    public void SliderMenuItemSelected(int characterIndex)
    {
        SelectedCharacterId = characterIndex;

        if (characterIndex == _centeredItemIndex)
        {
            WindowController.Instance.OpenChildWindow(WindowIdentifiers.ConsulCharacterInformation, true);
        }
        else
        {
            for (int i = 0; i < CharacterTransformList.Count; i++)
            {
                if (CharacterTransformList[i].GetComponent<Consul_Character_Script>().CharacterIndex == characterIndex)
                {
                    LegendaryTeam.Instance.ConsulController.CenterOnChild.CenterOn(CharacterTransformList[i]);
                    // Set at once rather than waiting for the centering callback, so a second tap
                    // on the same slot opens the window even while it is still scrolling.
                    _centeredItemIndex = characterIndex;
                }
            }
        }
    }

    /// <summary>
    /// Owned characters (those with an entry in Heroes) show their final stats and have their level
    /// added to the name; others show level 1 stats from CalculateLevelStats, with the key cast to
    /// CharacterTypes. Attack is the mean of the absolute min and max damage with no decimals: min
    /// −8 and max 20 give (8 + 20) / 2 = 14, shown as "14".
    /// </summary>
    public void CenteredMenuItemChanged(int index)
    {
        SelectedCharacterId = index;
        // Name, description and role text come from Loc keys built from the character's Name, so
        // every character needs matching Common_, _Desc and _Role entries.
        ActiveHeroNameLabel.text = Loc.Get(string.Format("Common_{0}", LegendaryTeam.Instance.Characters[SelectedCharacterId].Character.Name));
        ActiveHeroDescLabel.text = Loc.Get("Character_{0}_Desc", LegendaryTeam.Instance.Characters[SelectedCharacterId].Character.Name);
        ActiveHeroRoleLabel.text = Loc.Get("Character_Role") + Loc.Get("Character_{0}_Role", LegendaryTeam.Instance.Characters[SelectedCharacterId].Character.Name);
        Hero hero;
        if (LegendaryTeam.Instance.Heroes.TryGetValue(SelectedCharacterId, out hero))
        {
            // Called before hero.FinalCharacterStats is read, and its false and null arguments
            // pass no extra options.
            LegendaryTeamUtils.CalculateFinalStats(hero, false, null);

            ActiveHeroNameLabel.text += string.Format(" ({0})", string.Format(Loc.Consul_Level_, hero.Level));

            ActiveHeroAttackLabel.text = string.Format("{0:f0}", Mathf.Abs((Mathf.Abs(hero.FinalCharacterStats.MinDamage) + Mathf.Abs(hero.FinalCharacterStats.MaxDamage)) / 2));
            ActiveHeroArmorLabel.text = string.Format("{0:f0}", Mathf.Abs(hero.FinalCharacterStats.Armor));
            ActiveHeroHealthLabel.text = string.Format("{0:f0}", Mathf.Abs(hero.FinalCharacterStats.HitPoints));
            
        }
        else
        {
            Stat stats = LegendaryTeamUtils.CalculateLevelStats((CharacterData.CharacterTypes)SelectedCharacterId, 1);

            ActiveHeroAttackLabel.text = string.Format("{0:f0}", Mathf.Abs((Mathf.Abs(stats.MinDamage) + Mathf.Abs(stats.MaxDamage)) / 2));
            ActiveHeroArmorLabel.text = string.Format("{0:f0}", Mathf.Abs(stats.Armor));
            ActiveHeroHealthLabel.text = string.Format("{0:f0}", Mathf.Abs(stats.HitPoints));
        }
    }

    /// <summary>
    /// Does nothing when no listener is subscribed.
    /// </summary>
    private void FireCenteredMenuItemChangedEvent(Transform item)
    {
        if (CenteredMenuItemHasChanged != null)
            CenteredMenuItemHasChanged(item);
    }

    /// <summary>
    /// Label refresh for a slider item whose Index is zero-based, so Index 0 selects character key
    /// 1. Unlike CenteredMenuItemChanged, it shows the plain Name without a Loc lookup and sets no
    /// role label, and it treats ComingSoon characters separately.
    /// </summary>
    private void CenteredSliderMenuItemChanged(VallarixSliderMenuItem item)
    {
        SelectedCharacterId = item.Index + 1;
        ActiveHeroNameLabel.text = LegendaryTeam.Instance.Characters[SelectedCharacterId].Character.Name;
        ActiveHeroDescLabel.text = Loc.Get("Character_{0}_Desc", LegendaryTeam.Instance.Characters[SelectedCharacterId].Character.Name);

        if (LegendaryTeam.Instance.Characters[SelectedCharacterId].Character.CharacterType == CharacterData.CharacterTypes.ComingSoon)
        {
            ActiveHeroNameLabel.text += string.Format(" ({0})", Loc.Consul_Coming_Soon);
            // A string argument ignores the f0 specifier, so each of these three labels shows just
            // "?".
            ActiveHeroAttackLabel.text = string.Format("{0:f0}", "?");
            ActiveHeroArmorLabel.text = string.Format("{0:f0}", "?");
            ActiveHeroHealthLabel.text = string.Format("{0:f0}", "?");
        }
        else
        {
            Hero hero;
            if (LegendaryTeam.Instance.Heroes.TryGetValue(SelectedCharacterId, out hero))
            {
                LegendaryTeamUtils.CalculateFinalStats(hero, false, null);

                ActiveHeroNameLabel.text += string.Format(" ({0})", string.Format(Loc.Consul_Level_, hero.Level));
                ActiveHeroAttackLabel.text = string.Format("{0:f0}", Mathf.Abs((Mathf.Abs(hero.FinalCharacterStats.MinDamage) + Mathf.Abs(hero.FinalCharacterStats.MaxDamage)) / 2));
                ActiveHeroArmorLabel.text = string.Format("{0:f0}", Mathf.Abs(hero.FinalCharacterStats.Armor));
                ActiveHeroHealthLabel.text = string.Format("{0:f0}", Mathf.Abs(hero.FinalCharacterStats.HitPoints));
            }
            else
            {
                Stat stats = LegendaryTeamUtils.CalculateLevelStats((CharacterData.CharacterTypes)SelectedCharacterId, 1);

                ActiveHeroAttackLabel.text = string.Format("{0:f0}", Mathf.Abs((Mathf.Abs(stats.MinDamage) + Mathf.Abs(stats.MaxDamage)) / 2));
                ActiveHeroArmorLabel.text = string.Format("{0:f0}", Mathf.Abs(stats.Armor));
                ActiveHeroHealthLabel.text = string.Format("{0:f0}", Mathf.Abs(stats.HitPoints));
            }
        }
    }


    /// <summary>
    /// Parents each character's model under a fixed slot by type. Warrior (or Gladiator) goes to 0,
    /// Rengar (or Hunter) 1, Warlock (or Paladin) 2, Sorceress (or Priest) 3, Monk 4, Druid 5,
    /// Barbarian 6 and ComingSoon 7.
    /// CharacterTransformList must therefore hold at least 8 entries. Any other type keeps its old
    /// parent and its slot's index is left unchanged.
    /// </summary>
    private IEnumerator PlaceCharacters()
    {
        // Each matched entry writes its key onto its slot, so when both types that share a slot
        // are present, that slot's CharacterIndex ends as the key met last in the dictionary's
        // order.
        foreach (KeyValuePair<int, CharacterBehaviour> character in LegendaryTeam.Instance.Characters)
        {
            switch (character.Value.Character.CharacterType)
            {
                case CharacterData.CharacterTypes.Druid:
                    character.Value.CharacterTransform.parent = CharacterTransformList[5];
                    CharacterTransformList[5].GetComponent<Consul_Character_Script>().CharacterIndex = character.Key;
                    break;
                case CharacterData.CharacterTypes.Warrior:
                case CharacterData.CharacterTypes.Gladiator:
                    character.Value.CharacterTransform.parent = CharacterTransformList[0];
                    CharacterTransformList[0].GetComponent<Consul_Character_Script>().CharacterIndex = character.Key;
                    break;
                case CharacterData.CharacterTypes.Rengar:
                case CharacterData.CharacterTypes.Hunter:
                    character.Value.CharacterTransform.parent = CharacterTransformList[1];
                    CharacterTransformList[1].GetComponent<Consul_Character_Script>().CharacterIndex = character.Key;
                    break;
                case CharacterData.CharacterTypes.Warlock:
                case CharacterData.CharacterTypes.Paladin:
                    character.Value.CharacterTransform.parent = CharacterTransformList[2];
                    CharacterTransformList[2].GetComponent<Consul_Character_Script>().CharacterIndex = character.Key;
                    break;
                case CharacterData.CharacterTypes.Sorceress:
                case CharacterData.CharacterTypes.Priest:
                    character.Value.CharacterTransform.parent = CharacterTransformList[3];
                    CharacterTransformList[3].GetComponent<Consul_Character_Script>().CharacterIndex = character.Key;
                    break;
                case CharacterData.CharacterTypes.Monk:
                    character.Value.CharacterTransform.parent = CharacterTransformList[4];
                    CharacterTransformList[4].GetComponent<Consul_Character_Script>().CharacterIndex = character.Key;
                    break;
                case CharacterData.CharacterTypes.Barbarian:
                    character.Value.CharacterTransform.parent = CharacterTransformList[6];
                    CharacterTransformList[6].GetComponent<Consul_Character_Script>().CharacterIndex = character.Key;
                    break;
                case CharacterData.CharacterTypes.ComingSoon:
                    character.Value.CharacterTransform.parent = CharacterTransformList[7];
                    CharacterTransformList[7].GetComponent<Consul_Character_Script>().CharacterIndex = character.Key;
                    break;
                default:
                    break;
            }

            // These steps run for every character, even one whose type matched no slot.
            character.Value.gameObject.SetActive(true);
            character.Value.CharacterTransform.gameObject.layer = LayerMask.NameToLayer("MyTeam");
            character.Value.Shadow.gameObject.SetActive(false);

            // Vector2 values convert to Vector3 with z set to 0, so this gives a scale of (1, 1,
            // 0) and a local position of (0, 0, 0) at the slot's origin.
            character.Value.CharacterTransform.localScale = Vector2.one;
            character.Value.CharacterTransform.localPosition = Vector2.zero;
            character.Value.CharacterTransform.localRotation = Quaternion.Euler(0, 0, 0);
            character.Value.SpineAnimation.transform.localRotation = Quaternion.Euler(0, 0, 0);
            var characterBoneAnimation = character.Value.GetComponentInChildren<SkeletonAnimation>();
            // A character with no entry in Heroes is drawn gray; PurchaseHeroCompleted later turns
            // a newly bought model white.
            if (LegendaryTeam.Instance.Heroes.ContainsKey(character.Key))
            {
                characterBoneAnimation.color = Color.white;
            }
            else
            {
                characterBoneAnimation.color = Color.gray;
            }
        }

        // Entries are only ever added, never cleared, so across repeated enables the first
        // transform stored for a given CharacterIndex stays in the map.
        foreach (Transform t in CharacterTransformList)
        {
            if (!characterTransformDict.ContainsKey(t.GetComponent<Consul_Character_Script>().CharacterIndex))
            {
                 characterTransformDict.Add(t.GetComponent<Consul_Character_Script>().CharacterIndex, t);
            }
        }
        yield return null;
    }

    /// <summary>
    /// The completion handler is subscribed before the request is sent, so an answer raised during
    /// the call still reaches it.
    /// </summary>
    public void AddHeroToParty()
    {
        if (_isProcessGoingOn)
            return;

        _isProcessGoingOn = true;

        LegendaryTeam.Instance.Game.AddHeroToPartyCompleted += AddHeroToPartyCompleted;
        LegendaryTeam.Instance.Game.AddHeroToParty((CharacterData.CharacterTypes)SelectedCharacterId);
    }

    /// <summary>
    /// Removes itself first, so each subscription serves one answer. It then clears the busy flag
    /// and refreshes the party panel, and shows the error screen only on failure, after the child
    /// window has finished closing.
    /// </summary>
    private void AddHeroToPartyCompleted(bool isSuccessful, CharacterData.CharacterTypes character)
    {
        LegendaryTeam.Instance.Game.AddHeroToPartyCompleted -= AddHeroToPartyCompleted;
        _isProcessGoingOn = false;

        _avatarPanelController.SetHeroesOnParty();

        WindowController.Instance.CloseChildWindow(VisibleResourceBars.Automatic, () =>
            {
                if (!isSuccessful)
                {
                    LegendaryTeam.Instance.ShowErrorScreen();
                }
            });
    }

    /// <summary>
    /// Mirrors AddHeroToParty: busy check, one-shot handler, then the request for the selected
    /// character's type.
    /// </summary>
    public void RemoveHeroFromParty()
    {
        if (_isProcessGoingOn)
            return;

        _isProcessGoingOn = true;

        LegendaryTeam.Instance.Game.RemoveHeroFromPartyCompleted += RemoveHeroFromPartyCompleted;
        LegendaryTeam.Instance.Game.RemoveHeroFromParty((CharacterData.CharacterTypes)SelectedCharacterId);
    }

    /// <summary>
    /// Same steps as AddHeroToPartyCompleted: unsubscribe, clear the flag, refresh the party panel,
    /// then close the window and show the error screen on failure.
    /// </summary>
    private void RemoveHeroFromPartyCompleted(bool isSuccessful, CharacterData.CharacterTypes character)
    {
        LegendaryTeam.Instance.Game.RemoveHeroFromPartyCompleted -= RemoveHeroFromPartyCompleted;
        _isProcessGoingOn = false;

        _avatarPanelController.SetHeroesOnParty();

        WindowController.Instance.CloseChildWindow(VisibleResourceBars.Automatic, () =>
            {
                if (!isSuccessful)
                {
                    LegendaryTeam.Instance.ShowErrorScreen();
                }
            });
    }

    /// <summary>
    /// Checks gold before crystals. Running short of gold opens InsufficientGold with the shortfall
    /// and this method as the retry: a price of 500 with 320 gold sets GoldNeeded to 180. Running
    /// short of crystals opens InsufficientCrystals with no retry. Only when both are covered does
    /// it set the busy flag, so the shortage windows don't lock other requests.
    /// </summary>
    public void PurchaseHero()
    {
        if (_isProcessGoingOn)
            return;

        Character hero = LegendaryTeam.Instance.Characters[SelectedCharacterId].Character;

        if (hero.Price.Gold > LegendaryTeam.Instance.UserData.Gold)
        {
            LegendaryTeam.Instance.InsufficentGold.GoldNeeded = hero.Price.Gold - LegendaryTeam.Instance.UserData.Gold;
            LegendaryTeam.Instance.InsufficentGold.DoIfUserBuysGold = PurchaseHero;
            WindowController.Instance.OpenChildWindow(WindowIdentifiers.InsufficientGold);
        }
        else if (hero.Price.Credit > LegendaryTeam.Instance.UserData.Crystal)
        {
            WindowController.Instance.OpenChildWindow(WindowIdentifiers.InsufficientCrystals);
        }
        else
        {
            _isProcessGoingOn = true;

            _commonUIController.PreviousCrystal = LegendaryTeam.Instance.UserData.Crystal;
            _commonUIController.PreviousGold = LegendaryTeam.Instance.UserData.Gold;

            LegendaryTeam.Instance.Game.PurchaseHeroCompleted += PurchaseHeroCompleted;
            LegendaryTeam.Instance.Game.PurchaseHero((CharacterData.CharacterTypes)SelectedCharacterId);
        }
    }

    /// <summary>
    /// On success, the currency animation comes from characterId's price: gold is checked first, so
    /// a hero priced in both gold and crystals only plays the gold decrease. A ParameterOutOfRange
    /// or NotEnoughCrystal error re-checks the local balance, and any other error shows the error
    /// screen.
    /// </summary>
    private void PurchaseHeroCompleted(bool isSuccessful, int characterId)
    {
        LegendaryTeam.Instance.Game.PurchaseHeroCompleted -= PurchaseHeroCompleted;
        _isProcessGoingOn = false;

        _avatarPanelController.SetHeroesOnParty();

        if (isSuccessful)
        {
            WindowController.Instance.CloseChildWindow(VisibleResourceBars.Automatic);
            CharacterBehaviour characterBehaviour = LegendaryTeam.Instance.Characters[characterId];

            // PurchaseHeroOperations only unsubscribes itself, so this subscription lasts until
            // the next decrease animation finishes.
            CommonUIController.DecreaseCurrencyAnimationFinished += PurchaseHeroOperations;
            LegendaryTeam.Instance.Characters[SelectedCharacterId].GetComponentInChildren<SkeletonAnimation>().color = Color.white;
            if (characterBehaviour.Character.Price.Gold > 0)
            {
                _commonUIController.ReloadCurrencyPanel(CurrencyPanelAnimationTypes.DecreaseGold, true);
            }
            else if (characterBehaviour.Character.Price.Credit > 0)
            {
                _commonUIController.ReloadCurrencyPanel(CurrencyPanelAnimationTypes.DecreaseCrystal, true);
            }

            LegendaryTeam.Instance.SaveOfflineHeroData();
        }
        else if (LegendaryTeam.Instance.Game.LatestError == ErrorCode.ParameterOutOfRange.ToString())
        {
            Character hero = LegendaryTeam.Instance.Characters[SelectedCharacterId].Character;

            // If local gold now covers the price, this branch opens no window and shows no error.
            if (hero.Price.Gold > LegendaryTeam.Instance.UserData.Gold)
            {
                LegendaryTeam.Instance.InsufficentGold.GoldNeeded = hero.Price.Gold - LegendaryTeam.Instance.UserData.Gold;
                LegendaryTeam.Instance.InsufficentGold.DoIfUserBuysGold = PurchaseHero;
                WindowController.Instance.OpenChildWindow(WindowIdentifiers.InsufficientGold);
            }
        }
        else if (LegendaryTeam.Instance.Game.LatestError == ErrorCode.NotEnoughCrystal.ToString())
        {
            Character hero = LegendaryTeam.Instance.Characters[SelectedCharacterId].Character;

            if (hero.Price.Credit > LegendaryTeam.Instance.UserData.Crystal)
            {
                WindowController.Instance.OpenChildWindow(WindowIdentifiers.InsufficientCrystals);
            }
        }
        else
        {
            LegendaryTeam.Instance.ShowErrorScreen();
        }

        // Runs after every outcome, so the Previous values match the balance that follows this
        // answer.
        _commonUIController.PreviousCrystal = LegendaryTeam.Instance.UserData.Crystal;
        _commonUIController.PreviousGold = LegendaryTeam.Instance.UserData.Gold;
    }

    private void PurchaseHeroOperations()
    {
        CommonUIController.DecreaseCurrencyAnimationFinished -= PurchaseHeroOperations;
    }

    /// <summary>
    /// Upgrade index of the latest request, kept so the completion handler and the gold retry can
    /// reach hero.Upgrades after UpgradeHero has returned.
    /// </summary>
    private int _selectedUpgradeId;

    /// <summary>
    /// Uses the same busy check and gold-then-crystal order as PurchaseHero, but against the price
    /// of hero.Upgrades[upgradeId].
    /// </summary>
    public void UpgradeHero(int upgradeId, bool isGoblinsSpoil = false)
    {
        if (_isProcessGoingOn)
            return;

        _selectedUpgradeId = upgradeId;
        Character hero = LegendaryTeam.Instance.Characters[SelectedCharacterId].Character;
        if (hero.Upgrades[upgradeId].Price.Gold > LegendaryTeam.Instance.UserData.Gold)
        {
            LegendaryTeam.Instance.InsufficentGold.GoldNeeded = hero.Upgrades[upgradeId].Price.Gold - LegendaryTeam.Instance.UserData.Gold;
            // The retry lambda reads _selectedUpgradeId when it runs, not when it is made, and it
            // always passes isGoblinsSpoil as false.
            LegendaryTeam.Instance.InsufficentGold.DoIfUserBuysGold = () => UpgradeHero(_selectedUpgradeId);
            WindowController.Instance.OpenChildWindow(WindowIdentifiers.InsufficientGold);
        }
        else if (hero.Upgrades[upgradeId].Price.Credit > LegendaryTeam.Instance.UserData.Crystal)
        {
            WindowController.Instance.OpenChildWindow(WindowIdentifiers.InsufficientCrystals);
        }
        else
        {
            _isProcessGoingOn = true;

            LegendaryTeam.Instance.CommonUIController.PreviousCrystal = LegendaryTeam.Instance.UserData.Crystal;
            LegendaryTeam.Instance.CommonUIController.PreviousGold = LegendaryTeam.Instance.UserData.Gold;

            // Payment is Gold only when the Credit price is 0: a price of Credit 0 and Gold 300
            // pays Gold, while Credit 5 and Gold 300 pays Crystal.
            var paymentType = hero.Upgrades[upgradeId].Price.Credit == 0 ? PaymentTypes.Gold : PaymentTypes.Crystal;

            LegendaryTeam.Instance.Game.UpgradeHeroCompleted += UpgradeHeroCompleted;
            LegendaryTeam.Instance.Game.UpgradeHero((CharacterData.CharacterTypes)SelectedCharacterId, paymentType, upgradeId, isGoblinsSpoil);
        }
    }

    /// <summary>
    /// The child window is left open when ItemSetUnlocked is the current window. Unlike purchase,
    /// the crystal animation is checked before the gold one. On ParameterOutOfRange, the
    /// paymentType echoed in the answer picks the window: Crystal opens InsufficientCrystals, and
    /// Gold works out the shortfall and retries with the upgradeId from the answer.
    /// </summary>
    private void UpgradeHeroCompleted(bool isSuccessful, LegendaryLibrary.Models.General.CharacterData.CharacterTypes characterType, PaymentTypes paymentType, int upgradeId)
    {
        LegendaryTeam.Instance.Game.UpgradeHeroCompleted -= UpgradeHeroCompleted;
        _isProcessGoingOn = false;

        if (_avatarPanelController != null)
            _avatarPanelController.SetHeroesOnParty();

        Character hero = LegendaryTeam.Instance.Characters[SelectedCharacterId].Character;
        if (isSuccessful)
        {
            if (WindowController.Instance.CurrentWindowIdentifier != WindowIdentifiers.ItemSetUnlocked)
                WindowController.Instance.CloseChildWindow(VisibleResourceBars.Automatic);
            // UpgradeHeroOperations runs after the decrease animation to re-gear and whiten the
            // model.
            CommonUIController.DecreaseCurrencyAnimationFinished += UpgradeHeroOperations;
            if (hero.Upgrades[_selectedUpgradeId].Price.Credit > 0)
            {
                LegendaryTeam.Instance.CommonUIController.ReloadCurrencyPanel(CurrencyPanelAnimationTypes.DecreaseCrystal, true);
            }
            else if (hero.Upgrades[_selectedUpgradeId].Price.Gold > 0)
            {
                LegendaryTeam.Instance.CommonUIController.ReloadCurrencyPanel(CurrencyPanelAnimationTypes.DecreaseGold, true);
            }
        }
        else if (LegendaryTeam.Instance.Game.LatestError == ErrorCode.ParameterOutOfRange.ToString())
        {
            if (paymentType == PaymentTypes.Crystal)
            {
                WindowController.Instance.OpenChildWindow(WindowIdentifiers.InsufficientCrystals);
            }
            else
            {
                LegendaryTeam.Instance.InsufficentGold.GoldNeeded = hero.Upgrades[_selectedUpgradeId].Price.Gold - LegendaryTeam.Instance.UserData.Gold;
                LegendaryTeam.Instance.InsufficentGold.DoIfUserBuysGold = () => UpgradeHero(upgradeId);
                WindowController.Instance.OpenChildWindow(WindowIdentifiers.InsufficientGold);
            }
        }
        else
        {
            LegendaryTeam.Instance.ShowErrorScreen();
        }

        // Updates the Previous values after every outcome, as PurchaseHeroCompleted does.
        LegendaryTeam.Instance.CommonUIController.PreviousCrystal = LegendaryTeam.Instance.UserData.Crystal;
        LegendaryTeam.Instance.CommonUIController.PreviousGold = LegendaryTeam.Instance.UserData.Gold;

    }

    /// <summary>
    /// Runs once after the currency decrease animation finishes. It re-gears the model so the
    /// upgrade becomes visible. The model may be hidden by then (goblin's spoils, which shows it,
    /// is closed at the answer), so its skeleton is looked up among hidden children too.
    /// </summary>
    private void UpgradeHeroOperations()
    {
        CommonUIController.DecreaseCurrencyAnimationFinished -= UpgradeHeroOperations;
        LegendaryTeamUtils.GearCharacter(LegendaryTeam.Instance.Characters[SelectedCharacterId]);
        LegendaryTeam.Instance.Characters[SelectedCharacterId].GetComponentInChildren<SkeletonAnimation>(true).color = Color.white;
    }

    /// <summary>
    /// Lets outside code clear the busy flag and re-enable the request methods; a completion
    /// handler already subscribed stays subscribed until its answer arrives.
    /// </summary>
    public void DisableButtonTransaction()
    {
        _isProcessGoingOn = false;
    }

}
