// Stand-in for the game's game server: mail, activities, friends' progress and guilds; the users these reach are told by events.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using LegendaryLibrary;
using LegendaryLibrary.Models.Documents.Guild;
using LegendaryLibrary.Models.Documents.User;
using LegendaryLibrary.Models.General.Activity;
using LegendaryLibrary.Models.General.MailboxData;
using LegendaryLibrary.Models.General.GameData;
using LegendaryLibrary.Models.General.Notifications;
using LegendaryLibrary.Models.General.ProfileData;
using LegendaryLibrary.Models.General.RewardData;
using LegendaryLibrary.Models.General.SocialData;
using LegendaryLibrary.Models.General.SpecialRewardBox;
using LegendaryLibrary.Models.General.UserComplaintData;
using LegendaryLibrary.Photon.Events;
using LegendaryLibrary.Photon.Operations;

namespace LegendaryServer
{
    public sealed partial class GameServer
    {
        private Dictionary<string, GuildProfile> _guilds { get { return _users.Guilds; } }

        private void UserInfo(Call c)
        {
            var user = _users.FindByName(c.Text(ParameterCode.UserName));
            if (user == null) c.Refuse(ErrorCode.InvalidUserName);
            else c.Set(ParameterCode.UserInformation, user.Summary().Serialize());
        }

        private static MailUser MailUserOf(ServerUser user)
        {
            var bs = new ByteStream();
            bs.AddString(user.Data.LastLoggedOnIP ?? "");
            bs.AddBytes(user.Summary().Serialize());
            return new MailUser(new ByteStream(bs.ToArray()));
        }

        /// <summary>
        /// Keeps the mail in the recipient's box and, when the recipient is on line, sends a mail
        /// notification (PUSH_CODE_ID with an InGameNotificationPackage holding the MailSummary).
        /// </summary>
        private void ComposeMail(Call c)
        {
            var content = new UserMailContent();
            content.Deserialize(new ByteStream((byte[])c.Get(ParameterCode.UserMailContent)));
            var recipient = _users.Find(content.RecipientID) ?? _users.FindByName(content.RecipientName);
            if (recipient == null)
            {
                c.Refuse(ErrorCode.InvalidUserID);
                return;
            }
            // The documents are built only from streams; a new one starts blank, its lists empty.
            var mail = (Mail)RuntimeHelpers.GetUninitializedObject(typeof(Mail));
            mail.Attachments = new List<MailAttachment>();
            mail.MailID = Guid.NewGuid().ToString("N");
            mail.Subject = content.Subject;
            mail.Body = content.Body;
            mail.Type = MailType.User;
            mail.Sender = MailUserOf(c.User);
            mail.Recipient = MailUserOf(recipient);
            mail.SentAt = DateTime.UtcNow;
            recipient.Mails.Add(mail);
            var summary = (MailSummary)RuntimeHelpers.GetUninitializedObject(typeof(MailSummary));
            summary.BoundAttachmentTypes = new List<MailAttachmentType>();
            summary.MailID = mail.MailID;
            summary.Subject = mail.Subject;
            summary.Type = mail.Type;
            summary.Sender = mail.Sender;
            summary.SentAt = mail.SentAt;
            var package = new InGameNotificationPackage { Type = InGameNotificationTypes.Mail, Text = mail.Subject, Data = summary };
            c.Later.Add(() => SendEvent(recipient.GamePeer, EventCode.PUSH_CODE_ID, new Dictionary<byte, object>
            {
                { (byte)LocalParameterCode.NotificationMessage, package.Serialize() }
            }));
        }

        private static void GetMail(Call c)
        {
            var mail = c.User.Mails.FirstOrDefault(m => m.MailID == c.Text(ParameterCode.MailId));
            if (mail == null)
            {
                c.Refuse(ErrorCode.InvalidMailContent);
                return;
            }
            if (mail.ReadAt == default(DateTime)) mail.ReadAt = DateTime.UtcNow;
            c.Set(LocalParameterCode.TargetMail, mail.Serialize());
        }

