/*
 * Shows another player's profile. It fills the stat labels from OtherProfileData, lays that
 * player's heroes out in a scrolling grid, refreshes the party avatar icons, raises an opened
 * event and arranges the bottom action buttons. OtherProfileData and UserID must be set before the
 * object is enabled, because OnEnable reads them at once. Awake makes one profile character object
 * per slot in LT.Characters, and InitializeHero reuses those objects by CharacterId; OnDisable
 * only hides them. The button handlers subscribe to window, animation or network events and then
 * unsubscribe, which chains the send-message flow through window closing, a slide-box animation
 * and composing a message.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.GUI.Window;
using ExitGames.Client.Photon;
using LegendaryLibrary.Models.Documents.Guild;
using LegendaryLibrary.Models.Documents.User;
using LegendaryLibrary.Models.General;
using LegendaryLibrary.Models.General.MapData;
using LegendaryLibrary.Photon.Operations;
using UnityEngine;

public class OthersProfile : ProfileController
{
    public Transform AttackButtonTransform;
    public Transform SendMessageButtonTransform;
    public Transform BlockButtonTransform;
    public Transform InviteToGuildButtonTransform;
    public UILabel LabelErrorDesc;
    public UILabel BlockButtonLabel;
    /// <summary>
    /// Keyed by the slot numbers of LT.Characters. InitializeHero looks heroes up here by
    /// CharacterId, so a hero whose CharacterId is not one of these keys throws
    /// KeyNotFoundException.
    /// </summary>
    private Dictionary<int, GameObject> _othersSliderCharacters;
    private string _previousUrl;
    /// <summary>
    /// Rebuilt by FillProfileData from the heroes flagged IsOnParty. ProfileAvatarScript reads it
    /// by index to pick head icons, so it must be filled before the avatars refresh.
    /// </summary>
    public List<HeroSummary> HeroesOnOpponentParty;
    public ProfilePvpRankScript ProfilePvPRankScript;
    private bool _isSendButtonClicked;
    private bool _isUserExistInMyGuild;
    private bool _amIAdmin;

    public event Action<string> OthersProfileScreenOpened;
    public event Action OthersProfileScreenClosed;

    public LegendaryLibrary.Models.General.ProfileData.ProfileData OtherProfileData { get; set; }
    public string UserID { get; set; }

    protected override void OnEnable()
    {
        // This runs before the avatar loop so that HeroesOnOpponentParty already holds this
        // player's party when each avatar reads it.
        FillProfileData();

        foreach (ProfileAvatarScript avatar in ProfileAvatarScripts)
        {
            avatar.RefreshAvatarIcons();
            avatar.gameObject.SetActive(true);
        }

        FireOthersProfileScreenOpened(UserID);

        ArrangeBottomButtonPositions();

        LT.CommonUIController.AvatarController.PlaceAvatar(OtherProfileData.PlatformUserID, FBProfileTexture, OtherProfileData.HighestLevelHero, CharacterProfileTexture);

        //Check if user is blocked or not
        SetBlockButtonText(CheckIfUserIsBlocked());
    }

    protected override void OnDisable()
    {
        // The objects stay parented under Grid and are hidden rather than destroyed, so the next
        // profile can reuse them.
        foreach (KeyValuePair<int, GameObject> entry in _othersSliderCharacters)
        {
            entry.Value.gameObject.SetActive(false);
        }

        foreach (ProfileAvatarScript avatar in ProfileAvatarScripts)
        {
            avatar.gameObject.SetActive(false);
        }

        // Clearing both images means a later profile does not show this player's picture before
        // its own avatar is placed.
        FBProfileTexture.mainTexture = null;
        CharacterProfileTexture.spriteName = null;
        FireOthersProfileScreenClosed();
    }

    protected override void Awake()
    {
        Grid.transform.localPosition = new Vector2(-275f, 0f);
        HeroesOnOpponentParty = new List<HeroSummary>();

        // InitializeHero places every hero at this height and moves _placementXValue 150 units
        // right after each one.
        _placementYValue = -20f;
        _othersSliderCharacters = new Dictionary<int, GameObject>();
        if (_othersSliderCharacters.Count <= 0)
        {
            foreach (int slotNumber in LT.Characters.Keys)
            {
                // The prefab path is built from the slot's character type: a type X loads
                // "Characters_GUI/X_Profile".
                GameObject skeletonAnim =
                    (GameObject)Instantiate(
                        Resources.Load("Characters_GUI/" + LT.Characters[slotNumber].Character.CharacterType + "_Profile"));
                _othersSliderCharacters.Add(slotNumber, skeletonAnim);
                // Routes drags on the character to the shared scroll view, so dragging a hero
                // scrolls the list.
                skeletonAnim.GetComponent<UIDragScrollView>().scrollView = CharacterScrollView;
            }
        }
    }

    /// <summary>
    /// There are two paths. Outside the Game window, every child window is closed and the
    /// AllWindowsClosed handler opens compose. Inside the Game window, OthersProfile is closed and
    /// then Inbox, and the WindowClosed handler decides what happens next.
    /// </summary>
    public void ButtonSendMessageClicked()
    {
        if (LT.CurrentWindow != LegendaryTeamWindows.Game)
        {
            WindowController.AllWindowsClosed += OthersProfileSendMessage_AllWindowsClosed;
            WindowController.Instance.CloseAllChildWindows(VisibleResourceBars.Current);
        }
        else
        {
            WindowController.WindowClosed += OthersProfileSendMessage_WindowClosed;
            // The callback closes Inbox only after OthersProfile has finished closing, so the two
            // closes happen in order.
            WindowController.Instance.CloseChildWindow(WindowIdentifiers.OthersProfile, VisibleResourceBars.Automatic, () => WindowController.Instance.CloseChildWindow(WindowIdentifiers.Inbox, VisibleResourceBars.Automatic, null));
        }
    }

    /// <summary>
    /// Any window closing other than GameDefeat takes the first branch, which also unsubscribes. As
    /// a result, only the first close event this handler receives is acted on.
    /// </summary>
    private void OthersProfileSendMessage_WindowClosed(WindowData windowData)
    {
        if (windowData.WindowIdentifier != WindowIdentifiers.GameDefeat)
        {
            OthersProfileClosedWithoutDefeatScreen();
            return;
        }

        WindowController.WindowClosed -= OthersProfileSendMessage_WindowClosed;
        if (!LT.MainMenuLeftSlideBoxController.gameObject.activeInHierarchy)
        {
            LT.MainMenuLeftSlideBoxController.LeftSlideBoxButtonClick();
        }
        // When the slide box reports a Close animation, LeftSlideController_AnimationCompleted
        // opens the Inbox window.
        PanAnimation.AnimationCompleted += LeftSlideController_AnimationCompleted;
    }

    public void ButtonInviteToGuildClicked()
    {
        // The handler is subscribed before the request is sent so that the response cannot be
        // missed. It ignores other operation codes and unsubscribes on the first GuildInvite
        // response.
        PhotonGameClient.OperationResponseReceived += InviteToGuildResponse;
        LT.GuildController.InviteGuild(OtherProfileData.UserID);
    }

    private void InviteToGuildResponse(OperationCode operationCode, OperationResponse operationResponse, bool isSuccess)
    {
        if (operationCode != OperationCode.GuildInvite)
        {
            return;
        }

        PhotonGameClient.OperationResponseReceived -= InviteToGuildResponse;

        if (isSuccess)
        {
            // The slide box is closed if it is open, before the information screen is shown.
            if (LT.MainMenuLeftSlideBoxController.IsOpened)
                LT.MainMenuLeftSlideBoxController.LeftSlideBoxButtonClick();

            LT.InformationScreenController.InitializeInformationScreen(InformationScreenTypes.Information, string.Format(Loc.Guild_Invite_User, OtherProfileData.Name), 0, 0,
                                                                           string.Empty, true, string.Empty, string.Empty,
                                                                           InformationScreenButtons.None);
        }
        else if (operationResponse.ReturnCode == (int)ErrorCode.GuildAlreadyRequestedInvite)
        {
            if (LT.MainMenuLeftSlideBoxController.IsOpened)
                LT.MainMenuLeftSlideBoxController.LeftSlideBoxButtonClick();

            LT.InformationScreenController.InitializeInformationScreen(InformationScreenTypes.Information, Loc.Guild_Join_AlreadyRequestedInvitation, 0, 0,
                                                                       string.Empty, true, string.Empty, string.Empty,
                                                                       InformationScreenButtons.None);
        }
        else
        {
            // For any other failure, the profile window is closed before the generic server error
            // is shown.
            WindowController.Instance.CloseChildWindow(WindowIdentifiers.OthersProfile, VisibleResourceBars.Automatic);

            LT.InformationScreenController.InitializeInformationScreen(InformationScreenTypes.Information, Loc.InformationScreen_InternalServerError, 0, 0,
                                                                       string.Empty, true, string.Empty, string.Empty,
                                                                       InformationScreenButtons.None);
        }
    }

    private void OthersProfileClosedWithoutDefeatScreen()
    {
        WindowController.WindowClosed -= OthersProfileSendMessage_WindowClosed;
        if (!LT.MainMenuLeftSlideBoxController.gameObject.activeInHierarchy)
        {
            LT.MainMenuLeftSlideBoxController.LeftSlideBoxButtonClick();
        }
        // Composing starts right away here. If the slide box later finishes a Close animation, the
        // handler opens Inbox instead.
        PanAnimation.AnimationCompleted += LeftSlideController_AnimationCompleted;
        LT.CommonUIController.InboxController.ComposeMessageController.Initialize(OtherProfileData);
    }

    /// <summary>
    /// Only animations of the main-menu slide box count. A Close animation unsubscribes and opens
    /// Inbox. Any other operation starts composing again and keeps the subscription.
    /// </summary>
    private void LeftSlideController_AnimationCompleted(GameObject go, ScreenOperationsAfterAnimate screenOperationsAfterAnimate)
    {
        if (go != LT.MainMenuLeftSlideBoxController.gameObject)
        {
            return;
        }

        if (screenOperationsAfterAnimate == ScreenOperationsAfterAnimate.Close)
        {
            PanAnimation.AnimationCompleted -= LeftSlideController_AnimationCompleted;
            WindowController.Instance.OpenChildWindow(WindowIdentifiers.Inbox, false, false, VisibleResourceBars.Current);
        }
        else
        {
            LT.CommonUIController.InboxController.ComposeMessageController.Initialize(OtherProfileData);
        }
    }

    private void OthersProfileSendMessage_AllWindowsClosed()
    {
        WindowController.AllWindowsClosed -= OthersProfileSendMessage_AllWindowsClosed;
        // Once every window is closed, only the currency and energy bars are shown.
        WindowController.Instance.SetVisibleResourceBars(VisibleResourceBars.CurrencyEnergy);

        if (!LT.MainMenuLeftSlideBoxController.gameObject.activeInHierarchy)
        {
            LT.MainMenuLeftSlideBoxController.LeftSlideBoxButtonClick();
            // The slide box is switched to its second tab, and composing waits until the opening
            // animation completes.
            LT.MainMenuLeftSlideBoxController.LeftSlideWindowTabController.ChangeTabTo(LT.MainMenuLeftSlideBoxController.LeftSlideWindowTabController.TabObjects[1]);
            PanAnimation.AnimationCompleted += NotGamePananimationCompleted;
        }
        else
        {
            LT.CommonUIController.InboxController.ComposeMessageController.Initialize(OtherProfileData);
        }
    }

    private void NotGamePananimationCompleted(GameObject go, ScreenOperationsAfterAnimate screenOperationsAfterAnimate)
    {
        // This unsubscribes on the first completed animation of any object, because go is never
        // checked.
        PanAnimation.AnimationCompleted -= NotGamePananimationCompleted;
        LT.CommonUIController.InboxController.ComposeMessageController.Initialize(OtherProfileData);
    }

    private void FillProfileData()
    {
        HeroesOnOpponentParty.Clear();

        foreach (HeroSummary hero in OtherProfileData.HeroSummaries.Values)
        {
            if (hero.IsOnParty)
            {
                HeroesOnOpponentParty.Add(hero);
            }
        }

        // Win rate uses integer division. For example, 7 wins and 3 losses give 700 / 10 = 70,
        // which shows as "%70". With no battles the label shows "N/A", which also avoids dividing
        // by zero.
        var totalPvpBattles = OtherProfileData.PvpData.WinCount + OtherProfileData.PvpData.LossCount;

        GamesPlayedValueLabel.text = totalPvpBattles.ToString();
        WinRateValueLabel.text = totalPvpBattles > 0 ? "%" + ((OtherProfileData.PvpData.WinCount * 100) / totalPvpBattles) : "N/A";
        // The league name is looked up under the localization key "Pvp_" followed by
        // MaxAchievedLeague.
        HighestRankValueLabel.text = string.Format(Loc.Profile_HighestRank_Value, Loc.Get("Pvp_" + OtherProfileData.PvpData.MaxAchievedLeague), OtherProfileData.PvpData.MaxAchievedRank);
        ConsecutiveWinsValueLabel.text = totalPvpBattles > 0 ? OtherProfileData.PvpData.ConsecutiveWinCount.ToString() : "N/A";

        var totalScore = 0;
        // Sums every map mode's score across all stages. For example, stage 5 scores Normal 100
        // and Heroic 50, and stage 10 scores Normal 80, giving 230.
        foreach (var stageScore in OtherProfileData.StageScores)
        {
            foreach (var mapMode in stageScore.Value)
            {
                totalScore += OtherProfileData.StageScores[stageScore.Key][mapMode.Key];
            }
        }

        EnemiesKilledValueLabel.text = OtherProfileData.KilledEnemyCount.ToString();
        MaxDamageValueLabel.text = OtherProfileData != null ? OtherProfileData.MaxDamage.ToString() : string.Empty;

        // A MostUsedSkill of 0 is treated as no skill recorded and leaves the label blank.
        if (OtherProfileData != null && OtherProfileData.MostUsedSkill != 0)
        {
            MostUsedSkillValueLabel.text = Loc.Get(LT.SkillInfos[OtherProfileData.MostUsedSkill].SkillName);
        }
        else
        {
            MostUsedSkillValueLabel.text = string.Empty;
        }

        TotalScoreValueLabel.text = totalScore.ToString();

        NameLabel.text = OtherProfileData.Name;

        // A guild counts only when a summary exists and its GuildID is non-empty; otherwise the
        // default tinted flag is shown with no icon.
        if (OtherProfileData.GuildSummary != null && !string.IsNullOrEmpty(OtherProfileData.GuildSummary.GuildID))
        {
            GuildLabel.text = OtherProfileData.GuildSummary.Name;
            GuildBannerSprite.color = Color.white;
            GuildBannerSprite.alpha = 1f;
            PoleObjects.gameObject.SetActive(true);
            GuildBannerIconSprite.gameObject.SetActive(true);
            LT.GuildController.PlaceFlagVisual(OtherProfileData.GuildSummary.Visuals, ref GuildBannerSprite, ref GuildBannerIconSprite, ref GuildBannerBackgroundSprite);
        }
        else
        {
            GuildLabel.text = Loc.Guild_NoGuild;
            GuildBannerSprite.spriteName = "flagOne";
            GuildBannerSprite.color = new Color(0.874f, 0.768f, 0.623f);
            GuildBannerIconSprite.gameObject.SetActive(false);
        }

        // Heroes are placed by a coroutine, so they appear after this method returns.
        StartCoroutine(PlaceCharactersInScrollView());
    }

    protected override IEnumerator PlaceCharactersInScrollView()
    {
        // The short delay and the fixed update let the enable finish before the heroes are
        // reparented into Grid.
        yield return new WaitForSeconds(0.05f);
        yield return new WaitForFixedUpdate();

        foreach (HeroSummary hero in OtherProfileData.HeroSummaries.Values)
        {
            // Every hero summary is placed here, not only party members.
            InitializeHero(hero, hero.Gear.Values.ToList());
        }

        yield return new WaitForSeconds(0.1f);

        // The reset runs after a further delay and a fixed update, so the scroll view and grid are
        // laid out with all heroes already placed.
        LT.DoAfterFixedUpdate(() =>
                                {
                                    CharacterScrollView.ResetPosition();
                                    Grid.Reposition();
                                });
    }

    /// <summary>
    /// Converts the hero's gear into item definitions through LT.Items. It then moves the pre-made
    /// character object under Grid at the next slot position, at 0.7 scale, dresses its skeleton
    /// with the gear, hides stats and experience, and writes the level and name label.
    /// </summary>
    protected void InitializeHero(HeroSummary hero, List<UserItem> HeroGear)
    {
        var userItems = new List<LegendaryLibrary.Models.General.ItemData.Item>();

        foreach (UserItem userItem in HeroGear)
        {
            // Each item id must exist in LT.Items, or the lookup throws.
            userItems.Add(LT.Items[userItem.ItemId]);
        }

        GameObject characterStats = _othersSliderCharacters[hero.CharacterId];
        ProfileCharacterScript characterScripts =
            _othersSliderCharacters[hero.CharacterId].GetComponent<ProfileCharacterScript>();

        characterStats.transform.parent = Grid.transform;
        characterStats.transform.localPosition = new Vector2(_placementXValue, _placementYValue);
        // Scale is 0.7 on x and y only, leaving z at 1.
        characterStats.transform.localScale = new Vector3(0.7f, 0.7f, 1f);

        characterStats.transform.localRotation = Quaternion.Euler(0, 0, 0);
        characterStats.GetComponent<SkeletonAnimation>().transform.localRotation = Quaternion.Euler(0, 0, 0);
        SkeletonAnimation characterSkeletonAnimation = characterStats.GetComponent<SkeletonAnimation>();

        // The next hero goes 150 units to the right.
        _placementXValue += 150f;

        characterScripts.Stats.gameObject.SetActive(false);
        characterStats.transform.gameObject.SetActive(true);

        LegendaryTeamUtils.GearCharacter(characterSkeletonAnimation, userItems);

        characterScripts.AttackLabel.fontSize = _labelFontSize;
        characterScripts.AttackLabel.overflowMethod = UILabel.Overflow.ResizeFreely;
        characterScripts.ArmorLabel.fontSize = _labelFontSize;
        characterScripts.ArmorLabel.overflowMethod = UILabel.Overflow.ResizeFreely;
        characterScripts.HealthLabel.fontSize = _labelFontSize;
        characterScripts.HealthLabel.overflowMethod = UILabel.Overflow.ResizeFreely;

        // Uses NGUI colour tags. For example, a level 12 hero renders as "[FFE373FF]<level
        // abbreviation> 12[-] [FEF0B8FF]<name>[-]", where the name is localized from
        // "Common_Small_" plus CustomName.
        characterScripts.CharacterInfoLabel.text = string.Format("[{0}]{1} {2}[-] [{3}]{4}[-]", "FFE373FF", Loc.Common_Level_Abrev, hero.Level, "FEF0B8FF", Loc.Get(string.Format("Common_Small_{0}", hero.CustomName)));
        characterScripts.Experience.gameObject.SetActive(false);
    }

    public void FireOthersProfileScreenOpened(string userID)
    {
        // The null check avoids invoking the event when it has no subscribers.
        if (OthersProfileScreenOpened != null)
        {
            OthersProfileScreenOpened(userID);
        }
    }

    public void FireOthersProfileScreenClosed()
    {
        if (OthersProfileScreenClosed != null)
        {
            OthersProfileScreenClosed();
        }
    }

    /// <summary>
    /// Does nothing when there is no UserID. Otherwise it asks the server for the opposite of the
    /// current blocked state, as read from the local block list.
    /// </summary>
    public void BlockOrUnblockPerson()
    {
        if (OtherProfileData.UserID == null)
        {
            return;
        }

        LT.Game.BlockUserCompleted += Game_BlockUserCompleted;
        PhotonGameClient.Instance.PostBlockUserRequest(OtherProfileData.UserID, !CheckIfUserIsBlocked());
    }

    void Game_BlockUserCompleted(bool isSuccessful, bool isToBeBlocked, string userID)
    {
        // On success, the label follows the requested state. On failure, the label is left
        // unchanged and an information screen is shown.
        if (isSuccessful)
        {
            if (isToBeBlocked)
            {
                SetBlockButtonText(true);
            }
            else
            {
                SetBlockButtonText(false);
            }
        }
        else
        {
            LT.InformationScreenController.InitializeInformationScreen(InformationScreenTypes.Information, "Block Request is not successful!", 0, 0, string.Empty, true, string.Empty, string.Empty, InformationScreenButtons.None);
        }
    }

    public void SetBlockButtonText(bool isBlocked)
    {
        if (isBlocked)
        {
            BlockButtonLabel.text = Loc.Unblock_User;
        }
        else
        {
            BlockButtonLabel.text = Loc.Block_User;
        }
    }

    /// <summary>
    /// The user counts as blocked only if the local block list contains this UserID; a null UserID
    /// counts as not blocked.
    /// </summary>
    public bool CheckIfUserIsBlocked()
    {
        if (OtherProfileData.UserID == null)
        {
            return false;
        }

        if (LT.UserData.BlockList.Contains(OtherProfileData.UserID))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// The bottom row sits at y -280. Attack appears only once the tutorial has reached GoToVersus.
    /// Invite to Guild appears only when the viewer has a guild profile, holds Captain or Leader
    /// rank, and the other user is not yet a member. Send Message and Block stay in the row in
    /// every case.
    /// </summary>
    private void ArrangeBottomButtonPositions()
    {
        if (LT.GuildController.GuildProfile != null)
        {
            // Membership is decided by matching the other user's UserID among the viewer's guild
            // members.
            _isUserExistInMyGuild = LT.GuildController.GuildProfile.Members.Find(member => member.ProfileSummary.UserID == OtherProfileData.UserID) != null;

            _amIAdmin = LT.UserData.GuildInfo != null && (LT.UserData.GuildInfo.GuildRank == GuildRanks.Captain || LT.UserData.GuildInfo.GuildRank == GuildRanks.Leader);
        }

        // Relies on the TutorialSteps order: any step at or after GoToVersus counts as finished.
        if (LT.CurrentTutorialStep >= TutorialSteps.GoToVersus)
        {
            // Tutorial is finished
            if (!_isUserExistInMyGuild && _amIAdmin && LT.GuildController.GuildProfile != null)
            {
                // Attack: Active, Invite to Guild: Active, Send Message: Active, Block: Active
                SendMessageButtonTransform.gameObject.transform.localPosition = new Vector3(-84.5f, -280f, 0f);
                BlockButtonTransform.gameObject.transform.localPosition = new Vector3(88f, -280f, 0f);
                AttackButtonTransform.gameObject.transform.localPosition = new Vector3(261.5f, -280f, 0f);

                AttackButtonTransform.gameObject.SetActive(true);
                InviteToGuildButtonTransform.gameObject.SetActive(true);
                SendMessageButtonTransform.gameObject.SetActive(true);
            }
            else
            {
                // Attack Active, Invite to Guild: InActive, Send Message: Active. Block: Active
                SendMessageButtonTransform.gameObject.transform.localPosition = new Vector3(-258.36f, -280f, 0f);
                BlockButtonTransform.gameObject.transform.localPosition = new Vector3(0f, -280f, 0f);
                AttackButtonTransform.gameObject.transform.localPosition = new Vector3(261.5f, -280f, 0f);

                InviteToGuildButtonTransform.gameObject.SetActive(false);
                AttackButtonTransform.gameObject.SetActive(true);
                SendMessageButtonTransform.gameObject.SetActive(true);
            }
        }
        else
        {
            // Attack: InActive, Invite to Guild: Active, Send Message: Active, Block: Active
            if (!_isUserExistInMyGuild && _amIAdmin && LT.GuildController.GuildProfile != null)
            {
                SendMessageButtonTransform.gameObject.transform.localPosition = new Vector3(0f, -280f, 0f);
                BlockButtonTransform.gameObject.transform.localPosition = new Vector3(261f, -280f, 0f);

                AttackButtonTransform.gameObject.SetActive(false);
                InviteToGuildButtonTransform.gameObject.SetActive(true);
                SendMessageButtonTransform.gameObject.SetActive(true);
            }
            else
            {
                // Attack: InActive, Invite to Guild: InActive, Send Message: Active, Block: Active
                SendMessageButtonTransform.gameObject.transform.localPosition = new Vector3(0f, -280f, 0f);
                BlockButtonTransform.gameObject.transform.localPosition = new Vector3(261f, -280f, 0f);

                AttackButtonTransform.gameObject.SetActive(false);
                InviteToGuildButtonTransform.gameObject.SetActive(false);
                SendMessageButtonTransform.gameObject.SetActive(true);
            }
        }
    }
}
