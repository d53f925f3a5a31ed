/*
 * Fills and handles one row of the claim-gift list. PopulateItem casts the wrapper's
 * Reward.Content to UserRewardContent and sets the avatar, the sender and guild names, an
 * explanation text, a gift icon with a fixed size, and a relative time. The explanation uses
 * Loc.Request_AskFor only for friend gifts with ActionType RequestFbGiftReceived; friend gifts
 * with RequestFbGiftSent and all guild gifts use Loc.Request_Claim. OnClick shows a loading screen
 * for friend gifts, clears the matching GiftController item list and hands this row to
 * FacebookGiftMessageButtonClicked with a tab type chosen by source and action type.
 */
using System;
using Assets.Dranolio.PanScrollView;
using UnityEngine;
using LegendaryLibrary.Models.General.RewardData;
using LegendaryLibrary.Models.General.AchievementsData;
using LegendaryLibrary.Models.General.SocialData;

public class UserRewardGiftScrollViewItem : PanScrollViewItem<UserRewardWrapper>
{
    /// <summary>
    /// Set in PopulateItem and read by OnClick and by the scroll view's CreatedTime sort.
    /// </summary>
    public UserRewardWrapper UserRewardWrapper;
    public UITexture ProfilePicture;
    public UISprite CharacterSprite;
    public UISprite GiftSprite;
    public UILabel SenderNameLabel;
    public UILabel SenderGuildNameLabel;
    public UILabel ExplanationLabel;
    public UILabel GiftMessageTimeLabel;
    public Transform RemoveButton;

    private string _previousPlatformID;

    /// <summary>
    /// Sprite names assigned to GiftSprite.spriteName for each gift type.
    /// </summary>
    private readonly string ChestSpriteString = "chest";
    private readonly string EnergySpriteString = "EnergyBar_Icon";
    private readonly string GoldSpriteString = "Golds-2";
    private readonly string CrystalSpriteString = "Crystals-2";

    /// <summary>
    /// Icon sizes in pixels; only x and y are used, cast to int for SetDimensions.
    /// </summary>
    private readonly Vector3 ChestSpriteSize = new Vector3(74, 68);
    private readonly Vector3 EnergySpriteSize = new Vector3(60, 70);
    private readonly Vector3 GoldSpriteSize = new Vector3(100, 96);
    private readonly Vector3 CrystalSpriteSize = new Vector3(100, 96);

    private void Start()
    {
        // The collider is turned on at Start so that clicks reach OnClick.
        gameObject.GetComponent<Collider>().enabled = true;
    }

    void OnClick()
    {
        // Source types other than FriendGift and GuildGift do nothing on click.
        switch (UserRewardWrapper.Reward.SourceType)
        {
            case RewardSourceType.FriendGift:
                LegendaryTeam.Instance.InformationScreenController.InitializeInformationScreen(InformationScreenTypes.Loading, string.Empty, 0, 0, "InformationScreen_");
                switch (UserRewardWrapper.ActionType)
                {
                    case FacebookActionTypes.RequestFbGiftSent:
                        // The send list is emptied before this row is handed over, so it starts
                        // without earlier entries.
                        LegendaryTeam.Instance.CommonUIController.GiftController.SendFacebookGiftItems.Clear();

                        LegendaryTeam.Instance.CommonUIController.GiftController.FacebookGiftMessageButtonClicked(this, UserGiftTabButtonTypes.SendFacebookGift);
                        break;

                    case FacebookActionTypes.RequestFbGiftReceived:
                        // The ask-for list is emptied before this row is handed over.
                        LegendaryTeam.Instance.CommonUIController.GiftController.AskForFacebookGiftItems.Clear();

                        LegendaryTeam.Instance.CommonUIController.GiftController.FacebookGiftMessageButtonClicked(this, UserGiftTabButtonTypes.AskFor);
                        break;
                }
                break;

            case RewardSourceType.GuildGift:
                // Guild gifts show no loading screen and open the SendGuildGift tab.
                LegendaryTeam.Instance.CommonUIController.GiftController.SendGuildGiftItems.Clear();

                LegendaryTeam.Instance.CommonUIController.GiftController.FacebookGiftMessageButtonClicked(this, UserGiftTabButtonTypes.SendGuildGift);
                break;
        }
    }

