/*
 * Runs the client side of server-backed play for the game. Request methods check local state held
 * on the LegendaryTeam singleton, then post a Photon operation: registration and login go through
 * PhotonMasterClient, everything else through PhotonGameClient. The matching Process handlers read
 * OperationResponse or EventData parameters by LocalParameterCode, copy the server's values (gold,
 * crystal, energy, heroes, inventory, map progress, PvP state) back into that shared state, and
 * raise the inherited Fire events; failures store an ErrorCode name in LatestError first. For PvP
 * battle events, the hero is taken from MyTeam or OtherTeam by comparing the event's user id with
 * the local UserData.UserId, and IsMatchBegun decides whether a command is sent at once or
 * deferred in GameController.PvpCountDownActions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Dranolio.PanAssetBundle;
using Assets.Dranolio.PanLog;
using Assets.Scripts.ConnectionHelper;
using Assets.Scripts.GUI;
using Assets.Scripts.GUI.Window;
using ExitGames.Client.Photon;
using LegendaryLibrary;
using LegendaryLibrary.Models;
using LegendaryLibrary.Models.Documents.User;
using LegendaryLibrary.Models.General;
using LegendaryLibrary.Models.General.Activity;
using LegendaryLibrary.Models.General.CharacterData;
using LegendaryLibrary.Models.General.ItemData;
using LegendaryLibrary.Models.General.MailboxData;
using LegendaryLibrary.Models.General.MapData;
using LegendaryLibrary.Models.General.MapData.MapProgress;
using LegendaryLibrary.Models.General.Notifications;
using LegendaryLibrary.Models.General.OfflineChanges;
using LegendaryLibrary.Models.General.ProfileData;
using LegendaryLibrary.Models.General.RewardData;
using LegendaryLibrary.Models.General.SocialData;
using LegendaryLibrary.Models.General.SpecialRewardBox;
using LegendaryLibrary.Photon.Events;
using LegendaryLibrary.Photon.Operations;
using UnityEngine;
using ErrorCode = LegendaryLibrary.Photon.Operations.ErrorCode;

public class OnlineMode : GameMode
{
    #region Variables
    /// <summary>
    /// Cached LegendaryTeam singleton. Every request check and response handler in this class reads
    /// and writes shared player state through it (UserData, Heroes, HeroesOnParty, Items,
    /// controllers), so any value written here is what the rest of the client reads next.
    /// </summary>
    private readonly LegendaryTeam _lt = LegendaryTeam.Instance;
    /// <summary>
    /// Logger tagged "OnlineMode" and created with DebugLevels.Error; almost every handler below
    /// traces its ReturnCode through _log.Warning before branching.
    /// </summary>
    private PanLog _log = new PanLog("OnlineMode", DebugLevels.Error);
    private PanAssetBundle _panAssetBundle;
    /// <summary>
    /// Set to true only by ProcessBattleBegunEvent, and never set back to false anywhere in this
    /// class. BeginMovement and BeginAttack read it in Online mode to choose between posting a PvP
    /// request now and storing a deferred action for the countdown.
    /// </summary>
    public bool IsMatchBegun; 
    /// <summary>
    /// Counter used only by VerifyIosPayment. It is post-incremented on each call, so the first
    /// logged line shows 0, the next shows 1, and so on.
    /// </summary>
    private int _i;
    #endregion
    #region Constructor
    /// <summary>
    /// The mode starts as BattleModes.Offline. Response handlers later switch CurrentBattleMode to
    /// Eternal, Ai or Offline, but only after the server confirms that a battle or stage has
    /// started.
    /// </summary>
    public OnlineMode()
    {
        // This value also steers EndStage and UseSkill, which branch on CurrentBattleMode before
        // any server call.
        CurrentBattleMode = BattleModes.Offline;
    }
    #endregion
    #region Registration
    /// <summary>
    /// Posts a username/password registration. The referral ids, the registration flag, the login
    /// type and the Android device id are gathered first, and then all of them are sent in one
    /// request.
    /// </summary>
    public override void RegisterUsingUsernamePassword(string username, string password, string email)
    {
        // The sub-referrer id is always taken as is. The referrer id is replaced by the organic
        // mobile id when _lt.AdjustController reports IsOrganic.
        string adjustSubReferId = _lt.AdjustController.AdjustSubReferId; ;
        string adjustReferId = _lt.AdjustController.AdjustReferId;
        if (_lt.AdjustController.IsOrganic)
        {
            adjustReferId = _lt.AdjustController.AdjustOrganicMobileRefId;
        }
        // IsRegistration is true on every register path and false on every login path in this
        // class. CurrentLoginType is recorded before the request is sent.
        IsRegistration = true;
        CurrentLoginType = LoginTypes.UsernamePassword;
        string imei = string.Empty;
        // JNI chain: UnityPlayer.currentActivity, then getContentResolver, then
        // Settings.Secure.getString(resolver, "android_id"). The resulting string is what gets
        // sent in the imei argument. These calls need the Android Java runtime behind
        // AndroidJavaClass.
        AndroidJavaClass clsUnity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject objActivity = clsUnity.GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaObject objResolver = objActivity.Call<AndroidJavaObject>("getContentResolver");
        AndroidJavaClass objSecure = new AndroidJavaClass("android.provider.Settings$Secure");
        imei = objSecure.CallStatic<string>("getString", objResolver, "android_id");

        // Argument order: username, password, email, referrer id, sub-referrer id, device id.
        PhotonMasterClient.Instance.PostRegistrationRequest(username, password, email, adjustReferId, adjustSubReferId,imei);
    }

    /// <summary>
    /// Guest registration sends no credentials, only the referral ids and the android_id.
    /// CurrentLoginType is set to UsernamePassword here, while LoginAsGuest sets LoginTypes.Guest.
    /// </summary>
    public override void RegisterGuestUser()
    {
        // Same referral selection as the username path: an organic install swaps the referrer id
        // for AdjustOrganicMobileRefId.
        string adjustSubReferId = _lt.AdjustController.AdjustSubReferId; ;
        string adjustReferId = _lt.AdjustController.AdjustReferId;
        if (_lt.AdjustController.IsOrganic)
        {
            adjustReferId = _lt.AdjustController.AdjustOrganicMobileRefId;
        }
        IsRegistration = true;
        CurrentLoginType = LoginTypes.UsernamePassword;
        string imei = string.Empty;
        AndroidJavaClass clsUnity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject objActivity = clsUnity.GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaObject objResolver = objActivity.Call<AndroidJavaObject>("getContentResolver");
        AndroidJavaClass objSecure = new AndroidJavaClass("android.provider.Settings$Secure");
        imei = objSecure.CallStatic<string>("getString", objResolver, "android_id");

        // Only the referral ids and the device id reach the master client for a guest
        // registration.
        PhotonMasterClient.Instance.PostGuestRegistrationRequest(adjustReferId, adjustSubReferId, imei);
    }

    /// <summary>
    /// Facebook registration passes the platform access token along with the username and email.
    /// For organic installs it uses the Facebook-specific organic referrer id rather than the
    /// mobile one.
    /// </summary>
    public override void RegisterUsingFacebook(string username, string email, string accessToken)
    {
        string adjustSubReferId = _lt.AdjustController.AdjustSubReferId; ;
        string adjustReferId = _lt.AdjustController.AdjustReferId;
        // Organic installs get AdjustOrganicMobileFacebookRefId here, unlike the two other
        // register paths, which use AdjustOrganicMobileRefId.
        if (_lt.AdjustController.IsOrganic)
        {
            adjustReferId = _lt.AdjustController.AdjustOrganicMobileFacebookRefId;
        }
        IsRegistration = true;
        // CurrentLoginType is FacebookLogin for this registration, which matches what
        // LoginUsingFacebook sets.
        CurrentLoginType = LoginTypes.FacebookLogin;
        string imei = string.Empty;
        AndroidJavaClass clsUnity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject objActivity = clsUnity.GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaObject objResolver = objActivity.Call<AndroidJavaObject>("getContentResolver");
        AndroidJavaClass objSecure = new AndroidJavaClass("android.provider.Settings$Secure");
        imei = objSecure.CallStatic<string>("getString", objResolver, "android_id");

        PhotonMasterClient.Instance.PostFacebookRegistrationRequest(username, email, accessToken,adjustReferId,adjustSubReferId,imei);
    }

    /// <summary>
    /// Handles the registration reply in two status layers: ReturnCode for the operation itself,
    /// and the Result parameter inside a ReturnCode-0 reply. LoginId, Secret and AccessToken are
    /// copied onto _lt only when both layers are 0. Every failure reports "-1" as the login id.
    /// </summary>
    public void ProcessRegistrationResponse(OperationResponse operationResponse)
    {
        // The ReturnCode is cast to ErrorCode only for the log text; the branch below compares the
        // raw number.
        _log.Warning("ProcessRegistrationResponse -> OperationResponse: " + (ErrorCode) operationResponse.ReturnCode);
            if (operationResponse.ReturnCode == 0)
            {
                
                // Convert.ToInt32 accepts whatever numeric type the server boxed. A reply without
                // a Result key would throw KeyNotFoundException from the Parameters dictionary
                // indexer.
                int result = Convert.ToInt32(operationResponse.Parameters[(byte)LocalParameterCode.Result]);
                if(result == 0)
                {
                    // The credentials are stored before FireRegistrationCompleted runs, so
                    // listeners of that event already read the new LoginId, Secret and AccessToken
                    // from _lt.
                    _lt.LoginId = Convert.ToString(operationResponse.Parameters[(byte)LocalParameterCode.LoginId]);
                    _lt.Secret = Convert.ToString(operationResponse.Parameters[(byte) LocalParameterCode.GameServerSecretKey]);
                    _lt.AccessToken = Convert.ToString(operationResponse.Parameters[(byte)LocalParameterCode.GameServerAccessToken]);
                    FireRegistrationCompleted(true, _lt.LoginId);
                    // A game-server connection starts only after a successful registration that
                    // also has Result 0; a nonzero Result with ReturnCode 0 is a failure.
                    PhotonMasterClient.Instance.PostConnectGameServerRequest();
                }
                else
                {
                    // The inner Result is cast to ErrorCode, so LatestError holds the enum member
                    // name of the server's result value.
                    LatestError = ((ErrorCode) result).ToString();
                    FireRegistrationCompleted(false,"-1");
                }
                
            }
            else
            {
                // The outer ReturnCode becomes LatestError, and the warning logs the raw number
                // for comparison.
                LatestError = ((ErrorCode) operationResponse.ReturnCode).ToString();
                FireRegistrationCompleted(false,"-1");
                _log.Warning(string.Format("Registration Error! ErrorCode = {0}", operationResponse.ReturnCode));
            }
    }
    #endregion
    #region Login
    /// <summary>
    /// A username/password login sends no device id. IsRegistration is cleared so this session is
    /// marked as a login rather than a registration.
    /// </summary>
    public override void LoginUsingUsernamePassword(string username, string password)
    {
        IsRegistration = false;
        CurrentLoginType = LoginTypes.UsernamePassword;
        PhotonMasterClient.Instance.PostLoginWithUsernamePasswordRequest(username, password);
    }
    /// <summary>
    /// Guest login identifies the device by its android_id, read through the same JNI chain as
    /// registration, together with the application id, version and platform type supplied by the
    /// caller.
    /// </summary>
    public override void LoginAsGuest(string applicationId,string appVersion,PlatformTypes platformType)
    {
        IsRegistration = false;
        CurrentLoginType = LoginTypes.Guest;
        string imei;
        AndroidJavaClass clsUnity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject objActivity = clsUnity.GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaObject objResolver = objActivity.Call<AndroidJavaObject>("getContentResolver");
        AndroidJavaClass objSecure = new AndroidJavaClass("android.provider.Settings$Secure");
        imei = objSecure.CallStatic<string>("getString", objResolver, "android_id");
        // Argument order: device id, application id, app version, platform type.
        PhotonMasterClient.Instance.PostLoginAsGuestRequest(imei,applicationId,appVersion,platformType);
    }
    /// <summary>
    /// Sends the given user id together with this device's android_id. Unlike the login methods, it
    /// leaves IsRegistration and CurrentLoginType unchanged.
    /// </summary>
    public override void ConvertStandAloneToGuest(string userId)
    {
        string imei;
        AndroidJavaClass clsUnity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject objActivity = clsUnity.GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaObject objResolver = objActivity.Call<AndroidJavaObject>("getContentResolver");
        AndroidJavaClass objSecure = new AndroidJavaClass("android.provider.Settings$Secure");
        imei = objSecure.CallStatic<string>("getString", objResolver, "android_id");

        PhotonMasterClient.Instance.PostConvertStandAloneToGuestRequest(userId, imei);
    }
    /// <summary>
    /// Logs in with a stored user id and token pair. No device id is sent.
    /// </summary>
    public override void LoginUsingAccessToken(string userId, string accessToken)
    {
        IsRegistration = false;
        CurrentLoginType = LoginTypes.AccessToken;
        PhotonMasterClient.Instance.PostLoginWithAccessTokenRequest(userId, accessToken);
    }

    /// <summary>
    /// Sets PlatformType to Facebook before the request goes out, so the value is already Facebook
    /// even if authentication then fails.
    /// </summary>
    public override void LoginUsingFacebook(string accessToken)
    {
        IsRegistration = false;
        CurrentLoginType = LoginTypes.FacebookLogin;
        _lt.PlatformType = PlatformTypes.Facebook;
        PhotonMasterClient.Instance.PostLoginWithFacebookRequest(accessToken);
    }

    /// <summary>
    /// On full success it stores the credentials and posts the game-server connect request, and
    /// raises no event itself. Every failure path raises FireAuthenticationCompleted(false, "-1")
    /// and writes its message to _lt.Game.LatestError rather than this instance's LatestError.
    /// </summary>
    public void ProcessAuthenticationResponse(OperationResponse operationResponse)
    {
        _log.Warning("ProcessAuthenticationResponse -> OperationResponse: " + (ErrorCode) operationResponse.ReturnCode);
        if (operationResponse.ReturnCode == 0)
        {
            
            // As with registration, a ReturnCode of 0 still needs the inner Result parameter to be
            // 0 before the login counts.
            int result = Convert.ToInt32(operationResponse.Parameters[(byte)LocalParameterCode.Result]);
            if (result == 0)
            {
                // A LoginId different from the stored one means another account has logged in.
                // That account's cached offline hero data is deleted and Heroes is cleared before
                // LoginId is overwritten. With the same id, cached heroes are kept.
                if (_lt.LoginId != Convert.ToString(operationResponse.Parameters[(byte) LocalParameterCode.LoginId]))
                {
                    _lt.DeleteOfflineHeroData();
                    _lt.Heroes = null;
                }
                _lt.LoginId = Convert.ToString(operationResponse.Parameters[(byte) LocalParameterCode.LoginId]);
                _lt.Secret = Convert.ToString(operationResponse.Parameters[(byte) LocalParameterCode.GameServerSecretKey]);
                _lt.AccessToken = Convert.ToString(operationResponse.Parameters[(byte)LocalParameterCode.GameServerAccessToken]);
                // The game-server connection is requested last, after LoginId, Secret and
                // AccessToken are all in place on _lt.
                PhotonMasterClient.Instance.PostConnectGameServerRequest();
            }
            else
            {
                // An inner Result failure always gives the generic "AuthenticationFailed" text,
                // whatever the Result value is.
                _lt.Game.LatestError = "AuthenticationFailed";
                FireAuthenticationCompleted(false, "-1");
            }
        }
        else
        {
            // Six outer codes are copied as their ErrorCode names: AccountPassive, AccountBanned,
            // AccountRemoved, ServerOverLoad, OutDatedVersion and ServerInMaintenance. Any other
            // nonzero code falls back to "AuthenticationFailed".
            if (operationResponse.ReturnCode == (short) ErrorCode.AccountPassive)
            {
                _lt.Game.LatestError = ErrorCode.AccountPassive.ToString();
            }
            else if (operationResponse.ReturnCode == (short)ErrorCode.AccountBanned)
            {
                _lt.Game.LatestError = ErrorCode.AccountBanned.ToString();
            }
            else if (operationResponse.ReturnCode == (short)ErrorCode.AccountRemoved)
            {
                _lt.Game.LatestError = ErrorCode.AccountRemoved.ToString();
            }
            else if (operationResponse.ReturnCode == (short) ErrorCode.ServerOverLoad)
            {
                _lt.Game.LatestError = ErrorCode.ServerOverLoad.ToString();
            }
            else if (operationResponse.ReturnCode == (short)ErrorCode.OutDatedVersion)
            {
                _lt.Game.LatestError = ErrorCode.OutDatedVersion.ToString();
            }
            else if (operationResponse.ReturnCode == (short)ErrorCode.ServerInMaintenance)
            {
                _lt.Game.LatestError = ErrorCode.ServerInMaintenance.ToString();
            }
            else
            {
                _lt.Game.LatestError = "AuthenticationFailed";
            }
            // All outer failure branches reach this one failure event after LatestError has been
            // set.
            FireAuthenticationCompleted(false, "-1");
            _log.Warning(string.Format("Authentication Error! ErrorCode = {0}", operationResponse.ReturnCode));
        }
    }
    #endregion
    #region Offline Mode Methods

    #region CollectRewards
    /// <summary>
    /// Collects rewards.
    /// </summary>
    public override void CollectRewards()
    {
        // Only posts the request. The amounts granted are decided by the server and arrive in
        // ProcessCollectRewardsResponse.
        PhotonGameClient.Instance.PostCollectRewardRequest();
    }

    /// <summary>
    /// Processes the collect rewards response.
    /// </summary>
    public void ProcessCollectRewardsResponse(OperationResponse response)
    {
        // On success it overwrites gold, crystal and the consecutive-login count with server
        // values. On failure it reports -1 and leaves UserData as it was.
        _log.Warning("ProcessCollectRewardsResponse -> OperationResponse: " + (ErrorCode) response.ReturnCode);
        if (response.ReturnCode == 0)
        {
             // The OperationResponse indexer returns object. The (int) unboxing cast requires the
             // server to send Int32, or it throws InvalidCastException.
             int gold = (int) response[(byte) LocalParameterCode.Gold];
             int crystal = (int) response[(byte) LocalParameterCode.Crystal];
             // The consecutive-login count is capped at 5 on the client. For example, a server
             // value of 8 is both stored and reported as 5, while 3 stays 3.
             int consecutiveLogin = Mathf.Min((int) response[(byte) LocalParameterCode.ConsecutiveLogins], 5);
             _lt.UserData.Gold = gold;
             _lt.UserData.Crystal = crystal;
             // LastLoggedOn comes from the client-side LTDateTimeNow, not from any value in the
             // response.
             _lt.UserData.LastLoggedOn = LegendaryTeamUtils.LTDateTimeNow;
            _lt.UserData.ConsecutiveLogins = consecutiveLogin;

            FireCollectRewardsCompleted(true, consecutiveLogin);
            _log.Warning("ProcessCollectRewardsResponse->Rewards collected!");

        }
        else
        {
            // -1 is the consecutive-login value on failure. No balance is touched.
            FireCollectRewardsCompleted(false,-1);
        }
    }
    #endregion
    #region LogOut
    /// <summary>
    /// Logs the out.
    /// </summary>
    public override void LogOut()
    {
        // Clears the cached session in this order: user data, hero map, party list, game peer
        // connection, access token, and finally the "offlineaccount" PlayerPrefs key.
        // HeroesOnParty is cleared in place rather than replaced, so it must not be null at this
        // point.
        _lt.UserData = null;
        _lt.Heroes = null;
        _lt.HeroesOnParty.Clear();
        // Only the game client peer is disconnected here; the master client is not touched.
        PhotonGameClient.Instance.Peer.Disconnect();
        _lt.AccessToken = string.Empty;
        PlayerPrefs.DeleteKey("offlineaccount");
    }
    #endregion
    #region UseSkillPoint
    /// <summary>
    /// Uses the skill point.
    /// </summary>
    /// <param name="character">The character.</param>
    /// <param name="skillId">The skill unique.</param>
    public override void UseSkillPoint(CharacterData.CharacterTypes character, int skillId)
    {
        // Local validation reads the hero through _lt.Characters[...].HeroInfos, while
        // ProcessUseSkillPointResponse later updates _lt.Heroes[characterId]. The checks run in
        // order and the first failure wins: no unspent points, skill already at 3, level
        // requirement too high, active-skill quota full. Each failure sets LatestError and fires
        // FireUseSkillPointCompleted(false) without contacting the server.
        int charId = (int) character;
        CharacterBehaviour hero = _lt.Characters[charId];
        Hero heroInfo = hero.HeroInfos;
        // Zero or negative unspent points stops here, before any skill lookup.
        if (heroInfo.UnspentSkillPoints <= 0)
        {
            LatestError = ErrorCode.NotEnoughSkillpoint.ToString();
            FireUseSkillPointCompleted(false, character, skillId);
            _log.Warning("UseSkillPoint->No usable skill points!");
        }
        else if (heroInfo.SpentSkillPoints.ContainsKey(skillId) && heroInfo.SpentSkillPoints[skillId] >= 3)
        {

            // A skill holds at most 3 points. A skill at 3 is rejected here, while one at 2 passes
            // on to the later checks.
            LatestError = ErrorCode.SkillPointIsAlreadyMaxed.ToString();
            FireUseSkillPointCompleted(false, character, skillId);
            _log.Warning("UseSkillPoint->Skill is already maxed!");
        }
        else if (heroInfo.Character.CharacterSkills[skillId].LevelRequirement > heroInfo.Level)
        {
            // The requirement compares the skill's LevelRequirement with the hero's current Level.
            // Equal values pass.
            LatestError = ErrorCode.LevelRequirementNotMet.ToString();
            FireUseSkillPointCompleted(false, character, skillId);
            _log.Warning("UseSkillPoint->Level requirement is not met!");
        }
        else if (!heroInfo.SpentSkillPoints.ContainsKey(skillId) &&
                 !heroInfo.Character.CharacterSkills[skillId].IsPassive &&
                 heroInfo.SpentSkillPoints.Count(skill => !heroInfo.Character.CharacterSkills[skill.Key].IsPassive) >=
                 5)
        {
            // The quota applies only to a new active skill, meaning one not yet in
            // SpentSkillPoints. If 5 active skills already have points, a 6th is refused. Adding a
            // point to an existing skill, or to a passive one, is not limited by this check.
            LatestError = ErrorCode.ActiveSkillUsageLimitReached.ToString();
            FireUseSkillPointCompleted(false, character, skillId);
            _log.Warning("UseSkillPoint->Active skill quota!");
        }
        else
        {
            // Only after every local check passes is a request sent. The point is not spent
            // locally until the reply arrives.
            PhotonGameClient.Instance.PostUseSkillPointRequest(charId, skillId);
        }
    }

    /// <summary>
    /// On success it mirrors the server: one point moves from unspent to the skill, gold is
    /// replaced, and the currency panel reloads. On failure it reports DefaultCharacter and -1
    /// instead of the requested ids.
    /// </summary>
    public void ProcessUseSkillPointResponse(OperationResponse response)
    {
        _log.Warning("ProcessUseSkillPointResponse -> OperationResponse: " + (ErrorCode) response.ReturnCode);
        if (response.ReturnCode == 0)
        {
            // The character id is unboxed as int here, while the completion event converts it back
            // through byte into CharacterTypes.
            var characterId = (int) response[(byte) LocalParameterCode.CharacterId];
            

            var skillId = (int) response[(byte) LocalParameterCode.SkillId];
            // PreviousGold is saved before Gold is overwritten with the server value, and only
            // then is the panel reloaded with IncreaseGold.
            LegendaryTeam.Instance.CommonUIController.PreviousGold = LegendaryTeam.Instance.UserData.Gold;
            LegendaryTeam.Instance.UserData.Gold = (int)response[(byte)LocalParameterCode.Gold];
            LegendaryTeam.Instance.CommonUIController.ReloadCurrencyPanel(CurrencyPanelAnimationTypes.IncreaseGold, true,false);
            // Example: 2 unspent points and the skill at 1 become 1 unspent and the skill at 2. A
            // skill with no entry yet is added with 1 point.
            _lt.Heroes[characterId].UnspentSkillPoints--;
            if (_lt.Heroes[characterId].SpentSkillPoints.ContainsKey(skillId))
            {
                _lt.Heroes[characterId].SpentSkillPoints[skillId]++;
            }
            else
            {
                _lt.Heroes[characterId].SpentSkillPoints.Add(skillId, 1);
            }

            FireUseSkillPointCompleted(true, (CharacterData.CharacterTypes) (byte) characterId, skillId);

            _log.Warning("UseSkillPoint->Success!");
        }
        else
        {
            LatestError = ((ErrorCode) response.ReturnCode).ToString();
            // Failure events carry placeholder ids, so listeners cannot read the requested hero
            // from them.
            FireUseSkillPointCompleted(false, CharacterData.CharacterTypes.DefaultCharacter, -1);
        }
    }
    #endregion
    #region ResetHeroSkills
    /// <summary>
    /// Resets the hero skills.
    /// </summary>
    /// <param name="heroId">The heroId id.</param>
    public override void ResetHeroSkills(int heroId, PaymentTypes paymentType)
    {
        // Crystal resets have a flat cost, HeroSkillResetCostCrystal. Gold resets cost
        // (SkillResetCount + 1) × HeroSkillResetCostGold, so the price grows with each reset. With
        // a base of 100 and 2 earlier resets, 300 gold is needed. A payment type that is neither
        // Crystal nor Gold passes both checks and is posted.
        Hero hero = _lt.Heroes[heroId];
        if (paymentType == PaymentTypes.Crystal &&
            _lt.UserData.Crystal < _lt.GameServerConstants.HeroSkillResetCostCrystal)
        {
            LatestError = ErrorCode.NotEnoughFunds.ToString();
            FireResetHeroSkillsCompleted(false, heroId, paymentType, 0);
            _log.Warning("ResetHeroSkills->Crystal is not enough!");
        }

        else if (paymentType == PaymentTypes.Gold && _lt.UserData.Gold <
                 (hero.SkillResetCount + 1)*_lt.GameServerConstants.HeroSkillResetCostGold)
        {
            LatestError = ErrorCode.NotEnoughFunds.ToString();
           
            FireResetHeroSkillsCompleted(false, heroId, paymentType, 0);
            _log.Warning("ResetHeroSkills->Gold is not enough!");
        }

        else
        {
            // The request carries the hero id and payment type. Balances change only when the
            // response is handled.
            PhotonGameClient.Instance.PostResetSkillPointsRequest(heroId, paymentType);
        }
    }

    /// <summary>
    /// PaymentType is read before ReturnCode is checked, so it must be present in failure replies
    /// too. The (PaymentTypes)(byte) cast requires the parameter to be boxed as a byte.
    /// </summary>
    public void ProcessResetHeroSkillsResponse(OperationResponse response)
    {
        _log.Warning("ProcessResetHeroSkillsResponse -> OperationResponse: " + (ErrorCode) response.ReturnCode);
        var paymentType = (PaymentTypes) (byte) response[(byte) LocalParameterCode.PaymentType];
        if (response.ReturnCode == 0)
        {
            int crystal = (int) response[(byte) LocalParameterCode.Crystal];
            int gold = (int) response[(byte) LocalParameterCode.Gold];
            var heroId = (int) response[(byte) LocalParameterCode.CharacterId];
            // skillId takes the hero id value. After SpentSkillPoints is cleared, a single entry
            // keyed by that value is added with 1 point.
            int skillId = heroId;
            
            _lt.UserData.Gold = gold;
            _lt.UserData.Crystal = crystal;
            
            Hero heroInfo = _lt.Heroes[heroId];    
            // Skill cooldowns are reset through SkillsController before the spent-point map is
            // cleared.
            LegendaryTeam.Instance.SkillsController.ResetSkillCooldownsForCharacter(heroInfo);
            heroInfo.SpentSkillPoints.Clear();
            heroInfo.SpentSkillPoints.Add(skillId, 1);
            // Unspent points after a reset equal (Level − 1) / 2 with integer division, so level 7
            // gives 3 and level 8 also gives 3. Together with the one point added above, the total
            // matches the (Level − 1) / 2 + 1 formula used on level-up.
            heroInfo.UnspentSkillPoints = (heroInfo.Level - 1)/2;
            heroInfo.SkillResetCount++;
            // The last argument is the remaining balance of whichever currency paid for the reset.
            FireResetHeroSkillsCompleted(true, heroId, paymentType,paymentType == PaymentTypes.Gold ? gold : crystal);
        }
        else
        {
            LatestError = ((ErrorCode) response.ReturnCode).ToString();
            FireResetHeroSkillsCompleted(false, -1, paymentType, 0);
        }
    }
    #endregion

    #region HeroService

    #region AddHeroToParty

    /// <summary>
    /// Adds the hero to party.
    /// </summary>
    /// <param name="charType">The character type.</param>
    public override void AddHeroToParty(CharacterData.CharacterTypes charType)
    {
        // Only posts. The party list and IsOnParty change only when ProcessAddHeroToPartyResponse
        // sees ReturnCode 0.
        PhotonGameClient.Instance.PostAddHeroToPartyRequest(charType);
    }

    public void ProcessAddHeroToPartyResponse(OperationResponse response)
    {
        _log.Warning("ProcessAddHeroToPartyResponse -> OperationResponse: " + (ErrorCode) response.ReturnCode);
        if (response.ReturnCode == 0)
        {
            // The character id arrives boxed as a byte, is cast to the enum, and then goes to int
            // to index Heroes.
            var charType = (CharacterData.CharacterTypes) (byte) response[(byte) LocalParameterCode.CharacterId];
            Hero heroInfo = _lt.Heroes[(int)charType];
            heroInfo.IsOnParty = true;
            _lt.HeroesOnParty.Add(heroInfo);
            // After the add, the party list is replaced by a new list sorted by CharacterId. Any
            // code still holding the old List reference will not see later changes.
            _lt.HeroesOnParty = _lt.HeroesOnParty.OrderBy(i => i.CharacterId).ToList();
            FireAddHeroToPartyCompleted(true, charType);
        }
        else
        {
            LatestError = ((ErrorCode) response.ReturnCode).ToString();
            FireAddHeroToPartyCompleted(false, CharacterData.CharacterTypes.DefaultCharacter);
        }
    }
    #endregion

    #region RemoveHeroFromParty
    /// <summary>
    /// Removes the hero from party.
    /// </summary>
    /// <param name="charType">The character type.</param>
    public override void RemoveHeroFromParty(CharacterData.CharacterTypes charType)
    {
        // Only posts. The hero leaves the party locally only after a successful reply.
        PhotonGameClient.Instance.PostRemoveHeroFromPartyRequest(charType);
    }

    public void ProcessRemoveHeroFromPartyResponse(OperationResponse response)
    {
        _log.Warning("ProcessRemoveHeroFromPartyResponse -> OperationResponse: " + (ErrorCode) response.ReturnCode);
        if (response.ReturnCode == 0)
        {
            // The id is read only on success; on failure DefaultCharacter is reported instead.
            var charType = (CharacterData.CharacterTypes) (byte) response[(byte) LocalParameterCode.CharacterId];
            Hero heroInfo = _lt.Heroes[(int)charType];
            heroInfo.IsOnParty = false;
            // Removing an element keeps the remaining order, so no re-sort is needed, unlike the
            // add path.
            _lt.HeroesOnParty.Remove(heroInfo);
            FireRemoveHeroFromPartyCompleted(true, charType);
        }
        else
        {
            LatestError = ((ErrorCode) response.ReturnCode).ToString();
            FireRemoveHeroFromPartyCompleted(false, CharacterData.CharacterTypes.DefaultCharacter);
        }
    }
    #endregion

    #region PurchaseHero
    /// <summary>
    /// Purchases the hero.
    /// </summary>
    /// <param name="charType">The character type.</param>
    public override void PurchaseHero(CharacterData.CharacterTypes charType)
    {
        // Only posts. The hero object is created locally in ProcessPurchaseHeroResponse.
        PhotonGameClient.Instance.PostPurchaseHeroRequest(charType);
    }

    public void ProcessPurchaseHeroResponse(OperationResponse response)
    {
        _log.Warning("ProcessPurchaseHeroResponse -> OperationResponse: " + (ErrorCode) response.ReturnCode);
        // charType is read before ReturnCode, so both the success and failure events carry the
        // requested character.
        var charType = (CharacterData.CharacterTypes) (byte) response[(byte) LocalParameterCode.CharacterId];
        if (response.ReturnCode == 0)
        {
            int gold = (int) response[(byte)LocalParameterCode.Gold];
            int crystal = (int) response[(byte)LocalParameterCode.Crystal];
            // The amount spent is the old balance minus the new one. For example, 1000 gold before
            // and 750 after reports 250. This must run before the balances are overwritten.
            FireSpendMoneyCompleted(_lt.UserData.Gold - gold, _lt.UserData.Crystal - crystal);
            _lt.UserData.Gold = gold;
            _lt.UserData.Crystal = crystal;
            CharacterBehaviour prefab = _lt.Characters[(int)charType];
            // The new hero is built from the CharacterBehaviour's Character data. The same Hero
            // object is attached to that behaviour and stored in Heroes, then given level-1 stats
            // and final stats.
            Hero heroInfo = new Hero(prefab.Character, prefab.Character.Name) {Character = prefab.Character};
            _lt.Characters[(int) charType].HeroInfos = heroInfo;
            heroInfo.CharacterStats = LegendaryTeamUtils.CalculateLevelStats(heroInfo.Character.CharacterType,1);
            LegendaryTeamUtils.CalculateFinalStats(heroInfo);
            _lt.Heroes.Add(heroInfo.CharacterId, heroInfo);
            // The party holds at most 4 heroes. A new hero joins automatically only when fewer
            // than 4 are on it: with 3 it joins and the list is re-sorted, with 4 it stays off the
            // party.
            if (_lt.HeroesOnParty.Count < 4)
            {
                _lt.HeroesOnParty.Add(heroInfo);
                _lt.HeroesOnParty = _lt.HeroesOnParty.OrderBy(i => i.CharacterId).ToList();
                heroInfo.IsOnParty = true;
            }
            FirePurchaseHeroCompleted(true, (int)charType);
        }
        else
        {
            LatestError = ((ErrorCode) response.ReturnCode).ToString();
            FirePurchaseHeroCompleted(false, (int)charType);
        }
    }
    #endregion

    #region UpgradeHero

    public override void UpgradeHero(CharacterData.CharacterTypes charType, PaymentTypes paymentType, int upgradeId,
        bool isGoblinsSpoil)
    {
        // The checks run in order, each returning early with FireUpgradeHeroCompleted(false): the
        // balance against the upgrade price in the chosen currency, then inventory room for the
        // gear the hero currently wears.
        int heroId = (int) charType;
        // Check Character Upgrade Information
        Character characterData = _lt.Characters[heroId].Character;

        // Check if user have enough gold or crystal
        if (paymentType == PaymentTypes.Gold)
        {
            // Gold compares against Price.Gold. Any other payment type compares Price.Credit
            // against Crystal.
            if (characterData.Upgrades[upgradeId].Price.Gold > _lt.UserData.Gold)
            {
                LatestError = ErrorCode.NotEnoughFunds.ToString();
                FireUpgradeHeroCompleted(false, charType, paymentType, upgradeId);
                _log.Warning("OfflineMode.cs: UpgradeHero->Not Enough Money!");
                return;
            }
        }
        else
        {
            if (characterData.Upgrades[upgradeId].Price.Credit > _lt.UserData.Crystal)
            {
                LatestError = ErrorCode.NotEnoughFunds.ToString();
                FireUpgradeHeroCompleted(false, charType, paymentType, upgradeId);
                _log.Warning("OfflineMode.cs: UpgradeHero->Not Enough Money!");
                return;
            }
        }

        // Calculate number of empty slots and items in inventory
        Hero oldHeroData;
        // A hero missing from Heroes skips the slot check entirely, because it has no gear that
        // would need moving.
        _lt.Heroes.TryGetValue(heroId, out oldHeroData);
        if (oldHeroData != null)
        {
            // A null Inventory is replaced with an empty dictionary so that the Count below and
            // the later gear moves have a collection to work on.
            if (oldHeroData.Inventory == null)
            {
                oldHeroData.Inventory = new Dictionary<int, UserItem>();
            }
            // An upgrade moves every current gear piece into the inventory, so free slots must be
            // at least Gear.Count. For example, 12 slots with 10 used leaves 2 free; 3 gear pieces
            // makes 2 < 3, and the upgrade is refused.
            if (_lt.UserData.MaximumInventorySlotSize - oldHeroData.Inventory.Count < oldHeroData.Gear.Count)
            {
                LatestError = ErrorCode.NotEnoughEmptySlot.ToString();
                FireUpgradeHeroCompleted(false, charType, paymentType, upgradeId);
                _log.Warning("OfflineMode.cs: UpgradeHero->Not Enough Empty Slots!");
                return;
            }
        }


        // isGoblinsSpoil is forwarded unchanged; the reply decides whether the level changes.
        PhotonGameClient.Instance.PostUpgradeHeroRequest(charType, upgradeId, isGoblinsSpoil);
    }

    /// <summary>
    /// Applies an accepted upgrade. It creates the hero if it is missing, moves the old gear into
    /// free inventory slots, installs the upgrade's gear, raises the level and recomputes skill
    /// points unless this is a Goblin's Spoil upgrade, and then reports what was spent.
    /// </summary>
    public void ProcessUpgradeHeroResponse(OperationResponse response)
    {
        _log.Warning("ProcessUpgradeHeroResponse -> OperationResponse: " + (ErrorCode) response.ReturnCode);

        var charType = (CharacterData.CharacterTypes) (byte) response[(byte) LocalParameterCode.CharacterId];
        if (response.ReturnCode == 0)
        {
            // The upgrade id is unboxed as a byte here, although the request took an int.
            var upgradeId = (byte) response[(byte) LocalParameterCode.UpgradeId];
            int gold = (int) response[(byte) LocalParameterCode.Gold];
            int crystal = (int) response[(byte) LocalParameterCode.Crystal];
            var isGoblinsSpoil = (bool) response[(byte) LocalParameterCode.IsGoblinsSpoil];
            int heroId = (int) charType;
            Character characterData = _lt.Characters[heroId].Character;

            Hero oldHeroData;
            _lt.Heroes.TryGetValue(heroId, out oldHeroData);

            // You just purchased this hero. You have not stored in your database but you want to upgrade this hero
            if (oldHeroData ==  null)
            {
                // A missing hero is built the same way ProcessPurchaseHeroResponse does it, but
                // with its gear cleared. It joins the party if fewer than 4 heroes are on it, and
                // FirePurchaseHeroCompleted is raised before the upgrade continues.
                oldHeroData = new Hero(characterData, characterData.Name) {Character = characterData};
                _lt.Characters[heroId].HeroInfos = oldHeroData;
                oldHeroData.CharacterStats = LegendaryTeamUtils.CalculateLevelStats(oldHeroData.Character.CharacterType, 1);
                oldHeroData.Gear.Clear();
                _lt.Heroes.Add(heroId, oldHeroData);
                if (_lt.HeroesOnParty.Count < 4)
                {
                    _lt.HeroesOnParty.Add(oldHeroData);
                    _lt.HeroesOnParty = _lt.HeroesOnParty.OrderBy(i => i.CharacterId).ToList();
                    oldHeroData.IsOnParty = true;
                }
                FirePurchaseHeroCompleted(true, heroId);
            }

            // FindEmptySlots is asked for one slot per gear piece. Each old gear item is dequeued
            // into its own slot before Gear is emptied.
            Queue<int> emptyInventorySlots = FindEmptySlots(oldHeroData, oldHeroData.Gear.Count);
            foreach (UserItem userItem in oldHeroData.Gear.Values)
            {
                oldHeroData.Inventory.Add(emptyInventorySlots.Dequeue(), userItem);
            }
            oldHeroData.Gear.Clear();

            // A new dictionary is built from the upgrade's gear table, so adding or removing the
            // hero's gear entries leaves the upgrade definition untouched; the UserItem objects
            // themselves are shared.
            oldHeroData.Gear = new Dictionary<ItemData.ItemTypes, UserItem>(characterData.Upgrades[upgradeId].Gear);

            // Level Upgraded, change level and calculate stats
            if (!isGoblinsSpoil)
            {
                // Level only ever rises. An upgrade whose Level is at or below the hero's current
                // level leaves level and stats as they are.
                if (oldHeroData.Level < characterData.Upgrades[upgradeId].Level)
                {
                    oldHeroData.Level = characterData.Upgrades[upgradeId].Level;
                    oldHeroData.CharacterStats = LegendaryTeamUtils.CalculateLevelStats(charType, oldHeroData.Level);
                }
                // Store Max Achieved Level, Used for Potion System
                if (_lt.UserData.MaxAchievedCharacterLevel < oldHeroData.Level)
                {
                    _lt.UserData.MaxAchievedCharacterLevel = oldHeroData.Level;
                }
              
                // Spent Available Skillpoints Again, Level is changed
                int usedSkillPoints = oldHeroData.SpentSkillPoints.Sum(spell => spell.Value);
                // Points owned equal (Level − 1) / 2 + 1, so level 1 gives 1, level 5 gives 3 and
                // level 6 gives 3. Unspent is owned minus the sum already spent.
                int totalSkillPointsOwned = (oldHeroData.Level - 1)/2 + 1;
                oldHeroData.UnspentSkillPoints = totalSkillPointsOwned - usedSkillPoints;

                // Calculate Total Unspent Skill Points
                int totalSkillPoints = 0;
                // The badge counts unspent points over party heroes only, not over every owned
                // hero. The same total is saved under the "totalSkillPointsOfHeroes" PlayerPrefs
                // key.
                foreach (Hero hero in _lt.HeroesOnParty)
                {
                    totalSkillPoints += hero.UnspentSkillPoints;
                }
                _lt.MainMenuController.SkillsExclamation.gameObject.SetActive(totalSkillPoints > 0);
                if (totalSkillPoints > 0)
                {
                    _lt.MainMenuController.SkillsExclamation.GetChild(0).GetComponent<UILabel>().text =
                        totalSkillPoints.ToString();
                }
                PlayerPrefs.SetInt("totalSkillPointsOfHeroes", totalSkillPoints);
            }



            // Both deltas use the balances from before the overwrite below. The reported payment
            // type is inferred: any crystal decrease reports Crystal, and otherwise Gold is
            // reported, whatever type was requested.
            int goldSpentAmount = _lt.UserData.Gold - gold;
            int crystalSpentAmount = _lt.UserData.Crystal - crystal;
            FireSpendMoneyCompleted(goldSpentAmount, crystalSpentAmount);
            // Final stats are recomputed once, after both the gear and the level may have changed.
            LegendaryTeamUtils.CalculateFinalStats(oldHeroData);
            _lt.UserData.Gold = gold;
            _lt.UserData.Crystal = crystal;
            if (crystalSpentAmount > 0)
            {
                FireUpgradeHeroCompleted(true, charType, PaymentTypes.Crystal, upgradeId);
            }
            else
            {
                FireUpgradeHeroCompleted(true, charType, PaymentTypes.Gold, upgradeId);
            }
            _log.Warning("OfflineMode.cs: UpgradeHero->Successful!");

           
        }
        else
        {
            LatestError = ((ErrorCode) response.ReturnCode).ToString();
            // A failure always reports Crystal and -1 for the upgrade.
            FireUpgradeHeroCompleted(false, charType, PaymentTypes.Crystal, -1);
        }
    }
    #endregion
    #endregion

    #region ItemActions

    /// <summary>
    /// Three local checks run before the one-shot request. First, a gem count above
    /// VaultItemUpgradeGemMaxLimit is refused (with a limit of 5, a count of 5 passes and 6 is
    /// refused). Second, gem type None is refused. Third, gold below the gem's price is refused,
    /// except during the ItemUpgrade tutorial step.
    /// </summary>
    public override void PrepareUpgradeGem(UpgradeGemTypes gemType)
    {
        if (_lt.UserData.UpgradeGemSlot.UpgradeGemInventory.ContainsKey(gemType) &&
            _lt.UserData.UpgradeGemSlot.UpgradeGemInventory[gemType] >
            _lt.GameServerConstants.VaultItemUpgradeGemMaxLimit)
        {
            LatestError = ErrorCode.VaultUpgradeGemMaxLimitReached.ToString();
            FirePrepareUpgradeGemCompleted(false);
            _log.Warning("UpgradeItem->Gem maxed out!");
            return;
        }

        if (gemType == UpgradeGemTypes.None)
        {
            LatestError = ErrorCode.VaultInvalidGemType.ToString();
            FirePrepareUpgradeGemCompleted(false);
            _log.Warning("UpgradeItem->Invalid gem type!");
            return;
        }

        // The price table is indexed by the gem type's integer value.
        if (_lt.UserData.Gold < _lt.GameServerConstants.VaultItemUpgradeGemPrices[(int) gemType] && _lt.CurrentTutorialStep != TutorialSteps.ItemUpgrade)
        {
            LatestError = ErrorCode.NotEnoughFunds.ToString();
            FirePrepareUpgradeGemCompleted(false);
            _log.Warning("UpgradeItem->Insufficient Funds!");
            return;
        }

        // The handler is subscribed before the request is sent, so it is already in place when the
        // reply arrives. Each call adds one subscription, and each PrepareUpgradeGem reply removes
        // one.
        PhotonGameClient.OperationResponseReceived += PrepareUpgradeGem_OperationResponseReceived;
        PhotonGameClient.Instance.SendOperationRequest(OperationCode.PrepareUpgradeGem, new Dictionary<byte, object>()
        {
            {
                (byte) LocalParameterCode.UpgradeGemType, gemType
            }
        });
    }

    /// <summary>
    /// Replies for other operation codes are ignored and the handler stays subscribed for them. For
    /// its own code it unsubscribes first and then branches on isSuccess rather than on ReturnCode.
    /// </summary>
    private void PrepareUpgradeGem_OperationResponseReceived(OperationCode operationCode, OperationResponse operationResponse, bool isSuccess)
    {
        if (operationCode != OperationCode.PrepareUpgradeGem)
            return;
        PhotonGameClient.OperationResponseReceived -= PrepareUpgradeGem_OperationResponseReceived;

        _log.Warning("PrepareUpgradeGem_OperationResponseReceived with response >" +
                     (ErrorCode) operationResponse.ReturnCode);

        if (isSuccess)
        {
            var gold = (int) operationResponse[(byte) LocalParameterCode.Gold];
            // Gold spent is the old balance minus the new one, taken before Gold is replaced.
            FireSpendMoneyCompleted(_lt.UserData.Gold - gold, 0);
            _lt.UserData.Gold = gold;
            FirePrepareUpgradeGemCompleted(true);
        }
        else
        {
            LatestError = ((ErrorCode) operationResponse.ReturnCode).ToString();
            FirePrepareUpgradeGemCompleted(false);
        }
    }

    /// <summary>
    /// Crystals pay for the speed boost. It uses the same subscribe, send, then self-unsubscribe
    /// pattern as PrepareUpgradeGem.
    /// </summary>
    public override void BoostPrepareUpgradeGemSpeed()
    {
        PhotonGameClient.OperationResponseReceived += BoostPrepareUpgradeGemSpeed_OperationResponseReceived;
        PhotonGameClient.Instance.SendOperationRequest(OperationCode.BoostPrepareUpgradeGemSpeed);
    }

    /// <summary>
    /// Only BoostPrepareUpgradeGemSpeed replies are handled; all others return and leave this
    /// handler subscribed.
    /// </summary>
    private void BoostPrepareUpgradeGemSpeed_OperationResponseReceived(OperationCode operationCode,
        OperationResponse operationResponse, bool isSuccess)
    {
        if (operationCode != OperationCode.BoostPrepareUpgradeGemSpeed)
            return;
        PhotonGameClient.OperationResponseReceived -= BoostPrepareUpgradeGemSpeed_OperationResponseReceived;

        _log.Warning("BoostPrepareUpgradeGemSpeed_OperationResponseReceived with response >" +
                     (ErrorCode) operationResponse.ReturnCode);

        if (isSuccess)
        {
            var crytals = (int) operationResponse[(byte) LocalParameterCode.Crystal];

            // The crystal difference goes into the crystal slot of the spend event, with 0 for
            // gold.
            FireSpendMoneyCompleted(0, _lt.UserData.Crystal - crytals);
            _lt.UserData.Crystal = crytals;
            FireBoostPrepareUpgradeGemSpeedCompleted(true);
        }
        else
        {
            LatestError = ((ErrorCode) operationResponse.ReturnCode).ToString();
            FireBoostPrepareUpgradeGemSpeedCompleted(false);
        }
    }

    /// <summary>
    /// Cancelling also uses the one-shot subscription pattern, and its reply carries the gold
    /// balance.
    /// </summary>
    public override void CancelPrepareUpgradeGem()
    {
        PhotonGameClient.OperationResponseReceived += CancelPrepareUpgradeGem_OperationResponseReceived;
        PhotonGameClient.Instance.SendOperationRequest(OperationCode.CancelPrepareUpgradeGem);
    }

    /// <summary>
    /// Only CancelPrepareUpgradeGem replies are handled here.
    /// </summary>
    private void CancelPrepareUpgradeGem_OperationResponseReceived(OperationCode operationCode,
        OperationResponse operationResponse, bool isSuccess)
    {
        if (operationCode != OperationCode.CancelPrepareUpgradeGem)
            return;
        PhotonGameClient.OperationResponseReceived -= CancelPrepareUpgradeGem_OperationResponseReceived;

        _log.Warning("CancelPrepareUpgradeGem_OperationResponseReceived with response >" +
                     (ErrorCode) operationResponse.ReturnCode);

        if (isSuccess)
        {
            var gold = (int) operationResponse[(byte) LocalParameterCode.Gold];
            // If the server refunds gold, old minus new is negative. For example, 500 before and
            // 700 after reports −200 as spent.
            FireSpendMoneyCompleted(_lt.UserData.Gold - gold, 0);
            _lt.UserData.Gold = gold;
            FireCancelPrepareUpgradeGemCompleted(true);
        }
        else
        {
            LatestError = ((ErrorCode) operationResponse.ReturnCode).ToString();
            FireCancelPrepareUpgradeGemCompleted(false);
        }
    }

    /// <summary>
    /// Claiming uses the same one-shot subscription pattern, and its reply changes no balance here.
    /// </summary>
    public override void ClaimPreparedGem()
    {
        PhotonGameClient.OperationResponseReceived += ClaimPreparedGem_OperationResponseReceived;
        PhotonGameClient.Instance.SendOperationRequest(OperationCode.ClaimPreparedGem);
    }

    /// <summary>
    /// On success only the completion event fires; UserData is left as it is.
    /// </summary>
    private void ClaimPreparedGem_OperationResponseReceived(OperationCode operationCode, OperationResponse operationResponse, bool isSuccess)
    {
        if (operationCode != OperationCode.ClaimPreparedGem)
            return;
        PhotonGameClient.OperationResponseReceived -= ClaimPreparedGem_OperationResponseReceived;

        _log.Warning("ClaimPreparedGem_OperationResponseReceived with response >" +
                     (ErrorCode) operationResponse.ReturnCode);

        if (isSuccess)
        {
            FireClaimPreparedGemCompleted(true);
        }
        else
        {
            LatestError = ((ErrorCode) operationResponse.ReturnCode).ToString();
            FireClaimPreparedGemCompleted(false);
        }
    }

    /// <summary>
    /// Finds the item locally before posting. The slot id is tried first as a gear key (cast
    /// through byte to ItemTypes) and then as an inventory slot number, so when both match, the
    /// gear piece is chosen. sourcePlace plays no part in this lookup.
    /// </summary>
    public override void UpgradeItem(CharacterData.CharacterTypes character, ItemPlace sourcePlace, int sourceItemSlotID,
        UpgradeGemTypes gemType)
    {

        UserItem userItemToUpgrade;
        // Check Gears
        if (!_lt.Heroes[(int) character].Gear.TryGetValue((ItemData.ItemTypes) (byte) sourceItemSlotID, out userItemToUpgrade) &&
            !_lt.Heroes[(int) character].Inventory.TryGetValue(sourceItemSlotID, out userItemToUpgrade))
        {
            LatestError = ErrorCode.UpgradeItemNotFound.ToString();
            FireUpgradeItemCompleted(false, null);
            _log.Warning("UpgradeItem->No item found!");
            return;
        }

        // The item level cap is 5: level 5 or higher is refused without contacting the server.
        if (userItemToUpgrade.Level >= 5)
        {
            LatestError = ErrorCode.ItemLevelMaxedOut.ToString();
            FireUpgradeItemCompleted(false, userItemToUpgrade);
            _log.Warning("UpgradeItem->Item level maxed out!");
            return;
        }
        // The server receives the place, the slot and the gem type exactly as the caller gave
        // them.
        PhotonGameClient.Instance.PostUpgradeItemRequest(character, sourcePlace, sourceItemSlotID, gemType);
    }


    /// <summary>
    /// ItemUpgradeFailed is handled like success: the item bytes are decoded in both cases, and the
    /// event carries the returned item, with true for success and false for the failed attempt.
    /// Other codes fire with null. The decoded item is not written back into Heroes here.
    /// </summary>
    public void ProcessUpgradeItemResponse(OperationResponse response)
    {
        _log.Warning("ProcessUpgradeItemResponse -> OperationResponse: " + (ErrorCode) response.ReturnCode);
        if (response.ReturnCode == 0 || response.ReturnCode == (short)ErrorCode.ItemUpgradeFailed)
        {
            var itemBytes = (byte[])response[(byte)LocalParameterCode.UpgradeResult];
            ByteStream stream = new ByteStream(itemBytes, false);
            // The UserItem is read from the stream built over the returned bytes.
            UserItem result = new UserItem(stream);

            if (response.ReturnCode == 0)
            {
                FireUpgradeItemCompleted(true, result);
                _log.Write("ProcessUpgradeItemResponse->Success!");
            }
            else
            {
                LatestError = ((ErrorCode)response.ReturnCode).ToString();
                FireUpgradeItemCompleted(false, result);
                _log.Write("ProcessUpgradeItemResponse->Failed!");
            }
        }
        else
        {
            LatestError = ((ErrorCode) response.ReturnCode).ToString();
            FireUpgradeItemCompleted(false, null);
        }
    }

    /// <summary>
    /// Only posts. The local swap waits for ProcessMoveInventoryItemResponse.
    /// </summary>
    public override void MoveInventoryItem(CharacterData.CharacterTypes character, ItemPlace sourcePlace, int sourcePosition,
        ItemPlace destinationPlace, int destinationPosition)
    {
        PhotonGameClient.Instance.PostMoveInventoryItemRequest(character, sourcePlace, sourcePosition, destinationPlace, destinationPosition);
    }

    /// <summary>
    /// Applies a server-approved move to the hero's local bag and gear. Bag positions are slot
    /// numbers, and gear positions are ItemTypes values carried in the same int. Market sources
    /// return with no event and no local change.
    /// </summary>
    public void ProcessMoveInventoryItemResponse(OperationResponse response)
    {
        _log.Warning("ProcessMoveInventoryItemResponse -> OperationResponse: " + (ErrorCode) response.ReturnCode);
        if (response.ReturnCode == 0)
        {
            var sourcePlace = (ItemPlace) (byte) response[(byte) LocalParameterCode.SourcePlace];
            var sourcePostion = Convert.ToInt32(response[(byte) LocalParameterCode.SourceItemSlotID]);
            var destinationPlace = (ItemPlace) (byte) response[(byte) LocalParameterCode.DestinationPlace];
            var destinationPostion = Convert.ToInt32(response[(byte) LocalParameterCode.DestinationItemSlotID]);
            var sourceHeroId = (int) response[(byte)LocalParameterCode.CharacterId];
            // The hero is picked by the CharacterId in the reply, so moves apply to that hero's
            // own bag and gear.
            Hero hero = _lt.Heroes[sourceHeroId];

            // Eğer virtual ise return et
            if (sourcePlace == ItemPlace.Market)
                return;

            // Null collections are created here so the swaps below can index and add without
            // checks.
            if (hero.Inventory == null)
            {
                hero.Inventory = new Dictionary<int, UserItem>();
            }
            if (hero.Gear == null)
            {
                hero.Gear = new Dictionary<ItemData.ItemTypes, UserItem>();
            }

            // Cases handled: bag to bag, bag to gear, and gear to bag. A gear-to-gear move changes
            // nothing locally but still raises the update and success events.
            if (sourcePlace == ItemPlace.InventoryBag)
            {
                
                if (destinationPlace == ItemPlace.InventoryBag)
                {
                    // A destination at or beyond MaximumInventorySlotSize is refused even though
                    // the server accepted it. Slots are 0-based, so a size of 12 allows 0 to 11.
                    if (destinationPostion >= _lt.UserData.MaximumInventorySlotSize)
                    {
                        FireMoveInventoryItemCompleted(false);    
                        return;
                    }
                    
                    // Bag to bag: an occupied destination swaps the two items; an empty one
                    // receives the item and the source slot is freed.
                    if (hero.Inventory.ContainsKey(destinationPostion))
                    {
                        UserItem temp = hero.Inventory[sourcePostion];
                        hero.Inventory[sourcePostion] = hero.Inventory[destinationPostion];
                        hero.Inventory[destinationPostion] = temp;
                        
                    }
                    else
                    {
                        hero.Inventory[destinationPostion] = hero.Inventory[sourcePostion];
                        hero.Inventory.Remove(sourcePostion);
                    }
                }
                else
                {
                    // Bag to gear: the destination position is read as the gear type. An occupied
                    // gear slot swaps its item into the source bag slot; an empty one takes the
                    // item and the bag slot is freed. Stats are recomputed afterwards.
                    var destination = (ItemData.ItemTypes) (byte) destinationPostion;
                    UserItem sourceItem = hero.Inventory[sourcePostion];

                    if (hero.Gear.ContainsKey(destination))
                    {
                        UserItem temp = hero.Gear[destination];
                        hero.Gear[destination] = sourceItem;
                        hero.Inventory[sourcePostion] = temp;
                      }
                    else
                    {
                        hero.Gear.Add(destination, sourceItem);
                        hero.Inventory.Remove(sourcePostion);
                    }
                    LegendaryTeamUtils.CalculateFinalStats(hero);
                }
            }
            else
            {
                if (destinationPlace == ItemPlace.InventoryBag)
                {
                    if (destinationPostion >= _lt.UserData.MaximumInventorySlotSize)
                    {
                        FireMoveInventoryItemCompleted(false);
                        return;
                    }
                    // Gear to bag: the source position is read as the gear type that holds the
                    // item being removed.
                    var source = (ItemData.ItemTypes) (byte) sourcePostion;
                    UserItem destinationItem = hero.Gear[source];
                    if (hero.Inventory.ContainsKey(destinationPostion))
                    {
                        UserItem sourceItem = hero.Inventory[destinationPostion];
                        // Into an occupied bag slot, the swap happens only if the bag item's
                        // ItemType, looked up in _lt.Items, matches the gear slot. Otherwise
                        // nothing moves, yet success is still reported.
                        if (source == _lt.Items[sourceItem.ItemId].ItemType)
                        {
                            hero.Gear[source] = sourceItem;
                            hero.Inventory[destinationPostion] = destinationItem;
                            
                        }
                       
                    }
                    else
                    {
             
                        // Into an empty bag slot, the gear slot is emptied and the item placed in
                        // the bag.
                        hero.Gear.Remove(source);
                        hero.Inventory[destinationPostion] = destinationItem;
                        
                    }
                    LegendaryTeamUtils.CalculateFinalStats(hero);
                }
            }
            // The inventory-updated event fires before the move-completed event.
            FireInventoryUpdated();
            FireMoveInventoryItemCompleted(true);
        }
        else
        {
            FireMoveInventoryItemCompleted(false);
        }
    }

    /// <summary>
    /// Price = (MaximumInventorySlotSize / 3 − 1) × the currency's multiplier, using integer
    /// division. For example, 12 slots with a multiplier of 5 gives (4 − 1) × 5 = 15. The price is
    /// deducted locally before posting, and the reply later overwrites both balances with server
    /// values.
    /// </summary>
    public override void ExpandInventory(PaymentTypes paymentType)
    {
        int price;

        if (paymentType == PaymentTypes.Crystal)
        {
            price = (_lt.UserData.MaximumInventorySlotSize/3 - 1)*
                    _lt.GameServerConstants.VaultExpandInventoryPriceCrystalMultiplier;
            if (_lt.UserData.Crystal < price)
            {
                LatestError = ErrorCode.NotEnoughFunds.ToString();
                _log.Warning("ExpandInventory->Crystal is not enough!");
                FireExpandInventoryCompleted(false, paymentType, 0);
                return;
            }
            // Local crystal is reduced immediately, before any server confirmation.
            _lt.UserData.Crystal -= price;
        }
        else
        {
            price = (_lt.UserData.MaximumInventorySlotSize/3 - 1)*
                    _lt.GameServerConstants.VaultExpandInventoryPriceGoldMultiplier;
            if (_lt.UserData.Gold < price)
            {
                LatestError = ErrorCode.NotEnoughFunds.ToString();
                _log.Warning("ExpandInventory->Golds is not enough!");
                FireExpandInventoryCompleted(false, paymentType, 0);
                return;
            }
            // Local gold is reduced the same way for gold payments.
            _lt.UserData.Gold -= price;
        }

        PhotonGameClient.Instance.PostExpandInventoryRequest(paymentType);
    }

    /// <summary>
    /// Success copies the server's gold, crystal and slot size. Failure fires without touching the
    /// balances that ExpandInventory already reduced.
    /// </summary>
    public void ProcessExpandInventoryResponse(OperationResponse response)
    {
        _log.Warning("ProcessExpandInventoryResponse -> OperationResponse: " + (ErrorCode) response.ReturnCode);
        var paymentType = (PaymentTypes) (byte) response[(byte) LocalParameterCode.PaymentType];
        if (response.ReturnCode == 0)
        {
            var slotSize = (int) response[(byte) LocalParameterCode.SlotSize];
            int gold = (int) response[(byte) LocalParameterCode.Gold];
            int crystal = (int) response[(byte) LocalParameterCode.Crystal];
            // The local balances compared here already include the deduction made in
            // ExpandInventory.
            FireSpendMoneyCompleted(_lt.UserData.Gold - gold, _lt.UserData.Crystal - crystal);
            _lt.UserData.Gold = gold;
            _lt.UserData.Crystal = crystal;
            // The server's slot size replaces the local one, and later slot limits use this value.
            _lt.UserData.MaximumInventorySlotSize = slotSize;
            _log.Write("ProcessExpandInventoryResponse->Success!");
            FireExpandInventoryCompleted(true, paymentType,
                paymentType == PaymentTypes.Gold ? gold : crystal);
        }
        else
        {
            FireExpandInventoryCompleted(false, paymentType, 0);
        }
    }

    /// <summary>
    /// The only local check is that the crystal balance covers the amount to convert.
    /// </summary>
    public override void ExchangeCrystalsForGold(int crystalAmount)
    {
        if (_lt.UserData.Crystal < crystalAmount)
        {
            _log.Warning("ExhangeCrystalsForGold->Crystal is not enough!");
            LatestError = ErrorCode.NotEnoughFunds.ToString();
            FireExhangeCrystalsForGoldCompleted(false);
            return;
        }
        PhotonGameClient.Instance.PostExhangeCrystalsForGoldRequest(crystalAmount);
    }

    /// <summary>
    /// Both balances are replaced by server values. No spend event is raised on this path.
    /// </summary>
    public void ProcessExchangeCrystalsForGoldResponse(OperationResponse response)
    {
        _log.Warning("ProcessExhangeCrystalsForGoldResponse -> OperationResponse: " +
                         (ErrorCode) response.ReturnCode);

        if (response.ReturnCode == 0)
        {
            int gold = (int) response[(byte) LocalParameterCode.Gold];
            int crystal = (int) response[(byte) LocalParameterCode.Crystal];
            _lt.UserData.Gold = gold;
            _lt.UserData.Crystal = crystal;

          

            FireExhangeCrystalsForGoldCompleted(true);
        }
        else
        {
            LatestError = ((ErrorCode) response.ReturnCode).ToString();
            FireExhangeCrystalsForGoldCompleted(false);
        }
    }

    /// <summary>
    /// Besides energy and crystal, it resets the energy clock: LastEnergyCalculationTime and the
    /// global ServerTimeStamp are both rebuilt from the reply.
    /// </summary>
    public void ProcessExchangeCrystalsForEnergyResponse(OperationResponse response)
    {
        _log.Warning("ProcessExhangeCrystalsForEnergyResponse -> OperationResponse: " +
                         (ErrorCode) response.ReturnCode);

        if (response.ReturnCode == 0)
        {
            int energy = (int) response[(byte) LocalParameterCode.Energy];
            int crystal = (int)response[(byte)LocalParameterCode.Crystal];
            // new DateTime(long) reads the value as ticks (100-nanosecond units since 0001-01-01),
            // with DateTimeKind.Unspecified.
            var lastEnergyCalcTime = new DateTime((long)response[(byte)LocalParameterCode.LastEnergyCalculationOn]);
            var serverDateTimeStamp = new DateTime((long)response[(byte)LocalParameterCode.ServerTimeStamp]);
            _lt.UserData.LastEnergyCalculationTime = lastEnergyCalcTime;
            LegendaryTeamUtils.ServerTimeStamp = serverDateTimeStamp;
            _lt.UserData.Energy = energy;
            _lt.UserData.Crystal = crystal;
            
            FireExhangeCrystalsForEnergyCompleted(true);
        }
        else
        {
            LatestError = ((ErrorCode) response.ReturnCode).ToString();
            FireExhangeCrystalsForEnergyCompleted(false);
        }
    }

    /// <summary>
    /// The crystal cost is rounded up: Ceil(energyAmount × CrystalsPerEnergy). For example, 7
    /// energy at 1.5 per unit gives 10.5, so 11 crystals are required.
    /// </summary>
    public override void ExchangeCrystalsForEnergy(int energyAmount)
    {
        if (_lt.UserData.Crystal < Mathf.Ceil(energyAmount * _lt.GameServerConstants.CrystalsPerEnergy))
        {
            _log.Warning("ExhangeCrystalsForGold->Crystal is not enough!");
            LatestError = ErrorCode.NotEnoughFunds.ToString();
            FireExhangeCrystalsForEnergyCompleted(false);
            return;
        }
        PhotonGameClient.Instance.PostExchangeCrystalsForEnergyRequest(energyAmount);
    }

    /// <summary>
    /// Processes the Claim of the private gift
    /// </summary>
    /// <param name="response"></param>
    public void ClaimPrivateGiftResponse(OperationResponse response)
    {
        // The gift amount and type go only to the event; no balance is updated here. Failure
        // reports 0 and Energy.
        _log.Warning("ClaimPrivateGiftResponse -> OperationResponse: " +
                         (ErrorCode)response.ReturnCode);

        if (response.ReturnCode == 0)
        {
            var amountOfReward = (int)response[(byte)LocalParameterCode.AmountOfGift];
            // The gift type is boxed as a byte and converted to GiftTypes.
            var giftType = (GiftTypes)(byte)response[(byte)LocalParameterCode.GiftType];

            FireClaimPrivateGiftResponseCompleted(true, amountOfReward,giftType);
        }
        else
        {
            FireClaimPrivateGiftResponseCompleted(false,0,GiftTypes.Energy);
        }
    }
    #endregion

    #region Payment
    public override void VerifyIosPayment(string productToken,string receipt,float paymentAmount,string currencyCode)
    {
        // Logged through Debug.LogError with the running _i count, so every verification attempt
        // appears in the Unity log.
        Debug.LogError("Verify Ios Payment Start: "+_i++);
        // The request receives receipt first and productToken second.
        PhotonGameClient.Instance.PostPurchaseCreditsAppleRequest(receipt,productToken,paymentAmount,currencyCode);
    }

    /// <summary>
    /// Balances only grow here: gold and crystal are each taken from the server only when larger
    /// than the local value. For example, local 100 with server 80 stays 100. The panel then
    /// reloads and Payment.CompletePurchase gets the server's payment token.
    /// </summary>
    public void ProcessVerifyIosPaymentResponse(OperationResponse response)
    {
        _log.Warning("ProcessFetchWaitingItemResponse -> OperationResponse: " + (ErrorCode)response.ReturnCode);
        Debug.LogError("ProcessFetchWaitingItemResponse -> OperationResponse: " + (ErrorCode)response.ReturnCode);
        if (response.ReturnCode == 0)
        {
            Debug.LogError("Verify Ios Payment Response Success");
            string paymentToken = (string)response[(byte)LocalParameterCode.PaymentToken];
            int gold = (int)response[(byte)LocalParameterCode.Gold];
            int crystal = (int)response[(byte)LocalParameterCode.Crystal];

            if (gold > _lt.UserData.Gold)
            {
                _lt.UserData.Gold = gold;
            }
            if (crystal > _lt.UserData.Crystal)
            {
                _lt.UserData.Crystal = crystal;
            }
            _lt.CommonUIController.ReloadCurrencyPanel(true);
            _lt.Payment.CompletePurchase(paymentToken);
        }
        else
        {
            // Any nonzero ReturnCode sends the purchase to PaymentFailedInServer.
            Debug.LogError("Verify Ios Payment Response Failed");
            _lt.Payment.PaymentFailedInServer();
        }
    }
    public override void VerifyCanvasPayment(string productId, string paymentId, string signedRequest,int quantity,float amount, string currencyCode)
    {
          // All purchase details are forwarded without local checks.
          PhotonGameClient.Instance.PostPurchaseCreditsCanvasRequest(productId, paymentId, signedRequest,quantity,amount, currencyCode);
    }

    /// <summary>
    /// Follows the same only-increase rule as the iOS handler, but CompletePurchase receives an
    /// empty token because this reply carries none.
    /// </summary>
    public void ProcessVerifyCanvasPaymentResponse(OperationResponse response)
    {
        _log.Warning("VerifyCanvasPaymentResponse -> OperationResponse: " + (ErrorCode)response.ReturnCode);

        if (response.ReturnCode == 0)
        {
            int gold = (int)response[(byte)LocalParameterCode.Gold];
            int crystal = (int)response[(byte)LocalParameterCode.Crystal];

            if (gold > _lt.UserData.Gold)
            {
                _lt.UserData.Gold = gold;
            }
            if (crystal > _lt.UserData.Crystal)
            {
                _lt.UserData.Crystal = crystal;
            }
            _lt.CommonUIController.ReloadCurrencyPanel(true);
            _lt.Payment.CompletePurchase(string.Empty);
        }
        else
        {
            _lt.Payment.PaymentFailedInServer();
        }
    }

    public override void VerifyAndroidPayment(string purchaseData, string signature, string productID, float paymentAmount, string currencyCode)
    {
        // All purchase details are forwarded without local checks.
        PhotonGameClient.Instance.PostPurchaseCreditsAndroidRequest(purchaseData, signature, productID, paymentAmount, currencyCode);
    }

    /// <summary>
    /// Follows the same only-increase rule, and the token from the reply completes the purchase.
    /// </summary>
    public void ProcessVerifyAndroidPaymentResponse(OperationResponse response)
    {
        _log.Warning("ProcessFetchWaitingItemResponse -> OperationResponse: " + (ErrorCode)response.ReturnCode);
        if (response.ReturnCode == 0)
        {
            string paymentToken = (string)response[(byte)LocalParameterCode.PaymentToken];
            int gold = (int)response[(byte)LocalParameterCode.Gold];
            int crystal = (int)response[(byte)LocalParameterCode.Crystal];
            if (gold > _lt.UserData.Gold)
            {
                _lt.UserData.Gold = gold;
            }
            if (crystal > _lt.UserData.Crystal)
            {
                _lt.UserData.Crystal = crystal;
            }
            _lt.CommonUIController.ReloadCurrencyPanel(true);
            _lt.Payment.CompletePurchase(paymentToken);
        }
        else
        {
            _lt.Payment.PaymentFailedInServer();
        }
    }
    #endregion

    #region Social

    /// <summary>
    /// The gift type is inferred from which balance grew. Crystal is checked first, then energy;
    /// gold gains are never reported. For example, crystal going 50 to 60 and energy 10 to 20
    /// reports Crystal 10. If neither grew, Crystal with 0 is reported. The deltas are computed
    /// before the balances are overwritten.
    /// </summary>
    public void ProcessClaimAdVideoRewardResponse(OperationResponse response)
    {
        _log.Warning("ProcessClaimAdVideoRewardResponse -> OperationResponse: " + (ErrorCode)response.ReturnCode);

        if (response.ReturnCode == 0)
        {
            var gold = (int)response[(byte)LocalParameterCode.Gold];
            var crystal = (int)response[(byte)LocalParameterCode.Crystal];
            var energy = (int)response[(byte)LocalParameterCode.Energy];
            // Old and new energy are logged at error level for tracing.
            _log.Error("Energy : " + energy + " Last :" + _lt.UserData.Energy, "");

            var typeOfGift = GiftTypes.Crystal;
            int amountOfGift = 0;

            if (crystal - _lt.UserData.Crystal > 0)
            {
                typeOfGift = GiftTypes.Crystal;
                amountOfGift = crystal - _lt.UserData.Crystal;
            }
            else if (energy - _lt.UserData.Energy > 0)
            {
                typeOfGift = GiftTypes.Energy;
                amountOfGift = energy - _lt.UserData.Energy;
            }
            _lt.UserData.Gold = gold;
            _lt.UserData.Crystal = crystal;
            _lt.UserData.Energy = energy;
            // The energy clock is refreshed together with the energy value, so later energy
            // regeneration starts from the server's time.
            var lastEnergyCalcTime = new DateTime((long)response[(byte)LocalParameterCode.LastEnergyCalculationOn]);
            var serverDateTimeStamp = new DateTime((long)response[(byte)LocalParameterCode.ServerTimeStamp]);
            _lt.UserData.LastEnergyCalculationTime = lastEnergyCalcTime;
            LegendaryTeamUtils.ServerTimeStamp = serverDateTimeStamp;
      
            FireClaimAdVideoRewardResponseCompleted(true, amountOfGift, typeOfGift);
        }
        else
        {
            LatestError = ((ErrorCode)response.ReturnCode).ToString();
            FireClaimAdVideoRewardResponseCompleted(false, 0, GiftTypes.Crystal);
        }
    }

    /// <summary>
    /// Processes the block user response.
    /// </summary>
    /// <param name="response">The response.</param>
    public void ProcessBlockUserResponse(OperationResponse response)
    {
        // The server reports whether the user is now blocked. Blocked adds the id to BlockList;
        // unblocked removes it.
        _log.Warning("BlockUserResponse -> OperationResponse: " + (ErrorCode) response.ReturnCode);
        if (response.ReturnCode == 0)
        {
            bool blocked = (bool)response[(byte)LocalParameterCode.BlockState];
            string blockedUserId = (string)response[(byte)LocalParameterCode.UserId];
            _log.Write(blocked.ToString());
            if (blocked)
            {
                _lt.UserData.BlockList.Add(blockedUserId);
            }
            else
            {
                _lt.UserData.BlockList.Remove(blockedUserId);
            }
            FireBlockUserCompleted(true, blocked, blockedUserId);
        }
        else
        {
            // Failure fires with false and a null id; the list is untouched.
            FireBlockUserCompleted(false, false, null);
        }
    }
    #endregion

    #region Inbox

    /// <summary>
    /// Processes the get mail response.
    /// </summary>
    /// <param name="response">The response.</param>
    public void ProcessGetMailResponse(OperationResponse response)
    {
        // The decoded Mail is only passed to the event; it is not stored on _lt.
        _log.Warning("GetMail -> OperationResponse: " + (ErrorCode) response.ReturnCode);
        if (response.ReturnCode == 0)
        {
            var targetMailBytes = (byte[]) response.Parameters [(byte) LocalParameterCode.TargetMail];
            var stream = new ByteStream(targetMailBytes, false);
            var mail = new Mail(stream);
            FireGetMailCompleted(true, mail);
        }
        else
        {
            FireGetMailCompleted(false, null);
        }
    }

    /// <summary>
    /// Processes the delete mails response.
    /// </summary>
    /// <param name="response">The response.</param>
    public void ProcessDeleteMailsResponse(OperationResponse response)
    {
        // Only the result flag is reported; no local mail list is edited here.
        _log.Warning("ProcessDeleteMailsResponse -> OperationResponse: " + (ErrorCode) response.ReturnCode);
        if (response.ReturnCode == 0)
        {
            FireDeleteMailsCompleted(true);
        }
        else
        {
            FireDeleteMailsCompleted(false);
        }
    }

    #endregion

    #region Vault
    public override void FetchWaitingItem(int slotId)
    {
        // The slot id is forwarded without local checks.
        PhotonGameClient.Instance.PostFetchItemRequest(slotId);
    }

    /// <summary>
    /// The item's CharacterType picks the hero. The target slot must already exist in that hero's
    /// Inventory: its UserItem is read through the indexer and changed in place, taking the new
    /// ItemId and level 0.
    /// </summary>
    public void ProcessFetchWaitingItemResponse(OperationResponse response)
    {
        _log.Warning("ProcessFetchWaitingItemResponse -> OperationResponse: " + (ErrorCode) response.ReturnCode);
        if (response.ReturnCode == 0)
        {
            var targetNewSlot = (int) response[(byte) LocalParameterCode.TargetSlot];
            var itemId = (int)response[(byte) LocalParameterCode.ShopItemId];
            Item item = _lt.Items[itemId];
            _lt.Heroes[(int) item.CharacterType].Inventory[targetNewSlot].ItemId = itemId;
            _lt.Heroes[(int) item.CharacterType].Inventory[targetNewSlot].Level = 0;
            FireFetchWaitingItemCompleted(true, targetNewSlot);
            _log.Warning("ProcessFetchWaitingItemResponse->Success!");
        }
        else
        {
            FireFetchWaitingItemCompleted(false, -1);
        }
    }

    public override void DiscardWaitingItem()
    {
        // Only posts; the local reset happens in the response handler.
        PhotonGameClient.Instance.PostDiscardItemRequest();
    }

    /// <summary>
    /// ReturnCode is not checked: ItemWaitingApproval is set to -1 and success is reported for
    /// every reply.
    /// </summary>
    public void ProcessDiscardWaitingItemResponse(OperationResponse response)
    {
        _log.Warning("ProcessDiscardWaitingItemResponse -> OperationResponse: " + (ErrorCode) response.ReturnCode);
        ItemWaitingApproval = -1;
        FireDiscardWaitingItemCompleted(true);
    }
    #endregion

    #region UseSkill
    /// <summary>
    /// Battle modes at or after Ai in the enum are resolved locally by putting the skill on
    /// cooldown and raising events. Earlier modes post a PvP skill request instead, with −1 when
    /// there is no target.
    /// </summary>
    public override void UseSkill(CharacterData.CharacterTypes character, int skillId, CharacterBehaviour target, int characterteam = 0)
    {
        _log.Warning("UseSkill");
        if (CurrentBattleMode >= BattleModes.Ai)
        {
            LegendarySkill caster = null;
            // In Ai mode, team 0 takes the caster from MyTeam and team 1 from OtherTeam. A missing
            // enemy returns silently, and any other team value leaves caster null.
            if (CurrentBattleMode == BattleModes.Ai)
            {
                if (characterteam == 0)
                    caster = _lt.GameController.MyTeam.Find(c => c.CharacterId == (int) character).Skills[skillId];
                else if (characterteam == 1)
                {
                    if (_lt.GameController.OtherTeam.Find(c => c.CharacterId == (int)character) == null)
                        return;
                    caster = _lt.GameController.OtherTeam.Find(c => c.CharacterId == (int)character).Skills[skillId];
                }
            }

            else if (CurrentBattleMode == BattleModes.Offline || CurrentBattleMode == BattleModes.Eternal)
            {
                // Offline and Eternal modes take the skill from _lt.Characters rather than from
                // the team lists.
                caster = _lt.Characters[(int) character].Skills[skillId];
            }

            // A null caster ends the call with no cooldown and no event.
            if (caster == null)
                return;

            // The skill becomes unavailable with its full CooldownTime and is added to
            // GameController.SkillsOnCooldown.
            caster.IsAvailable = false;
            caster.RemainingCooldown = caster.SkillInfo.CooldownTime;
            _lt.GameController.SkillsOnCooldown.Add(caster);

            FireUseSkillCompleted(true, character, skillId);

            if (target == null)
            {
                // Without a target, the activation names DefaultCharacter as the target type.
                FireSkillActivated(characterteam, character, CharacterData.CharacterTypes.DefaultCharacter, skillId);
            }
            else
            {
                FireSkillActivated(characterteam, character, target.Character.CharacterType, skillId);
            }
        }
        else
        {
            if (target == null)
            {
                // PvP without a target sends −1 as the target id.
                PhotonGameClient.Instance.PostPvpUseSkillRequest((int) character, skillId, -1);
            }
            else
            {
                PhotonGameClient.Instance.PostPvpUseSkillRequest((int) character, skillId, target.CharacterId);
            }
        }
    }
    #endregion

    #region ArmoryItemActions
    public override void BuyItemFromArmory(int shopItemId, PaymentTypes paymentType)
    {
        // The checks run in order: inventory full, then crystal price, then gold price. The
        // inventory checked belongs to the item's own CharacterType, since that is where the item
        // will land.
        Item item = _lt.Items[shopItemId];
        if (_lt.Heroes[(int) item.CharacterType].Inventory == null)
        {
            _lt.Heroes[(int) item.CharacterType].Inventory = new Dictionary<int, UserItem>();
        }
        // Full means Count ≥ MaximumInventorySlotSize; for example, 12 items in 12 slots is
        // refused.
        if (_lt.UserData.MaximumInventorySlotSize <=
            _lt.Heroes[(int) item.CharacterType].Inventory.Count)
        {
            LatestError = ErrorCode.NotEnoughEmptySlot.ToString();
            FireBuyItemFromArmoryCompleted(false, shopItemId, -1);
            _log.Warning("BuyItemFromArmory->Inventory is full!");
            return;
        }

        if (paymentType == PaymentTypes.Crystal && _lt.UserData.Crystal < item.Price.Credit)
        {
            LatestError = ErrorCode.NotEnoughFunds.ToString();
            FireBuyItemFromArmoryCompleted(false, shopItemId, -1);
            _log.Warning("BuyItemFromArmory->Crystal is not enough!");
            return;
        }
        if (paymentType == PaymentTypes.Gold && _lt.UserData.Gold < item.Price.Gold)
        {
            LatestError = ErrorCode.NotEnoughFunds.ToString();
            // Break operation
            FireBuyItemFromArmoryCompleted(false, shopItemId, -1);
            _log.Warning("BuyItemFromArmory->Golds is not enough!");
            return;
        }
        // The request carries the owner hero id taken from the item, not from the caller.
        PhotonGameClient.Instance.PostBuyItemFromArmoryRequest((int) item.CharacterType, shopItemId, paymentType);
    }

    /// <summary>
    /// The item is added at level 0 in the slot returned by the server, and removed from the
    /// UserStore listing. Inventory.Add requires that slot to be free.
    /// </summary>
    public void ProcessBuyItemFromArmoryResponse(OperationResponse response)
    {
        _log.Warning("ProcessBuyItemFromArmoryResponse -> OperationResponse: " + (ErrorCode) response.ReturnCode);
        if (response.ReturnCode == 0)
        {
            var itemId = (int) response[(byte)LocalParameterCode.ShopItemId];
            int gold = (int) response[(byte)LocalParameterCode.Gold];
            int crystal = (int) response[(byte)LocalParameterCode.Crystal];
            var slot = (int) response[(byte)LocalParameterCode.TargetSlot];
            Item item = _lt.Items[itemId];
            Hero heroInfo = _lt.Heroes[(int) item.CharacterType];
            // The spend amount is computed from the old balances before they are replaced.
            FireSpendMoneyCompleted(_lt.UserData.Gold - gold, _lt.UserData.Crystal - crystal);
            _lt.UserData.Gold = gold;
            _lt.UserData.Crystal = crystal;
            // UserStore is a List<int>, so Remove drops only the first matching shop id.
            _lt.UserData.UserStore.Remove(itemId);
            heroInfo.Inventory.Add(slot, new UserItem {ItemId = itemId, Level = 0});
            FireBuyItemFromArmoryCompleted(true, itemId, slot);
            _log.Warning("ProcessBuyItemFromArmoryResponse->Success!");
        }
        else
        {
            LatestError = ((ErrorCode) response.ReturnCode).ToString();
            FireBuyItemFromArmoryCompleted(false, -1, -1);
        }
    }

    public override void SellItemToArmory(CharacterData.CharacterTypes character, int inventoryId)
    {
        // The only check is that the inventory slot holds an item.
        Hero hero = _lt.Heroes[(int) character];
        UserItem inventoryItem;
        if (!hero.Inventory.TryGetValue(inventoryId, out inventoryItem))
        {
            LatestError = ErrorCode.ItemNotFoundInInventory.ToString();
            FireSellItemToArmoryCompleted(false, CharacterData.CharacterTypes.DefaultCharacter, -1);
            _log.Warning("SellItemToArmory->Inventory Item Not Found! -> " + inventoryId);
            return;
        }
        PhotonGameClient.Instance.PostSellItemToArmoryRequest((int) character, inventoryId);
    }

    /// <summary>
    /// Only gold and the sold slot change; crystal is not read from this reply.
    /// </summary>
    public void ProcessSellItemToArmoryResponse(OperationResponse response)
    {
        _log.Warning("ProcessSellItemToArmoryResponse -> OperationResponse: " + (ErrorCode) response.ReturnCode);
        if (response.ReturnCode == 0)
        {
            var characterId = (int) response[(byte) LocalParameterCode.CharacterId];
            var gold = (int) response[(byte) LocalParameterCode.Gold];
            var inventoryId = (int) response[(byte) LocalParameterCode.InventoryId];
            _lt.UserData.Gold = gold;
            _lt.Heroes[characterId].Inventory.Remove(inventoryId);
            FireSellItemToArmoryCompleted(true, (CharacterData.CharacterTypes) (byte) characterId, inventoryId);
            _log.Warning("ProcessSellItemToArmoryResponse->Success!");
        }
        else
        {
            FireSellItemToArmoryCompleted(false, CharacterData.CharacterTypes.DefaultCharacter, -1);
        }
    }

    /// <summary>
    /// Within UserRenewShopItemsCoolDown hours of LastShopRenewalTime, a renewal costs
    /// UserRenewShopCostMultiplier crystals (a flat amount), and a count of 0 is raised to 1. Once
    /// the cooldown has passed the renewal is free, the count resets to 0 and the timer restarts.
    /// For example, with a 24-hour cooldown and the last renewal 5 hours ago, the count goes 0 to 1
    /// and the price is that multiplier.
    /// </summary>
    public override void RenewArmoryItems()
    {

        UserData userData = _lt.UserData;
        int price = 0;
        if (LegendaryTeamUtils.LTDateTimeNow.Subtract(userData.LastShopRenewalTime).TotalHours <
            _lt.GameServerConstants.UserRenewShopItemsCoolDown)
        {
            if (userData.RenewShopCount == 0)
            {
                userData.RenewShopCount++;
            }
            price = _lt.GameServerConstants.UserRenewShopCostMultiplier;
        }
        else
        {
            userData.RenewShopCount = 0;
            userData.LastShopRenewalTime = LegendaryTeamUtils.LTDateTimeNow;
        }
        // With a price of 0 this check always passes. On refusal the counter is lowered again.
        if (userData.Crystal < price)
        {
            userData.RenewShopCount--;
            LatestError = ErrorCode.NotEnoughFunds.ToString();
            FireRenewArmoryItemsCompletedCompleted(false);
            _log.Warning("RenewArmoryItems->Not Enough Crystals!");
            return;
        }
        PhotonGameClient.Instance.PostRenewArmoryItemsRequest();
    }

    /// <summary>
    /// Success replaces UserStore with the decoded id list and reports crystals spent. Failure
    /// lowers RenewShopCount.
    /// </summary>
    public void ProcessRenewArmoryItemsResponse(OperationResponse response)
    {
        _log.Warning("ProcessRenewArmoryItemsResponse -> OperationResponse: " + (ErrorCode) response.ReturnCode);
        if (response.ReturnCode == 0)
        {
            var crystal = (int) response[(byte) LocalParameterCode.Crystal];
            var bytes = (byte[]) response[(byte) LocalParameterCode.UserStore];
            ByteStream stream = new ByteStream(bytes, false);
            List<int> items = ByteStream.DeserializeIntList(stream);
            FireSpendMoneyCompleted(0, _lt.UserData.Crystal - crystal);
            _lt.UserData.Crystal = crystal;
            _lt.UserData.UserStore = items;
            FireRenewArmoryItemsCompletedCompleted(true);
            _log.Write("ProcessRenewArmoryItemsResponse->Success!");
        }
        else
        {
            _lt.UserData.RenewShopCount--;
            FireRenewArmoryItemsCompletedCompleted(false);
        }
    }
    #endregion
    #region Offline/AI/Online Mode Methods

    public void BattlePausedResponse(OperationResponse response)
    {
        // Only logs; no state changes.
        _log.Warning("Paused");
    }
    #endregion
    #region Offline Mode Methods
    
    #region Eternal Fight
    /// <summary>
    /// The only local check is energy against HeroEnergyDeductionAmount; failure also raises
    /// FireUserEnergyNotEnough.
    /// </summary>
    public override void StartEternalFight(MapModes mapMode, int stageId)
    {
        if (_lt.UserData.Energy < _lt.GameServerConstants.HeroEnergyDeductionAmount)
        {
            LatestError = ErrorCode.NotEnoughEnergy.ToString();
            FireStartEternalFightCompleted(false, mapMode, stageId);
            FireUserEnergyNotEnough();
            _log.Warning("OfflineMode.cs: BeginStage->Hero not enough energy!");
            return;
        }

        // The stage id sent comes from StageTaskController.GetEternalStageId(); the stageId
        // argument is not used for the request.
        PhotonGameClient.Instance.PostStartEternalFightRequest(_lt.StageTaskController.GetEternalStageId(), (byte) mapMode);
    }


    /// <summary>
    /// Success switches CurrentBattleMode to Eternal, stores the threat values on GameController
    /// and marks this client as the first team. A NotEnoughEnergy reply still carries energy and
    /// clock values to resync. Other failures only set LatestError. Both failure paths report
    /// default MapModes and −1.
    /// </summary>
    public void ProcessStartOfflineEternalFightResponse(OperationResponse response)
    {
        _log.Write("ProcessStartOfflineEternalFightResponse -> OperationResponse: " + (ErrorCode) response.ReturnCode);
        if (response.ReturnCode == 0)
        {
            CurrentBattleMode = BattleModes.Eternal;
            var userEnergy = (int) response[(byte)LocalParameterCode.Energy];
            // The map mode comes from the MapMode parameter as a byte and is reported as the mode
            // in the event.
            var orderId = (byte) response[(byte)LocalParameterCode.MapMode];
            var stageId = (int) response[(byte)LocalParameterCode.MapId];
            int totalThreatValue = (int)response[(byte)LocalParameterCode.TotalThreatValue];
            int thretaValueIncrementFactor = (int)response[(byte)LocalParameterCode.ThreatValueIncrementFactor];
            var lastEnergyCalcTime = new DateTime((long)response[(byte)LocalParameterCode.LastEnergyCalculationOn]);
            var serverDateTimeStamp = new DateTime((long)response[(byte)LocalParameterCode.ServerTimeStamp]);
            _lt.UserData.LastEnergyCalculationTime = lastEnergyCalcTime;
            LegendaryTeamUtils.ServerTimeStamp = serverDateTimeStamp;
            _lt.GameController.TotalThreatValue = totalThreatValue;
            _lt.GameController.ThreatValueIncrementFactor = thretaValueIncrementFactor;
            _lt.UserData.Energy = userEnergy;
            _lt.GameController.AmIFirstTeam = true;
            FireStartEternalFightCompleted(true, (MapModes) orderId, stageId);
        }
        else if (response.ReturnCode == (short) ErrorCode.NotEnoughEnergy)
        {
            var userEnergy = (int)response[(byte)LocalParameterCode.Energy];
            var lastEnergyCalcTime = new DateTime((long)response[(byte)LocalParameterCode.LastEnergyCalculationOn]);
            var serverDateTimeStamp = new DateTime((long)response[(byte)LocalParameterCode.ServerTimeStamp]);
            _log.Write(string.Format("NotEnoughEnergy. Userenergy: {0}, lastCalcTime: {1}, ServerTimeStamp: {2}", userEnergy, lastEnergyCalcTime, serverDateTimeStamp));
            _lt.UserData.LastEnergyCalculationTime = lastEnergyCalcTime;
            LegendaryTeamUtils.ServerTimeStamp = serverDateTimeStamp;
            _lt.UserData.Energy = userEnergy;
            FireStartEternalFightCompleted(false, default(MapModes), -1);
        }
        else
        {
            LatestError = ((ErrorCode) response.ReturnCode).ToString();
            FireStartEternalFightCompleted(false, default(MapModes), -1);
        }
    }
    #endregion
    #region WoFSystem
    public override void StartSpin(float wheelSpeed)
    {
        // Wheel speed is forwarded. The result arrives in ProcessStartSpinResponse.
        PhotonGameClient.Instance.PostStartSpinRequest(wheelSpeed);
    }

    /// <summary>
    /// Processes the spin response.
    /// </summary>
    /// <param name="response">The response.</param>
    public void ProcessStartSpinResponse(OperationResponse response)
    {
        // A nonzero ReturnCode does nothing, not even raise an event. On success the energy clock
        // is refreshed, and only UpgradeGem prizes read the gem type and count; other prizes
        // report None and 0. The speed reported comes from WoFController.WheelSpeed.
        _log.Warning("ProcessStartSpinResponse");
		if (response.ReturnCode == 0)
		{
           
            // The wheel result is decoded from a stream over the returned bytes.
            WoFResult result = new WoFResult(new ByteStream((byte[])response[(byte)LocalParameterCode.WheelOfFortuneResult]));
           
            var lastEnergyCalcTime = new DateTime((long)response[(byte)LocalParameterCode.LastEnergyCalculationOn]);
            var serverDateTimeStamp = new DateTime((long)response[(byte)LocalParameterCode.ServerTimeStamp]);
            _lt.UserData.LastEnergyCalculationTime = lastEnergyCalcTime;
            LegendaryTeamUtils.ServerTimeStamp = serverDateTimeStamp;
            if (result.Prize.Type == WoFPrizeTypes.UpgradeGem)
            {
                var wofGemType = (UpgradeGemTypes) (byte)response[(byte)LocalParameterCode.WoFGemType];
                var wofGemCount = (int) response[(byte) LocalParameterCode.WoFGemCount];
                FireStartSpinCompleted(_lt.MainMenuController.WoFController.WheelSpeed,result,wofGemType,wofGemCount);
            }
            else
            {
                FireStartSpinCompleted(_lt.MainMenuController.WoFController.WheelSpeed, result,UpgradeGemTypes.None,0);
            }
            
        }
	}
    #endregion

    #region Character Action

    /// <summary>
    /// In Online mode a move is posted right away only when the match has begun and the hero
    /// CanMove. Otherwise it is stored as a deferred action in PvpCountDownActions, replacing any
    /// earlier deferred action for that hero, so only the last command before the countdown ends
    /// survives. Other modes move locally through the base class.
    /// </summary>
    public override void BeginMovement(CharacterBehaviour character, Vector3 target, bool showTargetAnimation = true)
    {
        if (CurrentBattleMode == BattleModes.Online)
        {
            if (IsMatchBegun && character.CanMove)
            {
                PhotonGameClient.Instance.PostPvpBeginMovementRequest(character.CharacterId, target);
            }
            else
            {
                var gameController = _lt.GameController;
                if (!gameController.PvpCountDownActions.ContainsKey(character))
                {
                    _lt.GameController.PvpCountDownActions.Add(character,
                        new List<Action>()
                        {
                            () => PhotonGameClient.Instance.PostPvpBeginMovementRequest(character.CharacterId, target)
                        });
                }
                else
                {
                    // Clear followed by Add keeps exactly one deferred action per character.
                    gameController.PvpCountDownActions[character].Clear();
                    gameController.PvpCountDownActions[character].Add(
                        () => PhotonGameClient.Instance.PostPvpBeginMovementRequest(character.CharacterId, target));
                }
            }
        }
        else
        {
            base.BeginMovement(character, target,showTargetAnimation);
        }
    }

    /// <summary>
    /// In Online mode after the match has begun, attacks that come from a chase are not sent at
    /// all. Before it has begun, the attack is deferred with the same one-action-per-hero
    /// replacement as movement. Other modes call the base class with isComingFromChase forced to
    /// false.
    /// </summary>
    public override void BeginAttack(CharacterBehaviour character, CharacterBehaviour target, bool isComingFromChase = false)
    {
        if (CurrentBattleMode == BattleModes.Online)
        {
            if (IsMatchBegun)
            {
                if (isComingFromChase)
                    return;

                PhotonGameClient.Instance.PostPvpBeginAttackRequest(character.CharacterId, target.CharacterId);
            }
            else
            {
                var gameController = _lt.GameController;
                if (!gameController.PvpCountDownActions.ContainsKey(character))
                {
                    _lt.GameController.PvpCountDownActions.Add(character,
                        new List<Action>()
                        {
                            () => PhotonGameClient.Instance.PostPvpBeginAttackRequest(character.CharacterId, target.CharacterId)
                        });
                }
                else
                {
                    gameController.PvpCountDownActions[character].Clear();
                    gameController.PvpCountDownActions[character].Add(
                        () => PhotonGameClient.Instance.PostPvpBeginAttackRequest(character.CharacterId, target.CharacterId));
                }
            }
        }
        else
        {
            // The base attack always receives false for isComingFromChase.
            base.BeginAttack(character, target,false);
        }
    }

    #endregion

    public void PvpUseSkill(CharacterBehaviour character, int skillId, CharacterBehaviour targetCharacter)
    {
        // targetCharacter must not be null, since its CharacterId is read for the request.
        PhotonGameClient.Instance.PostPvpUseSkillRequest(character.CharacterId, skillId, targetCharacter.CharacterId);
    }

    public void PvpLeaveBattle()
    {
    }

    public void PvpFinalizeBattle()
    {
        // Also called by ProcessBattleAbortedEvent and ProcessBattleFinishedEvent, so every battle
        // ending posts the same finalize request.
        PhotonGameClient.Instance.PostFinalizeBattleRequest();
    }

    /// <summary>
    /// Applies a server-relayed move. The hero is found in MyTeam when the user id is the local
    /// one, and in OtherTeam otherwise. Unknown heroes are ignored.
    /// </summary>
    public void ProcessPvpBeginMovementResponse(EventData response)
    {
        string userId = (string)response.Parameters[(byte)LocalParameterCode.UserId];
        int characterId = (int)response.Parameters[(byte)LocalParameterCode.CharacterId];
        // The Vector2 is built from TargetPositionY first and TargetPositionX second. It converts
        // implicitly to Vector3 with z = 0 when passed to BeginMovement.
        var target = new Vector2((float)response.Parameters[(byte)LocalParameterCode.TargetPositionY], (float)response.Parameters[(byte)LocalParameterCode.TargetPositionX]);

        CharacterBehaviour character;
        if (userId == _lt.UserData.UserId)
        {
            character = _lt.GameController.MyTeam.FirstOrDefault(c => c.CharacterId == characterId);
        }
        else
        {
            character = _lt.GameController.OtherTeam.FirstOrDefault(c => c.CharacterId == characterId);
        }

        if (character == null) return;

        // A hero still attacking with its damage not yet deducted has its animation timeScale
        // multiplied by 8, calls Attack, and is marked IsDamageDeducted so the hit is applied
        // once. The move then starts 0.15 seconds later through DoAfterGivenTime.
        if (character.CurrentStatus == CharacterStatus.Attacking && !character.IsDamageDeducted)
        {
            character.SpineAnimation.timeScale *= 8f;
            character.Attack();
            character.IsDamageDeducted = true;
            _lt.DoAfterGivenTime(0.15f, () => base.BeginMovement(character, target));
            _log.Warning("ProcessPvpBeginMovementResponse: Hero->" + character.name);
            return;
        }

        base.BeginMovement(character, target);
        _log.Warning("ProcessPvpBeginMovementResponse: Hero->" + character.name);
    }

    /// <summary>
    /// Sets the chasing hero's target, attack area and Chasing status from the event. A regular
    /// hero's target is looked up on the opposite team, while the Boss's target is looked up on the
    /// same team as the Boss. If either lookup fails, the event is ignored.
    /// </summary>
    public void ProcessBattleHeroChaseBegunEvent(EventData response)
    {
        string userId = (string)response.Parameters[(byte)LocalParameterCode.UserId];
        int characterId = (int)response.Parameters[(byte)LocalParameterCode.CharacterId];
        int targetCharacterId = (int)response.Parameters[(byte)LocalParameterCode.TargetCharacterId];
        var attackArea = (AttackArea)(byte)response.Parameters[(byte)LocalParameterCode.AttackArea];

        _log.Warning("ProcessBattleHeroChaseBegunEvent: UserId->" + userId + "; Character->" + (CharacterData.CharacterTypes)(byte)characterId + "; Target->");

        CharacterBehaviour character;
        CharacterBehaviour target;
        // Both sides are compared as bytes, matching how character ids are cast elsewhere.
        if ((byte)characterId != (byte)CharacterData.CharacterTypes.Boss)
        {
            if (userId == _lt.UserData.UserId)
            {
                character = _lt.GameController.MyTeam.FirstOrDefault(c => c.CharacterId == characterId);
                target = _lt.GameController.OtherTeam.FirstOrDefault(c => c.CharacterId == targetCharacterId);
            }
            else
            {
                character = _lt.GameController.OtherTeam.FirstOrDefault(c => c.CharacterId == characterId);
                target = _lt.GameController.MyTeam.FirstOrDefault(c => c.CharacterId == targetCharacterId);
            }
        }
        else
        {
            if (userId == _lt.UserData.UserId)
            {
                character = _lt.GameController.MyTeam.FirstOrDefault(c => c.CharacterId == characterId);
                target = _lt.GameController.MyTeam.FirstOrDefault(c => c.CharacterId == targetCharacterId);
            }
            else
            {
                character = _lt.GameController.OtherTeam.FirstOrDefault(c => c.CharacterId == characterId);
                target = _lt.GameController.OtherTeam.FirstOrDefault(c => c.CharacterId == targetCharacterId);
            }
        }

        if (character == null || target == null) return;

        character.CurrentAttackingPosition = attackArea;
        character.CurrentTargetBehaviour = target;
        character.CurrentTarget = target.CharacterTransform;

        character.CurrentStatus = CharacterStatus.Chasing;
    }

    /// <summary>
    /// The attack power from the server is stored, damage is flagged as deducted and the attack as
    /// not done, and the status becomes Attacking. A target that cannot be found leaves the hero's
    /// previous target in place.
    /// </summary>
    public void ProcessBattleHeroAttackBegunEvent(EventData response)
    {
        string userId = (string)response.Parameters[(byte)LocalParameterCode.UserId];
        int characterId = (int)response.Parameters[(byte)LocalParameterCode.CharacterId];
        int targetCharacterId = (int)response.Parameters[(byte)LocalParameterCode.TargetCharacterId];
        var attackPower = (float)response.Parameters[(byte)LocalParameterCode.AttackPower];

        _log.Warning("ProcessBattleHeroAttackBegunEvent: UserId->" + userId + "; Character->" + (CharacterData.CharacterTypes)(byte)characterId + "; Target->" + (CharacterData.CharacterTypes)(byte)targetCharacterId);

        CharacterBehaviour character;
        CharacterBehaviour target;
        if (userId == _lt.UserData.UserId)
        {
            character = _lt.GameController.MyTeam.FirstOrDefault(c => c.CharacterId == characterId);
            target = _lt.GameController.OtherTeam.FirstOrDefault(c => c.CharacterId == targetCharacterId);
        }
        else
        {
            character = _lt.GameController.OtherTeam.FirstOrDefault(c => c.CharacterId == characterId);
            target = _lt.GameController.MyTeam.FirstOrDefault(c => c.CharacterId == targetCharacterId);
        }

        if (character == null) {  return; }

        character.IsDamageDeducted = true;
        character.IsAttackDone = false;
        character.AttackPower = attackPower;
        if (target != null)
        {
            character.CurrentTargetBehaviour = target;
            character.CurrentTarget = target.CharacterTransform;
        }
        character.CurrentStatus = CharacterStatus.Attacking;
    }

    /// <summary>
    /// A heal targets a hero on the healer's own team. The heal amount is stored in AttackPower,
    /// and the Attacking status is reused for healing.
    /// </summary>
    public void ProcessBattleHeroHealingBegunEvent(EventData response)
    {
        string userId = (string)response.Parameters[(byte)LocalParameterCode.UserId];
        int characterId = (int)response.Parameters[(byte)LocalParameterCode.CharacterId];
        int targetCharacterId = (int)response.Parameters[(byte)LocalParameterCode.TargetCharacterId];
        var healPower = (float)response.Parameters[(byte)LocalParameterCode.HealPower];

        _log.Warning("ProcessBattleHeroHealingBegunEvent: UserId->" + userId + "; Character->" + (CharacterData.CharacterTypes)(byte)characterId + "; Target->" + (CharacterData.CharacterTypes)(byte)targetCharacterId);

        CharacterBehaviour character;
        CharacterBehaviour target;
        if (userId == _lt.UserData.UserId)
        {
            character = _lt.GameController.MyTeam.FirstOrDefault(c => c.CharacterId == characterId);
            target = _lt.GameController.MyTeam.FirstOrDefault(c => c.CharacterId == targetCharacterId);
        }
        else
        {
            character = _lt.GameController.OtherTeam.FirstOrDefault(c => c.CharacterId == characterId);
            target = _lt.GameController.OtherTeam.FirstOrDefault(c => c.CharacterId == targetCharacterId);
        }

        if (character == null || target == null) return;

        character.IsAttackDone = false;
        character.AttackPower = healPower;
        character.CurrentTargetBehaviour = target;
        character.CurrentTarget = target.CharacterTransform;
        character.CurrentStatus = CharacterStatus.Attacking;
    }

    /// <summary>
    /// The hero comes from TargetCharacterId, and the user id names that hero's owner. After the
    /// local heal, the result is compared with the server's CurrentHitPoint with a tolerance of 1.
    /// For example, local 95.5 against server 97 differs by 1.5 and is logged. The local value is
    /// not corrected.
    /// </summary>
    public void ProcessBattleHeroIncreaseHealthEvent(EventData response)
    {
        string userId = (string)response.Parameters[(byte)LocalParameterCode.UserId];
        int characterId = (int)response.Parameters[(byte)LocalParameterCode.TargetCharacterId];
        var health = (float)response.Parameters[(byte)LocalParameterCode.HealPower];
        var currentHealth = (float)response.Parameters[(byte)LocalParameterCode.CurrentHitPoint];

        _log.Warning("ProcessBattleHeroIncreaseHealthEvent: UserId->" + userId + "; Character->" + (CharacterData.CharacterTypes)(byte)characterId + "; IncreaseHpAmount->" + health);

        CharacterBehaviour character;
        if (userId == _lt.UserData.UserId)
        {
            character = _lt.GameController.MyTeam.FirstOrDefault(c => c.CharacterId == characterId);
        }
        else
        {
            character = _lt.GameController.OtherTeam.FirstOrDefault(c => c.CharacterId == characterId);
        }

        // As in the other battle handlers, an unknown character id is ignored.
        if (character == null) return;
        // DamageTypes.Normal is used for every server-driven heal.
        character.IncreaseHealth(health, DamageTypes.Normal);

        if (Math.Abs(character.CurrentHealth - currentHealth) > 1f)//this is a failsafe check for debugging purposes.
        {
            _log.Warning("VERY VERY IMPORTANT: HEALTH POINTS DOES NOT MATCH! CurrentHpAmount:"+currentHealth+"; CurrentHealth:"+character.CurrentHealth);
        }
    }

    /// <summary>
    /// Mirrors the heal handler: the damage comes from AttackPower and is applied with a null
    /// attacker. Any mismatch with the server's hit points is only logged.
    /// </summary>
    public void ProcessBattleHeroDecreaseHealthEvent(EventData response)
    {
        string userId = (string)response.Parameters[(byte)LocalParameterCode.UserId];
        int characterId = (int)response.Parameters[(byte)LocalParameterCode.TargetCharacterId];
        var health = (float)response.Parameters[(byte)LocalParameterCode.AttackPower];
        var currentHealth = (float) response.Parameters[(byte) LocalParameterCode.CurrentHitPoint];

        _log.Warning("ProcessBattleHeroDecreaseHealthEvent: UserId->" + userId + "; Character->" + (CharacterData.CharacterTypes)(byte)characterId + "; DecreaseHpAmount->" + health);

        CharacterBehaviour character;

        if (userId == _lt.UserData.UserId)
        {
            character = _lt.GameController.MyTeam.FirstOrDefault(c => c.CharacterId == characterId);
        }
        else
        {
            character = _lt.GameController.OtherTeam.FirstOrDefault(c => c.CharacterId == characterId);
        }

        if (character == null) return;
        // A null attacker is passed because the event carries no attacker reference.
        character.DecreaseHealth(null, health, DamageTypes.Normal);

        if (Math.Abs(character.CurrentHealth - currentHealth) > 1f)//this is a failsafe check for debugging purposes.
        {
            _log.Warning("VERY VERY IMPORTANT: HEALTH POINTS DOES NOT MATCH! CurrentHpAmount:" + currentHealth + "; CurrentHealth:" + character.CurrentHealth);
        }
    }

    /// <summary>
    /// Unknown heroes are skipped; a found hero runs its own Die logic.
    /// </summary>
    public void ProcessBattleHeroDeathEvent(EventData data)
    {
        _log.Warning("ProcessBattleHeroDeathEvent");
        string userId = (string)data.Parameters[(byte)LocalParameterCode.UserId];
        int characterId = (int)data.Parameters[(byte)LocalParameterCode.CharacterId];

        CharacterBehaviour character;

        if (userId == _lt.UserData.UserId)
        {
            character = _lt.GameController.MyTeam.FirstOrDefault(c => c.CharacterId == characterId);
        }
        else
        {
            character = _lt.GameController.OtherTeam.FirstOrDefault(c => c.CharacterId == characterId);
        }

        if (character != null)
            character.Die();
    }

    /// <summary>
    /// An aborted battle is closed the same way as a finished one: with a finalize request.
    /// </summary>
    public void ProcessBattleAbortedEvent(EventData data)
    {
        _log.Warning("BattleAborted");
        PvpFinalizeBattle();
    }

    /// <summary>
    /// The Paused state set here is what ProcessReconnectBattleResponse, the countdown, begun and
    /// finished handlers check before resuming.
    /// </summary>
    public void ProcessBattlePausedEvent(EventData data)
    {
        _log.Warning("BattlePaused");
        CurrentBattleState = BattleState.Paused;
        _lt.GameController.PauseGame(true);
        
    }



    /// <summary>
    /// The ErrorCode parameter is a short, and 0 means the deletion succeeded.
    /// </summary>
    public void ProcessDeleteUserResultEvent(EventData data)
    {
        _log.Warning("ProcessDeleteUserResultEvent");
        var operationResultData = (short)data.Parameters[(byte)LocalParameterCode.ErrorCode];
        _log.Warning("Error : " + (ErrorCode)operationResultData); 
        FireDeleteUserCompleted(operationResultData == 0);
    }

    /// <summary>
    /// On 0 it replaces UserData with the decoded bytes, calls ResetHeroes, and then replaces
    /// Heroes with the decoded hero dictionary, in that order. The event fires in every case with
    /// the success flag.
    /// </summary>
    public void ProcessClearUserProgressEvent(EventData data)
    {
        _log.Warning("ProcessClearUserProgressEvent" +(ErrorCode) (short)data.Parameters[(byte)LocalParameterCode.ErrorCode]);
        var operationResultData = (short)data.Parameters[(byte)LocalParameterCode.ErrorCode];
        if (operationResultData == 0)
        {
            byte[] userData = (byte[])data.Parameters[(byte) LocalParameterCode.UserData];
            ByteStream stream = new ByteStream(userData, false);
            UserData deserializedUserData = new UserData(stream);
            _lt.UserData = deserializedUserData;
            _lt.ResetHeroes();
            byte[] heroes = (byte[])data.Parameters[(byte)LocalParameterCode.UserHeroes];
            stream = new ByteStream(heroes, false);
            _lt.Heroes = Hero.DeserializeDictionary(stream);       
        }
        FireUserProgressCleared(operationResultData == 0);
    }
    #endregion
    #region AI/Online Mode Methods

    public void ProcessPvpBeginAttackResponse(OperationResponse response)
    {
    }

    public void ProcessPvpUseSkillResponse(OperationResponse response)
    {

    }

    /// <summary>
    /// ReturnCode is not read. The local team is removed from the screen and hidden, MyTeam is
    /// cleared, and the cycle ends as a loss with an empty end-stage report.
    /// </summary>
    public void ProcessPvpLeaveBattleResponse(OperationResponse response)
    {
        _log.Warning("Here");
        foreach (CharacterBehaviour cr in _lt.GameController.MyTeam)
        {
            _lt.GameController.CharactersOnScreen.Remove(cr);
            cr.CharacterTransform.gameObject.SetActive(false);
        }
        _lt.GameController.MyTeam.Clear();
        _lt.GameController.FireGameCycleEnded(false);
        FireOnlineEndStageCompleted(false,null,0,0);
    }

    /// <summary>
    /// On success, the PvP data, winner flag, experience (read from AchievementPoint) and special
    /// reward box are decoded, and the box is set on RewardBoxScreen before branching. A winner
    /// clears OtherTeam; a loser clears MyTeam. Both store PvpData, but only a win reports rank and
    /// experience. Failure reports a null box.
    /// </summary>
    public void ProcessPvpFinalizeBattleResponse(OperationResponse response)
    {
        _log.Warning("FinalizedOnlineBattleReturn Code : " + (ErrorCode)response.ReturnCode);
        if (response.ReturnCode == 0)
        {

            var userPvpData = (byte[])response.Parameters[(byte)LocalParameterCode.UserData];
            ByteStream stream = new ByteStream(userPvpData, false);
            UserPvPData deserializedUserPvPData = new UserPvPData(stream);

            var isWinner = (bool)response.Parameters[(byte)LocalParameterCode.IsWinner];
              var experiencePoint = (int)response.Parameters[(byte)LocalParameterCode.AchievementPoint];

            SpecialRewardBox specialRewardBox = new SpecialRewardBox(new ByteStream((byte[])response.Parameters[(byte)LocalParameterCode.SpecialRewardBox]));
            _lt.CommonUIController.RewardBoxScreen.SpecialRewardBox = specialRewardBox;
         

            if (isWinner)
            {
                foreach (CharacterBehaviour cr in _lt.GameController.OtherTeam)
                {
                    _lt.GameController.CharactersOnScreen.Remove(cr);
                    cr.CharacterTransform.gameObject.SetActive(false);
                }
                _lt.GameController.OtherTeam.Clear();
                // Only the winning branch reloads the currency panel.
                _lt.CommonUIController.ReloadCurrencyPanel(false);
                _lt.UserData.PvpData = deserializedUserPvPData;
                _log.Warning(deserializedUserPvPData.Rank.ToString());
                _lt.GameController.FireGameCycleEnded(true);
                FireOnlineEndStageCompleted(true,specialRewardBox,deserializedUserPvPData.Rank,experiencePoint);
            }
            else
            {
                foreach (CharacterBehaviour cr in _lt.GameController.MyTeam)
                {
                    _lt.GameController.CharactersOnScreen.Remove(cr);
                    cr.CharacterTransform.gameObject.SetActive(false);
                }
                _lt.GameController.MyTeam.Clear();
                _lt.UserData.PvpData = deserializedUserPvPData;
                _lt.GameController.FireGameCycleEnded(false);
                FireOnlineEndStageCompleted(false,specialRewardBox,0,0);
            }
        }
        else
        {
            _log.Error("Here");
            FireOnlineEndStageCompleted(false,null,0,0);
        }
    }

    public void ProcessPvpSurrenderBattleResponse(OperationResponse response)
    {
        // Only logs; no state changes and no event.
        _log.Warning("ProcessPvpSurrenderBattleResponseReturn Code : " + (ErrorCode)response.ReturnCode);
    }

    /// <summary>
    /// Both progress maps are cleared and refilled from the decoded data. Each entry goes into
    /// GameFriendsPlayerProgresses by UserID, with the first occurrence kept. Entries whose
    /// PlatformUserID appears in FacebookFriendsWhoPlayGameList also go into
    /// FacebookFriendsPlayerProgresses and receive that friend's name.
    /// </summary>
    public void ProcessGetFacebookFriendListResponse(OperationResponse response)
    {
        _log.Warning("ProcessGetFacebookFriendListResponseReturn Code : " + (ErrorCode)response.ReturnCode);
        if (response.ReturnCode == 0)
        {
            var friendListData = (byte[])response.Parameters[(byte)LocalParameterCode.FriendListData];
            ByteStream stream = new ByteStream(friendListData, false);
            MapProgressData mapProgressData = new MapProgressData(stream);
            SocialController socialController = _lt.SocialControl;
            socialController.FacebookFriendsPlayerProgresses.Clear();
            socialController.GameFriendsPlayerProgresses.Clear();

            foreach (KeyValuePair<int, List<PlayerMapProgress>> visAr in mapProgressData.PlayerMapProgresses)
            {
                foreach (PlayerMapProgress score in visAr.Value)
                {
                    if (!socialController.GameFriendsPlayerProgresses.ContainsKey(score.UserID))
                    {
                        socialController.GameFriendsPlayerProgresses.Add(score.UserID, score);
                    }
                    if (!socialController.FacebookFriendsPlayerProgresses.ContainsKey(score.PlatformUserID) && 
                        socialController.FacebookFriendsWhoPlayGameList.ContainsKey(score.PlatformUserID))
                    {
                        socialController.FacebookFriendsPlayerProgresses.Add(score.PlatformUserID, score);
                        // Setting FacebookName changes the PlayerMapProgress object itself. When
                        // both maps hold that same instance, the game-friend entry shows the name
                        // as well.
                        socialController.FacebookFriendsPlayerProgresses[score.PlatformUserID].FacebookName =
                     socialController.FacebookFriendsWhoPlayGameList[score.PlatformUserID].Name;
                    }
                }
            }
            FireGetFriendsMapProgressCompleted(true);

        }
        else
        {
            FireGetFriendsMapProgressCompleted(false);
        }
    }
    /// <summary>
    /// Success refreshes energy, its clock and the panel. A failure is silently ignored.
    /// </summary>
    public void ProcessClaimPostFacebookRewardResponse(OperationResponse response)
    {
        _log.Warning("ProcessClaimPostFacebookRewardResponseReturn Code : " + (ErrorCode)response.ReturnCode);
        if (response.ReturnCode == 0)
        {
            var energy = (int)response.Parameters[(byte)LocalParameterCode.Energy];
            var lastEnergyCalcTime = new DateTime((long)response[(byte)LocalParameterCode.LastEnergyCalculationOn]);
            var serverDateTimeStamp = new DateTime((long)response[(byte)LocalParameterCode.ServerTimeStamp]);
            _lt.UserData.LastEnergyCalculationTime = lastEnergyCalcTime;
            LegendaryTeamUtils.ServerTimeStamp = serverDateTimeStamp;
            _lt.UserData.Energy = energy;
            _lt.CommonUIController.ReloadCurrencyPanel(false);
        }
    }
    #endregion
    #region Pvp
    /// <summary>
    /// Holds the game id from the most recent match-found event. It is the id sent when joining the
    /// battle.
    /// </summary>
    public string PvpGameCode { get; set; }
   
    /// <summary>
    /// Raises the LeagueOnline duel start and immediately asks to join the game id just received.
    /// </summary>
    public void ProcessMatchFoundEvent(EventData data)
    {
        _log.Warning("ProcessMatchFoundEvent");

        var userId = (string)data.Parameters[(byte)LocalParameterCode.UserId];
        PvpGameCode = (string)data.Parameters[(byte)LocalParameterCode.GameId];

        _lt.CommonUIController.PlayerController.FireDuelStartRequested(DuelSources.LeagueOnline);
        PhotonGameClient.Instance.PostJoinBattleRequest(PvpGameCode);
    }

    /// <summary>
    /// The event is ignored unless the VersusScreen window is open. Otherwise the LeagueAI duel
    /// starts and an AI battle is requested.
    /// </summary>
    public void ProcessAiMatchFoundEvent(EventData data)
    {
       _log.Warning("ProcessAiMatchFoundEvent");

        if (!WindowController.Instance.IsWindowOpened(WindowIdentifiers.VersusScreen))
        {
            return;
        }

        _lt.CommonUIController.PlayerController.FireDuelStartRequested(DuelSources.LeagueAI);

        PhotonGameClient.Instance.PostStartAiBattleRequest();
    }

    /// <summary>
    /// Failure only sets LatestError. Success registers GameReady with ConnectionHelper as a
    /// Critical request with the value 20 and the DisconnectUser after-timeout option, and then
    /// stores the energy and its clock. ProcessGameReadyEvent removes that registration.
    /// </summary>
    public void ProcessJoinBattleResponse(OperationResponse response)
    {
        if (response.ReturnCode != 0)
        {
            LatestError = ((ErrorCode) response.ReturnCode).ToString();
            return;
        }
        ConnectionHelper.AddEventRequest(EventCode.GameReady, (OperationCode) response.OperationCode, response.Parameters,
            RequestTypes.Critical, 20, EventOperationsAfterTimeOut.DisconnectUser);
        var energy = (int)response[(byte)LocalParameterCode.Energy];
        var lastEnergyCalcTime = new DateTime((long)response[(byte)LocalParameterCode.LastEnergyCalculationOn]);
        var serverDateTimeStamp = new DateTime((long)response[(byte)LocalParameterCode.ServerTimeStamp]);
        _lt.UserData.LastEnergyCalculationTime = lastEnergyCalcTime;
        LegendaryTeamUtils.ServerTimeStamp = serverDateTimeStamp;
        _lt.UserData.Energy = energy;
    }

    /// <summary>
    /// Runs only when the battle is Paused. If the reply carries a BattleState, each hero's hit
    /// points and position are restored from the state for its team, and the battle is restarted;
    /// without one, leaving the battle is requested.
    /// </summary>
    public void ProcessReconnectBattleResponse(OperationResponse response)
    {
        if (CurrentBattleState == BattleState.Paused)
        {
            if (response.Parameters.ContainsKey((byte)LocalParameterCode.BattleState))
            {
                byte[] bytes = (byte[])response.Parameters[(byte)LocalParameterCode.BattleState];
                ByteStream stream = new ByteStream(bytes, false);

                PvPBattleState battleState = new PvPBattleState(stream);

                foreach (var kvPair in battleState.PvpTeamStates)
                {
                    // The team key is turned into a string and compared with the local UserId to
                    // pick which on-screen team to restore.
                    if (kvPair.Key.ToString() == _lt.UserData.UserId)
                    {
                        foreach (CharacterBehaviour character in _lt.GameController.MyTeam)
                        {
                            PvPHeroState state = kvPair.Value.PvPHeroStates[character.Character.CharacterType];
                            character.CurrentHealth = state.HitPoints;
                            // The position is restored with z = 0, and CurrentHealth is set
                            // directly rather than through heal or damage.
                            character.CharacterTransform.localPosition = new Vector3(state.PositionX, state.PositionY);
                        }
                    }
                    else
                    {
                        foreach (CharacterBehaviour character in _lt.GameController.OtherTeam)
                        {
                            PvPHeroState state = kvPair.Value.PvPHeroStates[character.Character.CharacterType];
                            character.CurrentHealth = state.HitPoints;
                            character.CharacterTransform.localPosition = new Vector3(state.PositionX, state.PositionY);
                        }
                    }
                }

                PhotonGameClient.Instance.PostStartBattleRequest();
            }
            else
            {
                PhotonGameClient.Instance.PostLeaveBattleRequest();
            }
        }
    }

    /// <summary>
    /// Sets up a ready PvP or AI match. It decides which side is local, stores the opponent's
    /// identity and PvP data, rebuilds the local party, spawns the enemy heroes (Online mode only),
    /// picks the stage, and, if the VersusScreen is still open, fires FirePvpFightReady and starts
    /// the energy animation.
    /// </summary>
    public void ProcessGameReadyEvent(EventData data)
    {
        _log.Warning("ProcessGameReadyEvent");

        // The pending GameReady registration made in ProcessJoinBattleResponse is removed first.
        ConnectionHelper.RemoveEventRequest(EventCode.GameReady);

        // The stage id is read from the GainingAchievementPoint parameter.
        var stageId = (int)data.Parameters[(byte)LocalParameterCode.GainingAchievementPoint];

        var currentAchievementPoints = (int[])data.Parameters[(byte)LocalParameterCode.AchievementPoints];
        var userPlatformId = (string[])data.Parameters[(byte)LocalParameterCode.UserPlatformId];
        var currentUserIdList = (string[])data.Parameters[(byte)LocalParameterCode.UserId];
        var userNames = (string[])data.Parameters[(byte)LocalParameterCode.UserName];

        string opponetName;
        int achievementPoint;

        // The arrays are index-aligned per player. If index 0's name matches the local
        // UserData.Name, the opponent is index 1 and AmIFirstTeam is true; otherwise the opponent
        // is index 0.
        if (userNames[0].Equals(_lt.UserData.Name))
        {
            opponetName = userNames[1];
            _lt.GameController.AmIFirstTeam = true;
            _lt.GameController.PvpEnemyPlatformUserID = userPlatformId[1];
            _lt.GameController.PvpEnemyUserID = currentUserIdList[1];
            achievementPoint = currentAchievementPoints[1];

        }
        else
        {
            opponetName = userNames[0];
            _lt.GameController.AmIFirstTeam = false;
            _lt.GameController.PvpEnemyPlatformUserID = userPlatformId[0];
            _lt.GameController.PvpEnemyUserID = currentUserIdList[0];
            achievementPoint = currentAchievementPoints[0];
        }

        // The opponent's name and points are stored for display only in Online mode.
        if (CurrentBattleMode == BattleModes.Online)
        {
            _lt.GameController.PvpEnemyName = opponetName;
            _lt.GameController.PvpEnemyAchievementPoint = achievementPoint.ToString();	
        }

        byte[] bytes = (byte[])data.Parameters[(byte)LocalParameterCode.Characters];
        ByteStream stream = new ByteStream(bytes, false);
        var receivedCharacters = Hero.DeserializeDictionaryCollection(stream);
        _lt.EnemyCharacters.Clear();

        var pvpDataBytes = (byte[]) data.Parameters[(byte)LocalParameterCode.UserData];
        ByteStream pvpDataStream = new ByteStream(pvpDataBytes, false);
        var pvpData = UserPvPData.DeserializeUserPvPDataDictionary(pvpDataStream);

        // The own entry becomes UserData.PvpData. Any other entry becomes EnemyUserPvpData, and
        // the last one wins if there are several.
        foreach (var currentPvpData in pvpData)
        {
            if (currentPvpData.Key == _lt.UserData.UserId)
            {
                _lt.UserData.PvpData = currentPvpData.Value;
            }
            else
            {
                _lt.GameController.EnemyUserPvpData = currentPvpData.Value;
            }
        }


        foreach (KeyValuePair<string, Dictionary<int, Hero>> secondKvPair in receivedCharacters)
        {
            // The local party is rebuilt from the server's list using the local Hero objects, so
            // every key must exist in Heroes. The list is not re-sorted.
            if (secondKvPair.Key.ToString() == _lt.UserData.UserId)
            {
                _lt.HeroesOnParty.Clear();
                foreach (KeyValuePair<int, Hero> heroInfo in secondKvPair.Value)
                {
                    _lt.HeroesOnParty.Add(_lt.Heroes[heroInfo.Key]);
                }
            }
            else
            {
                // Enemy heroes are spawned only in Online mode. Each prefab is loaded from
                // Resources under "Characters/" plus the type name, named with the opponent,
                // placed on the OtherTeam layer, kept inactive, given its Hero data and gear
                // visuals, and registered in EnemyCharacters.
                if (CurrentBattleMode == BattleModes.Online)
                {
                    foreach (KeyValuePair<int, Hero> heroInfo in secondKvPair.Value)
                    {
                        GameObject _heroGo =
                            (GameObject)
                                UnityEngine.Object.Instantiate(
                                    Resources.Load("Characters/" + (CharacterData.CharacterTypes) (byte) heroInfo.Key));
                        _heroGo.name = ((CharacterData.CharacterTypes) (byte) heroInfo.Key).ToString() + "("
                                       + opponetName + ")";
                        _heroGo.layer = LayerMask.NameToLayer("OtherTeam");
                        _heroGo.SetActive(false);
                        CharacterBehaviour currentPlayer = _heroGo.GetComponent<CharacterBehaviour>();
                        currentPlayer.HeroInfos = heroInfo.Value;
                        currentPlayer.Character = _lt.Characters[heroInfo.Key].Character;
                        currentPlayer.HeroInfos.Character = _lt.Characters[heroInfo.Key].Character;
                        LegendaryTeamUtils.CalculateFinalStats(currentPlayer.HeroInfos);
                        List<Item> itemsToBeAddedHero = new List<Item>();

                        foreach (KeyValuePair<ItemData.ItemTypes, UserItem> itemKvPair in heroInfo.Value.Gear)
                        {
                            itemsToBeAddedHero.Add(_lt.Items[itemKvPair.Value.ItemId]);
                        }

                        // EnemyCharacters was cleared before the loop, so the Add here cannot meet
                        // a key left from an earlier match.
                        _lt.EnemyCharacters.Add(heroInfo.Value.Character.CharacterId, currentPlayer);
                        LegendaryTeamUtils.GearCharacter(currentPlayer.SpineAnimation, itemsToBeAddedHero);
                    }
                }
            }
        }


        // Stage 0, or a stage past the furthest map while still on Normal, is replaced. A random
        // stage between 1 and MaxAchievedMapId is used when that is above 2, and otherwise 1. For
        // example, max 7 with stage 12 on Normal calls ArrangedRandom(1, 7).
        if (stageId == 0 ||
            (_lt.UserData.MaxAchievedMapMode == MapModes.Normal && stageId > _lt.UserData.MaxAchievedMapId))
        {
            if (_lt.UserData.MaxAchievedMapId > 2)
            {
                stageId = RandomNumberGenerator.Instance.ArrangedRandom(1, _lt.UserData.MaxAchievedMapId);
            }
            else
            {
                stageId = 1;
            }

        }
        // if duel screen is not open anymore, return
        if (!WindowController.Instance.IsWindowOpened(WindowIdentifiers.VersusScreen))
        {
            // Closing the versus screen stops the setup here, after the party and enemies have
            // been prepared.
            return;
        }
        FirePvpFightReady(CurrentBattleMode,_lt.UserData.PvpData, _lt.GameController.EnemyUserPvpData);
        // ProcessEndStageResponse later reads SelectedStageId25 as the current map id.
        _lt.MapController.SelectedStageId25 = stageId;
        _lt.CommonUIController.EnergyPanelController.StartDecreaseEnergyAnimation();


    }

    /// <summary>
    /// A paused battle is resumed before the PvpCountdown coroutine starts on GameController.
    /// </summary>
    public void ProcessBattleCountdownBegunEvent(EventData data)
    {
        if (CurrentBattleState == BattleState.Paused)
        {
            _lt.GameController.ResumeGame(true, true);
        }
        _log.Warning("ProcessBattleCountdownBegunEvent");
        _lt.GameController.StartCoroutine(_lt.GameController.PvpCountdown());
    }

    /// <summary>
    /// Marks the match as begun. The GameCycle coroutine is started unless the battle is resuming
    /// from Paused while already in GameCycle mode. In that case a second StartCoroutine call would
    /// start a second cycle.
    /// </summary>
    public void ProcessBattleBegunEvent(EventData data)
    {
        IsMatchBegun = true;
        if (CurrentBattleState != BattleState.Paused || _lt.GameController.CurrentGameMode != GameModes.GameCycle)
        {
            _lt.GameController.CurrentGameMode = GameModes.GameCycle;
            _lt.GameController.PvpCountdownGo();
            // Started by string name, which is also the form Unity's StopCoroutine(string) can
            // stop.
            _lt.GameController.StartCoroutine("GameCycle");
        }
        CurrentBattleState = BattleState.Started;
    }

    /// <summary>
    /// A paused battle is resumed first, then the finalize request is posted.
    /// </summary>
    public void ProcessBattleFinishedEvent(EventData data)
    {
        if (CurrentBattleState == BattleState.Paused)
        {
            _lt.GameController.ResumeGame(true, true);
        }
        PvpFinalizeBattle();
    }


    public void ProcessBattleHeroMoveEvent(EventData data)
    {

    }

    public void ProcessBattleHeroAttackEvent(EventData data)
    {
    }

    /// <summary>
    /// The source hero comes from the event owner's team, and the target from the opposite team. A
    /// missing source ends the handler; a missing target is allowed. Only skills of the local team
    /// are put on cooldown here. Team index 0 means local and 1 means opponent in
    /// FireSkillActivated.
    /// </summary>
    public void ProcessBattleHeroSkillUseBegunEvent(EventData data)
    {
        _log.Warning("ProcessBattleHeroSkillUseEvent");

        string receivedUserID = (string) data.Parameters[(byte) LocalParameterCode.UserId];

        //skillId
        int skillUnique = (int) data.Parameters[(byte) LocalParameterCode.SkillId];

        //SourceCharacterId
        int characterType = (int) data.Parameters[(byte) LocalParameterCode.CharacterId];

        //battleTargetHeroCharacterType
        int battleTargetHeroCharacterType = (int) data.Parameters[(byte) LocalParameterCode.TargetCharacterId];

        CharacterBehaviour sourceCharacter;
        CharacterBehaviour targetCharacter;

        bool isMyTeam = receivedUserID == _lt.UserData.UserId;
        if (isMyTeam)
        {
            sourceCharacter = _lt.GameController.MyTeam.FirstOrDefault(c => c.CharacterId == characterType);
            targetCharacter = _lt.GameController.OtherTeam.FirstOrDefault(c => c.CharacterId == battleTargetHeroCharacterType);
        }
        else
        {
            sourceCharacter = _lt.GameController.OtherTeam.FirstOrDefault(c => c.CharacterId == characterType);
            targetCharacter = _lt.GameController.MyTeam.FirstOrDefault(c => c.CharacterId == battleTargetHeroCharacterType);
        }


        if (sourceCharacter == null)
        {
            _log.Warning("ProcessBattleHeroSkillUseBegunEvent: Source Hero-> Character is null!");
            return;
        }
        if (targetCharacter == null)
        {
            _log.Warning("ProcessBattleHeroSkillUseBegunEvent: Source Hero->" + sourceCharacter.name + "Target Hero-> No Target");
        }
        else _log.Warning("ProcessBattleHeroSkillUseBegunEvent: Source Hero->" + sourceCharacter.name + "Target Hero-> " + targetCharacter.name);


        // The skill is taken from the source hero's Skills by the received skill id.
        LegendarySkill casterSkill = sourceCharacter.Skills[skillUnique];

        if (isMyTeam)
        {
            casterSkill.IsAvailable = false;
            casterSkill.RemainingCooldown = casterSkill.SkillInfo.CooldownTime;
            _lt.GameController.SkillsOnCooldown.Add(casterSkill);
        }

        FireUseSkillCompleted(true, (CharacterData.CharacterTypes) (byte) characterType, skillUnique);

        // When the source has no current target, DefaultCharacter is reported. Otherwise the found
        // target's type is reported, or the enum default if the target lookup failed.
        if (sourceCharacter.CurrentTarget == null)
        {
            if (isMyTeam)
            {
                FireSkillActivated(0, (CharacterData.CharacterTypes) (byte) characterType, CharacterData.CharacterTypes.DefaultCharacter, skillUnique);
            }
            else
            {
                FireSkillActivated(1, (CharacterData.CharacterTypes) (byte) characterType, CharacterData.CharacterTypes.DefaultCharacter, skillUnique);
            }
        }
        else
        {
            if(isMyTeam)
            {
                FireSkillActivated(0, (CharacterData.CharacterTypes) (byte) characterType, targetCharacter == null? default(CharacterData.CharacterTypes) : targetCharacter.Character.CharacterType,
                    skillUnique);

            }
            else
            {
                FireSkillActivated(1, (CharacterData.CharacterTypes)(byte)characterType, targetCharacter == null ? default(CharacterData.CharacterTypes) : targetCharacter.Character.CharacterType,
                skillUnique);
            }
        }

        _log.Write("UseSkillEventProcess->Successful!");
    }

    /// <summary>
    /// Begins the stage.
    /// </summary>
    /// <param name="mapMode">The MapMode.</param>
    /// <param name="stageId">The game map unique.</param>
    public override void BeginStage(MapModes mapMode, int stageId)
    {
        // The checks run in order, each with FireBeginStageCompleted(false) and an early return:
        // energy (also firing FireUserEnergyNotEnough), a map mode not yet unlocked, a stage more
        // than one past the furthest reached in the top mode, and the 1–25 stage and 1–3 mode
        // range.
        UserData userData = _lt.UserData;


        // Exist if you have not enough energy
        _lt.MapController.IsContinueFight = false;
        // IsContinueFight is false until every check passes, and it is set to true just before
        // posting.
        if (_lt.UserData.Energy < _lt.GameServerConstants.HeroEnergyDeductionAmount)
        {
            LatestError = ErrorCode.NotEnoughEnergy.ToString();
            FireBeginStageCompleted(false, mapMode, stageId);
            FireUserEnergyNotEnough();
            _log.Warning("OnlineMode.cs: BeginStage->Hero not enough energy!");
            return;
        }
        // Exist if requested map mode is not achieved
        if (userData.MaxAchievedMapMode < mapMode)
        {
            LatestError = ErrorCode.MapDifficultyNotAvailable.ToString();
            FireBeginStageCompleted(false, mapMode, stageId);
            _log.Warning("OnlineMode.cs: BeginStage->Map difficulty not available!");
            return;
        }
        // In the current top mode with MaxAchievedMapId at 4, stage 5 passes (4 < 4 is false) and
        // stage 6 is blocked (4 < 5). A positive Inferno score on the map numbered
        // MapMaximumNumberOfMaps lifts this block.
        if (userData.MaxAchievedMapMode == mapMode && userData.MaxAchievedMapId < stageId -1)
        {
            if (!(userData.StageScores.ContainsKey(_lt.GameServerConstants.MapMaximumNumberOfMaps) &&
                  userData.StageScores[_lt.GameServerConstants.MapMaximumNumberOfMaps].ContainsKey(MapModes.Inferno) &&
                  userData.StageScores[_lt.GameServerConstants.MapMaximumNumberOfMaps][MapModes.Inferno] > 0))
            {
                LatestError = ErrorCode.MapDifficultyNotAvailable.ToString();
                FireBeginStageCompleted(false, mapMode, stageId);
                _log.Warning("OnlineMode.cs: BeginStage->Map difficulty not available!");
                return;
            }
        }

        // Exist if requested map id is not in map range and exist in requested map mode
        if (stageId < 1 || stageId > 25 || (int) mapMode < 1 || (int) mapMode > 3)
        {
            // The range check runs after the progress checks, with the stage and mode limits
            // written into the code.
            LatestError = ErrorCode.MapIdOrDifficultyNotFoundInTheSystem.ToString();
            FireBeginStageCompleted(false, mapMode, stageId);
            _log.Warning("OnlineMode.cs: BeginStage->Map id or difficulty not found in the system!");
            return;
        }
        _lt.MapController.IsContinueFight = true;
        PhotonGameClient.Instance.PostBeginStageRequest(stageId, (byte) mapMode);
    }

    /// <summary>
    /// Success stores energy and its clock, marks this client as first team, switches the battle
    /// mode to Offline and records the last played map. NotEnoughEnergy resyncs energy first.
    /// Errors go to _lt.Game.LatestError, and failures report default MapModes and −1.
    /// </summary>
    public void ProcessBeginStageResponse(OperationResponse response)
    {
        _log.Warning("ProcessBeginStageResponse -> OperationResponse: " + (ErrorCode) response.ReturnCode);
        if (response.ReturnCode == 0)
        {
            _log.Warning("ProcessBeginStageResponse->Success!");
            var stageId = (int) response[(byte) LocalParameterCode.MapId];
            var mapMode = (MapModes) (byte) response[(byte) LocalParameterCode.MapMode];
            var userEnergy = (int) response[(byte) LocalParameterCode.Energy];
            var lastEnergyCalcTime = new DateTime((long)response[(byte)LocalParameterCode.LastEnergyCalculationOn]);
            var serverDateTimeStamp = new DateTime((long)response[(byte)LocalParameterCode.ServerTimeStamp]);
            _lt.UserData.LastEnergyCalculationTime = lastEnergyCalcTime;
            LegendaryTeamUtils.ServerTimeStamp = serverDateTimeStamp;
            _lt.UserData.Energy = userEnergy;
            _lt.GameController.AmIFirstTeam = true;
            CurrentBattleMode = BattleModes.Offline;
            _lt.UserData.LastPlayedMapId = stageId;
            _lt.UserData.LastPlayedMapMode = mapMode;
            FireBeginStageCompleted(true, mapMode, stageId);
        }
        else if (response.ReturnCode == (short) ErrorCode.NotEnoughEnergy)
        {

            var userEnergy = (int) response[(byte) LocalParameterCode.Energy];
            var lastEnergyCalcTime = new DateTime((long)response[(byte)LocalParameterCode.LastEnergyCalculationOn]);
            var serverDateTimeStamp = new DateTime((long)response[(byte)LocalParameterCode.ServerTimeStamp]);
            _log.Write(string.Format("NotEnoughEnergy. Userenergy: {0}, lastCalcTime: {1}, ServerTimeStamp: {2}", userEnergy, lastEnergyCalcTime, serverDateTimeStamp));
            _lt.UserData.LastEnergyCalculationTime = lastEnergyCalcTime;
            LegendaryTeamUtils.ServerTimeStamp = serverDateTimeStamp;
            _lt.UserData.Energy = userEnergy;
            _lt.Game.LatestError = ((ErrorCode) response.ReturnCode).ToString();
            FireBeginStageCompleted(false, default(MapModes), -1);
        }
        else
        {
            _lt.Game.LatestError = ((ErrorCode) response.ReturnCode).ToString();
            FireBeginStageCompleted(false, default(MapModes), -1);
        }
    }

    /// <summary>
    /// Ends the stage.
    /// </summary>
    /// <param name="isSuccessful">if set to <c>true</c> [is successful].</param>
    /// <param name="livingHeroes">The living heroes Id</param>
    /// <param name="gamePausedTime">The game paused time.</param>
    public override void EndStage(bool isSuccessful, int[] livingHeroes, int gamePausedTime, byte[] completedTasksIndexes)
    {
        // Offline mode posts the PvE stat update first and then the end-stage request, with 0 as
        // the first argument. Ai mode chooses between the duel and AI finish requests by
        // GameIsDuel, then stops the AI controller. Other modes post nothing.
        if (CurrentBattleMode == BattleModes.Offline)
        {
            PhotonGameClient.Instance.PostProfileStatUpdateRequest(new List<StatUpdate>(){(StatUpdate)CreateAndReturnPVEStatUpdateObject()});
            PhotonGameClient.Instance.PostEndStageRequest(0,isSuccessful, livingHeroes, gamePausedTime, completedTasksIndexes);
        }
        else if (CurrentBattleMode == BattleModes.Ai)
        {
            if (LegendaryTeam.Instance.GameController.GameIsDuel)
            {
                PhotonGameClient.Instance.PostFinishOfflineDuelBattleRequest(isSuccessful, livingHeroes);
            }
            else
            {
                PhotonGameClient.Instance.PostFinishOfflineAiBattleRequest(0,isSuccessful, livingHeroes, gamePausedTime);
            }
            LegendaryTeam.Instance.AIController.StopAIController();
        }
    }

    /// <summary>
    /// A snapshot of the GameController battle counters. The float damage and heal maximums are
    /// truncated by the int cast, so 123.9 becomes 123. ChosenHeroes follows the party order.
    /// </summary>
    public PvEStatUpdate CreateAndReturnPVEStatUpdateObject()
    {
        PvEStatUpdate statUpdate = new PvEStatUpdate();
        statUpdate.EnemyKillCount = _lt.GameController.EnemyKillCount;
        statUpdate.MaxDamage = (int)_lt.GameController.MaxDamageDealt;
        statUpdate.MaxHeal = (int)_lt.GameController.MaxHealing;
        statUpdate.SkillUsageCount = _lt.GameController.UsedSkills;
        foreach (Hero heroesInfo in _lt.HeroesOnParty)
        {
            statUpdate.ChosenHeroes.Add(heroesInfo.Character.CharacterType);
        }
        return  statUpdate;
    }

    public override void EndEternalFight(int waveCount, int totalThreatValue, int gamePausedTime)
    {
        // The stat update goes out before the finish request, and offline changes are checked for
        // sync last.
        PhotonGameClient.Instance.PostProfileStatUpdateRequest(new List<StatUpdate>() { (StatUpdate)CreateAndReturnPVEStatUpdateObject() });
        PhotonGameClient.Instance.PostFinishEternalFightRequest(waveCount, totalThreatValue, gamePausedTime);
        _lt.CheckAndSyncOfflineChanges();
    }

    /// <summary>
    /// Applies the end-of-stage rewards when the server says map progress changed: drop items,
    /// continent rewards, the reward item, hero experience and level-ups, the skill badge, gold,
    /// map unlocks and stage scores. Otherwise, or on failure, a zeroed event is raised.
    /// </summary>
    public void ProcessEndStageResponse(OperationResponse response)
    {
        _log.Warning("ProcessEndStageResponse -> OperationResponse: " + (ErrorCode) response.ReturnCode);
        if (response.ReturnCode == 0)
        {
            var isMapProgressChanged = (bool) response.Parameters[(byte) LocalParameterCode.HasMapProgressChanged];
            if (isMapProgressChanged)
            {
                // Coins
                var coinEarned = (int) response.Parameters[(byte) LocalParameterCode.CoinEarned];
                // Score
                var calculatedScore = (int) response.Parameters[(byte) LocalParameterCode.CalculatedScore];
                // Gold
                var gold = (int) response.Parameters[(byte) LocalParameterCode.Gold];
                // Item
                var shopItemId = (int) response.Parameters[(byte) LocalParameterCode.ShopItemId];
                // Dropped Items
                if (response.Parameters.ContainsKey((byte)LocalParameterCode.DroppedItemsForStage))
                {
                    byte[] droppedItemsForMap =
                        (byte[])response.Parameters[(byte)LocalParameterCode.DroppedItemsForStage];
                    ByteStream stream = new ByteStream(droppedItemsForMap);
                    Dictionary<int, List<int>> dropItems =
                        MapProgress.DeserializeDropItemsDictionary(stream);
                    if (dropItems != null)
                    {
                        // Drop items are merged by key: new keys are added and existing keys are
                        // replaced with the server's list.
                        foreach (KeyValuePair<int, List<int>> pair in dropItems)
                        {
                            if (!_lt.LevelSelectionController.MapProgress.DropItems.ContainsKey(pair.Key))
                            {
                                _lt.LevelSelectionController.MapProgress.DropItems.Add(pair.Key, pair.Value);
                            }
                            else if (_lt.LevelSelectionController.MapProgress.DropItems.ContainsKey(pair.Key))
                            {
                                _lt.LevelSelectionController.MapProgress.DropItems[pair.Key] = pair.Value;
                            }
                        }
                    }
                }
                // Upgraded Continents
                if (response.Parameters.ContainsKey((byte) LocalParameterCode.UpgradedContinents))
                {
                    byte[] upgradedContinents =
                        (byte[]) response.Parameters[(byte) LocalParameterCode.UpgradedContinents];
                    ByteStream stream = new ByteStream(upgradedContinents);
                    Dictionary<MapTypes, Dictionary<MapModes, Dictionary<ContinentRewardTier, InGameRewardStatus>>> visitorContainer =
                        MapProgress.DeserializeContinentRewardsDictionary(stream);

                    // Only the first map type and first mode of the decoded container are applied.
                    // A new map type is added whole; for a known one the first mode is added with
                    // Dictionary.Add, which throws ArgumentException if that mode is already
                    // present.
                    if (visitorContainer != null)
                    {
                        // Bug if server changes order of upgraded maps this is crashing. If client not understand upgraded map
                        if (
                            !_lt.LevelSelectionController.MapProgress.ContinentRewards.ContainsKey(
                                visitorContainer.First().Key))
                        {
                            // Create New
                            _lt.LevelSelectionController.MapProgress.ContinentRewards.Add(
                                visitorContainer.First().Key,
                                visitorContainer.First().Value);
                        }
                        else
                        {

                            MapTypes mapType = visitorContainer.First().Key;
                            Dictionary<MapModes, Dictionary<ContinentRewardTier, InGameRewardStatus>> mapMode =
                                _lt.LevelSelectionController.MapProgress.ContinentRewards[mapType];
                            MapModes modeOrder = visitorContainer[mapType].First().Key;
                            mapMode.Add(modeOrder, visitorContainer[mapType].First().Value);
                        }
                    }

                }

                // The reward item goes to the hero whose CharacterType the item has, and one free
                // slot is requested. A null queue (no room) parks the id in ItemWaitingApproval;
                // otherwise it is cleared to −1 and the item is added at level 0.
                Queue<int> emptyInventoryQueue = FindEmptySlots(_lt.Heroes[(int) _lt.Items[shopItemId].CharacterType], 1);
                if (emptyInventoryQueue == null)
                {
                    ItemWaitingApproval = shopItemId;
                }
                else
                {
                    ItemWaitingApproval = -1;
                    if (_lt.Items.ContainsKey(shopItemId) &&
                        _lt.Heroes[(int) _lt.Items[shopItemId].CharacterType].Inventory != null)
                    {
                        _lt.Heroes[(int) _lt.Items[shopItemId].CharacterType].Inventory.Add(emptyInventoryQueue.Dequeue(),
                            new UserItem {ItemId = shopItemId, Level = 0});
                    }
                }
                // Update Hero's Score
                var heroScores = (Dictionary<int, int>) response.Parameters[(byte) LocalParameterCode.HeroScores];
                // Heroes not owned are skipped. The loop levels up while Level is below the table
                // length and Experience is strictly greater than ExperienceTable[Level],
                // subtracting each threshold. For example, with table[3] = 100, table[4] = 150,
                // level 3 and 270 XP, the hero reaches level 4 with 170, then level 5 with 20.
                // Exact equality does not level up.
                foreach (KeyValuePair<int, int> kvPair in heroScores)
                {
                    if (!_lt.Heroes.ContainsKey(kvPair.Key))
                    {
                        continue;
                    }
                    _lt.Heroes[kvPair.Key].Experience += kvPair.Value;
                    Hero hero = _lt.Heroes[kvPair.Key];
                    if (hero.Level < _lt.ExperienceTable.Length)
                    {
                        while (hero.Level < _lt.ExperienceTable.Length && hero.Experience > _lt.ExperienceTable[hero.Level])
                        {
                            hero.Experience -= _lt.ExperienceTable[hero.Level];
                            hero.Level++;
                            // Bug Problem
                            if (hero.Character == null)
                            {
                                // A null Character is filled in from _lt.Characters before level
                                // stats are computed.
                                hero.Character = _lt.Characters[hero.CharacterId].Character;
                            }
                            hero.CharacterStats = LegendaryTeamUtils.CalculateLevelStats(hero.Character.CharacterType,
                                hero.Level);
                        }
                        // Skill points are recomputed with the (Level − 1) / 2 + 1 rule, and
                        // MaxAchievedCharacterLevel is raised if needed. A hero already at the
                        // table's end skips this block.
                        var usedSkillPoints = hero.SpentSkillPoints.Sum(spell => spell.Value);
                        var totalSkillPointsOwned = (hero.Level - 1)/2 + 1;
                        hero.UnspentSkillPoints = totalSkillPointsOwned - usedSkillPoints;
                        _lt.UserData.MaxAchievedCharacterLevel = Mathf.Max(_lt.UserData.MaxAchievedCharacterLevel, hero.Level);
                    }

                }
                // Calculate Total Unspent Skill Points
                int totalSkillPoints = 0;
                // The badge counts party heroes only, as in the upgrade handler.
                foreach (Hero heroInParty in _lt.HeroesOnParty)
                {
                    totalSkillPoints += heroInParty.UnspentSkillPoints;
                }
                _lt.MainMenuController.SkillsExclamation.gameObject.SetActive(totalSkillPoints > 0);
                if (totalSkillPoints > 0)
                {
                    _lt.MainMenuController.SkillsExclamation.GetChild(0).GetComponent<UILabel>().text =
                        totalSkillPoints.ToString();
                }
                // Update Client Gold
                int earnedGold = gold - _lt.UserData.Gold;
                // Earned gold is the new balance minus the old one, computed on the line before
                // this overwrite.
                _lt.UserData.Gold = gold;
                _lt.CommonUIController.ReloadCurrencyPanel(false);


                // Progress uses the MapController's selected stage and difficulty, not ids from
                // the reply.
                int maximumNumberOfMapsInEachMode = _lt.GameServerConstants.MapMaximumNumberOfMaps;
                MapModes currentMapMode = _lt.MapController.SelectedStageDifficulty;
                int currentMapId = _lt.MapController.SelectedStageId25;

                // Update Map Id and Mode
                if (_lt.UserData.MaxAchievedMapMode == currentMapMode && _lt.UserData.MaxAchievedMapId < currentMapId)
                {
                    // Finishing a map whose id is a multiple of MapMaximumNumberOfMaps resets
                    // MaxAchievedMapId to 0 and unlocks the next mode unless the current one is
                    // Inferno. For example, with 25 maps, clearing 25 moves on to the next mode.
                    if (currentMapId%maximumNumberOfMapsInEachMode == 0)
                    {
                        _lt.UserData.MaxAchievedMapId = 0;
                        if (_lt.UserData.MaxAchievedMapMode != MapModes.Inferno)
                        {
                            _lt.UserData.MaxAchievedMapMode++;
                        }
                    }
                    else if (_lt.UserData.MaxAchievedMapId == currentMapId - 1) // To make sure client always sends the next map.
                    {
                        // Example: MaxAchievedMapId 6 and current map 7 gives 7; current map 9
                        // leaves it at 6.
                        _lt.UserData.MaxAchievedMapId++;
                    }
                }

                // Scores are kept per map and per mode. The first score, or a strictly higher one,
                // counts as a personal best; an equal score does not.
                if (!_lt.UserData.StageScores.ContainsKey(currentMapId))
                {
                    _lt.UserData.StageScores.Add(currentMapId, new Dictionary<MapModes, int>());
                }

                bool hasPersonalBest = false;
                if (!_lt.UserData.StageScores[currentMapId].ContainsKey(currentMapMode))
                {
                    _lt.UserData.StageScores[currentMapId].Add(currentMapMode, calculatedScore);
                    hasPersonalBest = true;
                }
                else if (calculatedScore > _lt.UserData.StageScores[currentMapId][currentMapMode])
                {
                    _lt.UserData.StageScores[currentMapId][currentMapMode] = calculatedScore;
                    hasPersonalBest = true;
                }


                // ItemWaitingApproval != −1 tells listeners that the reward item is waiting for a
                // free slot.
                FireEndStageCompleted(isMapProgressChanged, earnedGold, shopItemId,heroScores, calculatedScore,
                        hasPersonalBest, coinEarned, ItemWaitingApproval != -1, _lt.StageTaskController.CompletedTasks,null);
            }
            else
            {
                FireEndStageCompleted(false, 0, 0, null, 0,
                                false, 0, false, null,null);
            }
        }
        else
        {
            FireEndStageCompleted(false, 0, 0, null, 0,
                false, 0, false, null,null);
        }
    }

    /// <summary>
    /// Applies eternal-fight results: reward box, hero experience and level-ups with the same loop
    /// as end-stage, the skill badge, and the eternal best score per difficulty. Unlike end-stage,
    /// every hero id in HeroScores is indexed directly.
    /// </summary>
    public void ProcessFinishEternalResponse(OperationResponse response)
    {
        _log.Warning("ProcessFinishEternalResponse -> OperationResponse: " + (ErrorCode) response.ReturnCode);
        if (response.ReturnCode == 0)
        {
            const bool hasEternalProgressChanged = true;
            MapModes mapMode = _lt.MapController.SelectedStageDifficulty;

            if (hasEternalProgressChanged)
            {
                // Coins
                var coinEarned = (int) response.Parameters[(byte) LocalParameterCode.CoinEarned];
                // Score
                var calculatedScore = (int) response.Parameters[(byte) LocalParameterCode.CalculatedScore];
                // The decoded box is set on RewardBoxScreen and also passed to the completion
                // event.
                SpecialRewardBox specialRewardBox = new SpecialRewardBox(new ByteStream((byte[])response.Parameters[(byte)LocalParameterCode.SpecialRewardBox]));
                _lt.CommonUIController.RewardBoxScreen.SpecialRewardBox = specialRewardBox;

                // Update Hero's Score
                var heroScores = (Dictionary<int, int>) response.Parameters[(byte) LocalParameterCode.HeroScores];
                foreach (KeyValuePair<int, int> kvPair in heroScores)
                {
                    _lt.Heroes[kvPair.Key].Experience += kvPair.Value;
                    Hero hero = _lt.Heroes[kvPair.Key];
                    if (hero.Level < _lt.ExperienceTable.Length)
                    {
                        while (hero.Level < _lt.ExperienceTable.Length && hero.Experience > _lt.ExperienceTable[hero.Level])
                        {
                            hero.Experience -= _lt.ExperienceTable[hero.Level];
                            hero.Level++;
                            // Bug Problem
                            if (hero.Character == null)
                            {
                                hero.Character = _lt.Characters[hero.CharacterId].Character;
                            }
                            hero.CharacterStats = LegendaryTeamUtils.CalculateLevelStats(hero.Character.CharacterType,
                                hero.Level);
                        }
                        var usedSkillPoints = hero.SpentSkillPoints.Sum(spell => spell.Value);
                        var totalSkillPointsOwned = (hero.Level - 1)/2 + 1;
                        hero.UnspentSkillPoints = totalSkillPointsOwned - usedSkillPoints;
                        _lt.UserData.MaxAchievedCharacterLevel = Mathf.Max(_lt.UserData.MaxAchievedCharacterLevel, hero.Level);
                    }

                }
                int totalSkillPoints = 0;
                foreach (Hero heroInParty in _lt.HeroesOnParty)
                {
                    totalSkillPoints += heroInParty.UnspentSkillPoints;
                }
                _lt.MainMenuController.SkillsExclamation.gameObject.SetActive(totalSkillPoints > 0);
                if (totalSkillPoints > 0)
                {
                    _lt.MainMenuController.SkillsExclamation.GetChild(0).GetComponent<UILabel>().text =
                        totalSkillPoints.ToString();
                }

               

                bool hasPersonalBest = false;
                // The first score for a mode is stored and counts as a best. A later score counts
                // only if strictly higher than the stored one.
                if (!_lt.UserData.EternalFightScores.ContainsKey(mapMode))
                {
                    _lt.UserData.EternalFightScores.Add(mapMode, calculatedScore);
                    hasPersonalBest = true;
                }
                if (calculatedScore > _lt.UserData.EternalFightScores[mapMode])
                {
                    _lt.UserData.EternalFightScores[mapMode] = calculatedScore;
                    hasPersonalBest = true;
                }
              
                FireEndEternalCompleted(specialRewardBox, heroScores, calculatedScore,
                    hasPersonalBest, coinEarned, !(ItemWaitingApproval == -1));
            }
            else
            {
                FireEndEternalCompleted(null, null, 0, false, 0, false);
            }
        }
        else
        {
            FireEndEternalCompleted(null, null, 0, false, 0, false);
        }
    }
    /// <summary>
    /// Processes the start offline AI battle response.
    /// </summary>
    /// <param name="response">The response.</param>
    public void ProcessStartOfflineAiBattleResponse(OperationResponse response)
    {
        // Success switches to Ai mode, stores the opponent's identity, difficulty and PvP data,
        // and spawns the enemy heroes from prefabs as inactive AI-commanded objects in
        // EnemyCharacters (cleared first). Energy is set without its clock. NotEnoughEnergy
        // resyncs energy and raises both the AI-start and begin-stage failure events.
        _log.Warning("ProcessStartOfflineAiBattleRequest -> OperationResponse: " + (ErrorCode) response.ReturnCode);
        if (response.ReturnCode == 0)
        {
            CurrentBattleMode = BattleModes.Ai;
            var userEnergy = (int) response[(byte) LocalParameterCode.Energy];
            float difficulty = (float)response.Parameters[(byte)LocalParameterCode.AiDifficulty];
            string userName = (string)response.Parameters[(byte)LocalParameterCode.UserName];
            int achievementPoint = (int)response.Parameters[(byte) LocalParameterCode.AchievementPoints];
            var userCollectionData = (byte[])response.Parameters [(byte) LocalParameterCode.UserData];
            ByteStream stream = new ByteStream(userCollectionData,false);
            UserPvPData pvpData = new UserPvPData(stream);
            string currentOpponentUserId = (string)response.Parameters[(byte)LocalParameterCode.UserId];
            string currentUserPlatformId = (string)response.Parameters[(byte)LocalParameterCode.OpponentUserPlatformId];
            _lt.GameController.PvpEnemyUserID = currentOpponentUserId;
            _lt.GameController.PvpEnemyPlatformUserID = currentUserPlatformId;
            _lt.AIController.Difficulty = difficulty;
            _lt.GameController.EnemyUserPvpData = pvpData;
            _lt.GameController.PvpEnemyName = userName;
            _lt.GameController.PvpEnemyAchievementPoint = achievementPoint.ToString();
            byte[] bytes = (byte[])response.Parameters[(byte)LocalParameterCode.Characters];
            stream = new ByteStream(bytes, false);
            Dictionary<int, Hero> receivedCharacters = Hero.DeserializeDictionary(stream);
            _lt.EnemyCharacters.Clear();

            foreach (Hero heroInfo in receivedCharacters.Values)
            {
                // The prefab path is "Characters/" plus the character type's name.
                // CharacterBehaviour is found with GetComponentInChildren here, not GetComponent.
                GameObject heroGO = (GameObject) UnityEngine.Object.Instantiate(Resources.Load("Characters/" + ((CharacterData.CharacterTypes) (byte) heroInfo.CharacterId).ToString()));
                heroGO.name = ((CharacterData.CharacterTypes) (byte) heroInfo.CharacterId).ToString() + "(AI)";
                heroGO.layer = LayerMask.NameToLayer("OtherTeam");
                CharacterBehaviour currentPlayer = heroGO.GetComponentInChildren<CharacterBehaviour>();
                currentPlayer.IsAiCommanderCharacter = true;
                currentPlayer.Character = _lt.Characters[heroInfo.CharacterId].Character;
                currentPlayer.HeroInfos = heroInfo;
                currentPlayer.HeroInfos.Character = currentPlayer.Character;
                LegendaryTeamUtils.CalculateFinalStats(currentPlayer.HeroInfos);
                List<Item> itemsToBeAddedHero = new List<Item>();
                foreach (KeyValuePair<ItemData.ItemTypes, UserItem> itemKvPair in heroInfo.Gear)
                {
                    itemsToBeAddedHero.Add(_lt.Items[itemKvPair.Value.ItemId]);
                }
                LegendaryTeamUtils.GearCharacter(currentPlayer.SpineAnimation, itemsToBeAddedHero);
              

                _lt.EnemyCharacters.Add(heroInfo.Character.CharacterId, currentPlayer);
                // Here the object is deactivated after its gear is applied, whereas the Online
                // spawn in ProcessGameReadyEvent deactivates it first.
                heroGO.SetActive(false);
            }
            _lt.UserData.Energy = userEnergy;
            _log.Write("ProcessStartOfflineAiBattleRequest->Success!");
            FireStartOfflineAiBattleCompleted(true);
        }
        else if (response.ReturnCode == (short)ErrorCode.NotEnoughEnergy)
        {
            var userEnergy = (int)response[(byte)LocalParameterCode.Energy];
            var lastEnergyCalcTime = new DateTime((long)response[(byte)LocalParameterCode.LastEnergyCalculationOn]);
            var serverDateTimeStamp = new DateTime((long)response[(byte)LocalParameterCode.ServerTimeStamp]);
            _log.Write(string.Format("NotEnoughEnergy. Userenergy: {0}, lastCalcTime: {1}, ServerTimeStamp: {2}", userEnergy, lastEnergyCalcTime, serverDateTimeStamp));
            _lt.UserData.LastEnergyCalculationTime = lastEnergyCalcTime;
            LegendaryTeamUtils.ServerTimeStamp = serverDateTimeStamp;
            _lt.UserData.Energy = userEnergy;
            FireStartOfflineAiBattleCompleted(false);
            FireBeginStageCompleted(false, default(MapModes), -1);
        }
        else
        {
            LatestError = ((ErrorCode) response.ReturnCode).ToString();
            FireStartOfflineAiBattleCompleted(false);
        }
    }
    /// <summary>
    /// PvpData is stored whether or not progress changed. With progress, coins, stage experience
    /// and the reward box are reported. Without it, MyTeam is cleared and a zeroed event fires.
    /// </summary>
    public void ProcessFinishOfflineAiBattleResponse(OperationResponse response)
    {
        _log.Warning("ProcessFinishOfflineAiBattleResponse -> OperationResponse: " + (ErrorCode) response.ReturnCode);
        if (response.ReturnCode == 0)
        {
            var isMapProgressChanged = (bool)response.Parameters[(byte)LocalParameterCode.HasMapProgressChanged];
            byte[] pvpData = (byte[])response.Parameters[(byte)LocalParameterCode.UserData];
            ByteStream stream = new ByteStream(pvpData, false);
            UserPvPData deserializedPvpData = new UserPvPData(stream);
            if (isMapProgressChanged)
            {
                var coinEarned = (int)response.Parameters[(byte)LocalParameterCode.CoinEarned];
                var stageExperienceEarned = (int)response.Parameters[(byte)LocalParameterCode.StageExperienceEarned];
                byte[] specialBoxBytes = (byte[])response.Parameters[(byte)LocalParameterCode.SpecialRewardBox];
                stream = new ByteStream(specialBoxBytes, false);
                SpecialRewardBox specialRewardBox = new SpecialRewardBox(stream);
                LegendaryTeam.Instance.CommonUIController.RewardBoxScreen.SpecialRewardBox = specialRewardBox;
                _lt.CommonUIController.ReloadCurrencyPanel(false);
                _lt.UserData.PvpData = deserializedPvpData;
                // Stage experience is passed in the score position of FireEndStageCompleted.
                FireEndStageCompleted(true, 0, 0, null, stageExperienceEarned, false, coinEarned, !(ItemWaitingApproval == -1), _lt.StageTaskController.CompletedTasks, specialRewardBox);

            }
            else
            {
                _lt.GameController.MyTeam.Clear();
                _lt.UserData.PvpData = deserializedPvpData;
                FireEndStageCompleted(false, 0, 0, null, 0, false, 0, false, null, null);
            }
        }
        else
        {
            FireEndStageCompleted(false, 0, 0, null, 0, false, 0, false, null, null);
        }
    }

    /// <summary>
    /// Like the AI start, but it also sets GameController.GameIsDuel, which EndStage reads to
    /// choose the duel finish request. No energy value is read from this reply.
    /// </summary>
    public void ProcessStartOfflineDuelBattleResponse(OperationResponse response)
    {
        _log.Warning("ProcessStartOfflineDuelBattleResponse -> OperationResponse: " + (ErrorCode)response.ReturnCode);
        if (response.ReturnCode == 0)
        {
            CurrentBattleMode = BattleModes.Ai;
            LegendaryTeam.Instance.GameController.GameIsDuel = true;
            float difficulty = (float)response.Parameters[(byte)LocalParameterCode.AiDifficulty];
            string userName = (string)response.Parameters[(byte)LocalParameterCode.UserName];
            int achievementPoint = (int)response.Parameters[(byte)LocalParameterCode.AchievementPoints];
            var userCollectionData = (byte[])response.Parameters[(byte)LocalParameterCode.UserData];
            ByteStream stream = new ByteStream(userCollectionData, false);
            UserPvPData pvpData = new UserPvPData(stream);
            byte[] bytes = (byte[])response.Parameters[(byte)LocalParameterCode.Characters];
            stream = new ByteStream(bytes, false);
            Dictionary<int, Hero> receivedCharacters = Hero.DeserializeDictionary(stream);
            string currentOpponentUserId = (string)response.Parameters[(byte)LocalParameterCode.UserId];
            string currentUserPlatformId = (string)response.Parameters[(byte)LocalParameterCode.OpponentUserPlatformId];
            _lt.GameController.PvpEnemyUserID = currentOpponentUserId;
            _lt.GameController.PvpEnemyPlatformUserID = currentUserPlatformId;
            _lt.AIController.Difficulty = difficulty;
            _lt.GameController.EnemyUserPvpData = pvpData;
            _lt.GameController.PvpEnemyName = userName;
            _lt.GameController.PvpEnemyAchievementPoint = achievementPoint.ToString();
            _lt.EnemyCharacters.Clear();

            foreach (Hero heroInfo in receivedCharacters.Values)
            {
                GameObject heroGO = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Characters/" + ((CharacterData.CharacterTypes)(byte)heroInfo.CharacterId).ToString()));
                heroGO.name = ((CharacterData.CharacterTypes)(byte)heroInfo.CharacterId).ToString() + "(AI)";
                heroGO.layer = LayerMask.NameToLayer("OtherTeam");
                CharacterBehaviour currentPlayer = heroGO.GetComponentInChildren<CharacterBehaviour>();
                currentPlayer.IsAiCommanderCharacter = true;
                currentPlayer.Character = _lt.Characters[heroInfo.CharacterId].Character;
                currentPlayer.HeroInfos = heroInfo;
                currentPlayer.HeroInfos.Character = currentPlayer.Character;
                LegendaryTeamUtils.CalculateFinalStats(currentPlayer.HeroInfos);
                List<Item> itemsToBeAddedHero = new List<Item>();
                foreach (KeyValuePair<ItemData.ItemTypes, UserItem> itemKvPair in heroInfo.Gear)
                {
                    itemsToBeAddedHero.Add(_lt.Items[itemKvPair.Value.ItemId]);
                }
                LegendaryTeamUtils.GearCharacter(currentPlayer.SpineAnimation, itemsToBeAddedHero);


                _lt.EnemyCharacters.Add(heroInfo.Character.CharacterId, currentPlayer);
                heroGO.SetActive(false);
            }
            _log.Write("ProcessStartOfflineAiBattleRequest->Success!");
            FireStartOfflineDuelBattleCompleted(true);
        }
        else
        {
            LatestError = ((ErrorCode)response.ReturnCode).ToString();
            FireStartOfflineDuelBattleCompleted(false);
        }
    }
    /// <summary>
    /// Progress reports only coins earned; PvpData is stored in both branches, and MyTeam is
    /// cleared only when nothing changed.
    /// </summary>
    public void ProcessFinishOfflineDuelBattleResponse(OperationResponse response)
    {
        _log.Warning("ProcessFinishOfflineDuelBattleResponse -> OperationResponse: " + (ErrorCode)response.ReturnCode);
        if (response.ReturnCode == 0)
        {
            var isMapProgressChanged = (bool)response.Parameters[(byte)LocalParameterCode.HasMapProgressChanged];
            byte[] pvpData = (byte[])response.Parameters[(byte)LocalParameterCode.UserData];
            ByteStream stream = new ByteStream(pvpData, false);
            UserPvPData deserializedPvpData = new UserPvPData(stream);
            if (isMapProgressChanged)
            {
                var coinEarned = (int)response.Parameters[(byte)LocalParameterCode.CoinEarned];
                _lt.UserData.PvpData = deserializedPvpData;
                FireEndStageCompleted(true, 0, 0, null, 0, false, coinEarned, false, null, null);
            }
            else
            {
                _lt.GameController.MyTeam.Clear();
                _lt.UserData.PvpData = deserializedPvpData;
                FireEndStageCompleted(false, 0, 0, null, 0, false, 0, false, null,null);
            }
        }
        else
        {
            FireEndStageCompleted(false, 0, 0, null, 0, false, 0, false, null,null);
        }
    }
    /// <summary>
    /// Success replaces ProfileController.ProfileData with the decoded data. ProfileHasNotChanged
    /// reports the cached data as success. Any other code reports false with null.
    /// </summary>
    public void ProcessGetProfileDataResponse(OperationResponse response)
    {
        _log.Warning("ProcessGetProfileDataResponse -> OperationResponse: " + (ErrorCode) response.ReturnCode);
        if (response.ReturnCode == 0)
        {
            _log.Warning("ProcessGetProfileDataResponse->Success!");
            var profileData = (byte[])response[(byte)LocalParameterCode.ProfileData];
            ByteStream stream = new ByteStream(profileData, false);
            ProfileData data = new ProfileData(stream);

            if (_lt.ProfileController.ProfileData == null)
            {
                _lt.ProfileController.ProfileData = new ProfileData { PvpData = new UserPvPData() };
            }
            _lt.ProfileController.ProfileData = data;
            FireProfileUpdated(true, data);
        }
        else if (response.ReturnCode == (short)ErrorCode.ProfileHasNotChanged)
        {
            FireProfileUpdated(true, _lt.ProfileController.ProfileData);
        }
        else
        {
            FireProfileUpdated(false, null);
        }
    }

    /// <summary>
    /// The decoded profile goes out only through FireProfileUpdated. OthersProfile.OtherProfileData
    /// receives just an empty placeholder when it is null. A failure raises no event.
    /// </summary>
    public void ProcessGetOpponentProfileDataResponse(OperationResponse response)
    {
        _log.Warning("ProcessGetOpponentProfileDataResponse -> OperationResponse: " + (ErrorCode)response.ReturnCode);
        if (response.ReturnCode == 0)
        {
            _log.Warning("ProcessGetOpponentProfileDataResponse->Success!");
            var profileData = (byte[])response[(byte)LocalParameterCode.ProfileData];
            ByteStream stream = new ByteStream(profileData, false);
            ProfileData data = new ProfileData(stream);

            if (_lt.OthersProfile.OtherProfileData == null)
            {
                _lt.OthersProfile.OtherProfileData = new ProfileData { PvpData = new UserPvPData() };
            }
            FireProfileUpdated(true, data);
        }

    }

    /// <summary>
    /// Success decodes the feed list. ActivityHasNotChanged reports false together with the cached
    /// _lt.Activities. Other codes report false with null.
    /// </summary>
    public void ProcessGetActivityFeedResponse(OperationResponse response)
    {
        _log.Warning("ProcessGetActivityFeedResponse -> OperationResponse: " + (ErrorCode)response.ReturnCode);
        if (response.ReturnCode == 0)
        {
            List<ActivityFeedItem> activityFeedItem = new List<ActivityFeedItem>();
            var activities = (byte[])response[(byte)LocalParameterCode.ActivityFeed];
            ByteStream stream = new ByteStream(activities,false);
            activityFeedItem = ActivityFeedItem.DeserializeList(stream);
            FireActivityFeedReceived(true,activityFeedItem);
        }
        else if (response.ReturnCode == (ushort) ErrorCode.ActivityHasNotChanged)
        {
            FireActivityFeedReceived(false, _lt.Activities);
        }
        else
        {
            FireActivityFeedReceived(false,null);
        }

    }



    public void ProcessDeleteActivitiesResponse(OperationResponse response)
    {
        // Only the result flag is reported.
        _log.Warning("ProcessDeleteActivitiesResponse -> OperationResponse: " + (ErrorCode)response.ReturnCode);
        if (response.ReturnCode == 0)
        {
            FireDeleteActivitiesCompleted(true);
        }
        else
        {
            FireDeleteActivitiesCompleted(false);
        }
    }

    public void ProcesMarkActivitiesAsReadResponse(OperationResponse response)
    {
        // Only the result flag is reported.
        _log.Warning("ProcesMarkActivitiesAsReadResponse -> OperationResponse: " + (ErrorCode)response.ReturnCode);
        if (response.ReturnCode == 0)
        {
            FireMarkActivitiesAsReadCompleted(true);
        }
        else
        {
            FireMarkActivitiesAsReadCompleted(false);
        }
    }

    public void ProcessNotificationActivityData(ActivityFeedItem activityFeedItem)
    {
        _log.Warning("ProcessNotificationActivityData - >");

        // A single pushed activity is wrapped in a one-item list so it uses the same event as a
        // full feed.
        FireActivityFeedReceived(true,new List<ActivityFeedItem>(){activityFeedItem});
    }

    /// <summary>
    /// On success, six ranking lists (PvP and PvE top, before and after) plus the player's own
    /// summary and standings are decoded into PlayerRanks. On failure an empty PlayerRanks with
    /// default values is still passed, flagged false.
    /// </summary>
    public void ProcessGetTopPlayersResponse(OperationResponse operationResponse)
    {
        _log.Warning("ProcessGetTopPlayersResponse -> OperationResponse: " + (ErrorCode)operationResponse.ReturnCode);
        ErrorCode errorCode = (ErrorCode)operationResponse.ReturnCode;
        List<ProfileSummary> pvpList = new List<ProfileSummary>();
        List<ProfileSummary> pvpListBefore = new List<ProfileSummary>();
        List<ProfileSummary> pvpListAfter = new List<ProfileSummary>();
        List<ProfileSummary> pveList = new List<ProfileSummary>();
        List<ProfileSummary> pveListBefore = new List<ProfileSummary>();
        List<ProfileSummary> pveListAfter = new List<ProfileSummary>();
        PlayerRanks rankData = new PlayerRanks();

        if (errorCode == ErrorCode.Success)
        {
            int currentPlayerPVPRank = (int)operationResponse[(byte)LocalParameterCode.CurrentPlayerPVPRank];
            int currentPlayerPVERank = (int)operationResponse[(byte)LocalParameterCode.CurrentPlayerPVERank];
            byte[] pvpTopPlayers = (byte[])operationResponse[(byte)LocalParameterCode.PVP_TopPlayers];
            byte[] pvpTopPlayersBefore= (byte[])operationResponse[(byte)LocalParameterCode.PVP_TopPlayersBefore];
            byte[] pvpTopPlayersAfter= (byte[])operationResponse[(byte)LocalParameterCode.PVP_TopPlayersAfter];
            byte[] pveTopPlayers = (byte[])operationResponse[(byte)LocalParameterCode.PVE_TopPlayers];
            byte[] pveTopPlayersBefore = (byte[])operationResponse[(byte)LocalParameterCode.PVE_TopPlayersBefore];
            byte[] pveTopPlayersAfter = (byte[])operationResponse[(byte)LocalParameterCode.PVE_TopPlayersAfter];
            byte[] pSummary = (byte[])operationResponse[(byte)LocalParameterCode.ProfilSummary];

            ByteStream pvpTopPlayersStream = new ByteStream(pvpTopPlayers, false);
            ByteStream pvpTopPlayersBeforeStream = new ByteStream(pvpTopPlayersBefore, false);
            ByteStream pvpTopPlayersAfterStream = new ByteStream(pvpTopPlayersAfter, false);
            ByteStream pveTopPlayerStream = new ByteStream(pveTopPlayers, false);
            ByteStream pveTopPlayerBeforeStream = new ByteStream(pveTopPlayersBefore, false);
            ByteStream pveTopPlayerAfterStream = new ByteStream(pveTopPlayersAfter, false);
            ByteStream playerSummary = new ByteStream(pSummary, false);

            pvpList = ProfileSummary.DeserializeList(pvpTopPlayersStream);
            pvpListBefore = ProfileSummary.DeserializeList(pvpTopPlayersBeforeStream);
            pvpListAfter = ProfileSummary.DeserializeList(pvpTopPlayersAfterStream);
            pveList = ProfileSummary.DeserializeList(pveTopPlayerStream);
            pveListBefore = ProfileSummary.DeserializeList(pveTopPlayerBeforeStream);
            pveListAfter = ProfileSummary.DeserializeList(pveTopPlayerAfterStream);
            ProfileSummary currentProfile = new ProfileSummary(playerSummary);
            rankData.CurrentPlayerPVPStanding = currentPlayerPVPRank;
            rankData.CurrentPlayerPVEStanding = currentPlayerPVERank;
            rankData.PVPRankInfo = pvpList;
            rankData.PVPRankInfoBefore = pvpListBefore;
            rankData.PVPRankInfoAfter = pvpListAfter;
            rankData.PVERankInfo = pveList;
            rankData.PVERankInfoBefore = pveListBefore;
            rankData.PVERankInfoAfter = pveListAfter;
            rankData.MyProfileSummary = currentProfile;
            
         }



        FireGetTopPlayersReceived(errorCode == ErrorCode.Success, rankData);
    }

    public void ProcessConvertStandaloneToFacebookResponse(OperationResponse response)
    {
        // Only logs; the conversion result arrives as ProcessConvertAccountToFacebookResultEvent.
        _log.Warning("ProcessConvertAccountToPlatformResponse -> OperationResponse: " + (ErrorCode)response.ReturnCode);
        if (response.ReturnCode == 0)
        {
            _log.Warning("OK");

        }
    }

    public void ProcessConvertFacebookToStandaloneResponse(OperationResponse response)
    {
        // Only logs; the result arrives as ProcessConvertFacebookToAccountResultEvent.
        _log.Warning("ProcessConvertPlatformToAccountResponse -> OperationResponse: " + (ErrorCode)response.ReturnCode);
        if (response.ReturnCode == 0)
        {
            _log.Warning("OK");
           

        }
    }

    /// <summary>
    /// Success takes the crystal balance from the event, reloads the panel without animation, sets
    /// PlatformType to Facebook and reports through _lt.Game. Failure stores the ErrorCode name in
    /// _lt.Game.LatestError.
    /// </summary>
    public void ProcessConvertAccountToFacebookResultEvent(EventData data)
    {
        _log.Warning("ProcessConvertAccountToFacebookResultEvent");
        _log.Warning("Error : " + ((ErrorCode)(short)data.Parameters[(byte)LocalParameterCode.ErrorCode]));
        ErrorCode error = (ErrorCode) (short) data.Parameters[(byte) LocalParameterCode.ErrorCode];
        if (error == ErrorCode.Success)
        {
            int crystal = (int) data[(byte) LocalParameterCode.Crystal];
            _lt.UserData.Crystal = crystal;
            _lt.CommonUIController.ReloadCurrencyPanel(CurrencyPanelAnimationTypes.NoAnimation, true, false);
            _lt.PlatformType = PlatformTypes.Facebook;
            _lt.Game.FireConvertedToPlatform(true);
        }
        else
        {
            _lt.Game.LatestError = error.ToString();
            _lt.Game.FireConvertedToPlatform(false);
        }
    }

    /// <summary>
    /// Success sets PlatformType back to Standalone. Failure stores the error name, as in the
    /// reverse conversion.
    /// </summary>
    public void ProcessConvertFacebookToAccountResultEvent(EventData data)
    {
        _log.Warning("ProcessConvertPlatformToAccountResultEvent");
        _log.Warning("Error : " + ((ErrorCode)(short)data.Parameters[(byte)LocalParameterCode.ErrorCode]));
        ErrorCode error = (ErrorCode)(short)data.Parameters[(byte)LocalParameterCode.ErrorCode];
        if (error == ErrorCode.Success)
        {
            _lt.PlatformType = PlatformTypes.Standalone;
            _lt.Game.FireConvertedToAccount(true);
        }
        else
        {
            _lt.Game.LatestError = error.ToString();
            _lt.Game.FireConvertedToAccount(false);
        }
    }

    public void ProcessNotificationMailData(MailSummary mailSummary)
    {
        // if message queue doesnt contain key and player doesnt block him
        if (!_lt.CommonUIController.InboxController.MailSummaries.ContainsKey(mailSummary.MailID) && !_lt.UserData.BlockList.Contains(mailSummary.Sender.ProfileSummary.UserID))
        {
            // A mail is added, and MessageCount raised, only when its id is new and its sender is
            // not in BlockList. UpdateMessages runs in every case.
            _lt.CommonUIController.InboxController.MailSummaries.Add(mailSummary.MailID, mailSummary);
            _lt.CommonUIController.InboxController.MessageCount++;
        }

        _log.Write("ProcessNotificationMailData");
        _lt.CommonUIController.InboxController.UpdateMessages();
    }

    /// <summary>
    /// The energy clock is updated first in every case. The gift amount is the new balance minus
    /// the old one for energy, crystal or gold; chest types report 0. An unknown type raises a
    /// failure and leaves the balances unchanged. The result is reported through the ad-video
    /// reward event.
    /// </summary>
    public void ProcessNotificationAutoClaimedRewardData(AutoclaimedReward autoClaimedReward)
    {
        _log.Warning("ProcessNotificationAutoClaimedRewardData Arrived - >");
        var gold = autoClaimedReward.UserCreditsGold;
        var crystal = autoClaimedReward.UserCreditsCrystal;
        var energy = autoClaimedReward.UserEnergy;
        var lastEnergyCalculationTime = new DateTime(autoClaimedReward.LastEnergyCalculationTime);
        var serverDateTimeStamp = new DateTime(autoClaimedReward.ServerTimeStamp);
        _lt.UserData.LastEnergyCalculationTime = lastEnergyCalculationTime;
        LegendaryTeamUtils.ServerTimeStamp = serverDateTimeStamp;
        var typeOfGift = autoClaimedReward.Reward.GiftType;

        int amountOfGift = 0;
        
        switch (typeOfGift)
        {
            case GiftTypes.Energy:
                amountOfGift = energy - _lt.UserData.Energy;
                break;
            case GiftTypes.Crystal:
                amountOfGift = crystal - _lt.UserData.Crystal;
                break;
            case GiftTypes.Gold:
                amountOfGift = gold - _lt.UserData.Gold;
                break;
            case GiftTypes.BootyChest:
                break;
            case GiftTypes.HeartChest:
                break;
            case GiftTypes.StarChest:
                break;
            default:
                FireClaimAdVideoRewardResponseCompleted(false, amountOfGift, typeOfGift);
                return;
        }

        _lt.UserData.Gold = gold;
        _lt.UserData.Crystal = crystal;
        _lt.UserData.Energy = energy;

        FireClaimAdVideoRewardResponseCompleted(true, amountOfGift, typeOfGift);
    }



    /// <summary>
    /// Processes the simultaneous login.
    /// </summary>
    /// <param name="data">The data.</param>
    public void ProcessSimultaneousLoginEvent(EventData data)
    {
        // Only marks the state: a "SimultaneousLogin" error text and _lt.IsSimultaneousLogin set
        // to true.
        _log.Warning("ProcessSimultaneousLoginEvent");
        _lt.Game.LatestError = "SimultaneousLogin";
        _lt.IsSimultaneousLogin = true;

    }


    #endregion
    #endregion
    #region Ping Service

    public void ProcessPingResponse(DateTime lastPingRequestSentOn)
    {
        // Round-trip time is local DateTime.Now minus the local send time, so no server clock is
        // involved.
        FirePingReceived(DateTime.Now.Subtract(lastPingRequestSentOn));
    }
    #endregion
    #region AchievementService
    public override void AchievementProgress(string achievementId, int achievementProgress, int achievementPoint = 0)
    {
        // At most one pending AchievementUnlocked change is kept per achievement id. The `as` cast
        // yields null when no such change exists.
        OfflineAchievementUnlockedChange achievementUnlockedChange = _lt.OfflineChanges.FirstOrDefault(o => o.ChangeType == OfflineChangeTypes.AchievementUnlocked && ((OfflineAchievementUnlockedChange)o).AchievementId == achievementId) as OfflineAchievementUnlockedChange;
        if (achievementUnlockedChange == null)
        {
            // A new entry is appended through _lt.AddOfflineChange. For an existing one, progress
            // and points are overwritten in place, so progress 3 followed by 5 leaves a single
            // entry with 5.
            _lt.AddOfflineChange(new OfflineAchievementUnlockedChange
            {
                AchievementId = achievementId,
                AchievementProgress = achievementProgress,
                AchievementPoint = achievementPoint,
                ChangeType = OfflineChangeTypes.AchievementUnlocked
            });
        }
        else
        {
            achievementUnlockedChange.AchievementProgress = achievementProgress;
            achievementUnlockedChange.AchievementPoint = achievementPoint;
        }
    }

    public void SyncOfflineChanges()
    {
        // Nothing is sent when PhotonGameClient.Instance is null, and the pending changes stay
        // queued.
        if (PhotonGameClient.Instance != null)
        {
            PhotonGameClient.OperationResponseReceived += PhotonGameClient_OperationResponseReceived;
            PhotonGameClient.Instance.PostSyncOfflineChangesRequest(_lt.OfflineChanges);
        }
    }

    /// <summary>
    /// Only SyncOfflineChanges replies are handled, and the handler unsubscribes itself for them.
    /// Success clears the local change queue; on failure the changes stay for the next sync.
    /// </summary>
    private void PhotonGameClient_OperationResponseReceived(OperationCode operationCode,OperationResponse operationResponse, bool isSuccess)
    {
        if (operationCode != OperationCode.SyncOfflineChanges)
            return;
        PhotonGameClient.OperationResponseReceived -= PhotonGameClient_OperationResponseReceived;

        _log.Warning("OnlineMode: ProcessSyncOfflineChangesResponse: " + (ErrorCode)operationResponse.ReturnCode);
        if (isSuccess)
        {
            _lt.RemoveOfflineChanges();
        }
    }

    /// <summary>
    /// The panel animation follows the first currency that changed, checked in the order gold,
    /// crystal, energy. The claimed achievement's progress is then set to −2 in UserData and in the
    /// pending offline change, which AchievementProgress keeps for later sync.
    /// </summary>
    public void ProcessAchievementsRewardsClaimed(OperationResponse response)
    {
        _log.Warning("OnlineMode: ProcessAchievementsRewardsClaimed: " + (ErrorCode) response.ReturnCode);
        if (response.ReturnCode == 0)
        {
            
            string achievementId = (string) response[(byte) LocalParameterCode.AchievementId];

            int gold = (int) response[(byte) LocalParameterCode.Gold];
            int crystal = (int) response[(byte) LocalParameterCode.Crystal];
            int energy = (int) response[(byte) LocalParameterCode.Energy];
            CurrencyPanelAnimationTypes animationTypes = CurrencyPanelAnimationTypes.NoAnimation;
            if (Math.Abs(gold - _lt.UserData.Gold) > 0)
            {
                animationTypes = CurrencyPanelAnimationTypes.IncreaseGold;    
            }
            else if (Math.Abs(crystal - _lt.UserData.Crystal) > 0)
            {
                animationTypes = CurrencyPanelAnimationTypes.IncreaseCrystal;
            }
            else if (Math.Abs(energy - _lt.UserData.Energy) > 0)
            {
                // EnergyToBeIncreased is the gain, or MaxEnergy minus the gain when old plus gain
                // exceeds MaxEnergy. For example, max 100, old 90 and new 110 give a gain of 20,
                // and 110 > 100 yields 80. UserData.Energy itself is not assigned in this handler.
                if (_lt.UserData.Energy + Math.Abs(energy - _lt.UserData.Energy) >
                    _lt.GameServerConstants.MaxEnergy)
                {
                    _lt.CommonUIController.EnergyToBeIncreased = _lt.GameServerConstants.MaxEnergy -
                                                                 Math.Abs(energy - _lt.UserData.Energy);
                }
                else
                {
                    _lt.CommonUIController.EnergyToBeIncreased = Math.Abs(energy - _lt.UserData.Energy);
                }
                animationTypes = CurrencyPanelAnimationTypes.IncreaseEnergy;  
                var lastEnergyCalcTime = new DateTime((long)response[(byte)LocalParameterCode.LastEnergyCalculationOn]);
                var serverDateTimeStamp = new DateTime((long)response[(byte)LocalParameterCode.ServerTimeStamp]);
                _lt.UserData.LastEnergyCalculationTime = lastEnergyCalcTime;
                LegendaryTeamUtils.ServerTimeStamp = serverDateTimeStamp;

            }
            
            _lt.UserData.Gold = gold;
            _lt.UserData.Crystal = crystal;
            _lt.UserData.AchievementProgress[achievementId] = -2;
            // The offline change uses the catalogue's AchievementID and AchievementPoint for the
            // claimed id.
            AchievementProgress(_lt.Achievements[achievementId].AchievementID, -2,
                _lt.Achievements[achievementId].AchievementPoint);
            _lt.CommonUIController.ReloadCurrencyPanel(animationTypes,true);
            _lt.Game.FireAchievementRewardsClaimed(true, achievementId);

        }
        else
        {
            _lt.Game.LatestError = ((ErrorCode) response.ReturnCode).ToString();
            _lt.Game.FireAchievementRewardsClaimed(false, string.Empty);
            
        }
    }

    /// <summary>
    /// Processes the convert stand alone to guest response.
    /// </summary>
    /// <param name="response">The response.</param>
    public void ProcessConvertStandAloneToGuestResponse(OperationResponse response)
    {
        _log.Warning("ProcessConvertStandAloneToGuestResponse -> OperationResponse: " + (ErrorCode)response.ReturnCode);

        // LatestError is set on every reply, including success, where it holds the name of code 0.
        LatestError = ((ErrorCode)response.ReturnCode).ToString();
        FireConvertedToGuest(response.ReturnCode == 0);
    }
    /// <summary>
    /// Processes the toogle notifications completed response.
    /// </summary>
    /// <param name="response">The response.</param>
    public void ProcessToogleNotificationsCompletedResponse(OperationResponse response)
    {
        _log.Warning("OnlineMode: ProcessToogleNotificationsCompletedResponse: " + (ErrorCode)response.ReturnCode);
        // The ReturnCode is only logged; completion fires for every reply.
        FireToogleNotificationCompleted();
    }
    #endregion
    #region LiveNotification
    public void ProcessPopupNotificationReceivedEvent(EventData data)
    {
        _log.Warning("ProcessPopupNotificationReceivedEvent Arrived - >" + data.Code);
        string message = (string)data.Parameters[(byte)LocalParameterCode.NotificationMessage];
        // The message is queued before the slider opens, so it is waiting when the slider reads
        // the queue.
        _lt.CommonUIController.ServerSliderAndPopupController.PopupNotificationQueue.Enqueue(message);
        _lt.CommonUIController.ServerSliderAndPopupController.OpenPopUpNotificationSlider();
    }


    /// <summary>
    /// Decodes the pushed package and dispatches on its type. Mail, activity and offline-resource
    /// data go to their handlers through `as` casts, which give null when the data type does not
    /// match. Not-read changes for mail or guild activity refetch Facebook and guild gifts.
    /// ActivityHasNotReadChanged and unlisted types do nothing.
    /// </summary>
    public void ProcessLiveNotificationReceivedEvent(EventData data)
    {
        _log.Warning("ProcessLiveNotificationReceivedEvent Arrived - >" + data.Code);
        var inGameNotificationPackageBytes = (byte[])data.Parameters[(byte)LocalParameterCode.NotificationMessage];
        ByteStream stream = new ByteStream(inGameNotificationPackageBytes, false);
        var inGameNotificationPackage = new InGameNotificationPackage(stream);
        var notificationMessage = new NotificationMessage(inGameNotificationPackage);

        switch (inGameNotificationPackage.Type)
        {
            case InGameNotificationTypes.MailReceived:
                ProcessNotificationMailData(inGameNotificationPackage.Data as MailSummary);
                break;

            case InGameNotificationTypes.ActivityReceived:
                ProcessNotificationActivityData(inGameNotificationPackage.Data as ActivityFeedItem);
                break;
            case InGameNotificationTypes.OfflineResourceCollected:
                ProcessNotificationAutoClaimedRewardData(inGameNotificationPackage.Data as AutoclaimedReward);
                break;
            case InGameNotificationTypes.ActivityHasNotReadChanged:
                break;
            case InGameNotificationTypes.MailHasNotReadChanged:
                _lt.CommonUIController.GiftController.GetFacebookGifts();
                _lt.CommonUIController.GiftController.GetGuildGifts();
                break;
            case InGameNotificationTypes.GuildActivityHasNotReadChanged:
                _lt.CommonUIController.GiftController.GetFacebookGifts();
                _lt.CommonUIController.GiftController.GetGuildGifts();
                break;
        }


    }

    #region Guild Activities
    public void ProcessGuildActivitiesReceivedEvent(EventData data)
    {
        _log.Warning("ProcessGuildActivitiesReceivedEvent Arrived - >" + data.Code);
        // The guild activity is read with the indexer on EventData, decoded as one feed item, and
        // reported as received.
        byte[] bytes = (byte[])data[(byte)LocalParameterCode.GuildActivities];
        var stream = new ByteStream(bytes, false);
        var guildActivity = ActivityFeedItem.DeserializeActivityFeedItem(stream);
        FireGuildActivityFeedItemReceived(true,guildActivity);
    }
    #endregion
    #endregion
}
