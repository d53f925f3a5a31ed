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
            public readonly HashSet<ServerUser> Started = new HashSet<ServerUser>();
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
        /// kept user has a party. Too little energy for a battle is refused INSUFFICIENT_ENERGY,
        /// as the client asks the queue's answer.
        /// </summary>
        private void JoinArenaQueue(Call c)
        {
            var constants = Constants(c);
            if (constants == null) return;
            if (c.Data.Energy < constants.HeroEnergyDeductionAmount)
            {
                c.Refuse(ErrorCode.INSUFFICIENT_ENERGY);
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
        /// the two parties and PvP data (the countdown waits for both players' start, StartBattle).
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
        }

        /// <summary>
        /// A player's start, sent once its versus screen has played: when both players of a battle
        /// have sent it, both get the countdown and the start. Outside a battle it is only an OK.
        /// </summary>
        private void StartBattle(Call c)
        {
            var battle = BattleOf(c.User);
            if (battle == null || battle.Loser != null || battle.Joined.Count < 2 || !battle.Started.Add(c.User) || battle.Started.Count < 2) return;
            SendToBoth(c, battle, EventCode.PvPCountdownBegun, new Dictionary<byte, object>());
            SendToBoth(c, battle, EventCode.PvPBattleBegun, new Dictionary<byte, object>());
        }

        /// <summary>
        /// The leagues' table resets once every period the host gives (a week unless it gives
        /// another), counted from the calendar's first day, a Monday: the next reset after now.
        /// </summary>
        private DateTime NextLeaderBoardReset(DateTime now)
        {
            var period = Data.PvPLeaderBoardResetPeriod.Ticks;
            return new DateTime((now.Ticks / period + 1) * period, DateTimeKind.Utc);
        }

        /// <summary>
        /// A league's reward (the item the user's PvP data names for it) is given once: for a
        /// league the user has passed, or for the user's own league after 25 wins in bronze, 20 in
        /// the others, as the arena window offers it; else IsNotReadyYet. The item goes to the
        /// first empty slot of its hero's inventory (where the client puts it before wearing it).
        /// </summary>
        private void ClaimLeagueReward(Call c)
        {
            var league = (Leagues)(byte)c.Get(ParameterCode.ActionType);
            var pvp = c.Data.PvpData;
            LegendaryLibrary.Models.General.MapData.MapProgress.InGameRewardStatus reward;
            if (pvp.PvPLeagueRewards == null || !pvp.PvPLeagueRewards.TryGetValue(league, out reward) || reward.IsClaimed
                || league > pvp.League || league == pvp.League && pvp.WinCount < (league == Leagues.Bronze ? 25 : 20))
            {
                c.Refuse(ErrorCode.IsNotReadyYet);
                return;
            }
            var item = ItemOf(c, reward.RewardContent.ItemId);
            Hero hero = null;
            if (item != null && !c.User.Heroes.TryGetValue((int)item.CharacterType, out hero)) c.Refuse(ErrorCode.HeroWrongHeroId);
            if (hero == null) return;
            var freeSlots = EmptySlots(c.Data, hero);
            if (freeSlots.Count == 0)
            {
                c.Refuse(ErrorCode.InventoryTotalItemCountLimitReached);
                return;
            }
            hero.Inventory.Add(freeSlots.Dequeue(), new UserItem { ItemId = item.ItemId, Level = 0 });
            reward.IsClaimed = true;
            c.Set(ParameterCode.MessageType, (byte)reward.RewardContent.RewardType);
            c.Set(ParameterCode.ItemId, item.ItemId);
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
