// Stand-in for the game's game server: a dispatcher by operation code over the users kept in memory, answering as PhotonGameClient and OnlineMode read.
using System;
using System.Collections.Generic;
using System.Linq;
using ExitGames.Client.Photon;
using LegendaryLibrary.Models.Documents.User;
using LegendaryLibrary.Models.General.GameData;
using LegendaryLibrary.Photon.Events;
using LegendaryLibrary.Photon.Operations;

namespace LegendaryServer
{
    /// <summary>
    /// One request being answered: reads the request's parameters, fills the response, and holds
    /// the user the connection logged in as.
    /// </summary>
    public sealed class Call
    {
        public readonly PeerConnection Peer;
        public readonly OperationRequest Request;
        public readonly OperationResponse Response;
        public ServerUser User;
        /// <summary>Events that go out after the response, so the client has its answer first.</summary>
        public readonly List<Action> Later = new List<Action>();

        public Call(PeerConnection peer, OperationRequest request)
        {
            Peer = peer;
            Request = request;
            if (request.Parameters == null) request.Parameters = new Dictionary<byte, object>();
            Response = new OperationResponse { OperationCode = request.OperationCode, Parameters = new Dictionary<byte, object>() };
            User = peer.State as ServerUser;
        }

        public UserData Data { get { return User.Data; } }
        public bool Failed { get { return Response.ReturnCode != (short)ErrorCode.Ok; } }

        public bool Has(object key) { return Request.Parameters.ContainsKey(Convert.ToByte(key)); }
        public object Get(object key) { object value; return Request.Parameters.TryGetValue(Convert.ToByte(key), out value) ? value : null; }
        public int Int(object key) { return Convert.ToInt32(Get(key)); }
        public string Text(object key) { return Get(key) as string; }
        public void Set(object key, object value) { Response.Parameters[Convert.ToByte(key)] = value; }
        public void Refuse(ErrorCode code) { Response.ReturnCode = (short)code; }

        /// <summary>
        /// Takes the price from the kept UserData, or refuses with NotEnoughFunds and takes nothing.
        /// </summary>
        public bool Pay(int gold, int crystal)
        {
            if (Data.Gold < gold || Data.Crystal < crystal)
            {
                Refuse(ErrorCode.NotEnoughFunds);
                return false;
            }
            Data.Gold -= gold;
            Data.Crystal -= crystal;
            return true;
        }

        public void SetCurrency()
        {
            Set(LocalParameterCode.Gold, Data.Gold);
            Set(LocalParameterCode.Crystal, Data.Crystal);
        }

        public void SetEnergy()
        {
            Set(LocalParameterCode.Energy, Data.Energy);
            Set(LocalParameterCode.LastEnergyCalculationOn, Data.LastEnergyCalculationTime.Ticks);
            Set(LocalParameterCode.ServerTimeStamp, DateTime.UtcNow.Ticks);
        }

        /// <summary>
        /// The user's hero named by the request parameter, or null after refusing with HeroWrongHeroId.
        /// </summary>
        public Hero Hero(object key)
        {
            Hero hero;
            if (User.Heroes.TryGetValue(Int(key), out hero)) return hero;
            Refuse(ErrorCode.HeroWrongHeroId);
            return null;
        }
    }

    public sealed partial class GameServer : IPhotonServerStandIn
    {
        private readonly UserStore _users;
        private readonly Random _random = new Random();

        public GameServer(UserStore users)
        {
            _users = users;
        }

        private GameData Data { get { return _users.Data; } }

        /// <summary>
        /// The game constants, or null after refusing with MisconfiguredGameConstant when the host
        /// gave no game settings.
        /// </summary>
        private GameServerConstants Constants(Call c)
        {
            if (Data.Settings != null) return Data.Settings.GameServerConstants;
            c.Refuse(ErrorCode.MisconfiguredGameConstant);
            return null;
        }

        public void OnConnected(PeerConnection peer)
        {
        }

        public void OnDisconnected(PeerConnection peer)
        {
            var user = peer.State as ServerUser;
            if (user == null || user.GamePeer != peer) return;
            _arenaQueue.Remove(user);
            EndBattle(user, null);
            user.GamePeer = null;
        }

