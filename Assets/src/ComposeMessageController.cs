/*
 * Drives the inbox compose window: it opens the window, fills or clears the recipient fields,
 * checks that a typed recipient name exists and sends the mail to the server. A known recipient
 * comes in through Initialize and locks the name field. With none, the user types a name, and
 * CheckUserExist sends GetUserInfoByUserName, whose response rebuilds the form from the returned
 * profile. SendMailButtonClicked validates the fields; if no profile is held, it starts that
 * lookup and sets _sendIfUserExists so the response handler calls it again. Each request
 * subscribes its handler to the static OperationResponseReceived event just before sending, and
 * the handler unsubscribes when a matching response arrives.
 */
using System.Collections.Generic;
using System.Globalization;
using ExitGames.Client.Photon;
using LegendaryLibrary;
using LegendaryLibrary.Models.General.MailboxData;
using LegendaryLibrary.Models.General.ProfileData;
using LegendaryLibrary.Photon.Operations;
using UnityEngine;

public class ComposeMessageController : MonoBehaviour
{
    public UITexture RecipientFBPhotoTexture;
    public UISprite RecipientCharacterPhotoSprite;
    public UILabel RecipientUserName;
    public UISprite RecipientLabelBackground;
    public UILabel MessageBody;
    public UILabel MessageSubject;
    public Transform ButtonCheck;
    public UISprite SpriteUserRankBadge;
    public UILabel LabelUserRank;

    /// <summary>
    /// Cached through LT so later accesses skip the singleton lookup.
    /// </summary>
    private LegendaryTeam _lt;
    /// <summary>
    /// Recipient confirmed either by Initialize or by a successful name lookup; null while the user
    /// is typing a name, which makes SendMailButtonClicked look the name up before sending.
    /// </summary>
    private ProfileSummary _profileSummary;
    /// <summary>
    /// Last name sent to GetUserInfoByUserName; sending the same name again is answered locally
    /// with a warning instead of a new request.
    /// </summary>
    private string _previousUserName;
    private bool _sendIfUserExists;
    /// <summary>
    /// Set when a name is checked twice in a row, so SendMailButtonClicked rejects that exact text
    /// with the valid-username warning.
    /// </summary>
    private string _wrongUsername;
    /// <summary>
    /// Gates sending; set by a supplied or looked-up profile and reset only after a successful
    /// send.
    /// </summary>
    private bool _isUserChecked;

    public LegendaryTeam LT
    {
        // Resolves LegendaryTeam.Instance on first use and returns the same reference after that.
        get { return _lt ?? (_lt = LegendaryTeam.Instance); }
    }

    void OnEnable()
    {
        // Hides the inbox empty placeholder while composing; the send response shows it again only
        // when MailSummaries is empty.
        LT.CommonUIController.InboxController.InboxNoMessage.gameObject.SetActive(false);
    }

    void OnDisable()
    {
        // Any close of the window resets the inputs and the held recipient, so reopening starts
        // from an empty editable form unless Initialize supplies a profile.
        ClearData();
    }

    public void Initialize(ProfileData profileData)
    {
        // Copies only what the form and avatar need; the PvP rank is cast to int for the rank
        // label.
        var profile = new ProfileSummary
        {
            UserID = profileData.UserID,
            UserName = profileData.Name,
            PlatformUserID = profileData.PlatformUserID,
            League = profileData.PvpData.League,
            Rank = (int) profileData.PvpData.Rank,
            HighestLevelHero = profileData.HighestLevelHero
        };

        Initialize(profile);
    }

    /// <summary>
    /// With the default null profile and empty subject this opens a blank form with an editable
    /// recipient field.
    /// </summary>
    public void Initialize(ProfileSummary profileSummary = null, string messageSubject = "")
    {
        // The window is activated first, which runs OnEnable, and only then are the fields filled.
        InitializeComposeWindow();
        InitializeMessage(profileSummary, messageSubject);
    }

    private void InitializeComposeWindow()
    {
        // Selects the tab at index 1 of the left slide window and hides the mailbox list and read
        // view so that only the compose form is visible.
        LT.MainMenuLeftSlideBoxController.LeftSlideWindowTabController.ChangeTabTo(LT.MainMenuLeftSlideBoxController.LeftSlideWindowTabController.TabObjects[1]);
        LT.CommonUIController.InboxController.MailBox.gameObject.SetActive(false);
        LT.CommonUIController.InboxController.ReadMessage.gameObject.SetActive(false);
        gameObject.SetActive(true);
    }