        /// <summary>Reports of mails, kept for the game's moderators, newest last.</summary>
        public readonly List<MessageComplaint> Complaints = new List<MessageComplaint>();

        /// <summary>
        /// Keeps the report of a mail in the reporter's box; a mail the reporter never got is
        /// refused with InvalidMailContent.
        /// </summary>
        private void ReportMessage(Call c)
        {
            var complaint = new MessageComplaint();
            complaint.Deserialize(new ByteStream((byte[])c.Get(ParameterCode.MessageToReport)));
            if (c.User.Mails.All(m => m.MailID != complaint.MessageID))
                c.Refuse(ErrorCode.InvalidMailContent);
            else
                Complaints.Add(complaint);
        }

        private static List<string> Ids(Call c, object key)
        {
            return ByteStream.DeserializeStringList(new ByteStream((byte[])c.Get(key)));
        }

        private static void DeleteMails(Call c)
        {
            var ids = Ids(c, ParameterCode.MailIds);
            c.User.Mails.RemoveAll(m => ids.Contains(m.MailID));
        }

        private static void DeleteActivities(Call c)
        {
            var ids = Ids(c, ParameterCode.Activities);
            c.User.Activities.RemoveAll(a => ids.Contains(a.ActivityID));
        }

        private static void MarkActivitiesAsRead(Call c)
        {
            var ids = Ids(c, ParameterCode.Activities);
            foreach (var activity in c.User.Activities.Where(a => ids.Contains(a.ActivityID))) activity.IsRead = true;
        }

        /// <summary>
        /// The progress of the guild friends named in the request (user ids); the Facebook list
        /// names nobody the server keeps.
        /// </summary>
        private void FriendsProgress(Call c)
        {
            var friends = c.Has(ParameterCode.GuildFriendIdsList) && c.Get(ParameterCode.GuildFriendIdsList) != null
                ? Ids(c, ParameterCode.GuildFriendIdsList).Select(_users.Find).Where(u => u != null).ToList()
                : new List<ServerUser>();
            var bs = new ByteStream();
            var byMap = friends.GroupBy(u => u.Data.MaxAchievedMapId).ToList();
            bs.AddInt32(byMap.Count);
            foreach (var map in byMap)
            {
                bs.AddInt32(map.Count());
                bs.AddInt32(map.Key);
                foreach (var friend in map)
                {
                    var data = friend.Data;
                    bs.AddInt32(data.StageScores.Count);
                    foreach (var stage in data.StageScores)
                    {
                        bs.AddInt32(stage.Key);
                        bs.AddInt32(stage.Value.Count);
                        foreach (var score in stage.Value)
                        {
                            bs.AddByte((byte)score.Key);
                            bs.AddInt32(score.Value);
                        }
                    }
                    bs.AddInt32(0);
                    bs.AddInt32(data.MaxAchievedMapId);
                    bs.AddString(data.PlatformUserID);
                    bs.AddString(data.Name);
                    bs.AddByte((byte)data.MaxAchievedMapMode);
                    bs.AddString(data.Name);
                    bs.AddString(data.UserId);
                    bs.AddByte((byte)data.PvpData.League);
                    bs.AddInt32(data.PvpData.Rank);
                }
            }
            c.Set(LocalParameterCode.FriendListData, bs.ToArray());
        }

        /// <summary>
        /// Records a member joining or leaving in the guild and tells the other members on line
        /// (BeginGuildActivities); an activity of what befell another member (subject) is told to
        /// every member, the caller too.
        /// </summary>
        private void GuildActivity(Call c, GuildProfile guild, GuildMemberActivityTypes type, ProfileSummary subject = null)
        {
            var activity = new GuildMemberActivity
            {
                ActivityID = Guid.NewGuid().ToString("N"),
                ActivityFeedType = ActivityFeedTypes.GuildMember,
                ActivityDate = DateTime.UtcNow,
                GuildID = guild.GuildID,
                ProfileSummary = subject ?? c.User.Summary(),
                GuildMemberActivityType = type,
                ActivityResult = GuildMemberActivityResultTypes.Accepted
            };
            TellGuild(c, guild, activity, subject != null);
        }

