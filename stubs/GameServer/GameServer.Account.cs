// Stand-in for the game's game server: account, profile, ranking, achievement and promo code operations.
using System;
using System.Collections.Generic;
using System.Linq;
using LegendaryLibrary;
using LegendaryLibrary.Models.Documents.Guild;
using LegendaryLibrary.Models.Documents.User;
using LegendaryLibrary.Models.General;
using LegendaryLibrary.Models.General.AchievementsData;
using LegendaryLibrary.Models.General.OfflineChanges;
using LegendaryLibrary.Models.General.Notifications;
using LegendaryLibrary.Models.General.ProfileData;
using LegendaryLibrary.Models.General.RewardData;
using LegendaryLibrary.Models.General.SocialData;
using LegendaryLibrary.Photon.Events;
using LegendaryLibrary.Photon.Operations;

namespace LegendaryServer
{
    public sealed partial class GameServer
    {
        /// <summary>
        /// Once a calendar day (or in the first session), as the client's daily reward button
        /// checks: the streak goes on when the last claim was yesterday or today by the window's
        /// rule and starts again otherwise, and the streak day's reward is given.
        /// </summary>
        private void CollectReward(Call c)
        {
            var data = c.Data;
            var now = DateTime.UtcNow;
            if (now.Date == data.LastLoggedOn.Date && data.LastLoggedOn != data.RegisteredOn)
            {
                c.Refuse(ErrorCode.UserDailyRewardNotAvailable);
                return;
            }
            data.ConsecutiveLogins = now.Subtract(data.LastLoggedOn.Date).TotalDays < 2 ? data.ConsecutiveLogins + 1 : 1;
            data.LastLoggedOn = now;
            if (Data.DailyRewards.Length > 0)
            {
                var reward = Data.DailyRewards[Math.Min(data.ConsecutiveLogins, Data.DailyRewards.Length) - 1];
                data.Gold += reward.Gold;
                data.Crystal += reward.Crystal;
            }
            c.SetCurrency();
            c.Set(LocalParameterCode.ConsecutiveLogins, data.ConsecutiveLogins);
        }

        private static void UpdateGameOptions(Call c)
        {
            var bs = new ByteStream((byte[])c.Get(ParameterCode.GameOptions));
            var count = bs.GetInt32();
            for (var i = 0; i < count; i++)
                c.Data.GameOptions[(UserGameOptions)bs.GetByte()] = bs.GetBoolean();
        }

        /// <summary>
        /// Achievement progress and new stage records made while offline are kept as reported; a
        /// stage's new record is a stage won, which moves the furthest stage on as a won stage does.
        /// </summary>
        private void SyncOfflineChanges(Call c)
        {
            foreach (var change in OfflineChange.DeserializeList(new ByteStream((byte[])c.Get(ParameterCode.OfflineChanges))))
            {
                var achievement = change as OfflineAchievementUnlockedChange;
                if (achievement != null)
                    c.Data.AchievementProgress[achievement.AchievementId] = achievement.AchievementProgress;
                var record = change as OfflineMapNewRecordChange;
                if (record != null && Constants(c) != null)
                {
                    KeepScore(c.Data, record.MapId, record.MapMode, record.Score);
                    MoveProgress(c.Data, record.MapId, record.MapMode);
                }
            }
        }

        private static void BlockUser(Call c)
        {
            var userId = c.Text(ParameterCode.LoginId);
            var block = (bool)c.Get(ParameterCode.DataTypeToBlock);
            c.Data.BlockList.Remove(userId);
            if (block) c.Data.BlockList.Add(userId);
            c.Set(LocalParameterCode.BlockState, block);
            c.Set(LocalParameterCode.UserId, userId);
        }