    private void InitializeMessage(ProfileSummary profileSummary = null, string messageSubject = "")
    {
        var subject = string.Empty;
        // A reply to "Hello" gets "Re: Hello"; the prefix is added every time, so replying to "Re:
        // Hello" gives "Re: Re: Hello", and an empty subject stays empty.
        if (!string.IsNullOrEmpty(messageSubject))
        {
            subject = "Re: " + messageSubject;
        }
        MessageSubject.GetComponent<UIInput>().value = subject;

        // No recipient: the name field becomes editable, the check button is shown, both photos
        // are hidden and the rank reads "?"; _profileSummary is left for ClearData to reset.
        if (profileSummary == null)
        {
            RecipientUserName.text = string.Empty;
            RecipientUserName.GetComponent<UIInput>().enabled = true;
            RecipientUserName.GetComponent<BoxCollider>().enabled = true;
            RecipientLabelBackground.alpha = 1;
            ButtonCheck.gameObject.SetActive(true);
            RecipientFBPhotoTexture.enabled = false;
            RecipientCharacterPhotoSprite.enabled = false;
            LabelUserRank.text = "?";
        }
        else
        {
            // Known recipient: the name is locked and dimmed to alpha 0.6, the check button is
            // hidden, and the user counts as checked.
            _profileSummary = profileSummary;
            RecipientUserName.text = profileSummary.UserName;
            RecipientUserName.GetComponent<UIInput>().enabled = false;
            RecipientUserName.GetComponent<BoxCollider>().enabled = false;
            RecipientLabelBackground.alpha = 0.6f;
            ButtonCheck.gameObject.SetActive(false);
            _isUserChecked = true;

            LabelUserRank.text = profileSummary.Rank.ToString(CultureInfo.InvariantCulture);
            // The badge sprite name is "crystal" plus the league number, so league 3 gives
            // "crystal3".
            SpriteUserRankBadge.spriteName = string.Format("crystal{0}", profileSummary.League);

            LT.CommonUIController.AvatarController.PlaceAvatar(profileSummary.PlatformUserID, RecipientFBPhotoTexture, profileSummary.HighestLevelHero, RecipientCharacterPhotoSprite);
        }
    }

    public void ClearData()
    {
        RecipientUserName.gameObject.GetComponent<UIInput>().value = string.Empty;
        MessageBody.gameObject.GetComponent<UIInput>().value = string.Empty;
        MessageSubject.gameObject.GetComponent<UIInput>().value = string.Empty;

        _profileSummary = null;
        _previousUserName = null;

        // Called with no arguments, this restores the editable empty-recipient state; it leaves
        // _isUserChecked, _wrongUsername and _sendIfUserExists as they are.
        InitializeMessage();
    }

    public void SendMailButtonClicked()
    {
        // Nothing is validated until a recipient has been confirmed by Initialize or by a lookup.
        if (!_isUserChecked)
        {
            LT.InformationScreenController.InitializeInformationScreen(InformationScreenTypes.Information, Loc.Register_UserExist, 0, 0, string.Empty);
            return;
        }

        // Checks run in the order recipient, subject, body, and the first one that fails shows its
        // warning and stops; an empty name whose text does not match _wrongUsername gets the
        // enter-recipient warning.
        if (string.IsNullOrEmpty(RecipientUserName.text) || RecipientUserName.text.Equals(_wrongUsername))
        {
            if (RecipientUserName.text.Equals(_wrongUsername))
            {
                LT.InformationScreenController.InitializeInformationScreen(InformationScreenTypes.Information, Loc.MessageCompose_ValidUsernameWarning, 0, 0, string.Empty);
                return;
            }
            LT.InformationScreenController.InitializeInformationScreen(InformationScreenTypes.Information, Loc.MessageCompose_EnterRecipientWarning, 0, 0, string.Empty);
            return;
        }
        if (string.IsNullOrEmpty(MessageSubject.text))
        {
            LT.InformationScreenController.InitializeInformationScreen(InformationScreenTypes.Information, Loc.MessageCompose_SubjectWarning, 0, 0, string.Empty);
            return;
        }
        if (string.IsNullOrEmpty(MessageBody.text))
        {
            LT.InformationScreenController.InitializeInformationScreen(InformationScreenTypes.Information, Loc.MessageCompose_MessageWarning, 0, 0, string.Empty);
            return;
        }

        // If the form holds no confirmed profile, the name is looked up first and the flag makes
        // CheckUserResponseReceived call this method again on success; if the name repeats
        // _previousUserName, no request goes out and the flag stays set.
        if (_profileSummary == null)
        {
            CheckUserExist();
            _sendIfUserExists = true;
            return;
        }

        // The recipient ID comes from the held profile, while the name, subject and body are read
        // from the labels.
        SendMail(_profileSummary.UserID, RecipientUserName.text, MessageSubject.text, MessageBody.text);
    }