        /// <summary>Records the guild's activity and tells its members on line (BeginGuildActivities), the caller too when toCaller.</summary>
        private void TellGuild(Call c, GuildProfile guild, ActivityFeedItem activity, bool toCaller)
        {
            guild.GuildActivities.Add(activity);
            foreach (var member in guild.Members.Select(m => _users.Find(m.ProfileSummary.UserID)).Where(u => u != null && (u != c.User || toCaller)))
            {
                var peer = member.GamePeer;
                c.Later.Add(() => SendEvent(peer, EventCode.BeginGuildActivities, new Dictionary<byte, object>
                {
                    { (byte)LocalParameterCode.GuildActivities, activity.Serialize() }
                }));
            }
        }

        private void AddMember(ServerUser user, GuildProfile guild, GuildRanks rank)
        {
            user.Data.GuildInfo = new UserGuildInfo { GuildID = guild.GuildID, GuildName = guild.Name, GuildRank = rank, JoinedAt = DateTime.UtcNow };
            guild.Members.Add(new GuildMemberSummary { ProfileSummary = user.Summary() });
            guild.MemberCount = (byte)guild.Members.Count;
        }

        /// <summary>
        /// Costs GuildCreateFee gold; the creator leads the new guild.
        /// </summary>
        private void CreateGuild(Call c)
        {
            var constants = Constants(c);
            if (constants == null) return;
            var name = c.Text(ParameterCode.GuildName);
            if (!string.IsNullOrEmpty(c.Data.GuildInfo.GuildID))
                c.Refuse(ErrorCode.AlreadyInAnotherGuild);
            else if (_guilds.Values.Any(g => string.Equals(g.Name, name, StringComparison.OrdinalIgnoreCase)))
                c.Refuse(ErrorCode.Guild_AlreadyExist);
            else if (c.Data.Gold < constants.GuildCreateFee)
                c.Refuse(ErrorCode.NotEnoughGold);
            else
            {
                c.Data.Gold -= constants.GuildCreateFee;
                var visual = c.Get(ParameterCode.GuildVisual) as byte[];
                var guild = new GuildProfile
                {
                    GuildID = Guid.NewGuid().ToString("N"),
                    Name = name,
                    GuildDescription = c.Text(ParameterCode.GuildDescription) ?? "",
                    IsPrivate = (bool)c.Get(ParameterCode.IsPrivate),
                    Visuals = visual == null ? new GuildVisuals() : new GuildVisuals(new ByteStream(visual)),
                    Members = new List<GuildMemberSummary>(),
                    GuildActivities = new List<ActivityFeedItem>(),
                    GuildInvitationActivities = new List<ActivityFeedItem>(),
                    MemberLimit = (byte)constants.MaxNumberOfGuildMembers,
                    CreatedAt = DateTime.UtcNow,
                    GiftLevel = 1
                };
                _guilds.Add(guild.GuildID, guild);
                AddMember(c.User, guild, GuildRanks.Leader);
                c.Set(ParameterCode.RawData, guild.Serialize());
            }
        }

        private void GetGuildProfile(Call c)
        {
            var guildId = c.Text(ParameterCode.GuildID);
            GuildProfile guild;
            if (string.IsNullOrEmpty(guildId))
                c.Refuse(ErrorCode.NoUserGuildInformation);
            else if (!_guilds.TryGetValue(guildId, out guild))
                c.Refuse(ErrorCode.GuildProfileNotExist);
            else
            {
                // GuildController reads the profile under Data, the guild profile window under GuildData
                c.Set(ParameterCode.Data, guild.Serialize());
                c.Set(ParameterCode.GuildData, guild.Serialize());
            }
        }

