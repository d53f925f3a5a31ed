// Stand-in for the game's master server: registration, log-in and the game server's address, answered the way PhotonMasterClient and OnlineMode read them.
using System;
using System.Collections.Generic;
using ExitGames.Client.Photon;
using LegendaryLibrary.Models.General;
using LegendaryLibrary.Photon.Operations;

namespace LegendaryServer
{
    public sealed class MasterServer : IPhotonServerStandIn
    {
        private readonly UserStore _users;
        private readonly string _gameServerAddress;

        public MasterServer(UserStore users, string gameServerAddress)
        {
            _users = users;
            _gameServerAddress = gameServerAddress;
        }

        public void OnConnected(PeerConnection peer)
        {
        }

        public void OnDisconnected(PeerConnection peer)
        {
        }

        public void OnOperationRequest(PeerConnection peer, OperationRequest request)
        {
            var response = new OperationResponse { OperationCode = request.OperationCode, Parameters = new Dictionary<byte, object>() };
            var parameters = request.Parameters ?? new Dictionary<byte, object>();
            switch ((OperationCode)request.OperationCode)
            {
                case OperationCode.AuthenticateWithUsernameAndPassword:
                    LogIn(response, parameters.ContainsKey((byte)ProtocolFields.CommunityFieldCodes.SessionToken)
                        ? LogInWithAccessToken(parameters) : LogInWithPassword(parameters));
                    break;
                case OperationCode.AuthenticateWithFacebook:
                    LogIn(response, _users.FindBySocialToken(Text(parameters, ProtocolFields.CommunityFieldCodes.SocialAccessToken)));
                    break;
                case OperationCode.AuthenticateAsGuest:
                    var deviceId = Text(parameters, ProtocolFields.CommunityFieldCodes.idva);
                    LogIn(response, _users.FindGuest(deviceId) ?? CreateGuest(deviceId));
                    break;
                case OperationCode.RegisterUser:
                case OperationCode.RegisterSocialUser:
                    Register(response, parameters);
                    break;
                case OperationCode.RegisterGuest:
                    LogIn(response, CreateGuest(Text(parameters, ProtocolFields.CommunityFieldCodes.idva)));
                    break;
                case OperationCode.FindGameServer:
                    response.Parameters[(byte)ProtocolFields.CommunityFieldCodes.GameServerAddress] = _gameServerAddress;
                    break;
                case OperationCode.ConvertStandAloneToGuest:
                    var user = _users.Find(Text(parameters, ProtocolFields.CommunityFieldCodes.UserId));
                    if (user == null)
                    {
                        response.ReturnCode = (short)ErrorCode.InvalidUserID;
                        break;
                    }
                    user.Data.PlatformType = PlatformTypes.Guest;
                    user.DeviceId = Text(parameters, ProtocolFields.CommunityFieldCodes.idva);
                    break;
                case OperationCode.CheckFacebookUserExist:
                    if (_users.FindBySocialToken(Text(parameters, ParameterCode.AccessToken)) != null)
                        response.ReturnCode = (short)ErrorCode.FacebookUserAlreadyRegistered;
                    break;
                case OperationCode.SendFeedbackToServer:
                    break;
                default:
                    response.ReturnCode = (short)ErrorCode.OperationInvalid;
                    break;
            }
            peer.SendOperationResponse(response);
            _users.Save();
        }

        private static string Text(Dictionary<byte, object> parameters, object key)
        {
            object value;
            return parameters.TryGetValue(Convert.ToByte(key), out value) ? value as string : null;
        }

        private ServerUser LogInWithPassword(Dictionary<byte, object> parameters)
        {
            var user = _users.FindByName(Text(parameters, ProtocolFields.CommunityFieldCodes.Username));
            return user != null && user.Password != null && user.Password == Text(parameters, ProtocolFields.CommunityFieldCodes.Password) ? user : null;
        }

        private ServerUser LogInWithAccessToken(Dictionary<byte, object> parameters)
        {
            var user = _users.Find(Text(parameters, ProtocolFields.CommunityFieldCodes.UserId));
            return user != null && user.AccessToken == Text(parameters, ProtocolFields.CommunityFieldCodes.SessionToken) ? user : null;
        }

        private ServerUser CreateGuest(string deviceId)
        {
            var user = _users.CreateAccount(null, PlatformTypes.Guest);
            user.DeviceId = deviceId;
            return user;
        }

        private void Register(OperationResponse response, Dictionary<byte, object> parameters)
        {
            var name = Text(parameters, ProtocolFields.CommunityFieldCodes.Username);
            var socialToken = Text(parameters, ProtocolFields.CommunityFieldCodes.SocialAccessToken);
            if (string.IsNullOrEmpty(name))
                response.ReturnCode = (short)ErrorCode.InvalidUserName;
            else if (_users.FindByName(name) != null)
                response.ReturnCode = (short)ErrorCode.UserNameAlreadyRegistered;
            else if (socialToken != null && _users.FindBySocialToken(socialToken) != null)
                response.ReturnCode = (short)ErrorCode.AlreadyRegisteredWithFacebook;
            else
            {
                var user = _users.CreateAccount(name, socialToken == null ? PlatformTypes.StandAlone : PlatformTypes.Facebook);
                user.Password = Text(parameters, ProtocolFields.CommunityFieldCodes.Password);
                user.Email = Text(parameters, ProtocolFields.CommunityFieldCodes.Email);
                user.DeviceId = Text(parameters, ProtocolFields.CommunityFieldCodes.idva);
                user.SocialAccessToken = socialToken;
                LogIn(response, user);
            }
        }

        /// <summary>
        /// Answers a log-in or registration: Result 0 with the ids the client keeps for the game
        /// server, or InvalidAuthentication when no user matches. Every log-in gets a new secret,
        /// which the game server's AuthenticationRequest must bring back.
        /// </summary>
        private static void LogIn(OperationResponse response, ServerUser user)
        {
            if (user == null)
            {
                response.ReturnCode = (short)ErrorCode.InvalidAuthentication;
                return;
            }
            user.Secret = Guid.NewGuid().ToString("N");
            response.Parameters[(byte)LocalParameterCode.Result] = 0;
            response.Parameters[(byte)LocalParameterCode.LoginId] = user.Id;
            response.Parameters[(byte)LocalParameterCode.GameServerSecretKey] = user.Secret;
            response.Parameters[(byte)LocalParameterCode.GameServerAccessToken] = user.AccessToken;
        }
    }
}