        private static ProfileData Profile(ServerUser user)
        {
            var data = user.Data;
            var summary = user.Summary();
            return new ProfileData
            {
                UserID = data.UserId,
                Name = data.Name,
                MostUsedSkill = (int)LegendaryLibrary.Models.General.SkillData.Skill.SkillTypes.None, // no skill use is counted here
                LastPlayedMapId = data.LastPlayedMapId,
                MaxAchievedMapId = data.MaxAchievedMapId,
                LastPlayedMapMode = data.LastPlayedMapMode,
                MaxAchievedMapMode = data.MaxAchievedMapMode,
                PvpData = data.PvpData,
                StageScores = data.StageScores,
                PartyHeroLevelAverage = data.PartyHeroLevelAverage,
                EternalFightScores = data.EternalFightScores,
                EternalFightDurations = data.EternalFightDurations,
                MaxAchievedEternalFightWaves = data.MaxAchievedEternalFightWaves,
                AchievementPoints = data.AchievementPoints,
                PlatformUserID = data.PlatformUserID,
                HighestLevelHero = summary.HighestLevelHero,
                TeamScore = data.TeamScore,
                UserGuildInfo = data.GuildInfo,
                HeroSummaries = user.Heroes.ToDictionary(h => h.Key, h => new HeroSummary(new ByteStream(h.Value.Serialize()))) // a hero's document begins with its summary
            };
        }

        /// <summary>The user's own profile, where no most used skill reads as SkillTypes.None (the others' profile reads 0).</summary>
        private static void OwnProfile(Call c)
        {
            var profile = Profile(c.User);
            profile.MostUsedSkill = (int)LegendaryLibrary.Models.General.SkillData.Skill.SkillTypes.None;
            c.Set(LocalParameterCode.ProfileData, profile.Serialize());
        }

        private void OpponentProfile(Call c)
        {
            var other = _users.Find(c.Text(ParameterCode.LoginId));
            if (other == null) c.Refuse(ErrorCode.InvalidUserID);
            else c.Set(LocalParameterCode.ProfileData, Profile(other).Serialize());
        }

        private static byte[] SummaryList(IEnumerable<ServerUser> users)
        {
            var list = users.ToList();
            var bs = new ByteStream();
            bs.AddInt32(list.Count);
            foreach (var user in list) bs.AddBytes(user.Summary().Serialize());
            return bs.ToArray();
        }

        /// <summary>
        /// Everyone kept, ordered for PvP by league then rank (rank 1 the best of a league, as the
        /// arena window counts down to it), and for PvE by the furthest stage reached; the player's
        /// own place is its position in each list.
        /// </summary>
        private void TopPlayers(Call c)
        {
            var pvp = _users.ById.Values.OrderByDescending(u => u.Data.PvpData.League).ThenBy(u => u.Data.PvpData.Rank).ToList();
            var pve = _users.ById.Values.OrderByDescending(u => u.Data.MaxAchievedMapMode).ThenByDescending(u => u.Data.MaxAchievedMapId).ToList();
            var none = SummaryList(new ServerUser[0]);
            c.Set(LocalParameterCode.CurrentPlayerPVPRank, pvp.IndexOf(c.User) + 1);
            c.Set(LocalParameterCode.CurrentPlayerPVERank, pve.IndexOf(c.User) + 1);
            c.Set(LocalParameterCode.PVP_TopPlayers, SummaryList(pvp));
            c.Set(LocalParameterCode.PVP_TopPlayersBefore, none);
            c.Set(LocalParameterCode.PVP_TopPlayersAfter, none);
            c.Set(LocalParameterCode.PVE_TopPlayers, SummaryList(pve));
            c.Set(LocalParameterCode.PVE_TopPlayersBefore, none);
            c.Set(LocalParameterCode.PVE_TopPlayersAfter, none);
            c.Set(LocalParameterCode.ProfilSummary, c.User.Summary().Serialize());
        }

        /// <summary>
        /// Pays a completed (-1) achievement's reward, as its data names it, and marks it taken
        /// (-2, as the client does); one not completed, or taken before, is refused.
        /// </summary>
        private void ClaimAchievementReward(Call c)
        {
            var achievementId = c.Text(ParameterCode.AchievementId);
            BaseAchievement achievement;
            int progress;
            if (Data.Achievements == null || !Data.Achievements.TryGetValue(achievementId, out achievement))
            {
                c.Refuse(ErrorCode.InvalidAchievementID);
                return;
            }
            c.Data.AchievementProgress.TryGetValue(achievementId, out progress);
            if (progress != -1)
            {
                c.Refuse(progress == -2 ? ErrorCode.AchievementRewardNA : ErrorCode.AchievementIncomplete);
                return;
            }
            Grant(c.Data, achievement.RewardType, achievement.RewardAmount);
            c.Data.AchievementProgress[achievementId] = -2;
            c.Set(LocalParameterCode.AchievementId, achievementId);
            c.SetCurrency();
            c.SetEnergy();
        }