        /// <summary>
        /// A page of guilds by score, filtered by name when a search text is given; with focus on
        /// the user's own guild, its position comes back as the current page hint.
        /// </summary>
        private void GetGuildList(Call c)
        {
            var search = c.Text(ParameterCode.GuildName);
            var guilds = _guilds.Values.Where(g => string.IsNullOrEmpty(search) || g.Name.IndexOf(search, StringComparison.OrdinalIgnoreCase) >= 0)
                .OrderByDescending(g => g.GuildScore).ToList();
            var page = guilds.Skip(c.Int(ParameterCode.Start)).Take(c.Int(ParameterCode.Size)).ToList();
            var bs = new ByteStream();
            bs.AddInt32(page.Count);
            foreach (var g in page)
                bs.AddBytes(new GuildSummary { GuildID = g.GuildID, Name = g.Name, IsPrivate = g.IsPrivate, GuildScore = g.GuildScore, Visuals = g.Visuals, MemberCount = g.MemberCount, MemberLimit = g.MemberLimit, GuildDescription = g.GuildDescription, GiftLevel = g.GiftLevel }.Serialize());
            var focus = c.Has(ParameterCode.IsThisGuildFocus) && (bool)c.Get(ParameterCode.IsThisGuildFocus);
            c.Set(ParameterCode.PacketData, bs.ToArray());
            c.Set(ParameterCode.GuildTotalCount, guilds.Count);
            c.Set(ParameterCode.GuildCurrentPage, focus ? guilds.FindIndex(g => g.GuildID == c.Data.GuildInfo.GuildID) + 1 : 0);
        }

        private void JoinGuild(Call c)
        {
            GuildProfile guild;
            if (!_guilds.TryGetValue(c.Text(ParameterCode.GuildID) ?? "", out guild))
                c.Refuse(ErrorCode.GuildProfileNotExist);
            else if (!string.IsNullOrEmpty(c.Data.GuildInfo.GuildID))
                c.Refuse(ErrorCode.AlreadyInAnotherGuild);
            else if (guild.IsPrivate && Invitation(guild, c.User.Id) == null)
                RequestToJoin(c, guild);
            else if (guild.MemberLimit > 0 && guild.Members.Count >= guild.MemberLimit)
                c.Refuse(ErrorCode.GuildFull);
            else
            {
                guild.GuildInvitationActivities.Remove(Invitation(guild, c.User.Id));
                AddMember(c.User, guild, GuildRanks.member);
                GuildActivity(c, guild, GuildMemberActivityTypes.Join);
                foreach (var member in guild.Members.Select(m => _users.Find(m.ProfileSummary.UserID)).Where(u => u != null && u != c.User))
                    AddActivity(c, member, new GuildMemberActivity { GuildID = guild.GuildID, ProfileSummary = c.User.Summary(), GuildMemberActivityType = GuildMemberActivityTypes.Join, ActivityResult = GuildMemberActivityResultTypes.Accepted });
                c.Set(ParameterCode.GuildData, guild.Serialize());
            }
        }

        /// <summary>
        /// The tutorial's guild offer: the caller joins the public guild with room that scores
        /// highest, as the join does, and gets its profile; GuildProfileNotExist when there is none.
        /// </summary>
        private void AutoJoinToGuild(Call c)
        {
            var guild = _guilds.Values.Where(g => !g.IsPrivate && (g.MemberLimit <= 0 || g.Members.Count < g.MemberLimit))
                .OrderByDescending(g => g.GuildScore).FirstOrDefault();
            c.Request.Parameters[(byte)ParameterCode.GuildID] = guild == null ? null : guild.GuildID;
            JoinGuild(c);
            if (!c.Failed) c.Set(ParameterCode.LegendaryGuildProfile, guild.Serialize());
        }

        /// <summary>
        /// The member of the caller's guild named by UserID, or null after refusing:
        /// NotMemberOfGuild when there is no such member, UnauthorizedGuildCommand when the caller
        /// is neither the guild's leader nor a moderator.
        /// </summary>
        private GuildMemberSummary ManagedMember(Call c, out GuildProfile guild)
        {
            var member = _guilds.TryGetValue(c.Data.GuildInfo.GuildID ?? "", out guild)
                ? guild.Members.FirstOrDefault(m => m.ProfileSummary.UserID == c.Text(ParameterCode.UserID)) : null;
            if (member == null)
                c.Refuse(ErrorCode.NotMemberOfGuild);
            else if (c.Data.GuildInfo.GuildRank != GuildRanks.Leader && c.Data.GuildInfo.GuildRank != GuildRanks.Moderator)
            {
                c.Refuse(ErrorCode.UnauthorizedGuildCommand);
                member = null;
            }
            return member;
        }

