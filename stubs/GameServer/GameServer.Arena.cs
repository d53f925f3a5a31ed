// Stand-in for the game's game server: the arena queue that matches two waiting players, and the events of their battle.
using System;
using System.Collections.Generic;
using System.Linq;
using LegendaryLibrary;
using LegendaryLibrary.Models.Documents.User;
using LegendaryLibrary.Models.General.GameData;
using LegendaryLibrary.Photon.Events;
using LegendaryLibrary.Photon.Operations;

namespace LegendaryServer
{
    public sealed partial class GameServer
    {
        private sealed class Battle
        {
            public string Id;
            public ServerUser[] Users;
            public readonly HashSet<ServerUser> Joined = new HashSet<ServerUser>();
            public ServerUser Loser;
        }

        private readonly List<ServerUser> _arenaQueue = new List<ServerUser>();
        private readonly Dictionary<string, Battle> _battles = new Dictionary<string, Battle>();

        private static void SendToBoth(Call c, Battle battle, EventCode code, Dictionary<byte, object> parameters)
        {
            foreach (var user in battle.Users)
            {
                var peer = user.GamePeer;
                c.Later.Add(() => SendEvent(peer, code, parameters));
            }
        }

        /// <summary>
        /// The first player waits; the next one is matched with the first and both get
        /// PvPMatchFound with the battle's id. A player still waiting who asks again (the client
        /// asks again after 20 seconds) is matched with the computer (PvPAiMatchFound) when another
        /// kept user has a party.
        /// </summary>
        private void JoinArenaQueue(Call c)
        {
            var constants = Constants(c);
            if (constants == null) return;
            if (c.Data.Energy < constants.HeroEnergyDeductionAmount)
            {
                c.Refuse(ErrorCode.NotEnoughEnergy);
                return;
            }
            var now = DateTime.UtcNow.Ticks;
            c.Set(ParameterCode.LastEnergyCalculationTime, c.Data.LastEnergyCalculationTime.Ticks);
            c.Set(ParameterCode.JoinArenaQueueTime, c.Data.LastEnergyCalculationTime.Ticks);
            c.Set(ParameterCode.ServerTimeStamp, now);
            var waiting = _arenaQueue.FirstOrDefault(u => u != c.User && u.GamePeer != null);
            if (waiting != null)
            {
                _arenaQueue.Remove(waiting);
                var battle = new Battle { Id = Guid.NewGuid().ToString("N"), Users = new[] { waiting, c.User } };
                _battles.Add(battle.Id, battle);
                foreach (var user in battle.Users)
                {
                    user.BattleId = battle.Id;
                    var peer = user.GamePeer;
                    var other = battle.Users.First(u => u != user);
                    c.Later.Add(() => SendEvent(peer, EventCode.PvPMatchFound, new Dictionary<byte, object>
                    {
                        { (byte)LocalParameterCode.UserId, other.Id },
                        { (byte)LocalParameterCode.GameId, battle.Id }
                    }));
                }
            }
            else if (_arenaQueue.Contains(c.User) && Opponent(c.User) != null)
            {
                _arenaQueue.Remove(c.User);
                var peer = c.Peer;
                c.Later.Add(() => SendEvent(peer, EventCode.PvPAiMatchFound, new Dictionary<byte, object>()));
            }
            else if (!_arenaQueue.Contains(c.User))
                _arenaQueue.Add(c.User);
        }

        private Battle BattleOf(ServerUser user)
        {
            Battle battle;
            return user.BattleId != null && _battles.TryGetValue(user.BattleId, out battle) ? battle : null;
        }