    private void SendMail(string recepientId, string recepientName, string subject, string body)
    {
        var mail = new UserMailContent
        {
            RecipientID = recepientId,
            RecipientName = recepientName,
            Body = body,
            Subject = subject,
        };

        // The handler is attached before the request goes out and detaches itself when a
        // ComposeMail response arrives.
        PhotonGameClient.OperationResponseReceived += ComposeMailResponseReceived;

        PhotonGameClient.Instance.SendOperationRequest(OperationCode.ComposeMail, new Dictionary<byte, object>
        {
            {(byte)ParameterCode.UserMailContent, mail.Serialize()}
        });
    }

    private void ComposeMailResponseReceived(OperationCode operationCode, OperationResponse operationResponse, bool isSuccess)
    {
        // Responses to other operations are ignored, and the handler stays subscribed until a
        // ComposeMail response arrives.
        if (operationCode != OperationCode.ComposeMail) return;

        Debug.LogWarning("ComposeMailResponseReceived => " + (ErrorCode) operationResponse.ReturnCode);

        PhotonGameClient.OperationResponseReceived -= ComposeMailResponseReceived;

        // On success the form is cleared, _isUserChecked is reset so the next mail must confirm a
        // recipient again, and the mailbox returns; the scroll view reset waits for the next fixed
        // update. On failure the form is kept as typed.
        if (isSuccess)
        {
            _isUserChecked = false;
            ClearData();
            LT.CommonUIController.InboxController.ComposeMessage.gameObject.SetActive(false);
            LT.CommonUIController.InboxController.InboxNoMessage.gameObject.SetActive(
                LT.CommonUIController.InboxController.MailSummaries.Count <= 0);
            LT.CommonUIController.InboxController.MailBox.gameObject.SetActive(true);
            LT.InformationScreenController.InitializeInformationScreen(InformationScreenTypes.Information, Loc.MessageCompose_MessageSent, 0, 0, string.Empty);
            LT.DoAfterFixedUpdate(() => LT.CommonUIController.InboxController.InboxMessageScrollView.Reset());
        }
        else
        {
            LT.InformationScreenController.InitializeInformationScreen(InformationScreenTypes.ComposeMailNotDelivered, string.Empty, 0, 0, string.Empty);
        }
    }

    public void CheckUserExist()
    {
        var userName = RecipientUserName.text;

        // Checking the same text twice in a row counts it as a bad name: it is stored in
        // _wrongUsername and a warning is shown without sending a request.
        if (userName.Equals(_previousUserName))
        {
            _wrongUsername = _previousUserName;
            LT.InformationScreenController.InitializeInformationScreen(InformationScreenTypes.Information, Loc.MessageCompose_ValidUsernameWarning, 0, 0, string.Empty);
            return;
        }
        _previousUserName = userName;

        // Subscribed just before sending; CheckUserResponseReceived unsubscribes once a
        // GetUserInfoByUserName response arrives.
        PhotonGameClient.OperationResponseReceived += CheckUserResponseReceived;

        PhotonGameClient.Instance.SendOperationRequest(OperationCode.GetUserInfoByUserName, new Dictionary<byte, object>
        {
            {(byte)ParameterCode.UserName, userName}
        });
    }

    private void CheckUserResponseReceived(OperationCode operationCode, OperationResponse operationResponse, bool isSuccess)
    {
        if (operationCode != OperationCode.GetUserInfoByUserName) return;
        PhotonGameClient.OperationResponseReceived -= CheckUserResponseReceived;

        if (isSuccess)
        {
            _isUserChecked = true;

            // The profile arrives as a byte array under UserInformation and is read back through a
            // ByteStream.
            var profileSummary = new ProfileSummary(new ByteStream((byte[])operationResponse[(byte)ParameterCode.UserInformation], false));
            // Rebuilds the form from the confirmed profile and keeps the current subject as typed.
            var typedSubject = MessageSubject.GetComponent<UIInput>().value;
            InitializeMessage(profileSummary);
            MessageSubject.GetComponent<UIInput>().value = typedSubject;

            // The flag is cleared before the resend; because a profile is now held,
            // SendMailButtonClicked goes straight to SendMail.
            if (_sendIfUserExists)
            { 
                _sendIfUserExists = false;
                SendMailButtonClicked();
            }
            return;
        }

        // On failure _previousUserName still holds the name, so checking it again without editing
        // it gives the valid-username warning and sends no request.
        LT.InformationScreenController.InitializeInformationScreen(InformationScreenTypes.Information, Loc.MessageCompose_UserNotFound, 0, 0, string.Empty);
    }

    public void OpenOthersProfile()
    {
        // Does nothing unless a recipient profile is held.
        if (_profileSummary != null)
        {
            LT.CommonUIController.PlayerController.OthersProfileButtonClicked(_profileSummary.UserID, _profileSummary.PlatformUserID);
        }
    }
}