        private static void Grant(UserData data, GiftTypes type, int amount)
        {
            if (type == GiftTypes.Gold) data.Gold += amount;
            if (type == GiftTypes.Crystal) data.Crystal += amount;
            if (type == GiftTypes.Energy) data.Energy += amount;
        }

        /// <summary>
        /// A code the host gives is taken once a user: its reward is added and sent after the
        /// answer as the client hears resources the server grants (an auto-claimed reward
        /// notification). An unknown code is InvalidPromoCode, a used one PromoCodeAlreadyUsed.
        /// </summary>
        private void ClaimPromoCode(Call c)
        {
            var code = c.Text(ParameterCode.PromoCode) ?? "";
            Gift reward;
            if (!Data.PromoCodes.TryGetValue(code, out reward))
            {
                c.Refuse(ErrorCode.InvalidPromoCode);
                return;
            }
            if (!c.User.UsedPromoCodes.Add(code))
            {
                c.Refuse(ErrorCode.PromoCodeAlreadyUsed);
                return;
            }
            var data = c.Data;
            Grant(data, reward.GiftType, reward.Amount);
            var bs = new ByteStream();
            bs.AddInt32(data.Gold);
            bs.AddInt32(data.Crystal);
            bs.AddInt32(data.Energy);
            bs.AddInt64(data.LastEnergyCalculationTime.Ticks);
            bs.AddInt64(DateTime.UtcNow.Ticks);
            bs.AddBytes(reward.Serialize());
            var package = new InGameNotificationPackage { Type = InGameNotificationTypes.AutoclaimedReward, Text = "", Data = new AutoclaimedReward(new ByteStream(bs.ToArray())) };
            c.Later.Add(() => SendEvent(c.Peer, EventCode.PUSH_CODE_ID, new Dictionary<byte, object>
            {
                { (byte)LocalParameterCode.NotificationMessage, package.Serialize() }
            }));
        }

        private static void ConvertToFacebook(Call c)
        {
            c.User.SocialAccessToken = c.Text(ParameterCode.FacebookAccessToken);
            c.Data.PlatformUserID = c.Text(ParameterCode.FacebookUserId) ?? "";
            c.Data.PlatformType = PlatformTypes.Facebook;
            SendEvent(c.Peer, EventCode.ConvertAccountToFacebookResult, new Dictionary<byte, object>
            {
                { (byte)LocalParameterCode.ErrorCode, (short)ErrorCode.Ok },
                { (byte)LocalParameterCode.Crystal, c.Data.Crystal }
            });
        }

        /// <summary>
        /// The settings' delete account: a guild's leader is refused (the client asks them to make a moderator first), a
        /// member leaves the guild; the user is gone from the store, and told so by DeleteUserResult.
        /// </summary>
        private void DeleteUser(Call c)
        {
            if (_guilds.ContainsKey(c.Data.GuildInfo.GuildID ?? ""))
            {
                if (c.Data.GuildInfo.GuildRank == GuildRanks.Leader)
                {
                    c.Refuse(ErrorCode.UserDeleteError_HasFederationOwnership);
                    return;
                }
                LeaveGuild(c);
            }
            _users.ById.Remove(c.User.Id);
            c.Later.Add(() => SendEvent(c.Peer, EventCode.DeleteUserResult, new Dictionary<byte, object>
            {
                { (byte)LocalParameterCode.ErrorCode, (short)ErrorCode.Ok }
            }));
        }

        private static void ConvertToAccount(Call c)
        {
            c.User.Password = c.Text(ParameterCode.Password);
            c.User.Email = c.Text(ParameterCode.Email);
            c.Data.PlatformType = PlatformTypes.StandAlone;
            SendEvent(c.Peer, EventCode.ConvertFacebookToAccountResult, new Dictionary<byte, object>
            {
                { (byte)LocalParameterCode.ErrorCode, (short)ErrorCode.Ok }
            });
        }
    }
}