        private void ChangePlayerGuildRank(Call c)
        {
            GuildProfile guild;
            var member = ManagedMember(c, out guild);
            if (member == null) return;
            var rank = (GuildRanks)Convert.ToByte(c.Get(ParameterCode.GuildRank));
            member.ProfileSummary.GuildInfo.GuildRank = rank;
            var user = _users.Find(member.ProfileSummary.UserID);
            if (user != null) user.Data.GuildInfo.GuildRank = rank;
        }

        /// <summary>
        /// The member leaves the guild; every member, the caller and the kicked one among them, is
        /// told by a Kicked guild activity, by which the client drops him from its member lists.
        /// </summary>
        private void KickFromGuild(Call c)
        {
            GuildProfile guild;
            var member = ManagedMember(c, out guild);
            if (member == null) return;
            GuildActivity(c, guild, GuildMemberActivityTypes.Kicked, member.ProfileSummary);
            guild.Members.Remove(member);
            guild.MemberCount = (byte)guild.Members.Count;
            var user = _users.Find(member.ProfileSummary.UserID);
            if (user != null) user.Data.GuildInfo = new UserGuildInfo();
        }

        /// <summary>
        /// The caller's guild, or null after refusing: NotMemberOfGuild when the caller has none,
        /// UnauthorizedGuildCommand when the caller is neither its leader nor a moderator.
        /// </summary>
        private GuildProfile ManagedGuild(Call c)
        {
            GuildProfile guild;
            if (!_guilds.TryGetValue(c.Data.GuildInfo.GuildID ?? "", out guild))
                c.Refuse(ErrorCode.NotMemberOfGuild);
            else if (c.Data.GuildInfo.GuildRank != GuildRanks.Leader && c.Data.GuildInfo.GuildRank != GuildRanks.Moderator)
                c.Refuse(ErrorCode.UnauthorizedGuildCommand);
            else
                return guild;
            return null;
        }

        /// <summary>
        /// The guild's flag (GuildVisual), or the settings window's description (key 112) and
        /// privacy (key 101: 1 when joining needs the leader's approval, -1 when anyone may join),
        /// changed by its leader or a moderator; each change is told to every member, the caller
        /// too, by a GuildFeaturesChangedActivity of its type, from which the client takes it.
        /// </summary>
        private void ChangeGuildFeatures(Call c)
        {
            var guild = ManagedGuild(c);
            if (guild == null) return;
            var changed = new List<GuildFeaturesChangedActivityTypes>();
            if (c.Has(ParameterCode.GuildVisual))
            {
                guild.Visuals = new GuildVisuals(new ByteStream((byte[])c.Get(ParameterCode.GuildVisual)));
                changed.Add(GuildFeaturesChangedActivityTypes.Visuals);
            }
            if (c.Has((byte)112))
            {
                guild.GuildDescription = c.Text((byte)112);
                changed.Add(GuildFeaturesChangedActivityTypes.Description);
            }
            if (c.Has((byte)101))
            {
                guild.IsPrivate = c.Int((byte)101) == 1;
                changed.Add(GuildFeaturesChangedActivityTypes.Privacy);
            }
            foreach (var type in changed)
                TellGuild(c, guild, new GuildFeaturesChangedActivity
                {
                    ActivityID = Guid.NewGuid().ToString("N"),
                    ActivityDate = DateTime.UtcNow,
                    GuildID = guild.GuildID,
                    GuildFeaturesChangedActivityType = type,
                    GuildVisuals = guild.Visuals,
                    GuildDescription = guild.GuildDescription,
                    GuildPrivacy = guild.IsPrivate
                }, true);
        }