        public void OnOperationRequest(PeerConnection peer, OperationRequest request)
        {
            var c = new Call(peer, request);
            var code = (OperationCode)request.OperationCode;
            if (code == OperationCode.AuthenticationRequest)
                Authenticate(c);
            else if (c.User == null)
                c.Refuse(ErrorCode.NotAuthenticatedError);
            else if (code == OperationCode.SaveGameCommandIDRequest)
            {
                Resend(c);
                return;
            }
            else
                Dispatch(code, c);

            object key;
            if (request.Parameters.TryGetValue((byte)ParameterCode.TempOpRequestKey, out key))
            {
                c.Response.Parameters[(byte)ParameterCode.TempOpRequestKey] = key;
                if (c.User != null) c.User.ResponsesByKey[Convert.ToInt32(key)] = c.Response;
            }
            peer.SendOperationResponse(c.Response);
            foreach (var send in c.Later) send();
            _users.Save();
        }

        private void Dispatch(OperationCode code, Call c)
        {
            switch (code)
            {
                // Account
                case OperationCode.CollectReward: CollectReward(c); break;
                case OperationCode.SyncTutorialProgressRequest: c.Data.CurrentTutorialStep = (byte)c.Int(ParameterCode.TutorialStep); break;
                case OperationCode.ToogleNotificationRequest: c.Data.NotificationsEnabled = (bool)c.Get(ParameterCode.Visible); break;
                case OperationCode.UpdateUserGameOptions: UpdateGameOptions(c); break;
                case OperationCode.SyncOfflineChangesRequest: SyncOfflineChanges(c); break;
                case OperationCode.PvPBlockUserRequest: BlockUser(c); break;
                case OperationCode.GetProfileDataRequest: OwnProfile(c); break;
                case OperationCode.GetOpponentProfileDataRequest: OpponentProfile(c); break;
                case OperationCode.GetTopPlayersRequest: TopPlayers(c); break;
                case OperationCode.ClaimAchievementRewardRequest: ClaimAchievementReward(c); break;
                case OperationCode.ClaimPromoCode: ClaimPromoCode(c); break;
                case OperationCode.ConvertAccountToFacebookRequest: ConvertToFacebook(c); break;
                case OperationCode.ConvertFacebookToAccountRequest: ConvertToAccount(c); break;
                case OperationCode.DeleteUser: DeleteUser(c); break;
                // Heroes
                case OperationCode.UseSkillPointRequest: UseSkillPoint(c); break;
                case OperationCode.ResetHeroSkillsRequest: ResetHeroSkills(c); break;
                case OperationCode.AddHeroToPartyRequest: SetOnParty(c, true); break;
                case OperationCode.RemoveHeroFromPartyRequest: SetOnParty(c, false); break;
                case OperationCode.PurchaseHeroRequest: PurchaseHero(c); break;
                case OperationCode.UpgradeHeroRequest: UpgradeHero(c); break;
                // Items and currencies
                case OperationCode.MoveInventoryItemRequest: MoveInventoryItem(c); break;
                case OperationCode.ExpandInventoryRequest: ExpandInventory(c); break;
                case OperationCode.UpgradeItemRequest: UpgradeItem(c); break;
                case OperationCode.FetchWaitingItemRequest: FetchWaitingItem(c); break;
                case OperationCode.DiscardWaitingItemRequest: c.User.WaitingItemId = -1; break;
                case OperationCode.BuyItemFromArmoryRequest: BuyItem(c); break;
                case OperationCode.SellItemToArmoryRequest: SellItem(c); break;
                case OperationCode.RenewArmoryItemsRequest: RenewArmory(c); break;
                case OperationCode.PrepareUpgradeGem: PrepareUpgradeGem(c); break;
                case OperationCode.BoostPrepareUpgradeGemSpeed: BoostUpgradeGem(c); break;
                case OperationCode.CancelPrepareUpgradeGem: CancelUpgradeGem(c); break;
                case OperationCode.ClaimPreparedGem: ClaimPreparedGem(c); break;
                case OperationCode.ExchangeCrystalsForGoldRequest: ExchangeForGold(c); break;
                case OperationCode.ExchangeCrystalsForEnergyRequest: ExchangeForEnergy(c); break;
                case OperationCode.StartSpinRequest: Spin(c); break;
                case OperationCode.ClaimYangChestReward: ClaimYangChestReward(c); break;
                case OperationCode.SellYangsChestItem: SellYangsChestItem(c); break;
                case OperationCode.ResetYangChest: c.Data.YangChestSlot.LastClaimedChestIndex = -1; break;
                // Stages and battles against the computer
                case OperationCode.PvEBeginStageRequest: BeginStage(c); break;
                case OperationCode.PvEEndStageRequest: EndStage(c); break;
                case OperationCode.StartEternalFightRequest: StartEternalFight(c); break;
                case OperationCode.ClaimMapReward: ClaimMapReward(c); break;
                case OperationCode.OpenSpecialRewardBox: OpenSpecialRewardBox(c); break;
                case OperationCode.RepickSpecialRewards: RepickSpecialRewards(c); break;
                case OperationCode.FinishEternalFightRequest: FinishEternalFight(c); break;
                case OperationCode.PvPAiStartBattleRequest: StartAiBattle(c, Opponent(c.User)); break;
                case OperationCode.StartOfflineDuelBattleRequest: StartAiBattle(c, _users.Find(c.Text(ParameterCode.LoginId))); break;
                case OperationCode.PvPAiFinishBattleRequest:
                case OperationCode.FinishOfflineDuelBattleRequest: FinishAiBattle(c); break;
                // Mail, activities, friends and guilds
                case OperationCode.GetUserInfoByUserName: UserInfo(c); break;
                case OperationCode.ComposeMail: ComposeMail(c); break;
                case OperationCode.GetMailRequest: GetMail(c); break;
                case OperationCode.DeleteMailsRequest: DeleteMails(c); break;
                case OperationCode.ReportMessage: ReportMessage(c); break;
                case OperationCode.GetActivitiesRequest: c.Set(LocalParameterCode.ActivityFeed, LegendaryLibrary.Models.General.Activity.ActivityFeedItem.SerializeList(c.User.Activities)); break;
                case OperationCode.DeleteActivitiesRequest: DeleteActivities(c); break;
                case OperationCode.MarkActivitiesAsReadRequest: MarkActivitiesAsRead(c); break;
                case OperationCode.GetFbFriendsProgressRequest: FriendsProgress(c); break;
                case OperationCode.CreateGuild: CreateGuild(c); break;
                case OperationCode.GetGuildProfile: GetGuildProfile(c); break;
                case OperationCode.GetGuildList: GetGuildList(c); break;
                case OperationCode.JoinGuild: JoinGuild(c); break;
                case OperationCode.AutoJoinToGuild: AutoJoinToGuild(c); break;
                case OperationCode.LeaveGuild: LeaveGuild(c); break;
                case OperationCode.ChangePlayerGuildRank: ChangePlayerGuildRank(c); break;
                case OperationCode.KickFromGuild: KickFromGuild(c); break;
                case OperationCode.ChangeGuildFeatures: ChangeGuildFeatures(c); break;
                case OperationCode.InviteToGuild: InviteToGuild(c); break;
                case OperationCode.RejectGuildInvitation: RejectGuildInvitation(c); break;
                case OperationCode.RespondGuildInvitationRequest: RespondGuildInvitationRequest(c); break;
                case OperationCode.RejectGuildInvitationRequest: RejectGuildInvitationRequest(c); break;
                case OperationCode.SendGuildGift: SendGuildGift(c); break;
                case OperationCode.GetGuildGifts: GetGuildGifts(c); break;
                case OperationCode.ClaimGuildGift: ClaimGuildGift(c); break;
                // Arena against another player
                case OperationCode.JoinArenaQueue: JoinArenaQueue(c); break;
                case OperationCode.LeaveArenaQueue: _arenaQueue.Remove(c.User); break;
                case OperationCode.PvPJoinBattleRequest: JoinBattle(c); break;
                case OperationCode.PvPBeginHeroMovementRequest: RelayMovement(c); break;
                case OperationCode.PvPSurrenderBattleRequest:
                case OperationCode.PvPLeaveBattleRequest: EndBattle(c.User, c); break;
                case OperationCode.PvPFinalizeBattleRequest: FinalizeBattle(c); break;
                case OperationCode.PvEStartBattleRequest: StartBattle(c); break;
                case OperationCode.GetNextPVPLeaderBoardReset: c.Set(ParameterCode.Data, NextLeaderBoardReset(DateTime.UtcNow).Ticks); break;
                case OperationCode.ClaimNextPvPLeagueItem: ClaimLeagueReward(c); break;
                // Only an OK: the client reads nothing more, or only reports something the server keeps no record of
                case OperationCode.PingCloudRequest:
                case OperationCode.Ping:
                case OperationCode.SendFacebookFriendsDataRequest:
                case OperationCode.UpdateStatRequest:
                case OperationCode.PvPReconnectBattleRequest:
                case OperationCode.BattlePauseRequest:
                case OperationCode.PvPBeginHeroAttackRequest:
                case OperationCode.PvPUseHeroSkillRequest:
                    break;
                // Nothing paid or promised from outside is granted here
                case OperationCode.VerifyIosPaymentRequest:
                case OperationCode.VerifyCanvasPaymentRequest:
                case OperationCode.VerifyAndroidPaymentRequest:
                    c.Refuse(ErrorCode.InvalidReceipt);
                    break;
                case OperationCode.ClaimVideoAdRewardRequest:
                    c.Refuse(ErrorCode.AdVideoRewardsDisabled);
                    break;
                case OperationCode.ClaimPrivateGiftRequest:
                case OperationCode.ClaimEnergyReceivedOnFacebookRequest:
                    c.Refuse(ErrorCode.GiftServerError);
                    break;
                default: // or the debug menu's, which changes the user itself and tells the server (GameServer.Debug.cs)
                    if (!DebugOperation(code, c)) c.Refuse(ErrorCode.OperationInvalid);
                    break;
            }
        }

