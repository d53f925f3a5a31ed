// Stand-in for the game's game server: the debug menu's operations, applied to the user as the client applies them.
using System;
using System.Collections.Generic;
using System.Linq;
using LegendaryLibrary;
using LegendaryLibrary.Models.Documents.User;
using LegendaryLibrary.Models.General;
using LegendaryLibrary.Models.General.Activity;
using LegendaryLibrary.Models.General.MapData;
using LegendaryLibrary.Photon.Events;
using LegendaryLibrary.Photon.Operations;

namespace LegendaryServer
{
    public sealed partial class GameServer
    {
        // The accounts that the debug menu's save button keeps, by the name it was given.
        private readonly Dictionary<string, (byte[] Data, byte[] Heroes)> _savedGames = new Dictionary<string, (byte[], byte[])>();

        /// <summary>The debug menu's operations: true when the code is one of them.</summary>
        private bool DebugOperation(OperationCode code, Call c)
        {
            var data = c.Data;
            switch (code)
            {
                case OperationCode.DebugAddResourcesRequest:
                    data.Gold += c.Int(ParameterCode.Gold);
                    data.Crystal += c.Int(ParameterCode.Credits);
                    break;
                case OperationCode.DebugResetResourcesRequest:
                    data.Gold = data.Crystal = 0;
                    break;
                case OperationCode.DebugRefillEnergyRequest:
                    data.Energy += c.Int(ParameterCode.RefillAmount);
                    break;
                case OperationCode.DebugPartyLevelUpRequest:
                    foreach (var hero in c.User.Heroes.Values.Where(hero => hero.IsOnParty))
                    {
                        hero.Level = Math.Min(25, hero.Level + c.Int(ParameterCode.Levels));
                        data.MaxAchievedCharacterLevel = Math.Max(data.MaxAchievedCharacterLevel, hero.Level);
                    }
                    break;
                case OperationCode.DebugSendMailRequest:
                    c.Request.Parameters[(byte)ParameterCode.UserMailContent] = c.Get(ParameterCode.Mail);
                    ComposeMail(c);
                    break;
                case OperationCode.DebugReclaimDailyRewardRequest:
                    data.LastLoggedOn = data.LastLoggedOn.AddDays(-1);
                    break;
                case OperationCode.DebugRevealMapsRequest:
                    data.MaxAchievedMapId = 25;
                    data.MaxAchievedMapMode = MapModes.Hard;
                    break;
                case OperationCode.DebugMapProgressReset:
                    data.MaxAchievedMapId = 0;
                    data.MaxAchievedMapMode = MapModes.Normal;
                    break;
                case OperationCode.DebugAddActivity:
                    AddActivity(c, c.User, new DuelActivity { UserID = c.User.Id, UserName = data.Name, PlatformUserID = data.PlatformUserID, Rank = data.PvpData.Rank, League = data.PvpData.League, DuelActivityResultType = DuelActivityResultTypes.Victory });
                    break;
                case OperationCode.DebugClearPvpLogs: // the duels of the user's feed
                    c.User.Activities.RemoveAll(activity => activity is DuelActivity);
                    break;
                case OperationCode.DebugPushTest: // no push service: nothing to send to the device
                    break;
                case OperationCode.RequestEvent: // the test notification, sent back to the user as the server sends one
                    c.Later.Add(() => SendEvent(c.Peer, EventCode.PUSH_CODE_ID, new Dictionary<byte, object> { { (byte)LocalParameterCode.NotificationMessage, c.Get(ParameterCode.InGameNotification) } }));
                    break;
                case OperationCode.RatingPVP: // the rank window's rank (38), league (39) and team score (40), answered under the same keys
                    data.PvpData.Rank = Convert.ToByte(c.Get(38));
                    data.PvpData.League = (Leagues)Convert.ToByte(c.Get(39));
                    data.TeamScore = Convert.ToSingle(c.Get(40));
                    c.Set(38, data.PvpData.Rank);
                    c.Set(39, (byte)data.PvpData.League);
                    c.Set(40, data.TeamScore);
                    break;
                case OperationCode.SaveGame:
                    _savedGames[c.Text(ParameterCode.UserId)] = (data.Serialize(), Hero.SerializeDictionary(c.User.Heroes));
                    break;
                case OperationCode.LoadGame:
                    (byte[] Data, byte[] Heroes) saved;
                    if (!_savedGames.TryGetValue(c.Text(ParameterCode.UserId), out saved))
                    {
                        c.Refuse(ErrorCode.InvalidUserID);
                        break;
                    }
                    var loaded = new UserData(new ByteStream(saved.Data)) { UserId = c.User.Id, Name = data.Name, PlatformType = data.PlatformType, PlatformUserID = data.PlatformUserID };
                    c.User.Data = loaded;
                    c.User.Heroes = Hero.DeserializeDictionary(new ByteStream(saved.Heroes));
                    break;
                default:
                    return false;
            }
            return true;
        }
    }
}