        /// <summary>The guild's invitation of the user (InvitedPlayer), or null.</summary>
        private static GuildMemberActivity Invitation(GuildProfile guild, string userId)
        {
            return guild.GuildInvitationActivities.OfType<GuildMemberActivity>()
                .FirstOrDefault(a => a.GuildMemberActivityType == GuildMemberActivityTypes.InvitedPlayer && a.ProfileSummary.UserID == userId);
        }

        /// <summary>The user's request waiting on the guild's list (UserRequestsInvitation, Unprocessed), or null.</summary>
        private static GuildMemberActivity WaitingRequest(GuildProfile guild, Func<GuildMemberActivity, bool> match)
        {
            return guild.GuildInvitationActivities.OfType<GuildMemberActivity>()
                .FirstOrDefault(a => a.GuildMemberActivityType == GuildMemberActivityTypes.UserRequestsInvitation && a.ActivityResult == GuildMemberActivityResultTypes.Unprocessed && match(a));
        }

        /// <summary>
        /// A private guild's join by a player it has not invited waits on the guild's list (kept
        /// with its invitations, where the waiting list window finds it), the player's summary
        /// naming the guild; the answer is AlreadySendRequestInvitation, as the join's answer
        /// reads a request sent, or AlreadyRequestedInvitation while one waits.
        /// </summary>
        private static void RequestToJoin(Call c, GuildProfile guild)
        {
            if (WaitingRequest(guild, a => a.ProfileSummary.UserID == c.User.Id) != null)
            {
                c.Refuse(ErrorCode.AlreadyRequestedInvitation);
                return;
            }
            var summary = c.User.Summary();
            summary.GuildInfo = new UserGuildInfo { GuildID = guild.GuildID, GuildName = guild.Name };
            guild.GuildInvitationActivities.Add(new GuildMemberActivity
            {
                ActivityID = Guid.NewGuid().ToString("N"),
                ActivityDate = DateTime.UtcNow,
                GuildID = guild.GuildID,
                ProfileSummary = summary,
                GuildMemberActivityType = GuildMemberActivityTypes.UserRequestsInvitation,
                ActivityResult = GuildMemberActivityResultTypes.Unprocessed
            });
            c.Refuse(ErrorCode.AlreadySendRequestInvitation);
        }

        /// <summary>
        /// The leader or a moderator invites a player (TargetUserID), who finds an Invite activity
        /// from them in the feed, by which the player joins the guild, private or not; the guild
        /// keeps the invitation until then. A second invitation of the same player is answered
        /// GuildAlreadyRequestedInvite, a member AlreadyRegisteredInThisGuild.
        /// </summary>
        private void InviteToGuild(Call c)
        {
            var guild = ManagedGuild(c);
            if (guild == null) return;
            var player = _users.Find(c.Text(ParameterCode.TargetUserID));
            if (player == null)
                c.Refuse(ErrorCode.InvalidUserID);
            else if (player.Data.GuildInfo.GuildID == guild.GuildID)
                c.Refuse(ErrorCode.AlreadyRegisteredInThisGuild);
            else if (Invitation(guild, player.Id) != null)
                c.Refuse(ErrorCode.GuildAlreadyRequestedInvite);
            else
            {
                guild.GuildInvitationActivities.Add(new GuildMemberActivity
                {
                    ActivityID = Guid.NewGuid().ToString("N"),
                    ActivityDate = DateTime.UtcNow,
                    GuildID = guild.GuildID,
                    ProfileSummary = player.Summary(),
                    GuildMemberActivityType = GuildMemberActivityTypes.InvitedPlayer,
                    ActivityResult = GuildMemberActivityResultTypes.Pending
                });
                AddActivity(c, player, new GuildMemberActivity { GuildID = guild.GuildID, ProfileSummary = c.User.Summary(), GuildMemberActivityType = GuildMemberActivityTypes.Invite, ActivityResult = GuildMemberActivityResultTypes.Pending });
            }
        }

        /// <summary>The invited player turns the guild's invitation (GuildID) down.</summary>
        private void RejectGuildInvitation(Call c)
        {
            GuildProfile guild;
            if (!_guilds.TryGetValue(c.Text(ParameterCode.GuildID) ?? "", out guild))
                c.Refuse(ErrorCode.GuildDoesNotExist);
            else if (!guild.GuildInvitationActivities.Remove(Invitation(guild, c.User.Id)))
                c.Refuse(ErrorCode.NotInvitedToGuild);
        }