        private static void SendEvent(PeerConnection peer, EventCode code, Dictionary<byte, object> parameters)
        {
            if (peer != null && peer.Connected)
                peer.SendEvent(new EventData { Code = (byte)code, Parameters = parameters });
        }

        /// <summary>
        /// Checks the secret the master handed out at log-in, then sends the user's documents (the daily spin given again
        /// when its day is over) in AuthenticationSuccessful (or AuthenticationError). A session of the same user on another
        /// connection is told SimultaneousLogin.
        /// </summary>
        private void Authenticate(Call c)
        {
            var user = _users.Find(c.Text(ParameterCode.LoginId));
            if (user == null || user.Secret == null || user.Secret != c.Text(ParameterCode.ProfileSecret))
            {
                c.Refuse(ErrorCode.InvalidAuthentication);
                SendEvent(c.Peer, EventCode.AuthenticationError, new Dictionary<byte, object>());
                return;
            }
            if (user.GamePeer != null && user.GamePeer != c.Peer)
                SendEvent(user.GamePeer, EventCode.SimultaneousLogin, new Dictionary<byte, object>());
            user.GamePeer = c.Peer;
            c.Peer.State = c.User = user;
            RenewDailySpin(user.Data);
            SendEvent(c.Peer, EventCode.AuthenticationSuccessful, new Dictionary<byte, object>
            {
                { (byte)ParameterCode.UserData, user.Data.Serialize() },
                { (byte)ParameterCode.MapProgress, MapProgressOf(user).Serialize() },
                { (byte)ParameterCode.ServerTime, DateTime.UtcNow.Ticks },
                { (byte)ParameterCode.Heroes, Hero.SerializeDictionary(user.Heroes) }
            });
        }

        /// <summary>
        /// ConnectionHelper asks again for a response by its request key: the kept response comes
        /// back as Sync, carrying its own operation and return codes; an unknown key is answered
        /// DuplicateOperationRequest, on which the client sends the request again.
        /// </summary>
        private static void Resend(Call c)
        {
            OperationResponse kept;
            if (!c.User.ResponsesByKey.TryGetValue(c.Int(ParameterCode.OperationCode), out kept))
            {
                c.Response.ReturnCode = (short)ErrorCode.DuplicateOperationRequest;
                c.Peer.SendOperationResponse(c.Response);
                return;
            }
            var sync = new OperationResponse { OperationCode = (byte)OperationCode.Sync, Parameters = new Dictionary<byte, object>(kept.Parameters) };
            sync.Parameters[(byte)ParameterCode.OperationCode] = kept.OperationCode;
            sync.Parameters[(byte)ParameterCode.ReturnCode] = kept.ReturnCode;
            c.Peer.SendOperationResponse(sync);
        }
    }
}