        /// <summary>
        /// Takes the energy of a battle; when both players have joined, both get PvPGameReady with
        /// the two parties and PvP data, then the countdown and the start.
        /// </summary>
        private void JoinBattle(Call c)
        {
            Battle battle;
            if (!_battles.TryGetValue(c.Text(ParameterCode.GameId) ?? "", out battle) || !battle.Users.Contains(c.User))
            {
                c.Refuse(ErrorCode.BattleNoInstanceFound);
                return;
            }
            if (!SpendEnergy(c)) return;
            battle.Joined.Add(c.User);
            if (battle.Joined.Count < 2) return;
            var users = battle.Users;
            var characters = new ByteStream();
            var pvpData = new ByteStream();
            characters.AddInt32(users.Length);
            pvpData.AddInt32(users.Length);
            foreach (var user in users)
            {
                characters.AddString(user.Id);
                characters.AddBytes(Hero.SerializeDictionary(Party(user)));
                pvpData.AddString(user.Id);
                pvpData.AddBytes(user.Data.PvpData.Serialize());
            }
            SendToBoth(c, battle, EventCode.PvPGameReady, new Dictionary<byte, object>
            {
                { (byte)LocalParameterCode.GainingAchievementPoint, 0 },
                { (byte)LocalParameterCode.AchievementPoints, users.Select(u => u.Data.AchievementPoints).ToArray() },
                { (byte)LocalParameterCode.UserPlatformId, users.Select(u => u.Data.PlatformUserID).ToArray() },
                { (byte)LocalParameterCode.UserId, users.Select(u => u.Id).ToArray() },
                { (byte)LocalParameterCode.UserName, users.Select(u => u.Data.Name).ToArray() },
                { (byte)LocalParameterCode.Characters, characters.ToArray() },
                { (byte)LocalParameterCode.UserData, pvpData.ToArray() }
            });
            SendToBoth(c, battle, EventCode.PvPCountdownBegun, new Dictionary<byte, object>());
            SendToBoth(c, battle, EventCode.PvPBattleBegun, new Dictionary<byte, object>());
        }

        /// <summary>
        /// A hero's move goes to both players. Attacks and skills are not resolved here: the
        /// server does not play the battle, which ends when a player surrenders or leaves.
        /// </summary>
        private void RelayMovement(Call c)
        {
            var battle = BattleOf(c.User);
            if (battle == null)
            {
                c.Refuse(ErrorCode.BattleNoInstanceFound);
                return;
            }
            SendToBoth(c, battle, EventCode.PvPBeginMovementResponse, new Dictionary<byte, object>
            {
                { (byte)LocalParameterCode.UserId, c.User.Id },
                { (byte)LocalParameterCode.CharacterId, c.Int(ParameterCode.DataTypeCharacterType) },
                { (byte)LocalParameterCode.TargetPositionX, Convert.ToSingle(c.Get(ParameterCode.XCoordinate)) },
                { (byte)LocalParameterCode.TargetPositionY, Convert.ToSingle(c.Get(ParameterCode.YCoordinate)) }
            });
        }

        /// <summary>
        /// The player who surrenders, leaves or drops loses; both are counted and told PvPBattleFinished.
        /// </summary>
        private void EndBattle(ServerUser user, Call c)
        {
            var battle = BattleOf(user);
            if (battle == null || battle.Loser != null) return;
            battle.Loser = user;
            foreach (var each in battle.Users)
            {
                CountBattle(each.Data, each != user);
                var peer = each.GamePeer;
                Action send = () => SendEvent(peer, EventCode.PvPBattleFinished, new Dictionary<byte, object>());
                if (c != null) c.Later.Add(send);
                else send();
            }
        }

        private void FinalizeBattle(Call c)
        {
            var battle = BattleOf(c.User);
            if (battle == null || battle.Loser == null)
            {
                c.Refuse(battle == null ? ErrorCode.BattleNoInstanceFound : ErrorCode.BattleNotFinishedYet);
                return;
            }
            c.User.BattleId = null;
            if (battle.Users.All(u => u.BattleId != battle.Id)) _battles.Remove(battle.Id);
            c.Set(LocalParameterCode.UserData, c.Data.PvpData.Serialize());
            c.Set(LocalParameterCode.IsWinner, battle.Loser != c.User);
            c.Set(LocalParameterCode.AchievementPoint, 0);
            c.Set(LocalParameterCode.SpecialRewardBox, RewardBox(c.User, PlayModes.PvP));
        }
    }
}