        /// <summary>
        /// The leader or a moderator lets in the player (TargetUserID) whose request waits: the
        /// player joins as the guild's join does, every member told, and finds an activity of
        /// being allowed in (InvitationAccept); a player in another guild by then is refused
        /// AlreadyInAnotherGuild, as the list's answer reads it.
        /// </summary>
        private void RespondGuildInvitationRequest(Call c)
        {
            var guild = ManagedGuild(c);
            if (guild == null) return;
            var request = WaitingRequest(guild, a => a.ProfileSummary.UserID == c.Text(ParameterCode.TargetUserID));
            var player = request == null ? null : _users.Find(request.ProfileSummary.UserID);
            if (player == null)
                c.Refuse(ErrorCode.GuildInvalidCommand);
            else if (!string.IsNullOrEmpty(player.Data.GuildInfo.GuildID))
                c.Refuse(ErrorCode.AlreadyInAnotherGuild);
            else if (guild.MemberLimit > 0 && guild.Members.Count >= guild.MemberLimit)
                c.Refuse(ErrorCode.GuildFull);
            else
            {
                guild.GuildInvitationActivities.Remove(request);
                AddMember(player, guild, GuildRanks.member);
                GuildActivity(c, guild, GuildMemberActivityTypes.Join, player.Summary());
                AddActivity(c, player, new GuildMemberActivity { GuildID = guild.GuildID, ProfileSummary = player.Summary(), GuildMemberActivityType = GuildMemberActivityTypes.InvitationAccept, ActivityResult = GuildMemberActivityResultTypes.Accepted });
            }
        }

        /// <summary>
        /// The leader or a moderator declines the waiting request (ActivityID); the player finds
        /// an activity of it (RequestInviteDeclinedByGuild, their summary naming the guild).
        /// </summary>
        private void RejectGuildInvitationRequest(Call c)
        {
            var guild = ManagedGuild(c);
            if (guild == null) return;
            var request = WaitingRequest(guild, a => a.ActivityID == c.Text(ParameterCode.ActivityID));
            if (request == null)
            {
                c.Refuse(ErrorCode.GuildInvalidCommand);
                return;
            }
            guild.GuildInvitationActivities.Remove(request);
            var player = _users.Find(request.ProfileSummary.UserID);
            if (player != null)
                AddActivity(c, player, new GuildMemberActivity { GuildID = guild.GuildID, ProfileSummary = request.ProfileSummary, GuildMemberActivityType = GuildMemberActivityTypes.RequestInviteDeclinedByGuild, ActivityResult = GuildMemberActivityResultTypes.Declined });
        }

        /// <summary>
        /// A member gives another member of their guild EnergyGiftReward energy, which waits a day
        /// in the receiver's guild gifts, once a day for each receiver
        /// (GuildGift_SendGiftLimitationExpired, with the seconds since the last one as
        /// RemainingTime, as the client reads it). Each gift brings the guild EnergyGiftReward
        /// gift points; a level takes level * 750 points, as the guild profile's bar shows. The
        /// receiver finds a GuildGiftActivity in the feed, told at once when on line.
        /// </summary>
        private void SendGuildGift(Call c)
        {
            var constants = Constants(c);
            if (constants == null) return;
            var receiver = _users.Find(c.Text(ParameterCode.UserID));
            GuildProfile guild;
            if (receiver == null || !_guilds.TryGetValue(c.Data.GuildInfo.GuildID ?? "", out guild) || receiver.Data.GuildInfo.GuildID != guild.GuildID)
            {
                c.Refuse(ErrorCode.NotMemberOfGuild);
                return;
            }
            var now = DateTime.UtcNow;
            var last = receiver.Gifts.Select(g => g.Content as UserRewardContent)
                .LastOrDefault(g => g != null && g.SourceType == RewardSourceType.GuildSupportGift && g.SenderSummary.UserID == c.User.Id && g.ExpiresAt > now);
            if (last != null)
            {
                c.Refuse(ErrorCode.GuildGift_SendGiftLimitationExpired);
                c.Set(ParameterCode.RemainingTime, (int)(now - last.ExpiresAt.AddDays(-1)).TotalSeconds);
                return;
            }
            var gift = new Reward
            {
                RewardID = Guid.NewGuid().ToString("N"),
                ReceiverServerID = "",
                ReceiverID = receiver.Id,
                SourceType = RewardSourceType.GuildSupportGift,
                Content = new UserRewardContent(constants.EnergyGiftReward, true, c.User.Summary(), now.AddDays(1))
            };
            receiver.Gifts.Add(gift);
            guild.GiftPoints += constants.EnergyGiftReward;
            for (; guild.GiftPoints >= guild.GiftLevel * 750; guild.GiftLevel++) guild.GiftPoints -= guild.GiftLevel * 750;
            c.Set(ParameterCode.GuildLevel, guild.GiftLevel);
            c.Set(ParameterCode.GuildPoint, guild.GiftPoints);
            AddActivity(c, receiver, new GuildGiftActivity { GuildID = guild.GuildID, Reward = gift });
        }