    public override void PopulateItem(UserRewardWrapper userRewardRequest)
    {
        // The row's GameObject is renamed to the request ID.
        name = userRewardRequest.RequestId;
        UserRewardWrapper = userRewardRequest;
        // A direct cast, so content of any other type throws InvalidCastException here.
        var userRewardContent = (UserRewardContent)userRewardRequest.Reward.Content;
        LegendaryTeam.Instance.CommonUIController.AvatarController.PlaceAvatar(userRewardContent.SenderSummary.PlatformUserID, ProfilePicture, userRewardContent.SenderSummary.HighestLevelHero, CharacterSprite);

        SenderNameLabel.text = userRewardContent.SenderSummary.UserName;
        // The remove button is hidden for every row.
        RemoveButton.gameObject.SetActive(false);

        // A sender with no GuildInfo is shown with the Loc.InboxItem_GuildName_LonelyWarrior
        // label.
        SenderGuildNameLabel.text = userRewardContent.SenderSummary.GuildInfo == null ? Loc.InboxItem_GuildName_LonelyWarrior : userRewardContent.SenderSummary.GuildInfo.GuildName;

        // This switch reads the content's SourceType, while OnClick reads Reward.SourceType.
        switch (userRewardContent.SourceType)
        {
            case RewardSourceType.FriendGift:
                SenderNameLabel.text = userRewardContent.SenderSummary.UserName;
                // Received friend requests ask the user for the gift type; sent ones and guild
                // gifts offer it to claim.
                if (UserRewardWrapper.ActionType == FacebookActionTypes.RequestFbGiftReceived)
                {
                    switch (userRewardContent.RewardType)
                    {
                        case GiftTypes.Crystal:
                            ExplanationLabel.text = string.Format(Loc.Request_AskFor, Loc.Game_Crystals);
                            GiftSprite.spriteName = CrystalSpriteString;
                            // Crystal icons are sized with ChestSpriteSize, 74 by 68.
                            GiftSprite.SetDimensions((int)ChestSpriteSize.x, (int)ChestSpriteSize.y);
                            break;

                        case GiftTypes.Energy:
                            ExplanationLabel.text = string.Format(Loc.Request_AskFor, Loc.Game_Energy);
                            GiftSprite.spriteName = EnergySpriteString;
                            GiftSprite.SetDimensions((int)EnergySpriteSize.x, (int)EnergySpriteSize.y);
                            break;

                        case GiftTypes.Gold:
                            ExplanationLabel.text = string.Format(Loc.Request_AskFor, Loc.Game_Golds);
                            GiftSprite.spriteName = GoldSpriteString;
                            GiftSprite.SetDimensions((int)GoldSpriteSize.x, (int)GoldSpriteSize.y);
                            break;

                        case GiftTypes.RewardBox:
                            ExplanationLabel.text = string.Format(Loc.Request_AskFor, Loc.Game_RewardBox);
                            GiftSprite.spriteName = ChestSpriteString;
                            GiftSprite.SetDimensions((int)ChestSpriteSize.x, (int)ChestSpriteSize.y);
                            break;

                        default:
                            // Unknown gift types format the text with an empty argument and clear
                            // the sprite; SetDimensions is not called, so a pooled row keeps its
                            // previous icon size.
                            ExplanationLabel.text = string.Format(Loc.Request_AskFor, string.Empty);
                            GiftSprite.spriteName = string.Empty;
                            break;
                    }
                } else if (UserRewardWrapper.ActionType == FacebookActionTypes.RequestFbGiftSent)
                {
                    switch (userRewardContent.RewardType)
                    {
                        case GiftTypes.Crystal:
                            ExplanationLabel.text = string.Format(Loc.Request_Claim, Loc.Game_Crystals);
                            GiftSprite.spriteName = CrystalSpriteString;
                            GiftSprite.SetDimensions((int)ChestSpriteSize.x, (int)ChestSpriteSize.y);
                            break;

                        case GiftTypes.Energy:
                            ExplanationLabel.text = string.Format(Loc.Request_Claim, Loc.Game_Energy);
                            GiftSprite.spriteName = EnergySpriteString;
                            GiftSprite.SetDimensions((int)EnergySpriteSize.x, (int)EnergySpriteSize.y);
                            break;

                        case GiftTypes.Gold:
                            ExplanationLabel.text = string.Format(Loc.Request_Claim, Loc.Game_Golds);
                            GiftSprite.spriteName = GoldSpriteString;
                            GiftSprite.SetDimensions((int)GoldSpriteSize.x, (int)GoldSpriteSize.y);
                            break;

                        case GiftTypes.RewardBox:
                            ExplanationLabel.text = string.Format(Loc.Request_Claim, Loc.Game_RewardBox);
                            GiftSprite.spriteName = ChestSpriteString;
                            GiftSprite.SetDimensions((int)ChestSpriteSize.x, (int)ChestSpriteSize.y);
                            break;

                        default:
                            ExplanationLabel.text = string.Format(Loc.Request_Claim, string.Empty);
                            GiftSprite.spriteName = string.Empty;
                            break;
                    }
                }
                // The time text is computed against UtcNow only when the row is filled, so it does
                // not change while the row stays on screen.
                GiftMessageTimeLabel.text = LegendaryTeamUtils.GetTime(UserRewardWrapper.CreatedTime, DateTime.UtcNow);
                RemoveButton.gameObject.SetActive(false);
                break;

            case RewardSourceType.GuildGift:
                switch (userRewardContent.RewardType)
                {
                    case GiftTypes.Crystal:
                        ExplanationLabel.text = string.Format(Loc.Request_Claim, Loc.Game_Crystals);
                        GiftSprite.spriteName = CrystalSpriteString;
                        GiftSprite.SetDimensions((int)ChestSpriteSize.x, (int)ChestSpriteSize.y);
                        break;

                    case GiftTypes.Energy:
                        ExplanationLabel.text = string.Format(Loc.Request_Claim, Loc.Game_Energy);
                        GiftSprite.spriteName = EnergySpriteString;
                        GiftSprite.SetDimensions((int)EnergySpriteSize.x, (int)EnergySpriteSize.y);
                        break;

                    case GiftTypes.Gold:
                        ExplanationLabel.text = string.Format(Loc.Request_Claim, Loc.Game_Golds);
                        GiftSprite.spriteName = GoldSpriteString;
                        GiftSprite.SetDimensions((int)GoldSpriteSize.x, (int)GoldSpriteSize.y);
                        break;

                    case GiftTypes.RewardBox:
                        ExplanationLabel.text = string.Format(Loc.Request_Claim, Loc.Game_RewardBox);
                        GiftSprite.spriteName = ChestSpriteString;
                        GiftSprite.SetDimensions((int)ChestSpriteSize.x, (int)ChestSpriteSize.y);
                        break;

                    default:
                        ExplanationLabel.text = string.Format(Loc.Request_Claim, string.Empty);
                        GiftSprite.spriteName = string.Empty;
                        break;
                }
                GiftMessageTimeLabel.text = LegendaryTeamUtils.GetTime(UserRewardWrapper.CreatedTime, DateTime.UtcNow);
                break;
        }
    }
}