        /// <summary>An activity in the user's feed, sent to them at once (ActivityReceived) when on line.</summary>
        private void AddActivity(Call c, ServerUser user, ActivityFeedItem activity)
        {
            activity.ActivityID = Guid.NewGuid().ToString("N");
            activity.ActivityDate = DateTime.UtcNow;
            user.Activities.Add(activity);
            var package = new InGameNotificationPackage { Type = InGameNotificationTypes.ActivityReceived, Text = "", Data = activity };
            c.Later.Add(() => SendEvent(user.GamePeer, EventCode.PUSH_CODE_ID, new Dictionary<byte, object>
                {
                    { (byte)LocalParameterCode.NotificationMessage, package.Serialize() }
                }));
        }

        private static void GetGuildGifts(Call c)
        {
            var gifts = c.User.Gifts.Where(g => !g.IsClaimed).ToList();
            var bs = new ByteStream();
            bs.AddInt32(gifts.Count);
            foreach (var gift in gifts)
                bs.AddBytes(gift.Serialize());
            c.Set(ParameterCode.Collection, bs.ToArray());
        }

        /// <summary>
        /// The gift comes back as a reward box of that one gift, kept on the user: its energy goes
        /// to the receiver when the box is opened (OpenSpecialRewardBox), as the client takes it
        /// from the box's open and not from the claim; a gift the user has not got, or already
        /// claimed, is refused with GiftServerError.
        /// </summary>
        private static void ClaimGuildGift(Call c)
        {
            var gift = c.User.Gifts.FirstOrDefault(g => g.RewardID == c.Text(ParameterCode.GiftID) && !g.IsClaimed);
            if (gift == null)
            {
                c.Refuse(ErrorCode.GiftServerError);
                return;
            }
            gift.IsClaimed = true;
            gift.ClaimedAt = DateTime.UtcNow;
            var box = new SpecialRewardBox(new ByteStream(EmptyRewardBox(PlayModes.Guild)));
            box.SpecialRewards.Add(new Gift { GiftType = GiftTypes.Energy, Amount = gift.Content.Amount });
            c.User.RewardBox = box;
            c.Set(ParameterCode.SpecialRewardBoxData, box.Serialize());
        }

        private void LeaveGuild(Call c)
        {
            GuildProfile guild;
            if (!_guilds.TryGetValue(c.Data.GuildInfo.GuildID ?? "", out guild))
            {
                c.Refuse(ErrorCode.NotMemberOfGuild);
                return;
            }
            guild.Members.RemoveAll(m => m.ProfileSummary.UserID == c.User.Id);
            guild.MemberCount = (byte)guild.Members.Count;
            c.Data.GuildInfo = new UserGuildInfo();
            if (guild.Members.Count == 0) _guilds.Remove(guild.GuildID);
            else GuildActivity(c, guild, GuildMemberActivityTypes.Leave);
        }
    }
}
